/*
 * Fades looping music in and out with a small state machine. Awake starts the source silent and in
 * FadeIn. Update then eases the volume each frame toward the target its state picks, in unscaled
 * time, so fades continue while the game is paused. MainMenuMusic supplies a lazily found or
 * created, persistent instance of it for the menu.
 */
using UnityEngine;

public class MainMenuMusic : MusicController
{
    public static MainMenuMusic _Instance = null;
    /// <summary>
    /// After Destroy, Unity's overloaded null check treats _Instance as null, so the next call
    /// finds or creates the object again.
    /// </summary>
    public static MainMenuMusic Get()
    {
        if (_Instance == null)
        {
            GameObject go = GameObject.Find("MainMenuMusic");

            if (!go)
            {
                go = Instantiate(Resources.Load("MainMenuMusic"), new Vector3(-10, 5, 0), Quaternion.identity) as GameObject;
                go.name = "MainMenuMusic";
                DontDestroyOnLoad(go);
            }

            if (go)
            {
                _Instance = go.GetComponent<MainMenuMusic>();
            }

            // Without the splash screen the fade-in rate drops to 0.25.
            if (_Instance && !NewStartController.WasSplashScreen)
            {
                _Instance.FadeInSpeed = 0.25f;
            }
            
            DontDestroyOnLoad(_Instance);
        }
        return (_Instance);
    }
    public void Destroy()
    {
        Destroy(gameObject);
    }
}

public class MusicController : MonoBehaviour
{
    public bool FadingPitch;
    private float DefaultVolume = 1;
    private float Volume = 1;
    public float FadeInSpeed = 1;
    public float FadeOutSpeed = 1;

    enum MusicState
    {
        Paused,
        Playing,
        FadeIn,
        FadeOut
    }

    MusicState CurrentStete;
    AudioSource MyAudioSource;

    void Awake()
    {
        MyAudioSource = GetComponent<AudioSource>();
        Volume = DefaultVolume = MyAudioSource.volume;
        MyAudioSource.volume = 0;
        FadeIn();
    }

    void Update()
    {
        if (!MyAudioSource) return;

        switch (CurrentStete)
        {
            case MusicState.Paused:
                {
                    if (MyAudioSource.isPlaying)
                    {
                        MyAudioSource.Pause();
                    }
                }
                break;

            case MusicState.Playing:
                {
                    Resume();
                    Volume = DefaultVolume;
                }
                break;

            case MusicState.FadeIn:
                {
                    Resume();
                    Volume = DefaultVolume;
                }
                break;

            case MusicState.FadeOut:
                {
                    if (MyAudioSource.volume > 0) Resume();
                    Volume = 0;
                }
                break;
        }

        // Exponential ease: each frame moves dt times the speed of the remaining gap, with dt
        // capped at 1/60. At 60 fps and speed 1 that is 1/60 of the gap per frame, about 63% of
        // the way after one second.
        MyAudioSource.volume = Mathf.Lerp(MyAudioSource.volume, Volume, Mathf.Clamp(Time.unscaledDeltaTime, 0f, 1f/60f) * (CurrentStete == MusicState.FadeOut ? FadeOutSpeed : FadeInSpeed));
        if (FadingPitch)
        {
            // Pitch follows volume: 1-(1-v)^2 gives 0.75 at v=0.5 and 1 at v=1.
            MyAudioSource.pitch = 1 - Mathf.Pow(1 - MyAudioSource.volume, 2);
        }
        else
        {
            MyAudioSource.pitch = 1;
        }

        if (MyAudioSource.volume > 0)
        {
            MyAudioSource.mute = false;
        }

        // Below 0.005 the fade-out snaps to silence, stops the source and parks it in Paused. Stop
        // resets the playback position, so a later Resume starts from the beginning.
        if (CurrentStete == MusicState.FadeOut && MyAudioSource.volume < 0.005f)
        {
            MyAudioSource.volume = 0;
            MyAudioSource.Stop();
            CurrentStete = MusicState.Paused;
        }
    }

    public void Resume()
    {
        if (!MyAudioSource.isPlaying)
        {
            // Plays from the start when the position is zero, otherwise unpauses to continue where
            // Pause left off.
            if (MyAudioSource.time <= 0)
            {
                MyAudioSource.Play();
            }
            else
            {
                MyAudioSource.UnPause();
            }
        }
    }

    public void FadeOut()
    {
        CurrentStete = MusicState.FadeOut;
    }

    public void FadeIn()
    {
        CurrentStete = MusicState.FadeIn;
    }
}
