/*
 * Sets up and runs one match scene. Awake creates the grammar-specific atom manager, spawns both
 * gentlemen and resets the win/lose state. It then spawns the game controller for the game type,
 * with LoadScene loading the scene's voice-over lines, roles, intro and outro. In network play the
 * master loads first and waits for a handshake before spawning its controller and sending the role
 * assignment, while the other client spawns its controller at once and loads the scene only when
 * the roles arrive through OnSceneRoles. Update tracks story time and ends the match on disconnect
 * through CloseScene, which moves to the win/lose scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake by whichever instance wakes last.
    /// </summary>
    static SceneController _Instance;
    public static SceneController Instance { get { return _Instance; } }

    public string SceneName;

    public Intro Intro;
    public Tutorial Tutorial;
    public Fail Fail;
    public Outro Outro;

    public AudioSource InGameMusic;

    public PointsInflicted PointsPrefab;

    public AudioSource Audio;
    public AudioClip[] TestClips;

    public Indicator[] Indicators;

    public Sprite FullCup;
    public Sprite EmptyCup;

    public GameObject MainCamera;

    /// <summary>
    /// Awake overwrites slots 0 and 1 with the two created gentlemen, so the array must have at
    /// least two elements.
    /// </summary>
    public PersonController[] Players;

    public SinglePlayerGameController      SinglePlayerGameControllerPrefab;
    public MultiLocalGameController        MultiLocalGameControllerPrefab;
    public MultiMasterGameController       MultiMasterGameControllerPrefab;
    public MultiSlaveGameController        MutliSlaveGameControllerPrefab;
    public TutorialGameController          TutorialGameControllerPrefab;
    public PersonController                GentelmanControllerPrefab;

    /// <summary>
    /// Maps role index 0 or 1 to a player index; built by ChooseRoles, or on the non-master client
    /// received through OnSceneRoles.
    /// </summary>
    public Dictionary<int, int> RoleIndexToPlayerIndex;

    public bool SceneLoaded;

    GameObject NetController;
    public PhotonView NetControllerPhotonView;

    /// <summary>
    /// WaitingForHandshake is set only by the master while its controller is not yet spawned; the
    /// other two flags record each direction of the handshake.
    /// </summary>
    bool WaitingForHandshake;
    bool HandshakeSended;
    bool HandshakeReceived;

    /// <summary>
    /// True once this client has both sent its handshake and received the other's, in either order.
    /// </summary>
    public bool AreTwoPlayersInGame()
    {
        return HandshakeSended && HandshakeReceived;
    }

    /// <summary>
    /// Set on application quit so that OnDestroy skips its asset and audio unloading during
    /// shutdown.
    /// </summary>
    bool IsQuiting;

    void Awake()
    {
        _Instance = this;

        // The atom manager must exist before PrepareGame below and before LoadScene calls
        // AtomManager.Instance.LoadScene.
        if (GameSettings.Instance.NewGrammar)
        {
            NGAtomManager.CreateSingleton();
        }
        else
        {
            OldAtomManager.CreateSingleton();
        }
        // Player 0 gets true and player 1 false as CreateGentelman's second argument; both
        // voice-over sets are loaded here, before LoadScene loads their scene-specific lines.
        Players[0] = GentelmanManager.Instance.CreateGentelman(GameSettings.Instance.GentelmanOneId, true);
        Players[1] = GentelmanManager.Instance.CreateGentelman(GameSettings.Instance.GentelmanTwoId, false);
        VOManager.Instance.Load(Players[0].VoiceOverID);
        VOManager.Instance.Load(Players[1].VoiceOverID);

        AtomManager.Instance.PrepareGame();

        Audio = GetComponent<AudioSource>();

        // Clears results left by any previous match so the win/lose scene reflects only this one.
        GameSettings.Instance.FinalWinner           = WinLoseController.WinLoseFinalWinner.NONE;
        GameSettings.Instance.WinLoseRematchReceived = false;
        GameSettings.Instance.WinLoseRandomRematchReceived = false;

        GameSettings.IsFreshRemoteOpponentState = false;

        // Left unassigned only on the master-client path, which returns before the shared setup
        // below.
        GameBaseController GameController;

        switch(GameSettings.Instance.GameType)
        {
            case GameSettings.EGameType.SINGLEPLAYER:
                LoadScene();
                if (GameSettings.Instance.IsTutorial())
                {
                    GameController = Instantiate(TutorialGameControllerPrefab, Vector3.zero, Quaternion.identity);  
                }
                else
                {
                    GameController = Instantiate(SinglePlayerGameControllerPrefab, Vector3.zero, Quaternion.identity);  
                }
                break;
            case GameSettings.EGameType.LOCAL_MULTIPLAYER:
                LoadScene();
                GameController = Instantiate(MultiLocalGameControllerPrefab, Vector3.zero, Quaternion.identity);  
                break;
            case GameSettings.EGameType.MULTIPLAYER:
                NetController = GameSettings.Instance.GetNetController();
                NetControllerPhotonView = NetController.GetComponent<PhotonView>();
                // The master loads the scene and chooses roles now but defers its controller until
                // OnHandshake, so it skips the shared setup and DisableIndicators; OnHandshake
                // assigns Players and CameraController itself.
                if (PhotonNetwork.isMasterClient)
                {
                    LoadScene();
                    WaitingForHandshake = true;
                    NetSendHandshake();
                    return;
                }
                else
                {
                    // The non-master spawns its controller at once but does not call LoadScene
                    // here; its scene loads when OnSceneRoles delivers the master's roles.
                    GameController = Instantiate(MutliSlaveGameControllerPrefab, Vector3.zero, Quaternion.identity);  
                    NetSendHandshake();
                }
                break;
            default:
                // Any other game type falls back to the single-player controller without loading
                // the scene.
                GameController = Instantiate(SinglePlayerGameControllerPrefab, Vector3.zero, Quaternion.identity);  
                break;
        }
        GameController.Players = Players;
        GameController.CameraController = MainCamera.GetComponent<CameraController>();

        GameController.DisableKeyboardNavigation();
        GameController.gameObject.SetActive(true);

        DisableIndicators();
    }

    void Start()
    {
        SoundManager.Instance.PlaySceneAmbience(SceneName);
    }

    void OnApplicationQuit()
    {
        IsQuiting = true;
    }

    /// <summary>
    /// When the scene is destroyed by a scene change, frees unreferenced assets, forces a garbage
    /// collection and drops the decoded audio of clips not marked to preload; on application quit
    /// all of this is skipped.
    /// </summary>
    void OnDestroy()
    {
        if (!IsQuiting)
        {
            Debug.Log("UnloadUnusedAssets && GC.Collect");
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            Debug.Log("UnloadAudioData");
            AudioClip[] AudioClips = Resources.FindObjectsOfTypeAll<AudioClip>();
            if (AudioClips != null)
            {
                foreach(AudioClip Clip in AudioClips)
                {
                    if (!Clip.preloadAudioData)
                    {
                        Clip.UnloadAudioData();
                    }
                }
            }
        }
    }

    void Update()
    {
        // In story single-player, adds real (unscaled) seconds to gentleman one's tournament time
        // while the game is not paused, creating the entry at 0 on first use.
        if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && 
            GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY &&
            GameBaseController.Instance && 
            !GameBaseController.Instance.Paused)
        {
            if (!GameState.Instance.GetData().GentelmanTournamentTime.ContainsKey(GameSettings.Instance.GentelmanOneId))
            {
                GameState.Instance.GetData().GentelmanTournamentTime.Add(GameSettings.Instance.GentelmanOneId, 0);
            }
            GameState.Instance.GetData().GentelmanTournamentTime[GameSettings.Instance.GentelmanOneId] += Time.unscaledDeltaTime;
        }

        // In network play, while GameController.GCInstance is not set, any of these ends the match
        // as a disconnect: no connection, no room, or fewer than 2 players in the room.
        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER && !GameController.GCInstance)
        {
            if (!PhotonNetwork.connected || (PhotonNetwork.connected && ( PhotonNetwork.room == null || (PhotonNetwork.room != null && PhotonNetwork.room.playerCount < 2))))
            {
                GameSettings.Instance.WinLoseDisconnected = true;
                CloseScene();
                return;
            }   
        }
    }

    void CloseScene()
    {
        SoundManager.Instance.StopSceneAmbience();

        // Outside network play this always runs; in network play it runs only if no controller
        // exists or the controller has not yet recorded the win/lose update, so the state is saved
        // once per controller.
        if (GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER || 
            !GameBaseController.Instance || !GameBaseController.Instance.WasUpdateMultiplayerWinLoseType)
        {
            GameSettings.Instance.UpdateMultiplayerWinLoseType();
            if (GameBaseController.Instance)
            {
                GameBaseController.Instance.WasUpdateMultiplayerWinLoseType = true;
            }
            GameState.Instance.Save();
        }

        GameSettings.Instance.StartWithFadeIn = true;
        // Loads the win/lose scene, which starts with a fade-in.
        GameSettings.Instance.LoadScene("winlose", true);
    }

    /// <summary>
    /// chooseRoles is false only when the roles came from the master through OnSceneRoles.
    /// </summary>
    void LoadScene(bool chooseRoles = true)
    {
        VOManager.Instance.LoadScene(Players[0].VoiceOverID, SceneName);
        VOManager.Instance.LoadScene(Players[1].VoiceOverID, SceneName);

        if (chooseRoles)
        {
            ChooseRoles();
        }

        // Intro and Outro are optional scene components; the outro has two variants, 0 and 1,
        // which are loaded after Outro.Setup.
        if (this.Intro != null) LoadIntro();
        if (this.Outro != null)
        {
            this.Outro.Setup();
            LoadOutro(0);
            LoadOutro(1);
        }

        AtomManager.Instance.LoadScene(SceneName);

        // In Awake, LoadScene runs before the controller is instantiated, so OnSceneLoaded is
        // called only if GameBaseController.Instance is already set at that point.
        SceneLoaded = true;

        if (GameBaseController.Instance != null)
        {
            GameBaseController.Instance.OnSceneLoaded();
        }
    }

    /// <summary>
    /// Reads Resources JSON/Scenes/&lt;SceneName&gt;/Intro/Intro, turning each IntroRow entry into
    /// a Sentence of GentelmanIndex, Text and ID; if the asset is missing, IntroText is null and
    /// the .text access throws.
    /// </summary>
    void LoadIntro()
    {
        if (this.Intro == null) return;

        Debug.Log("LoadIntro");
        print("LoadIntro: ");

        TextAsset IntroText = Resources.Load("JSON/Scenes/" + SceneName + "/Intro/Intro") as TextAsset;
        JSONObject Node = new JSONObject(IntroText.text, -2, false, false);

        JSONObject Row = Node.GetField("IntroRow");
        foreach (JSONObject El in Row.list)
        {
            Sentence Sentence = new Sentence((int)El.GetField("GentelmanIndex").i, El.GetField("Text").str, El.GetField("ID").str);
            this.Intro.AddSentence(Sentence);
        }
    }

    /// <summary>
    /// For index 1 the asset path is JSON/Scenes/&lt;SceneName&gt;/Outro1/Outro1 and the array
    /// field is Outro1Row; the sentences go to that outro variant.
    /// </summary>
    void LoadOutro(int index)
    {
        if (this.Outro == null) return;

        print("LoadOutro: ");

        TextAsset OutroText = Resources.Load("JSON/Scenes/" + SceneName + "/Outro" + index + "/Outro" + index) as TextAsset;
        JSONObject Node = new JSONObject(OutroText.text, -2, false, false);

        JSONObject Row = Node.GetField("Outro"+ index + "Row");
        foreach (JSONObject El in Row.list)
        {
            Sentence Sentence = new Sentence((int)El.GetField("GentelmanIndex").i, El.GetField("Text").str, El.GetField("ID").str);
            this.Outro.AddSentence(index, Sentence);
        }
    }

    /// <summary>
    /// Role 0 gets a player index and role 1 gets (x + 1) % 2. With a fixed story role of 1, role 0
    /// maps to player 1 and role 1 to (1 + 1) % 2 = 0. With no fixed role (-1), the integer
    /// Random.Range(0, 2) picks 0 or 1, since its upper bound is exclusive.
    /// </summary>
    public void ChooseRoles()
    {
        RoleIndexToPlayerIndex = new Dictionary<int, int>();

        if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && 
            GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY && GameSettings.Instance.SingleStoryModeRole != -1)
        {
            RoleIndexToPlayerIndex.Add(0, GameSettings.Instance.SingleStoryModeRole);
            RoleIndexToPlayerIndex.Add(1, (GameSettings.Instance.SingleStoryModeRole + 1) % 2);
        }
        else
        {
            RoleIndexToPlayerIndex.Add(0, Random.Range(0, 2));
            RoleIndexToPlayerIndex.Add(1, (RoleIndexToPlayerIndex[0] + 1) % 2);
        }
    }

    /// <summary>
    /// This and the next two methods pass the same call to each entry of Indicators.
    /// </summary>
    public void StartIndicators(int index)
    {
        for (int i = 0; i < Indicators.Length; i++)
        {
            Indicators[i].OnRoundBegin(index);
        }
    }

    public void SwitchIndicators()
    {
        for (int i = 0; i < Indicators.Length; i++)
        {
            Indicators[i].Switch();
        }
    }

    public void DisableIndicators()
    {
        for (int i = 0; i < Indicators.Length; i++)
        {
            Indicators[i].Disable();
        }
    }

    /// <summary>
    /// Sends the handshake to the other client. If OSNetViewController already reports a received
    /// handshake, it is handled at once through OnHandshake.
    /// </summary>
    void NetSendHandshake()
    {
        NetControllerPhotonView.RPC("OnHandshake", PhotonTargets.Others);
        HandshakeSended = true;
        if (OSNetViewController.Instance.CheckHandshake())
        {
            OnHandshake();
        }
    }

    /// <summary>
    /// The non-master answers a received handshake with its own, which lets the master learn the
    /// other side is ready. The master, if still waiting from Awake, spawns its controller and
    /// clears the wait so later handshakes do nothing. It then sends the roles chosen in its own
    /// LoadScene.
    /// </summary>
    public void OnHandshake()
    {
        HandshakeReceived = true;
        if (!PhotonNetwork.isMasterClient)
        {
            NetSendHandshake();
        }
        else
        {
            if (WaitingForHandshake)
            {
                MultiMasterGameController GameController = Instantiate(MultiMasterGameControllerPrefab, Vector3.zero, Quaternion.identity);  
                
                GameController.Players           = Players;
                GameController.CameraController  = MainCamera.GetComponent<CameraController>();

                WaitingForHandshake = false;
                NetSendSceneRoles();
            }
        }
    }

    /// <summary>
    /// Sends the two mappings as ints; RoleIndexToPlayerIndex must hold keys 0 and 1, which the
    /// master's LoadScene in Awake sets through ChooseRoles.
    /// </summary>
    void NetSendSceneRoles()
    {
        NetControllerPhotonView.RPC("OnSceneRoles", PhotonTargets.Others, RoleIndexToPlayerIndex[0], RoleIndexToPlayerIndex[1]);
    }

    /// <summary>
    /// Rebuilds the role map from the master's values and loads the scene without choosing roles,
    /// so both clients share the same assignment.
    /// </summary>
    public void OnSceneRoles(int roleOnePlayerIndex, int roleTwoPlayerIndex)
    {
        Debug.Log("OnSceneRoles");
        RoleIndexToPlayerIndex = new Dictionary<int, int>();

        RoleIndexToPlayerIndex.Add(0, roleOnePlayerIndex);
        RoleIndexToPlayerIndex.Add(1, roleTwoPlayerIndex);

        LoadScene(false);
    }

    /// <summary>
    /// Finds one side's UI by fixed hierarchy paths, with Side as Left or Right. GameObject.Find
    /// returns null for a missing path, so the GetComponent calls throw if the scene layout
    /// differs.
    /// </summary>
    public void SetupGentelman(PersonController gentelman, bool onLeft)
    {
        string Side = onLeft ? "Left" : "Right";

        // Each hand button reports its slot, 0 or 1, to OnHandButton.
        HandButton HandButton               = GameObject.Find("/InGameUI/" + Side + "Cards/HandAndTea/Hand/Button").GetComponent<HandButton>();
        HandButton.onClick.AddListener(delegate{ gentelman.OnHandButton(0); } );
        gentelman.Hand[0] = HandButton;

        HandButton                          = GameObject.Find("/InGameUI/" + Side + "Cards/HandAndTea/Hand/Button2").GetComponent<HandButton>();
        HandButton.onClick.AddListener(delegate{ gentelman.OnHandButton(1); } );
        gentelman.Hand[1] = HandButton;

        print("/InGameUI/" + Side + "Cards/Pass");
        GentelmanButton PassButton          = GameObject.Find("/InGameUI/" + Side + "Cards/Pass").GetComponent<GentelmanButton>();
        // The pass and tea buttons both notify the gentleman and mark the button as used.
        PassButton.onClick.AddListener(delegate{ gentelman.OnPassed(true); } );
        PassButton.onClick.AddListener(delegate{ PassButton.OnUsed(); } );
        gentelman.Pass = PassButton;

        GentelmanButton TeaButton           = GameObject.Find("/InGameUI/" + Side + "Cards/HandAndTea/Tea").GetComponent<GentelmanButton>();
        TeaButton.onClick.AddListener(delegate{ gentelman.OnDrinkTea(); } );
        TeaButton.onClick.AddListener(delegate{ TeaButton.OnUsed(); } );
        gentelman.CupButton = TeaButton;

        gentelman.CardsUI                   = GameObject.Find("/InGameUI/" + Side + "Cards").GetComponent<CardsUI>();
        gentelman.Cup                       = GameObject.Find("tea" + Side + "GFX");
        gentelman.HPBar                     = GameObject.Find("/InGameUI/HPBar" + Side + "/HPBar").GetComponent<RectTransform>();
        gentelman.HPBarBonus                = GameObject.Find("/InGameUI/HPBar" + Side + "/HPBarBonus").GetComponent<RectTransform>();
        // The HP destination marker and the points spawn come from the opposite side, the
        // opponent's bar and speech bubble; everything else uses this side.
        gentelman.HPDestMarker              = GameObject.Find("/InGameUI/HPBar" + (onLeft ? "Right" : "Left") + "/Marker");
        gentelman.GentelmanNameUI           = GameObject.Find("/InGameUI/HPBar" + Side + "/Name").GetComponent<UnityEngine.UI.Text>();
        gentelman.SentenceUI                = GameObject.Find("/InGameUI/SpeechBubbles/" + Side).GetComponent<SentenceUI>();
        gentelman.PointsSpawn               = GameObject.Find("/InGameUI/SpeechBubbles/" + (onLeft ? "Right" : "Left") + "/Notifier");
        gentelman.SideNotifierUI            = GameObject.Find("/InGameUI/" + Side + "SideNotifiers").GetComponent<SideNotifierUIController>();
        // Left is player index 0 and right is 1.
        gentelman.Index                     = onLeft ? 0 : 1;
        gentelman.transform.position              = GameObject.Find(Side + "GentelmanPosition").transform.position;

    }
}
