/*
 * Drives the title screen: it fades in on start, quits on Escape, and turns a play button press
 * into a GameSettings game type followed by a fade-out. FadingOut prevents a second fade once one
 * button has started it. OnFadedOut then routes by game type: single-player and local multiplayer
 * go to opponent selection, and networked multiplayer goes straight to the game scene. The
 * multiplayer buttons only swap panels here.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class StartController : GameController
{
    public GameObject MainPanel;
    public GameObject MultiPanel;
    public GameObject MultiCreatePrivatePanel;
    public InputField CreatePrivateRoomInputField;
    public GameObject MultiJoinPrivatePanel;
    public InputField JoinPrivateRoomInputField;
    public Button JoinRandomRoom;
    public Button CreatePrivateRoom;
    public Button JoinPrivateRoom;
    public Button Create;
    public Button Join;
 
    public Button PlaySingleplayer;
    public Button PlayLocalMutliplayer;

    public Text NewGrammarText;

    private bool FadingOut = false;

    protected void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        this.CameraController.SetFadeInProgress(0.0f, true);
        FadingOut = false;
        // NewGrammar is reset to off on every visit to this screen; OnNewGrammar toggles it
        // afterwards.
        GameSettings.Instance.NewGrammar = false;
        this.CameraController.FadeIn();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Application.Quit has no effect when running in the editor.
            Application.Quit();
            return;
        }


    }

    #region EXIT SCREEN
    public override void OnFadedIn()
    {
        base.OnFadedIn();
    }

    public override void OnFadedOut()
    {
        base.OnFadedOut();
        // Both offline modes need character selection first; any other type goes directly to the
        // game scene.
        if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER || GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER)
        {
            SceneManager.LoadScene((int)GameController.EScene.OPPONENT_SELECTION);
        }
        else
        {
            
            GameSettings.Instance.GentelmanOneId = "Shopkeeper";
            GameSettings.Instance.GentelmanOneId = "Margaret";
            SceneManager.LoadScene((int)GameController.EScene.GAME);
        }
    }
    #endregion

    #region BUTTON HANDLERS
    public void OnPlaySinglePlayer()
    {
        // The button is disabled even when a fade is already running, so it cannot be pressed
        // again.
        PlaySingleplayer.interactable = false;
        print("single");
        if (!FadingOut)
        {
            GameSettings.Instance.GameType = GameSettings.EGameType.SINGLEPLAYER;
            // Only single-player sets SinglePlayerGameType; local multiplayer leaves whatever
            // value was there.
            GameSettings.Instance.SinglePlayerGameType = GameSettings.ESinglePlayerGameType.INSTANT;
            FadingOut = true;
            this.CameraController.FadeOut();
        }
        
    }

    public void OnPlayLocalMultiPlayer()
    {
        PlayLocalMutliplayer.interactable = false;
        print("local multi");
        if (!FadingOut)
        {
            GameSettings.Instance.GameType = GameSettings.EGameType.LOCAL_MULTIPLAYER;
            FadingOut = true;
            this.CameraController.FadeOut();
        }
    }


    /// <summary>
    /// Multiplayer does not fade. It swaps MainPanel for MultiPanel, so FadingOut stays false and
    /// the other buttons remain usable.
    /// </summary>
    public void OnPlayMultiPlayer()
    {
        print("multi");
        if (!FadingOut)
        {
            GameSettings.Instance.GameType = GameSettings.EGameType.MULTIPLAYER;
            MainPanel.SetActive(false);
            MultiPanel.SetActive(true);
        }
    }

    public void OnShowCreatePrivateRoomPanel()
    {
        MultiPanel.SetActive(false);
        MultiCreatePrivatePanel.SetActive(true);
    }

    public void OnShowJoinPrivateRoomPanel()
    {
        MultiPanel.SetActive(false);
        MultiJoinPrivatePanel.SetActive(true);
    }
    public void OnNewGrammar()
    {
        GameSettings.Instance.NewGrammar = !GameSettings.Instance.NewGrammar;
        // The label is rewritten after each toggle so it matches the flag.
        NewGrammarText.text = GameSettings.Instance.NewGrammar ? "New Grammar: On" : "New Grammar: Off";
    }
    #endregion
}
