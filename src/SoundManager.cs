/*
 * Central sound player. A lazily found or created, persistent instance loads every clip from
 * Resources folders into name-keyed arrays of variants, and each play call picks one variant at
 * random. Menu and game sounds go out as one-shots on DefaultAudio, scene sounds as one-shots on
 * SceneAudio, and scene ambience as a looped clip on AmbientAudio. Awake records the mixer's
 * starting group volumes, which GetMixerValue uses to turn a 0 to 1 setting into decibels.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Sounds load here, when the instance is first resolved, not in Awake. Awake has already run
    /// on a newly instantiated object, so the mixer defaults exist by then. Each resolution calls
    /// LoadSounds, whose dictionary Adds throw if the same object is loaded twice.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                GameObject SoundManagerGO = GameObject.Find("SoundManager");
                if (!SoundManagerGO)
                {
                    SoundManagerGO = Instantiate(Resources.Load("SoundManager"), Vector3.zero, Quaternion.identity) as GameObject;
                    SoundManagerGO.name = "SoundManager";
                    DontDestroyOnLoad(SoundManagerGO);
                }
                if (SoundManagerGO)
                {
                    _Instance = SoundManagerGO.GetComponent<SoundManager>();
                    _Instance.LoadSounds();
                }

                DontDestroyOnLoad(_Instance);
            }
            
            return _Instance;
        }
    }

    public AudioClip TimerTick;
    public AudioClip TimerTimeout;

    public AudioMixer Mixer;
    public AudioSource DefaultAudio;
    public AudioSource AmbientAudio;
    public AudioSource SceneAudio;

	public Dictionary<string, AudioClip[]> GameSounds = new Dictionary<string, AudioClip[]>();
    public Dictionary<string, AudioClip[]> MenuSounds = new Dictionary<string, AudioClip[]>();
    public Dictionary<string, Dictionary<string, AudioClip[]>> SceneSounds = new Dictionary<string, Dictionary<string, AudioClip[]>>();

    /// <summary>
    /// Bottom of the decibel range; GetMixerValue maps a zero setting to it.
    /// </summary>
    public static float MinMixerValue = -80.0f;
    public Dictionary<string, float> DefaultAudioValues = new Dictionary<string, float>();
    public Dictionary<string, float> PreviousAudioValues = new Dictionary<string, float>();

    /// <summary>
    /// Stores each exposed group volume under its parameter name as the full-volume decibel level.
    /// </summary>
    void Awake()
    {
        float mixerVal;

        Mixer.GetFloat("MasterVolume", out mixerVal);
        DefaultAudioValues.Add("MasterVolume", mixerVal);

        Mixer.GetFloat("MusicVolume", out mixerVal);
        DefaultAudioValues.Add("MusicVolume", mixerVal);

        Mixer.GetFloat("VOVolume", out mixerVal);
        DefaultAudioValues.Add("VOVolume", mixerVal);

        Mixer.GetFloat("SoundVolume", out mixerVal);
        DefaultAudioValues.Add("SoundVolume", mixerVal);
    }

    public void PlayAtomChoosing()
    {
        PlayGameSound("AtomChoosing");
    }

    public void PlayAtomFail()
    {
        PlayGameSound("AtomFail");
    }

    public void PlayBigLetters()
    {
         PlayGameSound("BigLetters");
    }

    public void PlayDrinkingTea()
    {
         PlayGameSound("DrinkingTea");
    }

    public void PlayFistHitCritical()
    {
         PlayGameSound("FistHitCritical");
    }

    public void PlayFistHitNormal()
    {
         PlayGameSound("FistHitNormal");
    }

    public void PlayFistHitLow()
    {
         PlayGameSound("FistHitLow");
    }

    public void PlayRoundBegin()
    {
         PlayGameSound("RoundBegin");
    }

    public void PlaySuddenDeath()
    {
         PlayGameSound("SuddenDeath");
    }

    public void PlayVulnerability()
    {
         PlayGameSound("Vulnerability");
    }

    public void PlayButtonFinish()
    {
        PlayGameSound("ButtonFinish");
    }

    public void PlayPoints()
    {
        PlayGameSound("Points");
    }

    public void PlayPointsKilled()
    {
        PlayGameSound("PointsKilled");
    }

    //MENU///////////////////////////////////////////////
    public void PlayMenuSound(string name)
    {
        // An unknown name throws KeyNotFoundException from the dictionary indexer, here and in
        // PlayGameSound.
        Play(MenuSounds[name]);
    }
    
    //GAME///////////////////////////////////////////////
    public void PlayGameSound(string name)
    {
        Play(GameSounds[name]);
    }

    public void PlaySceneAmbience(string scene)
    {
        // Both the scene and its Ambience entry must exist; every loaded scene has one.
        PlayAmbient(SceneSounds[scene]["Ambience"]);
    }

    public void PlaySceneSound(string scene, string name)
    {
        AudioClip[] clips;

        // The scene key must exist, but a sound the scene lacks is skipped silently, e.g. Pole for
        // any scene but Train.
        if (SceneSounds[scene].TryGetValue(name, out clips))
        {
            PlayScene(clips);
        }
    }

    public void StopSceneAmbience()
    {
        AmbientAudio.Stop();
    }

    public void PlayTimerTick()
    {
        // Stopping first keeps successive ticks from layering; it also cuts off anything else
        // playing on DefaultAudio.
        DefaultAudio.Stop();
        DefaultAudio.PlayOneShot(TimerTick);
    }

    public void PlayTimerTimeout()
    {
        DefaultAudio.Stop();
        DefaultAudio.PlayOneShot(TimerTimeout);
    }

    /////////////////////////////////////////////////////
    public void Play(AudioClip[] lib)
    {
        // Random.Range with int bounds excludes the maximum, so each index 0 to Length-1 is
        // equally likely; an empty array gives index 0 and throws.
        DefaultAudio.PlayOneShot(lib[Random.Range(0, lib.Length)]);
    }

    private void PlayAmbient(AudioClip[] lib)
    {
        // Replaces whatever ambience was looping with one random variant.
        AmbientAudio.clip = lib[Random.Range(0, lib.Length)];
        AmbientAudio.loop = true;
        AmbientAudio.Play();
    }

    private void PlayScene(AudioClip[] lib)
    {
        SceneAudio.PlayOneShot(lib[Random.Range(0, lib.Length)]);
    }

    public AudioClip GetTeaDrinking()
    {
        // Hands back a random tea-drinking variant for the caller to play on its own source.
        return GameSounds["DrinkingTea"][Random.Range(0, GameSounds["DrinkingTea"].Length)];
    }

    ////////////////////////////////////////////////////
    //SOUND LOADING
    public void LoadSounds()
    {
        // Each key is registered once; the path names a Resources folder whose assets become that
        // key's variants.
        LoadSounds("SFX/Menu/BUTTON_CLICK", "ButtonClick", MenuSounds);
        LoadSounds("SFX/Menu/BUTTON_CLICK_DISABLED", "ButtonClickDisabled", MenuSounds);
        LoadSounds("SFX/Menu/BUTTON_HIGHLIGHT", "ButtonHighlight", MenuSounds);
        LoadSounds("SFX/Menu/SELECTION_FISTS_HIT", "SelectionFistsHit", MenuSounds);

        LoadSounds("SFX/Menu/SLIDE_IN_BIG", "SlideInBig", MenuSounds);
        LoadSounds("SFX/Menu/SLIDE_IN_MED", "SlideInMed", MenuSounds);
        LoadSounds("SFX/Menu/SLIDE_OUT_MED", "SlideOutMed", MenuSounds);

        LoadSounds("SFX/Menu/FALL_DOWN_BIG", "FallDownBig", MenuSounds);
        LoadSounds("SFX/Menu/FALL_DOWN_CHARACTER", "FallDownCharacter", MenuSounds);
        
        LoadSounds("SFX/Menu/SCREEN_FADE_OUT", "ScreenFadeOut", MenuSounds);
        LoadSounds("SFX/Menu/SCREEN_FADE_IN", "ScreenFadeIn", MenuSounds);

        LoadSounds("SFX/Game/ATOM_CHOOSING", "AtomChoosing", GameSounds);
        LoadSounds("SFX/Game/ATOM_FAIL", "AtomFail", GameSounds);
        LoadSounds("SFX/Game/BIG_LETTERS", "BigLetters", GameSounds);
        LoadSounds("SFX/Game/BUTTON_FINISH", "ButtonFinish", GameSounds);
        LoadSounds("SFX/Game/DRINKING_TEA", "DrinkingTea", GameSounds);
        LoadSounds("SFX/Game/FIST_HIT_CRITICAL", "FistHitCritical", GameSounds);
        LoadSounds("SFX/Game/FIST_HIT_LOW", "FistHitLow", GameSounds);
        LoadSounds("SFX/Game/FIST_HIT_NORMAL", "FistHitNormal", GameSounds);
        LoadSounds("SFX/Game/POINTS", "Points", GameSounds);
        LoadSounds("SFX/Game/POINTS_KILLED", "PointsKilled", GameSounds);
        
        LoadSounds("SFX/Game/ROUND_BEGIN", "RoundBegin", GameSounds);
        LoadSounds("SFX/Game/SUDDEN_DEATH", "SuddenDeath", GameSounds);
        LoadSounds("SFX/Game/VULNERABILITY_HAND_SLIDE_IN", "Vulnerability", GameSounds);

        //Timer ticker
        Object[] sounds = Resources.LoadAll("SFX/Game/TIMER_TICK");
        // Timer clips are picked by asset name from the folder; if a name is absent, the field
        // keeps its inspector value.
        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].name == "TIMER_TICK_LP")
            {
                TimerTick = (AudioClip)sounds[i];
            }

            if (sounds[i].name == "TIMER_TIMEOUT")
            {
                TimerTimeout = (AudioClip)sounds[i];
            }
        }

        LoadSceneSounds();
    }

    private void LoadSceneSounds()
    {
        // Each scene's dictionary is registered before it is filled; the same reference is filled
        // afterwards.
        Dictionary<string, AudioClip[]> lib = new Dictionary<string, AudioClip[]>();

        //PARROT
        SceneSounds.Add("Parrot", lib);

        LoadSounds("SFX/Scenes/Parrot/AMBIENCE", "Ambience", lib);
        LoadSounds("SFX/Scenes/Parrot/CRITICAL", "Critical", lib);
        LoadSounds("SFX/Scenes/Parrot/SELECTION", "Selection", lib);
        LoadSounds("SFX/Scenes/Parrot/TURN", "Turn", lib);

        //TRAIN
        lib = new Dictionary<string, AudioClip[]>();
        SceneSounds.Add("Train", lib);

        LoadSounds("SFX/Scenes/Train/AMBIENCE", "Ambience", lib);
        LoadSounds("SFX/Scenes/Train/CRITICAL", "Critical", lib);
        LoadSounds("SFX/Scenes/Train/SELECTION", "Selection", lib);
        LoadSounds("SFX/Scenes/Train/POLE", "Pole", lib);
        LoadSounds("SFX/Scenes/Train/TURN", "Turn", lib);

        //Heaven
        lib = new Dictionary<string, AudioClip[]>();
        SceneSounds.Add("Heaven", lib);

        LoadSounds("SFX/Scenes/Heaven/AMBIENCE", "Ambience", lib);
        LoadSounds("SFX/Scenes/Heaven/SELECTION", "Selection", lib);

        //Hospital
        lib = new Dictionary<string, AudioClip[]>();
        SceneSounds.Add("Hospital", lib);

        LoadSounds("SFX/Scenes/Hospital/AMBIENCE", "Ambience", lib);
        // Hospital registers the PING folder under both Selection and Ping, so either name plays
        // the same clips.
        LoadSounds("SFX/Scenes/Hospital/PING", "Selection", lib);
        LoadSounds("SFX/Scenes/Hospital/PING", "Ping", lib);

        //Lake
        lib = new Dictionary<string, AudioClip[]>();
        SceneSounds.Add("Lake", lib);

        LoadSounds("SFX/Scenes/Lake/AMBIENCE", "Ambience", lib);
        LoadSounds("SFX/Scenes/Lake/SELECTION", "Selection", lib);

        //Gym
        lib = new Dictionary<string, AudioClip[]>();
        SceneSounds.Add("Gym", lib);

        // Gym has only ambience, so PlaySceneSound for Gym plays nothing.
        LoadSounds("SFX/Scenes/Gym/AMBIENCE", "Ambience", lib);
    }

    private void LoadSounds(string path, string name, Dictionary<string, AudioClip[]> libsDictionary)
    {
        // Resources.LoadAll returns every asset under the path: a non-clip asset fails the cast,
        // and an empty folder registers an empty array.
        Object[] sounds = Resources.LoadAll(path);
        AudioClip[] lib = new AudioClip[sounds.Length];
        for (int i = 0; i < sounds.Length; i++)
        {
            lib[i] = (AudioClip)sounds[i];
        }
        // Dictionary.Add throws ArgumentException if the key is already present.
        libsDictionary.Add(name, lib);
    }

    //UTILITY/////////////////////////////////////////////////

    public float GetMixerValue(string name, float value)
    {
        // Linear in decibels: with a default of 0 dB, a value of 0.5 gives -80 + 0.5 × 80 = -40
        // dB, 0 gives -80, and 1 restores the default. Unknown names throw.
        return MinMixerValue + value * (DefaultAudioValues[name] - MinMixerValue);
    }

    //PRIVATE//////////////////////////////////////////////////
    private static SoundManager _Instance;
}
