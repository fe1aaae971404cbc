/*
 * Scrolls two layers of generated clouds leftward across the band between LeftX and RightX. Start
 * creates the cloud objects as children and spreads them evenly across the band, and Update moves
 * them every frame. A cloud that passes LeftX is recycled back to RightX with a new random height
 * and sprite. Big clouds use sorting order -7, so they draw in front of small ones at -8. Every
 * UnicornThreshold-th big-cloud recycle swaps in the unicorn sprite.
 */
using UnityEngine;

public class LakeClouds : MonoBehaviour
{
    public float SmallCloudMinY, SmallCloudMaxY;
    public float BigCloudMinY, BigCloudMaxY;
    public float LeftX, RightX;
    public Sprite[] SmallClouds;
    public Sprite[] BigClouds;
    public Sprite UnicornCloud;
    public int SmallCloudsCount, BigCloudsCount;
    public float SmallCloudsSpeed, BigCloudsSpeed;
    public int UnicornThreshold;

    /// <summary>
    /// Counts big-cloud recycles since the last unicorn, shared across all big clouds.
    /// </summary>
    private int UnicornCounter;
    private SpriteRenderer[] SmallCloudRenderers;
    private SpriteRenderer[] BigCloudRenderers;

    // Use this for initialization
    void Start ()
    {
        SmallCloudRenderers = new SpriteRenderer[SmallCloudsCount];
        BigCloudRenderers = new SpriteRenderer[BigCloudsCount];

        GameObject cloud;
        SpriteRenderer cloudRenderer;
        for (int i = 0; i < SmallCloudsCount; i++)
        {
            cloud = new GameObject();
            cloudRenderer = cloud.AddComponent<SpriteRenderer>();
            cloudRenderer.sortingOrder = -8;
            cloudRenderer.sprite = SmallClouds[Random.Range(0, SmallClouds.Length)];
            cloudRenderer.transform.SetParent(transform);
            // Clouds start evenly spaced from RightX leftward: with RightX 10, LeftX -10 and 4
            // clouds the step is 5, giving x positions of 10, 5, 0 and -5.
            cloudRenderer.transform.localPosition = new Vector3(RightX - ((RightX - LeftX) / SmallCloudsCount) * i, Random.Range(SmallCloudMinY, SmallCloudMaxY), 0);
            SmallCloudRenderers[i] = cloudRenderer;
        }

        for (int i = 0; i < BigCloudsCount; i++)
        {
            cloud = new GameObject();
            cloudRenderer = cloud.AddComponent<SpriteRenderer>();
            cloudRenderer.sortingOrder = -7;
            cloudRenderer.sprite = BigClouds[Random.Range(0, BigClouds.Length)];
            cloudRenderer.transform.SetParent(transform);
            cloudRenderer.transform.localPosition = new Vector3(RightX - ((RightX - LeftX) / BigCloudsCount) * i, Random.Range(BigCloudMinY, BigCloudMaxY), 0);
            BigCloudRenderers[i] = cloudRenderer;
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < SmallCloudsCount; i++)
        {
            SmallCloudRenderers[i].transform.Translate(Vector3.left * Time.deltaTime * SmallCloudsSpeed);
            // A recycled cloud reappears at RightX with a fresh height and sprite, so the layer
            // keeps a constant number of clouds.
            if (SmallCloudRenderers[i].transform.localPosition.x < LeftX)
            {
                SmallCloudRenderers[i].transform.localPosition = new Vector3(RightX, Random.Range(SmallCloudMinY, SmallCloudMaxY), 0);
                SmallCloudRenderers[i].sprite = SmallClouds[Random.Range(0, SmallClouds.Length)];
            }
        }

        for (int i = 0; i < BigCloudsCount; i++)
        {
            BigCloudRenderers[i].transform.Translate(Vector3.left * Time.deltaTime * BigCloudsSpeed);
            if (BigCloudRenderers[i].transform.localPosition.x < LeftX)
            {
                UnicornCounter++;

                // With a threshold of 3, every third big cloud to wrap, counted across all big
                // clouds, shows the unicorn; a threshold of 1 or less makes every wrap a unicorn.
                if (UnicornCounter >= UnicornThreshold)
                {
                    BigCloudRenderers[i].sprite = UnicornCloud;
                    UnicornCounter = 0;
                }
                else BigCloudRenderers[i].sprite = BigClouds[Random.Range(0, BigClouds.Length)];
                BigCloudRenderers[i].transform.localPosition = new Vector3(RightX, Random.Range(BigCloudMinY, BigCloudMaxY), 0);
            }
        }
    }
}
