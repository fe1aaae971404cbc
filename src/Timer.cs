/*
 * Singleton countdown shown in whole seconds, which ticks a sound in the last three seconds and
 * notifies GameBaseController when time runs out. TimerStart and TimerRestart set the threshold
 * (the GameSettings default when -1 is passed) and reset the elapsed time, colour and tick count.
 * Update advances elapsed time from unscaled frame time unless the timer is disabled or paused, or
 * the time scale is zero. Pause and Resume only toggle a flag, so elapsed time is kept across a
 * pause, while TimerStop resets it.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

    /// <summary>
    /// Set in Awake; the last instance to wake becomes the one Instance returns.
    /// </summary>
    private static Timer _Instance;

    public AudioClip TickClip;
    public AudioClip TimesUpClip;

    private float TimeSincePhaseChange;
    /// <summary>
    /// Number of warning ticks played so far; combined with t, it makes each of the last three
    /// seconds tick once.
    /// </summary>
    private float TickSounds;
    private int TimeThreshold;

    AudioSource Audio;

    Text Text;

    bool TimerEnabled;
    bool Paused;

    Color TimerColor;

    public static Timer Instance
    {
        get
        {
            return _Instance;
        }
    }

    private void Awake()
    {
        _Instance = this;

        Audio = GetComponent<AudioSource>();
        Text = GetComponent<Text>();

        TimerColor = Text.color;
    }

    // Use this for initialization
    void Start () {
        
	}

    public void TimerStart(int timeThreshold = -1)
    {
        if (timeThreshold == -1)
        {
            TimeThreshold = GameSettings.Instance.TimerThreshold;
        }
        else
        {
            TimeThreshold = timeThreshold;
        }

        TimerEnabled = true;
        Paused = false;
        TimeSincePhaseChange = 0;
        Text.color = TimerColor;
        TickSounds = 0;
    }

    /// <summary>
    /// Unlike TimerStart, this leaves Paused unchanged, so a timer restarted while paused stays
    /// paused.
    /// </summary>
    public void TimerRestart(int timeThreshold = -1)
    {
        if (timeThreshold == -1)
        {
            TimeThreshold = GameSettings.Instance.TimerThreshold;
        }
        else
        {
            TimeThreshold = timeThreshold;
        }

        TimeSincePhaseChange = 0;
        Text.color = TimerColor;
        TickSounds = 0;
        TimerEnabled = true;
    }

    public void TimerStop()
    {
        TimerEnabled = false;
        TimeSincePhaseChange = 0;
    }

    // Update is called once per frame
    void Update () {
        if(!TimerEnabled || Paused)
        {
            return;
        }

        // Unscaled time keeps the countdown in real seconds when the game is slowed, but a time
        // scale of exactly zero freezes it.
        TimeSincePhaseChange += Time.timeScale == 0 ? 0 : Time.unscaledDeltaTime;

        // Rounds the remaining time up to whole seconds: with threshold 10, elapsed 0.3 gives
        // (int)9.7 + 1 = 10, and elapsed 9.2 gives 1.
        int t = (int)(TimeThreshold - TimeSincePhaseChange) + 1;

        // At elapsed 0 the formula gives threshold + 1, so the value is clamped.
        if (t > TimeThreshold)
        {
            t = TimeThreshold;
        }

        if (t == TimeThreshold)
        {
            Text.text = TimeThreshold.ToString();
        }
        else
        {
            Text.text = t.ToString();
        }

        // Fires when t + TickSounds equals 3: t 3 with 0 ticks, t 2 with 1, t 1 with 2, and later
        // frames in the same second no longer match; if a frame skips a whole second, the
        // remaining ticks never match.
        if (t <= 3 && TickSounds + t == 3)
        {
            Text.color = Color.red;
            SoundManager.Instance.PlayTimerTick();
            TickSounds++;
        }

        // Compares raw elapsed time, so the display shows 1 until TimerDone writes 0.
        if (TimeSincePhaseChange >= TimeThreshold)
        {
            TimerDone();
        }
    }

    void TimerDone()
    {
        Text.text = "0";
        TimeSincePhaseChange = 0;
        // Disabling here makes OnTimerDone fire once per start.
        TimerEnabled = false;

        GameBaseController.Instance.OnTimerDone();
    }

    public void Pause()
    {
        Paused = true;
    }

    public void Resume()
    {
        Paused = false;
    }

    public bool IsPaused()
    {
        return Paused;
    }
}
