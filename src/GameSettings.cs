/*
 * Holds the game's shared settings, tuning values and the state of a multiplayer match, as one
 * component that other code reaches through the static Instance property. The first read of
 * Instance finds the scene object named GameSettings, or creates one from a Resources prefab,
 * keeps it across scene loads and loads the scene portraits and icons into it. Unity focus and
 * pause callbacks pause single-player games, lock or release the cursor and end the Photon
 * session. At the end of a multiplayer match, UpdateMultiplayerWinLoseType turns the controllers'
 * state into a result and updates the saved counters, and ResetMultiplayerData clears the
 * per-match fields. NextTurnTypingListener, at the end of typing, either runs a bonus-turn
 * callback or advances the turn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameSettings : MonoBehaviour 
{
    /// <summary>
    /// IsTutorial, IsTwitch and the pause handlers branch on this value; a MULTIPLAYER game is
    /// never paused automatically when the app loses focus.
    /// </summary>
    public enum EGameType
    {
        SINGLEPLAYER,
        LOCAL_MULTIPLAYER,
        MULTIPLAYER,
    }

    /// <summary>
    /// Only read together with GameType SINGLEPLAYER: the two tutorial values make IsTutorial true
    /// and STORY makes IsTournament true.
    /// </summary>
    public enum ESinglePlayerGameType
    {
        TUTORIAL_BASIC = 0,
        TUTORIAL_ADVANCED,
        INSTANT,
        STORY,
    }

    public enum EOnlineMultiPlayerGameType
	{
		PUBLIC = 0,
		PRIVATE,
    }

    public EGameType GameType;
    public ESinglePlayerGameType SinglePlayerGameType;
    public EOnlineMultiPlayerGameType OnlineMultiPlayerGameType;

    [HideInInspector]
    public int NetGentelmanIndex = 0;
    /// <summary>
    /// Filled on the first read of Instance; while it is non-null the getter returns it without any
    /// lookup.
    /// </summary>
    private static GameSettings _Instance = null;
    /// <summary>
    /// Lookup order: first a GameObject named "GameSettings" in the loaded scenes, then the
    /// Resources prefab of the same name. Portraits and icons are loaded each time the cache is
    /// filled, not in Awake.
    /// </summary>
    public static GameSettings Instance
    {
        get
        {
            if (_Instance == null)
            {
                GameObject go = GameObject.Find("GameSettings");
                if (!go)
                {
                    go = Instantiate(Resources.Load("GameSettings"), Vector3.zero, Quaternion.identity) as GameObject;
                    // Instantiate appends "(Clone)" to the name, so the object is renamed to let
                    // later GameObject.Find calls match it.
                    go.name = "GameSettings";
                    DontDestroyOnLoad(go);
                }

                if (go)
                {
                    _Instance = go.GetComponent<GameSettings>();
                    _Instance.ScenePortraits = Resources.LoadAll<Sprite>( "GFX/Scenes/Scenes" );
                    _Instance.LoadIcons();
                }

                // Marks the object as persistent also in the case where it was found in the scene
                // rather than created here.
                DontDestroyOnLoad(_Instance);
            }
            return _Instance;
        }
    }

    public static bool IsSomeFreshNewUnlock = false;

	public bool NewGrammar = true;
	public string DefaultAIStrategy = "predicate_cont";

    public int TimerThreshold = 10;

    public int MultiOpponentWinsCount = 0;
    public int MultiOpponentLosesCount = 0;
    public int MultiOpponentAbandonedCount = 0;
    public int MultiOpponentRankingPlace = 0;

    /// <summary>
    /// These static flags belong to the class rather than the object. ResetMultiplayerData clears
    /// the first three, but it does not touch IsFreshRemoteOpponentState or
    /// WasUpdateOpponentMultiStateAfterLoadScene.
    /// </summary>
    public static bool OpponentIsReadyToReceiving = false;
    public static bool DoOnRemoteOpponentState = false;
    public static bool DoOnRemoteOpponentIsReadyToStart = false;
    public static bool IsFreshRemoteOpponentState = false;
    public static bool WasUpdateOpponentMultiStateAfterLoadScene = false;

	public string GentelmanOneId = "John";
	public string GentelmanTwoId = "Margaret";

	public string GentelmanOneName = string.Empty;
	public string GentelmanTwoName = string.Empty;

    public string NetMyGentelmanId = "John";
    public string NetMySceneId = "Parrot";
    public string NetOpponentGentelmanId = string.Empty;
    public string NetOpponentSceneId = string.Empty;

    public string NetOpponentPlatform = string.Empty;

    public string SceneId = "Parrot";

    public string NetOpponentMatchVer = string.Empty;

    [Header( "Photon Multiplayer Game Version" )]
    public string PhotonMultiVer = "1.00";
    public List< MatchVerDesc > MultiVerDiffDesc = new List< MatchVerDesc >();

    [Header( "Internal MatchMaking Version" )]
    public string CurrentMatchVer = "1.00";
    public List< MatchVerDesc > MatchVerDiffDesc = new List< MatchVerDesc >();

    /// <summary>
    /// Serializable so that entries can be edited in the inspector lists above. Each entry links a
    /// version string to the characters and scenes it adds and a text description, shown in a text
    /// area of 3 to 12 lines.
    /// </summary>
    [System.Serializable]
    public class MatchVerDesc
    {
        public string ForMatchVer = string.Empty;
        public List< string > NewCharacters = new List< string >();
        public List< string > NewScenes = new List< string >();
        [TextAreaAttribute(3, 12)]
        public string DiffDesc;
    }

    public string MultiOpponentNickName = string.Empty;
    public int GentelmenOneHP = 15;
    public int GentelmenTwoHP = 15;
    public bool EnableVO;
    public int MediumHitThreshold = 10;
    public int CriticalHitThreshold = 12;
    public int NearDeathThreshold = 10;

    public float VulnerabilityMultiplayer = 2f;
    public float SceneRestrictedAtomMultiplayer = 1.5f;
    public float GentelmanRestrictedAtomMultiplayer = 1.5f;

    public int MinCloseGroupAtoms = 2;
    public float NotifierTimeout = 1f;
    public float IntroOutroLag = 0.35f;

    public int FailPoints = 3;
    public int FailPointsMultiplierEveryNextFail = 2;
    public AnimationCurve ShakeCurve;

    public float PortraitsOffset = 250;
    public float PortraitsOffsetSpeed = 0.3f;

    public bool AndCarryOn = false;
    /// <summary>
    /// With the defaults, the no, one and two chances add up to 1.0 (0.1 + 0.65 + 0.25), while
    /// AndOnHandPropability is a separate value.
    /// </summary>
    public float AndNoPropability = 0.1f;
    public float AndOnePropability = 0.65f;
    public float AndTwoPropability = 0.25f;
    public float AndOnHandPropability = 0.25f;

	public float TwitchBaseScore = 10f;
	public Texture2D CursorTexture;

    public bool TwitchEnabled = false;
    public bool RemoteTwitch = false;

    public Dictionary< string, Sprite> Icons = new Dictionary< string, Sprite >();
    [HideInInspector]
    public int SingleStoryModeRole = 1;    // 1 - Attacking Player, 2 - Defending Player
	public float TimeoutDisableUITime = 1f;
	public float PauseBetweenTurns = 1f;
    public bool StartWithFadeIn = true;

    public Sprite[] ScenePortraits;

    /// <summary>
    /// Backing field of LastWasSelectionScene, set back to false in Awake.
    /// </summary>
    bool MyLastWasSelectionScene = false;
    public bool LastWasSelectionScene
    {
        get
        {
            return MyLastWasSelectionScene;
        }
        set
        {
            MyLastWasSelectionScene = value;
        }
    }

    /// <summary>
    /// Starts as SINGLE_LOSE; UpdateMultiplayerWinLoseType overwrites it when it reaches a result.
    /// </summary>
    public WinLoseController.WinLose WinLoseType = WinLoseController.WinLose.SINGLE_LOSE;

	[Header("Only For Debuging:")]
	public float InEditorMenuSpeed = 3f;
	public float InEditorGameSpeed = 3f;

    [HideInInspector]
    public string WinLoseAvailableScenes = string.Empty;

    public WinLoseController.WinLoseFinalWinner FinalWinner = WinLoseController.WinLoseFinalWinner.NONE;

    [Header("Debug Logs:")]
    public bool ShowFadeLogs;
    public bool ShowPhotonLogs;
    public bool ShowMultiplayerLogs;
    public bool ShowLoadResourceLogs;

    /// <summary>
    /// IsAppFocus starts true, so the custom cursor is applied on the first Awake unless a
    /// focus-loss callback has already run.
    /// </summary>
    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if ( IsAppFocus )
        {
            SetCustomCursor();
        }
        LastWasSelectionScene = false;
        if ( ShowPhotonLogs )
        {
            PhotonNetwork.logLevel = PhotonLogLevel.Full;
        }
    }

    /// <summary>
    /// Returns without changing anything unless both controllers exist and two players are in the
    /// game. A finished game with a winner comes first; only without one does abandonment, then
    /// disconnection, decide the result. Each result that is settled here takes one from
    /// MultiAbandonedCount and adds to the wins or loses counter in GameState.
    /// </summary>
    public void UpdateMultiplayerWinLoseType()
    {
        if (!GameBaseController.Instance)
        {
            Debug.LogError( "No GameBaseController.Instance!" );
            return;
        }

        if (!SceneController.Instance)
        {
            Debug.LogError( "No SceneController.Instance!" );
            return;
        }

        if ( !SceneController.Instance.AreTwoPlayersInGame() )
        {
            Debug.LogError( "SceneController.Instance.AreTwoPlayersInGame() == false!" );
            return;
        }

        bool isGameFinishedAndIsSomeWinner = false;
        if ( SceneController.Instance &&
             GameBaseController.Instance.IsGameFinished() &&
             GameBaseController.Instance.GetWinnerIndex() != -1 )
        {
            Debug.LogError( "isGameFinishedAndIsSomeWinner!" );
            isGameFinishedAndIsSomeWinner = true;
        }

        if ( !isGameFinishedAndIsSomeWinner && ( GameBaseController.Instance.IsAbandoned() || GameBaseController.Instance.IsOpponentAbandoned() ) )
        {
            Instance.WinLoseType = WinLoseController.WinLose.MULTIPLAYER_ABANDONED;
            if ( !GameBaseController.Instance.IsAbandonedInGame() )
            {
                if ( SceneController.Instance )
                {
                    GameState.Instance.GetData().MultiAbandonedCount --;
                }

                if ( GameBaseController.Instance.IsOpponentAbandonedInGame() )
                {
                    GameState.Instance.GetData().MultiWinsCount ++;
                    if ( SceneController.Instance )
                    {
                        Instance.FinalWinner = WinLoseController.WinLoseFinalWinner.ME;
                    }
                }
            }
        }
        else
        if ( !isGameFinishedAndIsSomeWinner && GameBaseController.Instance.IsDisconnected() )
        {
            Instance.WinLoseType = WinLoseController.WinLose.MULTIPLAYER_DISCONNECTED;
        }
        else
        {
            int localPlayerIndex = -1;
            // Compares exact runtime types, so the local index is found only for these two
            // controller classes; any other controller leaves -1.
            if ( GameBaseController.Instance.GetType() == typeof( MultiMasterGameController ) )
            {
                localPlayerIndex = ( (MultiMasterGameController)GameBaseController.Instance ).LocalPlayerIndex;
            }
            else
            if ( GameBaseController.Instance.GetType() == typeof( MultiSlaveGameController ) )
            {
                localPlayerIndex = ( ( MultiSlaveGameController ) GameBaseController.Instance ).LocalPlayerIndex;
            }

            // Here the method returns before setting WinLoseType, so the result from any earlier
            // call stays in place.
            if ( localPlayerIndex == -1 )
            {
                Debug.LogError( "localPlayerIndex == -1 because GameBaseController.Instance.GetType() = " + GameBaseController.Instance.GetType() );
                return;
            }

            // Example: winner index 1 and local index 1 give MULTIPLAYER_WIN; winner index -1
            // never equals a valid local index, so it gives MULTIPLAYER_LOSE.
            Instance.WinLoseType = GameBaseController.Instance.GetWinnerIndex() == localPlayerIndex ? WinLoseController.WinLose.MULTIPLAYER_WIN : WinLoseController.WinLose.MULTIPLAYER_LOSE;
            if ( SceneController.Instance )
            {
                GameState.Instance.GetData().MultiAbandonedCount --;
                if ( Instance.WinLoseType == WinLoseController.WinLose.MULTIPLAYER_WIN )
                {
                    GameState.Instance.GetData().MultiWinsCount ++;
                    Instance.FinalWinner = WinLoseController.WinLoseFinalWinner.ME;
                }
                else
                if ( Instance.WinLoseType == WinLoseController.WinLose.MULTIPLAYER_LOSE )
                {
                    GameState.Instance.GetData().MultiLosesCount ++;
                    Instance.FinalWinner = WinLoseController.WinLoseFinalWinner.OPPONENT;
                }
            }
        }
    }

	void LateUpdate()
	{
	}

    /// <summary>
    /// Clears the opponent's statistics, the player names, the win/lose flags, the available scenes
    /// and FinalWinner. HandshakeReceived, WinLoseType and the Net*Id fields keep their values.
    /// </summary>
    public void ResetMultiplayerData()
    {
        MultiOpponentNickName = string.Empty;
        MultiOpponentWinsCount = 0;
        MultiOpponentLosesCount = 0;
        MultiOpponentAbandonedCount = 0;
        MultiOpponentRankingPlace = 0;
        OpponentIsReadyToReceiving = false;
        DoOnRemoteOpponentState = false;
        DoOnRemoteOpponentIsReadyToStart = false;

		GentelmanOneName = string.Empty;
		GentelmanTwoName = string.Empty;

		WinLoseILeft = false;
		WinLoseILeftInGame = false;
		WinLoseRematchReceived = false;
		WinLoseRandomRematchReceived = false;
		WinLosePlayerLeft = false;
		WinLosePlayerLeftInGame = false;
		WinLoseDisconnected = false;

        WinLoseAvailableScenes = string.Empty;

        FinalWinner = WinLoseController.WinLoseFinalWinner.NONE;
    }

    public bool IsAppFocus
    {
        get
        {
            return IsApplicationFocus;
        }
    }

    bool IsApplicationFocus = true;
    /// <summary>
    /// Focus loss opens the pause menu only when the game is not paused, both controllers exist,
    /// the game is not multiplayer and Twitch is off. OnApplicationPause also calls this method,
    /// with the inverted pause status.
    /// </summary>
    void OnApplicationFocus( bool focusStatus )
    {
        if ( !focusStatus && CanvasController.Instance && GameBaseController.Instance && !GameBaseController.Instance.Paused && Instance.GameType != EGameType.MULTIPLAYER && !Instance.TwitchEnabled )
        {
            CanvasController.Instance.OnPause();
        }
        IsApplicationFocus = focusStatus;
        // Only with a mouse: losing focus shows the screen locker, locks the cursor and restores
        // the system cursor, and regaining focus undoes all three.
        if ( Input.mousePresent )
        {
            if ( focusStatus )
            {
                ScreenLocker.Instance.Hide();
                Cursor.lockState = CursorLockMode.None;
                SetCustomCursor();
            }
            else
            {
                ScreenLocker.Instance.Show();
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.SetCursor(null, new Vector2(0,0), CursorMode.Auto);
            }
        }
    }

    void SetCustomCursor()
    {
        // The hotspot (7, 1) is the pixel of the cursor texture, counted from its top-left corner,
        // that acts as the click point.
        Cursor.SetCursor( CursorTexture , new Vector2( 7 , 1 ) , CursorMode.Auto );
    }

    /// <summary>
    /// LastOnApplicationPauseTime stays -1 until the first pause callback, which stores Time.time.
    /// </summary>
    float LastOnApplicationPauseTime = -1f;
    bool ApplicationPausedStatus = true;
    /// <summary>
    /// Tells game that application has become paused or unpaused
    /// </summary>
    /// <param name="pauseStatus">Is paused status</param>
    void OnApplicationPause( bool pauseStatus )
    {
        ApplicationPausedStatus = pauseStatus;
        OnApplicationFocus( !pauseStatus );
        Debug.Log("OnApplicationPause: " + pauseStatus);
        LastOnApplicationPauseTime = Time.time;

        // Ends any connected Photon session on pause, in every game type, so multiplayer does not
        // carry on while the app is suspended.
        if ( pauseStatus && PhotonNetwork.connected )
        {
            PhotonNetwork.Disconnect();
        }

        if ( pauseStatus && CanvasController.Instance && GameBaseController.Instance && !GameBaseController.Instance.Paused && Instance.GameType != EGameType.MULTIPLAYER && !Instance.TwitchEnabled )
        {
            CanvasController.Instance.OnPause();
        }
    }

    /// <summary>
    /// ResetMultiplayerData clears all of the WinLose flags below but leaves HandshakeReceived set.
    /// </summary>
    [HideInInspector]
    public bool HandshakeReceived = false;
    [HideInInspector]
    public bool WinLoseRematchReceived = false;
    [HideInInspector]
    public bool WinLoseRandomRematchReceived = false;
    [HideInInspector]
    public bool WinLoseILeft = false;
    [HideInInspector]
    public bool WinLoseILeftInGame = false;
    [HideInInspector]
    public bool WinLosePlayerLeft = false;
    [HideInInspector]
    public bool WinLosePlayerLeftInGame = false;
    [HideInInspector]
    public bool WinLoseDisconnected = false;

    public GameObject NetController;
    /// <summary>
    /// Created on first use through PhotonNetwork.Instantiate, in group 0, from the "NetController"
    /// resource; later calls return the same object.
    /// </summary>
    public GameObject GetNetController()
    {
        if ( NetController == null )
        {
            NetController = PhotonNetwork.Instantiate( "NetController" , Vector3.zero , Quaternion.identity , 0 );
        }
        return NetController;
    }

    /// <summary>
    /// Clearing the reference makes the next GetNetController call network-instantiate a new
    /// object.
    /// </summary>
    public void DestroyNetController()
    {
        if ( NetController != null )
        {
            PhotonNetwork.Destroy( NetController );
            NetController = null;
        }
    }

    /// <summary>
    /// The flag is set on LoadingScreen before the scene loads, so the new scene can already read
    /// it.
    /// </summary>
    public void LoadScene( string name, bool showLoadingScreenAfterLevel = true )
    {
        LoadingScreen.Instance.ShowLoadingScreenAfterLevel = showLoadingScreenAfterLevel;
        SceneManager.LoadScene( name );
    }

    public bool IsTutorial()
    {
        return ( GameType == EGameType.SINGLEPLAYER ) && ( ( SinglePlayerGameType == ESinglePlayerGameType.TUTORIAL_BASIC ) || ( SinglePlayerGameType == ESinglePlayerGameType.TUTORIAL_ADVANCED ) );
    }

    public bool IsTournament()
    {
        return GameType == EGameType.SINGLEPLAYER && SinglePlayerGameType == ESinglePlayerGameType.STORY;
    }

    /// <summary>
    /// The first call stores false and marks the check as done; later calls return the stored
    /// value.
    /// </summary>
    static bool WasCheckIsAndroidTV = false;
    static bool IsAndroidTV = false;
    public static bool CheckIsAndroidTV()
    {
        if ( !WasCheckIsAndroidTV )
        {
            IsAndroidTV = false;
            WasCheckIsAndroidTV = true;
        }
        return IsAndroidTV;
    }

    /// <summary>
    /// Sprites are keyed by their name, so two sprites with the same name would make Dictionary.Add
    /// throw.
    /// </summary>
    void LoadIcons()
    {
        Sprite[] tmpIcons = Resources.LoadAll<Sprite>("GFX/Icons/Icons");
        for (int i = 0; i < tmpIcons.Length; i++)
        {
            Icons.Add(tmpIcons[i].name, tmpIcons[i]);
        }
    }

    /// <summary>
    /// The CanvasController box is checked before the NewStartController box. On mobile platforms
    /// or Android TV the open box is confirmed, elsewhere it is dismissed. Returns true only when a
    /// box was open and handled.
    /// </summary>
    public static bool TryCloseConfirmBox()
    {
        if ( CanvasController.Instance && CanvasController.Instance.ConfirmBox && CanvasController.Instance.ConfirmBox.gameObject.GetActive() )
        {
            if ( GameSettings.CheckIsAndroidTV() || Application.isMobilePlatform )
                CanvasController.Instance.OnConfirm();
            else
                CanvasController.Instance.OnNonConfirm();
            return true;
        }
        if ( NewStartController.Instance && NewStartController.Instance.ConfirmBox && NewStartController.Instance.ConfirmBox.gameObject.GetActive() )
        {
            if ( GameSettings.CheckIsAndroidTV() || Application.isMobilePlatform )
                NewStartController.Instance.OnConfirm();
            else
                NewStartController.Instance.OnNonConfirm();
            return true;
        }
        return false;
    }

	/// <summary>
	/// Twitch can be enabled locally or remotely, but it is never reported during a tutorial.
	/// </summary>
	public bool IsTwitch()
	{
		return ( TwitchEnabled || RemoteTwitch ) && !IsTutorial();
    }

    public bool IsMacAppStore()
    {
        return GameState.Instance.MacAppStore;
    }
}

/// <summary>
/// Holds whether the current player gets a bonus turn. If so, the end of typing runs the stored
/// callback; if not, the turn passes on.
/// </summary>
public class NextTurnTypingListener : ITypingListener
{

    private System.Action OnTypingFinishedBonusTurn;
    private bool CurrentPlayerBonusTurn;

    public NextTurnTypingListener(bool currentPlayerBonusTurn = false)
    {
        CurrentPlayerBonusTurn = currentPlayerBonusTurn;
    }

    /// <summary>
    /// In the bonus case SetOnTypingFinishedBonusTurn must have been called first, or the null
    /// delegate throws. The else branch always passes false to NextTurn.
    /// </summary>
    public void OnTypingFinished()
    {
        if (CurrentPlayerBonusTurn)
        {
            OnTypingFinishedBonusTurn();
        }
        else
        {
            GameBaseController.Instance.NextTurn(CurrentPlayerBonusTurn);
        }
    }

    public bool IsCurrentPlayerBonusTurn()
    {
        return CurrentPlayerBonusTurn;
    }

    public void SetOnTypingFinishedBonusTurn(System.Action method)
    {
        OnTypingFinishedBonusTurn = method;
    }
}
