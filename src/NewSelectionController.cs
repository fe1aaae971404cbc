/*
 * Drives the gentleman-and-scene selection screen as a state machine over SelectionState. The two
 * bottom buttons call OnBack and OnSelect, which only change State and disable the shared
 * SelectionWheeler's elements; the visible change waits for animation callbacks. After a button's
 * hit animation, OnHitFinished slides the UI away and asks the wheeler to fall down.
 * OnFallDownFinished then reads State to rebuild the wheel for another pick, return to the menu,
 * or start the game, while OnRiseUp and OnRiseUpFinished refresh the portrait and bring the
 * buttons back. Chosen IDs are written into the GameSettings singleton, and OnFadedOut reads them
 * back when loading the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Google2u;
using UnityEngine.SceneManagement;

public class NewSelectionController : GameController
{
    /// <summary>
    /// Assigned in Awake; the button delegates call through this field rather than through this, so
    /// clicks reach whichever controller awoke last.
    /// </summary>
    public static NewSelectionController Instance;

    #region Canvas

    // Canvas
    public RectTransform SelectionBottomButtonLeft;
    public RectTransform SelectionBottomButtonRight;
    public RectTransform LeftPortrait;
    public RectTransform RightPortrait;

    public Text LeftPortraitName;
    public Text RightPortraitName;

    public Image LeftPortraitImage;
    public Image RightPortraitImage;

    public SelectionInfo Info;

    public Sprite LockIcon;

    #endregion Canvas

    public Text Label;
    private Localize LabelLocalization;

    public Sprite[] Scenes;

    // Internal
    public SelectionState State = SelectionState.SELECTIONSTARTED;

    /// <summary>
    /// When true, OnHitFinished returns at once. OnInfo sets it, and so does OnBack from an info
    /// state, so opening or closing the info panel does not slide the whole screen away. OnSelect
    /// clears it.
    /// </summary>
    private bool IgnoreHit = false;
    /// <summary>
    /// Set when select is pressed while an info panel is open. OnHitFinished then drops the panel
    /// out and makes the wheel fall even when the next state is SCENE or GENTELMAN_2.
    /// </summary>
    private bool SelectInInfo = false;

    private SelectionBottomButton ButtonLeft, ButtonRight;

    private void Awake()
    {
        base.Awake();

        Instance = this;
        // These singletons are reached during Awake; OnFadedOut later destroys MustacheController
        // and MainMenuMusic before loading a non-online game scene.
        VOManager.Instance.Touch();
        MustacheController.Get();
        MainMenuMusic.Get();

        LabelLocalization = Label.GetComponent<Localize>();
        // Everything starts off-screen: the label 100 units up, the portraits pushed out by
        // PortraitsOffset, and the buttons 100 units down. Start and OnRiseUpFinished tween them
        // back to 0.
        Label.rectTransform.anchoredPosition = new Vector2(0, 100F);
        LeftPortrait.anchoredPosition = new Vector2(-GameSettings.Instance.PortraitsOffset, 0F);
        RightPortrait.anchoredPosition = new Vector2(GameSettings.Instance.PortraitsOffset, 0F);
        SelectionBottomButtonLeft.anchoredPosition = new Vector2(0F, -100F);
        SelectionBottomButtonRight.anchoredPosition = new Vector2(0F, -100F);

        LeftPortraitName.text = string.Empty;
        RightPortraitName.text = string.Empty;

        // The click handlers only change State. The screen transition starts from
        // OnHitFinishedAction, which passes true for the left (back) button.
        ButtonLeft = SelectionBottomButtonLeft.GetComponentInChildren<SelectionBottomButton>();
        ButtonRight = SelectionBottomButtonRight.GetComponentInChildren<SelectionBottomButton>();

        ButtonLeft.OnClickAction = delegate { Instance.OnBack(); };
        ButtonRight.OnClickAction = delegate { Instance.OnSelect(); };

        ButtonLeft.OnHitFinishedAction = delegate { Instance.OnHitFinished(true); };
        ButtonRight.OnHitFinishedAction = delegate { Instance.OnHitFinished(false); };

        // Set Frame for H&H
        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
        {
            // Frame 0 is used for the first pick; OnFallDownFinished switches to 1 for the second
            // local player and to 2 for scenes.
            SelectionFrame.Instance.SetFrameIndex(0);
        }
        else
        {
            SelectionFrame.Instance.SetFrameIndex(0);
        }

        // Set Loading Screen to show when scene is ready
        LoadingScreen.Instance.ShowLoadingScreen = true;
    }

    private void Start()
    {
        // Records in the shared settings that the selection scene was the last one entered.
        GameSettings.Instance.LastWasSelectionScene = true;

        // Set Label Text
        if ((GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) ||
            (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER))
        {
            // Online and single-player both use the "you" label. Every other game type, local
            // multiplayer included, starts with the first-player label.
            LabelLocalization.SetTerm("Selection/GENTELMAN_SELECTION_YOU");
        }
        else
        {
            LabelLocalization.SetTerm("Selection/GENTELMAN_SELECTION_1");
        }

        // Start some anims
        LeanTween.moveY(Label.rectTransform, 0F, 0.25F);
        // The portraits start sliding in only after the label's 0.25 s tween has had time to
        // finish.
        LeanTween.moveX(LeftPortrait, 0F, 0.25F).setDelay(0.25F);
        LeanTween.moveX(RightPortrait, 0F, 0.25F).setDelay(0.25F);

        // The info panel is parked off to the right before the wheel rises. The first
        // OnRiseUpFinished then moves State from SELECTIONSTARTED to GENTELMAN.
        ResetupInfo();
        SelectionWheeler.Instance.RiseUp();
    }

    private void Update()
    {
        base.Update();

        // Escape first tries to close an open confirm box. Only if none was closed, and the back
        // button accepts clicks and is active and interactable, is a back click simulated, so
        // Escape follows the same path as tapping back.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!GameSettings.TryCloseConfirmBox() && ButtonLeft.CanOnClick)
            {
                if (ButtonLeft.interactable && ButtonLeft.gameObject.GetActive())
                {
                    ButtonLeft.ShowHandIfCan();
                    ButtonLeft.onClick.Invoke();
                }
            }
        }
    }


    //**************************************************************************
    // Selection Flow
    // 1) - Select Gentelman1
    // 2) - If localmultiplayer: Select Gentelman2
    // 3) - Select Scene
    // 4) - Start Game
    // Back:
    // x) - Go back to previous State

    public void OnSelect()
    {
        // The wheel is locked at once; the State chosen below is acted on later by OnHitFinished
        // and OnFallDownFinished.
        SelectionWheeler.Instance.EnableAllElements(false, true);
        IgnoreHit = false;
        SelectInInfo = false;

        switch (State)
        {
            // After the first pick, local multiplayer moves on to the second player, story mode
            // skips scene choice and goes straight to STARTGAME, and every other mode picks a
            // scene. Online games also store the pick as NetMyGentelmanId.
            case SelectionState.GENTELMAN:
                if (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER)
                {
                    State = SelectionState.GENTELMAN_2;
                }
                else if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
                {
                    State = SelectionState.STARTGAME;
                }
                else
                {
                    State = SelectionState.SCENE;
                }
                if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
                {
                    GameSettings.Instance.GentelmanOneId = GameSettings.Instance.NetMyGentelmanId = SelectionWheeler.Instance.GetSelected().ID;
                }
                else
                {
                    GameSettings.Instance.GentelmanOneId = SelectionWheeler.Instance.GetSelected().ID;
                }
                SelectionWheeler.Instance.OnSelectionApproved();
                break;

            case SelectionState.GENTELMAN_2:
                State = SelectionState.SCENE;
                GameSettings.Instance.GentelmanTwoId = SelectionWheeler.Instance.GetSelected().ID;
                SelectionWheeler.Instance.OnSelectionApproved();
                break;

            // Only online play stores the scene ID here. For other modes, OnFadedOut loads the
            // scene of the wheel's current selection directly.
            case SelectionState.SCENE:
                State = SelectionState.STARTGAME;
                SelectionWheeler.Instance.OnSelectionApproved();

                if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
                {
                    GameSettings.Instance.NetMySceneId = GameSettings.Instance.SceneId = SelectionWheeler.Instance.GetSelected().ID;
                }
                break;

            // The INFO_ cases mirror the plain ones but set SelectInInfo and do not call
            // OnSelectionApproved.
            case SelectionState.INFO_GENTELMAN:
                SelectInInfo = true;

                if (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER)
                {
                    State = SelectionState.GENTELMAN_2;
                }
                else if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
                {
                    State = SelectionState.STARTGAME;
                }
                else
                {
                    State = SelectionState.SCENE;
                }
                if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
                {
                    GameSettings.Instance.GentelmanOneId = GameSettings.Instance.NetMyGentelmanId = SelectionWheeler.Instance.GetSelected().ID;
                }
                else
                {
                    GameSettings.Instance.GentelmanOneId = SelectionWheeler.Instance.GetSelected().ID;
                }
                break;

            case SelectionState.INFO_GENTELMAN_2:
                SelectInInfo = true;
                State = SelectionState.SCENE;
                GameSettings.Instance.GentelmanTwoId = SelectionWheeler.Instance.GetSelected().ID;
                break;

            case SelectionState.INFO_SCENE:
                SelectInInfo = true;
                State = SelectionState.STARTGAME;
                break;
        }
    }

    public void OnBack()
    {
        SelectionWheeler.Instance.EnableAllElements(false, true);
        IgnoreHit = false;

        // Back from the first pick leaves for the menu. Back from a scene returns to whichever
        // gentleman pick came last for the game type.
        switch (State)
        {
            case SelectionState.GENTELMAN:
                State = SelectionState.BACKTOMENU;
                break;

            case SelectionState.GENTELMAN_2:
                State = SelectionState.GENTELMAN;
                break;

            case SelectionState.SCENE:
                State = (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER) ? SelectionState.GENTELMAN_2 : SelectionState.GENTELMAN;
                break;

            // From an info state only the panel closes: IgnoreHit stops OnHitFinished from
            // dropping the wheel.
            case SelectionState.INFO_GENTELMAN:
                IgnoreHit = true;

                State = SelectionState.GENTELMAN;
                SelectionWheeler.Instance.OnHideInfo();
                break;

            case SelectionState.INFO_GENTELMAN_2:
                IgnoreHit = true;

                State = SelectionState.GENTELMAN_2;
                SelectionWheeler.Instance.OnHideInfo();
                break;

            case SelectionState.INFO_SCENE:
                IgnoreHit = true;

                State = SelectionState.SCENE;
                SelectionWheeler.Instance.OnHideInfo();
                break;
        }
    }

    public void OnInfo()
    {
        // Ignored while the panel is still sliding, so repeated taps cannot flip State
        // mid-animation.
        if (SelectionWheeler.Instance.IsInfoSliding())
        {
            return;
        }

        // Set before the switch so the hit of the triggering button is ignored. From a pick state
        // this opens the panel with the selected gentleman's description; from an info state it
        // closes it again.
        IgnoreHit = true;

        switch (State)
        {
            case SelectionState.GENTELMAN:
                State = SelectionState.INFO_GENTELMAN;
                Info.SetGentelman(SelectionWheeler.Instance.GetSelected().GentelmanDesc);
                SelectionWheeler.Instance.OnShowInfo();
                break;

            case SelectionState.GENTELMAN_2:
                State = SelectionState.INFO_GENTELMAN_2;
                Info.SetGentelman(SelectionWheeler.Instance.GetSelected().GentelmanDesc);
                SelectionWheeler.Instance.OnShowInfo();
                break;

            case SelectionState.SCENE:
                // not used
                return;

            case SelectionState.INFO_GENTELMAN:
                State = SelectionState.GENTELMAN;
                SelectionWheeler.Instance.OnHideInfo();
                break;

            case SelectionState.INFO_GENTELMAN_2:
                State = SelectionState.GENTELMAN_2;
                SelectionWheeler.Instance.OnHideInfo();
                break;

            case SelectionState.INFO_SCENE:
                State = SelectionState.SCENE;
                SelectionWheeler.Instance.OnHideInfo();

                break;
        }
    }

    public void OnHitFinished(bool back)
    {
        if (IgnoreHit)
        {
            return;
        }

        //Calling this method from the father to handle the left and righ hit with the same method
        LeanTween.moveY(SelectionBottomButtonLeft, -100F, 0.25F);
        LeanTween.moveY(SelectionBottomButtonRight, -100F, 0.25F).setDelay(0.25F);
        LeanTween.moveY(Label.rectTransform, 100F, 0.25F).setDelay(0.25F);
        // The portraits leave only when the screen is ending: going back to the menu, or starting
        // a non-online game. An online start keeps them on screen.
        if (State == SelectionState.STARTGAME || State == SelectionState.BACKTOMENU)
        {
            if (State != SelectionState.STARTGAME || GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER)
            {
                LeanTween.moveX(LeftPortrait, -GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25F);
                LeanTween.moveX(RightPortrait, GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25F);
            }
        }
        if (SelectInInfo)
        {
            // After the panel drops to -300, ResetupInfo parks it on the right again for the next
            // opening.
            LeanTween.moveY(Info.RectTransform, -300F, 0.25F).setDelay(0.25F).setOnComplete(ResetupInfo);
        }

        // Example: selecting the first gentleman in local multiplayer leaves State at GENTELMAN_2
        // with back and SelectInInfo both false, so FallDown is not called here. Pressing back to
        // GENTELMAN, or selecting from the info panel, does call it.
        if (back || SelectInInfo || (State != SelectionState.SCENE && State != SelectionState.GENTELMAN_2))
        {
            SelectionWheeler.Instance.FallDown();
        }
    }

    private void ResetupInfo()
    {
        // x 800 places the panel to the right; y 0 undoes the -300 drop applied in OnHitFinished.
        Info.RectTransform.anchoredPosition = new Vector2(800F, 0F);
    }

    // Transitions ----------------

    public void OnFallDownFinished()
    {
        // Runs once the wheel has fallen. State, already set by OnSelect or OnBack, decides
        // whether scenes or gentlemen rise next, or whether the screen is left.
        if (State == SelectionState.SCENE)
        {
            LabelLocalization.SetTerm("Selection/SCENE_SELECTION");
            LeanTween.moveY(Label.rectTransform, 0F, 0.25F);
            SelectionFrame.Instance.SetFrameIndex(2);
            SelectionWheeler.Instance.SetupScenes();
            SelectionWheeler.Instance.RiseUp();
        }
        else if (State == SelectionState.GENTELMAN || State == SelectionState.GENTELMAN_2)
        {
            if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
            {
                LabelLocalization.SetTerm("Selection/GENTELMAN_SELECTION_YOU");
            }
            else
            {
                // Local play numbers both the label and the frame by player: frame 0 for the first
                // pick, 1 for the second.
                LabelLocalization.SetTerm(State == SelectionState.GENTELMAN ? "Selection/GENTELMAN_SELECTION_1" : "Selection/GENTELMAN_SELECTION_2");
            }

            // Set Frame for H&H
            if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
            {
                SelectionFrame.Instance.SetFrameIndex(0);
            }
            else
            {
                SelectionFrame.Instance.SetFrameIndex(State == SelectionState.GENTELMAN ? 0 : 1);
            }

            LeanTween.moveY(Label.rectTransform, 0F, 0.25F);
            SelectionWheeler.Instance.SetupGentelman();
            SelectionWheeler.Instance.RiseUp();
        }
        else if (State == SelectionState.BACKTOMENU)
        {
            // The selected element's animator is removed before leaving for the menu.
            SelectionWheeler.Instance.GetSelected().RemoveAnimator();
            GameSettings.Instance.StartWithFadeIn = false;
            GameSettings.Instance.LoadScene("menu", true);
        }
        else if (State == SelectionState.STARTGAME)
        {
            // The same removal happens before every start path below.
            SelectionWheeler.Instance.GetSelected().RemoveAnimator();
            // Quickstart - StartGame
            if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
            {
                // Story mode clears multiplayer data and new-unlock flags, saves, and opens the
                // single-mode info scene without a fade-in.
                GameSettings.Instance.StartWithFadeIn = false;
                GameSettings.Instance.ResetMultiplayerData();
                GameState.Instance.ResetNewUnlocks();
                GameState.Instance.Save();
                GameSettings.Instance.LoadScene("singlemodeinfo", true);
            }
            else if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
            {
                GameSettings.Instance.StartWithFadeIn = false;
                GameState.Instance.ResetNewUnlocks();
                GameState.Instance.Save();
                // Online games load the joining scene directly through SceneManager rather than
                // through GameSettings.LoadScene.
                SceneManager.LoadScene("multijoining");
            }
            else
            {
                // Other modes only fade the camera out here; the scene load for them is in
                // OnFadedOut.
                CameraController.FadeOut(0F);
            }
        }
    }

    public void OnRiseUp()
    {
        // Called as the wheel starts rising. The portrait shows the lock icon and "Locked" if the
        // current element is locked.
        if (State == SelectionState.GENTELMAN || State == SelectionState.GENTELMAN_2)
        {
            SetPortrait(SelectionWheeler.Instance.GetSelected(), SelectionWheeler.Instance.GetSelected().IsLocked());
        }
    }

    public void OnRiseUpFinished()
    {        
        switch (State)
        {
            // The first rise only promotes State to GENTELMAN and brings in the buttons. Later
            // gentleman rises also refresh the portrait, and scene rises only bring back the
            // buttons.
            case SelectionState.SELECTIONSTARTED:
                State = SelectionState.GENTELMAN;
                LeanTween.moveY(SelectionBottomButtonLeft, 0F, 0.25F);
                LeanTween.moveY(SelectionBottomButtonRight, 0F, 0.25F);
                break;

            case SelectionState.GENTELMAN:
        case SelectionState.GENTELMAN_2:
            
            SetPortrait(SelectionWheeler.Instance.GetSelected(), SelectionWheeler.Instance.GetSelected().IsLocked());             
            LeanTween.moveY(SelectionBottomButtonLeft, 0F, 0.25F);
            LeanTween.moveY(SelectionBottomButtonRight, 0F, 0.25F);

            break;

            case SelectionState.SCENE:
                LeanTween.moveY(SelectionBottomButtonLeft, 0F, 0.25F);
                LeanTween.moveY(SelectionBottomButtonRight, 0F, 0.25F);
                break;
        }
    }

    public void SetPortrait(SelectionElement element, bool locked)
    {
        // In online play only the first pick fills the left portrait. The right slot gets a
        // mirrored, half-transparent online icon, assigned only while its sprite is still empty.
        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
        {
            if (State != SelectionState.GENTELMAN)
            {
                return;
            }

            SetPortraitAndName(LeftPortraitImage, LeftPortraitName, element, locked);
            
            if (RightPortraitImage.sprite == null)
            {
                RightPortraitImage.sprite = GameSettings.Instance.Icons["IconOnline"];
                RightPortraitImage.transform.localScale = new Vector3(-1F, 1F, 1F);
                RightPortraitImage.color = new Color(1F, 1F, 1F, 0.5F);
                RightPortraitImage.SetNativeSize();
            }
        }
        else if (State == SelectionState.GENTELMAN)
        {
            SetPortraitAndName(LeftPortraitImage, LeftPortraitName, element, locked);

            if (RightPortraitImage.sprite == null)
            {
                // The first offline pick chooses a mode icon for the right slot. For other game
                // types the sprite stays null, so the mirroring and fading below are skipped.
                if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER)
                {
                    if (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.INSTANT) { RightPortraitImage.sprite = GameSettings.Instance.Icons["IconSingleplayer"]; }
                    else { RightPortraitImage.sprite = GameSettings.Instance.Icons["IconTurnament"]; }
                }
                else if (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER)
                {
                    RightPortraitImage.sprite = GameSettings.Instance.Icons["IconLocalMulti"];
                }

                if (RightPortraitImage.sprite != null)
                {
                    RightPortraitImage.transform.localScale = new Vector3(-1F, 1F, 1F);
                    RightPortraitImage.color = new Color(1F, 1F, 1F, 0.5F);
                    RightPortraitImage.SetNativeSize();
                }
            }
        }
        else if (State == SelectionState.GENTELMAN_2)
        {
            // The second local player's pick replaces that icon. SetPortraitAndName resets scale
            // to 1 and colour to white, which undoes the mirroring and transparency.
            SetPortraitAndName(RightPortraitImage, RightPortraitName, element, locked);
        }
    }

    // For already existing sprites (in InstantGameMessage)
    public void SetPortraitAndName(Image portraitSlot, Text nameSlot, string elementID)
    {
        // Looks the element up on the wheel by ID; locked takes its default of false.
        SetPortraitAndName(portraitSlot, nameSlot, SelectionWheeler.Instance.GetElementByID(elementID));
    }

    /// <summary>
    /// Set und update portrait and name to portrait
    /// </summary>
    public void SetPortraitAndName(Image portraitSlot, Text nameSlot, SelectionElement element, bool locked = false)
    {
        // A locked element shows LockIcon and the literal name "Locked" instead of its portrait
        // and its GentelmenList name.
        portraitSlot.sprite = locked ? LockIcon : element.GentelmanAnimator.GetPortrait();
        portraitSlot.SetNativeSize();
        portraitSlot.transform.localScale = new Vector3(1F, 1F, 1F);
        portraitSlot.color = Color.white;

        nameSlot.text = (locked) ? "Locked" : GentelmenList.Instance.GetRow(element.ID)._Name;
    }

    public override void OnFadedIn()
    {
        base.OnFadedIn();
    }

    public override void OnFadedOut()
    {
        base.OnFadedOut();

        // Clears multiplayer data and new unlocks and saves before leaving the selection screen
        // for either destination.
        GameSettings.Instance.ResetMultiplayerData();

        // Delete new unlocks here, so they are not shown another time, before leaving menu
        GameState.Instance.ResetNewUnlocks();
        GameState.Instance.Save();

        // Start correct Scene
        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
        {
            GameSettings.Instance.StartWithFadeIn = false;
            SceneManager.LoadScene("multijoining");
        }
        else
        {
            if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.INSTANT)
            {
                // Instant single-player draws a random unlocked second gentleman, passing the
                // first pick's ID to the draw.
                GameSettings.Instance.GentelmanTwoId = GameState.Instance.GetRandomUnlockedGentelman(GameSettings.Instance.GentelmanOneId);
            }

            // These menu singletons are destroyed only on this non-online path, before the game
            // scene named by the selected scene row is loaded.
            MustacheController.Get().Destroy();
            MainMenuMusic.Get().Destroy();
            GameSettings.Instance.LoadScene(SelectionWheeler.Instance.GetSelected().SceneDesc._UnitySceneName, false);
        }
    }

    public void EnableBottomButtons(bool enabled)
    {
        // The back button follows enabled alone. The select button also shows its lock state and
        // stays non-interactable whenever the selected element is locked.
        ButtonLeft.interactable = enabled;

        ButtonRight.SetLocked(SelectionWheeler.Instance.GetSelected().IsLocked());
        ButtonRight.interactable = !SelectionWheeler.Instance.GetSelected().IsLocked() && enabled;
    }

    public bool IsInfo()
    {
        // True in any of the three INFO_ states.
        return State == SelectionState.INFO_GENTELMAN || State == SelectionState.INFO_GENTELMAN_2 || State == SelectionState.INFO_SCENE;
    }

    /// <summary>
    /// BACKTOMENU and STARTGAME are end states handled in OnFallDownFinished. SELECTIONSTARTED
    /// lasts only until the first rise finishes.
    /// </summary>
    public enum SelectionState
    {
        BACKTOMENU = 0,

        GENTELMAN,
        GENTELMAN_2,
        SCENE,

        INFO_GENTELMAN,
        INFO_GENTELMAN_2,
        INFO_SCENE,

        STARTGAME,

        SELECTIONSTARTED
    }
}
