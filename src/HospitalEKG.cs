/*
 * Scrolls an EKG trace by writing the elapsed time, as a fraction of TimeThreshold, into the
 * material's _Offset property every frame.
 */
using UnityEngine;

public class HospitalEKG : MonoBehaviour
{
    public float TimeThreshold;

    SpriteRenderer SpriteRenderer;
    float TimePassed;

    // Use this for initialization
    void Start()
    {
        SpriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        TimePassed += Time.deltaTime;

        // The timer restarts at 0 once it passes the threshold, so the offset climbs towards 1 and
        // then jumps back; with a threshold of 2, 0.5 seconds gives 0.25.
        if (TimePassed > TimeThreshold)
        {
            TimePassed = 0;
        }

        SpriteRenderer.material.SetFloat("_Offset", TimePassed / TimeThreshold);
    }
}
