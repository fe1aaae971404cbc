/*
 * Scrolls a strip of three copies of one sprite by giving each copy's material a shared _Offset
 * value. That value climbs from 0 toward 1 over TimeThreshold seconds and then starts again.
 */
using UnityEngine;

public class TrainBackground : MonoBehaviour
{
    public Sprite Sprite;
    public SpriteRenderer SpritePrefab;
    public float TimeThreshold;
    public int SortingOrder;

    float TimePassed;
    SpriteRenderer[] TiledSprites;

    private void Start()
    {
        TiledSprites = new SpriteRenderer[3];
        for (int i = 0; i < 3; i++)
        {
            TiledSprites[i] = Instantiate(SpritePrefab);
            TiledSprites[i].transform.SetParent(transform);
            TiledSprites[i].sprite = Sprite;
            TiledSprites[i].sortingOrder = SortingOrder;
        }

        // The copies sit one sprite width apart, so a width of 4 gives x positions of -4, 0 and 4.
        TiledSprites[0].transform.localPosition = new Vector3(-1 * Sprite.bounds.size.x, 0, 0);
        TiledSprites[1].transform.localPosition = new Vector3(0, 0, 0);
        TiledSprites[2].transform.localPosition = new Vector3(Sprite.bounds.size.x, 0, 0);

        TimePassed = 0;
    }

    private void Update()
    {
        TimePassed += Time.deltaTime;
        if (TimePassed > TimeThreshold)
        {
            TimePassed = 0;
        }
        // Each renderer's material is its own instance, so all three copies need the same value
        // set.
        TiledSprites[0].material.SetFloat("_Offset", TimePassed / TimeThreshold);
        TiledSprites[1].material.SetFloat("_Offset", TimePassed / TimeThreshold);
        TiledSprites[2].material.SetFloat("_Offset", TimePassed / TimeThreshold);
    }
}
