/*
 * Flashes a monitor light: PingIn shows the sprite and plays the scene's Ping sound for one
 * second, then PingOut hides it for a random wait before the next ping.
 */
using UnityEngine;

public class HospitalPing : MonoBehaviour
{
    SpriteRenderer PingLightened;
    /// <summary>
    /// Because it starts as pinging with a zero threshold, the first Update calls PingOut, so the
    /// light begins dark.
    /// </summary>
    bool Pinging = true;

    float PingTime;
    float PingThreshold;
    float TimePassed;

    // Use this for initialization
    void Start ()
    {
        PingLightened = GetComponent<SpriteRenderer>();
    }

    void PingIn()
    {
        SoundManager.Instance.PlaySceneSound(SceneController.Instance.SceneName, "Ping");
        PingLightened.enabled = Pinging = true;
        PingThreshold = 1;
        TimePassed = 0;
    }

    void PingOut()
    {
        PingLightened.enabled = Pinging = false;
        // Random.Range with ints returns 10 to 19. TimePassed is reset only in PingIn, so this
        // wait is counted from the start of the lit second.
        PingThreshold = Random.Range(10, 20);
    }

    // Update is called once per frame
    void Update ()
    {
        TimePassed += Time.deltaTime;

        if (TimePassed > PingThreshold)
        {
            if (Pinging) PingOut();
            else PingIn();
        }
    }
}
