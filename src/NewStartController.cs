/*
 * Runs the start menu scene. On entry it precaches character animations and hides the splash
 * animator on repeat visits. Its buttons set the game type, show a quit confirmation box and offer
 * a tutorial. The static WasSplashScreen flag lasts across scene loads: the first Start only sets
 * it, and later Starts call Ini to fade in and set up the button panel. Picking the tutorial saves
 * the prompt flag, sets up tutorial settings and fades out, and OnFadedOut then loads the "gym"
 * scene.
 */
using UnityEngine;

public class NewStartController : GameController
{
    public RectTransform		ConfirmBox;
    public RectTransform		TutorialPromptBox;

    public Animator             SplashScreenAnimator;

    /// <summary>
    /// Static, so it keeps its value when the scene reloads. It is false on the first load, which
    /// leaves the splash animator visible, and Start sets it to true.
    /// </summary>
    public static bool          WasSplashScreen;
    
    private void Awake()
    {
        base.Awake();

		Instance = this;

        if (WasSplashScreen && SplashScreenAnimator)
        {
            SplashScreenAnimator.gameObject.SetActive(false);
        }
    }

    public static NewStartController Instance = null;

    void Start()
    {
        MustacheController.Get(); // Make sure there's a mustache controller ready to manage the mustaches we'll need
        MainMenuMusic.Get();

        if (OSAnimationManager.Instance)            // Let's precache all the possible character animations
        {
            // Rows that are null or named "John2" are skipped. A clip loads only when the
            // spritesheet path is non-empty and not already a key in the cache, so returning to
            // this scene does not load cached clips again.
            for (int _i = 0; _i < Google2u.GentelmenList.Instance.Rows.Count; _i++)
            {
                Google2u.GentelmenListRow _Row = Google2u.GentelmenList.Instance.Rows[_i];
                if (_Row != null && _Row._Name != "John2")
                {
                    GentelmanSpritesheet _Spritesheet = new GentelmanSpritesheet(_Row._Spritesheet, _Row._SpritesheetOffsetX, _Row._SpritesheetOffsetY);
                    if (_Spritesheet != null && _Spritesheet.Path.Length > 0)
                    {
                        if (!OSAnimationManager.Instance.GetCachedClips().ContainsKey(_Spritesheet.Path))
                        {
                            Debug.Log("LoadAnimator: " + _Row._Name);
                            OSAnimationManager.Instance.LoadAnimator(_Row._AnimationScheme, _Spritesheet);
                        }
                    }
                }
            }
        }

        // On the first start Ini is not called here; every later start runs it straight away.
        if (!WasSplashScreen)
        {
            WasSplashScreen = true;
        } else
        {
            Ini();
        }

        Input.multiTouchEnabled = false;
    }

    public void Ini()
    {
        // The fade progress is reset to 0 first, so the fade-in starts from fully faded.
        if (GameSettings.Instance.StartWithFadeIn)
        {
            CameraController.SetFadeInProgress(0, true);
            CameraController.FadeIn(0.0f);
        }

        MainMenuButtonPanel.MainMenuButtonPanelInstance.Ini();
    }

    private void Update()
    {
        base.Update();
    }

    public void OnPlaySinglePlayer()
    {
        Debug.Log("OnPlaySinglePlayer()");
        GameSettings.Instance.GameType = GameSettings.EGameType.SINGLEPLAYER;
    }

    public void OnPlayLocalMultiPlayer()
    {
        Debug.Log("OnPlayLocalMultiPlayer()");
        GameSettings.Instance.GameType = GameSettings.EGameType.LOCAL_MULTIPLAYER;
    }

    public void OnPlayMultiPlayer()
    {
        Debug.Log("OnPlayMultiPlayer()");
        GameSettings.Instance.GameType = GameSettings.EGameType.MULTIPLAYER;
    }

    public void Quit()
    {
        ConfirmBox.gameObject.SetActive(true);
    }

    public void OnConfirm()
    {
        Application.Quit();
    }

    public void OnNonConfirm()
    {
        // Casts the shared vertical panel instance to MainMenuButtonPanel so it can react to the
        // cancelled quit.
        ConfirmBox.gameObject.SetActive(false);
        ((MainMenuButtonPanel) VerticalButtonPanel.Instance).QuitNotConfirmed();
    }

    public override void OnFadedOut()
    {
        base.OnFadedOut();
        // The mustache and music objects are destroyed before "gym" loads, and only for a
        // tutorial. Any other game type gets just the base handling.
        if (GameSettings.Instance.IsTutorial())
        {
            MustacheController.Get().Destroy();
            MainMenuMusic.Get().Destroy();

            GameState.Instance.Data.TutorialPrompted = true;
            GameState.Instance.Save();
            UnityEngine.SceneManagement.SceneManager.LoadScene("gym");
        }
    }

    public override void OnFadedIn()
    {
        // The loading screen flag is set before the base fade-in handling runs.
        LoadingScreen.Instance.ShowLoadingScreen = true;
        base.OnFadedIn();
    }

    public void ShowTutorialPrompt()
    {
        TutorialPromptBox.gameObject.SetActive(true);
    }
    public void OnTutorial()
    {
        GameState.Instance.Data.TutorialPrompted = true;
        GameState.Instance.Save();

        TutorialPromptBox.gameObject.SetActive(false);
        // Passing false selects the basic tutorial. The fade-out that follows ends in OnFadedOut,
        // which loads the tutorial scene.
        PrepareTutorial(false);
        CameraController.FadeOut(0);
    }

    public void OnNonTutorial()
    {
        // Declining also marks the prompt as shown and saves before loading the selection scene.
        GameState.Instance.Data.TutorialPrompted = true;
        GameState.Instance.Save();

        TutorialPromptBox.gameObject.SetActive(false);
        UnityEngine.SceneManagement.SceneManager.LoadScene("newselection");
    }

    public void PrepareTutorial(bool advanced)
    {
        // For example, advanced = true gives TUTORIAL_ADVANCED. Either way the pairing is Oldtimer
        // against John2, and OnPlaySinglePlayer sets the game type to SINGLEPLAYER.
        GameSettings.Instance.SinglePlayerGameType = advanced ? GameSettings.ESinglePlayerGameType.TUTORIAL_ADVANCED : GameSettings.ESinglePlayerGameType.TUTORIAL_BASIC;
        GameSettings.Instance.GentelmanOneId = "Oldtimer";
        GameSettings.Instance.GentelmanTwoId = "John2";
        GameSettings.Instance.StartWithFadeIn = true;
        LoadingScreen.Instance.ShowLoadingScreen = true;
        Instance.OnPlaySinglePlayer();
    }
}
