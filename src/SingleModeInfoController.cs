/*
 * Runs the single-player stage intro, where the stage number, the two configured gentlemen's
 * portraits and the scene card slide in, and then leaves either back to a menu or into the stage.
 * Awake parks each element off screen and wires the two bottom buttons. Start either fades the
 * camera in or calls OnFadedIn directly. OnFadedIn slides in the label and portraits and calls
 * OnRiseUp, which fills and raises the card, followed by the buttons. A button hit triggers the
 * reverse tweens in OnHitFinished, and then OnFallDownFinished and OnFadedOut choose the exit from
 * the Back flag.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SingleModeInfoController : GameController
{
    public static SingleModeInfoController Instance;
    public RectTransform SelectionBottomButtonLeft;
    public RectTransform SelectionBottomButtonRight;
    public RectTransform LeftPortrait;
    public RectTransform RightPortrait;
    public Text LeftPortraitName;
    public Text RightPortraitName;
    public Image LeftPortraitImage;
    public Image RightPortraitImage;
    public Text Label;
    public SelectionElement SelectionElement;
    public Sprite[] Scenes;
    public AnimationCurve RiseUpCurve;
    bool IgnoreHit = false;
    /// <summary>
    /// Set only by OnBack, it decides whether the exit skips the camera fade and which scene
    /// OnFadedOut loads.
    /// </summary>
    bool Back = false;
    SelectionBottomButton ButtonLeft;
    SelectionBottomButton ButtonRight;
    void Awake()
    {
        base.Awake();
        Instance = this;
        MustacheController.Get();
        MainMenuMusic.Get();
        // These positions are the off-screen ends of the tweens: the label sits 100 up, the
        // portraits are pushed out by PortraitsOffset and the buttons sit 100 down. OnFadedIn and
        // OnRiseUpFinished move them to 0, and OnHitFinished moves them back.
        Label.rectTransform.anchoredPosition = new Vector2(0, 100);
        LeftPortrait.anchoredPosition = new Vector2(-GameSettings.Instance.PortraitsOffset, 0);
        RightPortrait.anchoredPosition = new Vector2(GameSettings.Instance.PortraitsOffset, 0);
        SelectionBottomButtonLeft.anchoredPosition = new Vector2(0, -100);
        SelectionBottomButtonRight.anchoredPosition = new Vector2(0, -100);
        LeftPortraitName.text = string.Empty;
        RightPortraitName.text = string.Empty;
        ButtonLeft = SelectionBottomButtonLeft.GetComponentInChildren<SelectionBottomButton>();
        ButtonRight = SelectionBottomButtonRight.GetComponentInChildren<SelectionBottomButton>();
        // The left button means back and the right means select, and both report the end of their
        // hit animation to OnHitFinished, which starts the exit.
        ButtonLeft.OnClickAction = () =>
        {
            Instance.OnBack();
        };
        ButtonRight.OnClickAction = () =>
        {
            Instance.OnSelect();
        };
        ButtonLeft.OnHitFinishedAction = () =>
        {
            Instance.OnHitFinished(true);
        };
        ButtonRight.OnHitFinishedAction = () =>
        {
            Instance.OnHitFinished(false);
        };
        GameState.Instance.SetupScene();
        LoadingScreen.Instance.ShowLoadingScreen = true;
    }
    // Use this for initialization
    void Start()
    {
        // The stage is shown one-based against the row count of the single mode table, so a stored
        // stage of 2 with 5 rows reads 3/5.
        Label.text = ScriptLocalization.Get("StageMenu/STAGE") + " " + (GameState.Instance.GetCurrentStage(GameSettings.Instance.GentelmanOneId) + 1) + "/" + Google2u.SingleMode.Instance.Rows.Count;
        // The scene card starts 300 below with its button disabled until OnRiseUp brings it up.
        SelectionElement.CanvasRectTransform.anchoredPosition = new Vector2(0, -300);
        SelectionElement.DisableButton();
        if (GameSettings.Instance.StartWithFadeIn)
        {
            CameraController.SetFadeInProgress(0, true);
            CameraController.FadeIn(0);
        }
        else
        {
            // Without a fade, OnFadedIn is called directly so the intro tweens still run.
            OnFadedIn();
        }
    }
    void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape first closes an open confirm box. Only if none was closed does it press the
            // back button, and only when that button is active, interactable and accepting clicks.
            if (!GameSettings.TryCloseConfirmBox())
            { 
                if (ButtonLeft.CanOnClick && ButtonLeft.interactable && ButtonLeft.gameObject.GetActive())
                {
                    ButtonLeft.ShowHandIfCan();
                    ButtonLeft.onClick.Invoke();
                }
            }
        }
    }
    public void OnSelect()
    {
    }
    public void OnBack()
    {
        // This only records the choice, and the exit runs once the button's hit animation ends.
        Back = true;
    }
    public void OnHitFinished(bool back)
    {
        if (IgnoreHit)
        {
            return;
        }
        // The exit is staggered: the left button moves at once, the right button, label and
        // portraits follow after 0.25 s, and the scene card after 0.5 s, with its completion
        // continuing in OnFallDownFinished.
        LeanTween.moveY(SelectionBottomButtonLeft, -100, 0.25f);
        LeanTween.moveY(SelectionBottomButtonRight, -100, 0.25f).setDelay(0.25f);
        LeanTween.moveY(Label.rectTransform, 100, 0.25f).setDelay(0.25f);
        LeanTween.moveX(LeftPortrait, -GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
        LeanTween.moveX(RightPortrait, GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
        LeanTween.moveY(SelectionElement.CanvasRectTransform, -300, 0.25f).setDelay(0.5f).setOnComplete(OnFallDownFinished);
    }
    public void OnFallDownFinished()
    {
        // Going back skips the camera fade and calls OnFadedOut at once, while any other choice
        // fades the camera out first.
        if (Back)
        {
            OnFadedOut();
        }
        else
        {
            CameraController.FadeOut(0);
        }
    }
    public void OnRiseUp()
    {
        var scene = Google2u.SceneList.Instance.GetRow(GameSettings.Instance.SceneId);
        // The scene row's portrait index picks which sprite from ScenePortraits the card shows.
        SelectionElement.SetupScene(GameSettings.Instance.SceneId, scene, GameSettings.Instance.ScenePortraits[scene._PortraitIndex]);
        SetPortraitAndName(LeftPortraitImage, LeftPortraitName, GameSettings.Instance.GentelmanOneId);
        SetPortraitAndName(RightPortraitImage, RightPortraitName, GameSettings.Instance.GentelmanTwoId);
        // The card rises over 0.4 s shaped by RiseUpCurve, and the bottom buttons follow only
        // after it lands.
        LeanTween.moveY(SelectionElement.CanvasRectTransform, 0, 0.4f).setDelay(0.25f).setEase(RiseUpCurve).setOnComplete(OnRiseUpFinished);
    }
    public void OnRiseUpFinished()
    {
        LeanTween.moveY(SelectionBottomButtonLeft, 0, 0.25f);
        LeanTween.moveY(SelectionBottomButtonRight, 0, 0.25f);
    }
    public void SetPortraitAndName(Image portraitSlot, Text nameSlot, string gentelmanId)
    {
        var gentelman = Google2u.GentelmenList.Instance.GetRow(gentelmanId);
        portraitSlot.sprite = OSAnimationManager.Instance.GetPortrait(gentelman);
        portraitSlot.color = Color.white;
        nameSlot.text = gentelman._Name;
    }
    public override void OnFadedIn()
    {
        LeanTween.moveY(Label.rectTransform, 0, 0.25f);
        LeanTween.moveX(LeftPortrait, 0, 0.25f).setDelay(0.25f);
        LeanTween.moveX(RightPortrait, 0, 0.25f).setDelay(0.25f);
        OnRiseUp();
        base.OnFadedIn();
    }
    public override void OnFadedOut()
    {
        base.OnFadedOut();
        if (Back)
        {
            // StartWithFadeIn picks the return target: the menu scene when set, and the selection
            // scene otherwise.
            if (GameSettings.Instance.StartWithFadeIn)
            {
                SceneManager.LoadScene("menu");
            }
            else
            {
                SceneManager.LoadScene("newselection");
            }
        }
        else
        {
            // The menu's mustache and music objects are destroyed before the stage loads.
            MustacheController.Get().Destroy();
            MainMenuMusic.Get().Destroy();
            GameState.Instance.LoadScene();
        }
    }
}
