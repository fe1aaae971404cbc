/*
 * Plays voice-over clips on a per-player mono source or a shared stereo source and reports
 * completion to an optional IAudioClipListener. Completion is timed in Update rather than read
 * from the AudioSource: a clip ends when tracked time passes ClipLength or on a left mouse click,
 * which skips it. With voice-over disabled nothing is heard, but the same timer still runs, so
 * listeners are called back on schedule. Pause and Resume freeze the timer and all three sources.
 */
using UnityEngine;

/// <summary>
/// Implemented by callers that must continue once a clip finishes or is skipped by a click.
/// </summary>
public interface IAudioClipListener
{
    void OnAudioClipFinished();
}

public class VOPlayer : MonoBehaviour
{
    public static VOPlayer Instance;

    public AudioSource[] MonoVoices;
    public AudioSource StereoVoice;

    private AudioSource AudioPlaying;
    private float ClipLength;
    private float TimePassed;
    private bool Playing;
    private bool Paused;

    private IAudioClipListener Listener;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Playing = false;
        Paused = false;
    }

    // Update is called once per frame
    void Update()
    {
        // While paused, neither clicks nor elapsed time can end the clip.
        if (Playing && !Paused)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // AudioPlaying is only assigned when voice-over is enabled, so Stop is called only
                // in that case.
                if (GameSettings.Instance.EnableVO)
                {
                    AudioPlaying.Stop();
                }
                OnAudioClipFinished();
            }
            else
            {
                TimePassed += Time.deltaTime;
                if (TimePassed > ClipLength)
                {
                    OnAudioClipFinished();
                }
            }
        }
    }

    void Play(AudioClip clip, IAudioClipListener clipListener, AudioSource audio, float length)
    {
        TimePassed = 0;
        // The clip's own length is the default duration. With voice-over off, a nonzero length
        // overrides it: a 3 s clip with length 5 waits 5 s silently, while length 0 keeps 3 s.
        ClipLength = clip.length;
        Listener = clipListener;

        print("Play: " + ClipLength);

        Playing = true;

        if (GameSettings.Instance.EnableVO)
        {
            AudioPlaying = audio;
            AudioPlaying.PlayOneShot(clip);
        }
        else
        {
            if (length != 0)
            {
                ClipLength = length;
            }
        }
    }

    public void Play(AudioClip clip, IAudioClipListener clipListener, int playerIndex, float length = 0)
    {
        Play(clip, clipListener, MonoVoices[playerIndex], length);
    }

    public void PlayStereo(AudioClip clip, IAudioClipListener clipListener = null, float length = 0)
    {
        Play(clip, clipListener, StereoVoice, length);
    }

    void OnAudioClipFinished()
    {
        Debug.Log("OnAudioClipFinished");

        // Playing is cleared before the callback, so a listener can start the next clip from
        // inside it without being overwritten.
        Playing = false;

        if (Listener != null)
        {
            Listener.OnAudioClipFinished();
        }
    }

    public void Pause()
    {
        Paused = true;

        // Only indexes 0 and 1 of MonoVoices are paused and resumed.
        MonoVoices[0].Pause();
        MonoVoices[1].Pause();
        StereoVoice.Pause();
    }

    public void Resume()
    {
        Paused = false;

        MonoVoices[0].UnPause();
        MonoVoices[1].UnPause();
        StereoVoice.UnPause();
    }
}
