/*
 * Hands out one CreditsMusic that survives scene loads. It reuses a scene object named
 * CreditsMusic or instantiates the CreditsMusic resource under that name, then caches its
 * component for later calls.
 */
using UnityEngine;

public class CreditsMusic : MusicController {

    public CreditsMusic() { }

    private static CreditsMusic _Instance = null;

    public static CreditsMusic Get()
    {
        if (_Instance == null)
        {
            var go = GameObject.Find("CreditsMusic");
            if (!go)
            {
                go = Instantiate(Resources.Load("CreditsMusic"), new Vector3(-10.0f, 5.0f, 0.0f), Quaternion.identity) as GameObject;
                // The name must match the Find above so that later lookups reuse this object
                // instead of making a second one.
                go.name = "CreditsMusic";
                DontDestroyOnLoad(go);
            }

            if (go)
            {
                _Instance = go.GetComponent<CreditsMusic>();
            }

            DontDestroyOnLoad(_Instance);
        }

        return _Instance;
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
