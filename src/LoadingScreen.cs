/*
 * Drives a persistent loading overlay made of a backdrop, a sliding parrot image, an optional hint
 * text, an optional close button and a raycast-blocking object. Show first prepares the overlay:
 * the blocker goes on, the parrot slides in and the menu panel switches to its loading state. It
 * then activates the content and slides in the hint and button. Hide slides them out and starts a
 * fade-out timer, which Update advances to switch off the blocker and content and to fire
 * OnFadeOutCallback. Update also runs delayed shows and the DoShow/DoHide triggers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LoadingScreen : MonoBehaviour
{
    private static LoadingScreen _Instance;
    public bool ShowLoadingScreen = true;
    public bool ShowLoadingScreenAfterLevel = true;
    private bool WasPrepareToShow;
    public bool ShowLogs;

    /// <summary>
    /// Looks for a scene object named LoadingScreenCanvas, then falls back to a prefab from
    /// Resources; the new object's Awake also assigns _Instance and makes it persist across scene
    /// loads.
    /// </summary>
    public static LoadingScreen Instance
    {
        get
        {
            if (_Instance == null)
            {
                GameObject LoadingScreenCanvasGO = GameObject.Find("LoadingScreenCanvas");
                if (!LoadingScreenCanvasGO)
                {
                    LoadingScreenCanvasGO = Instantiate(Resources.Load("LoadingScreenCanvas"), Vector3.zero, Quaternion.identity)
                        as GameObject;
                    LoadingScreenCanvasGO.name = "LoadingScreenCanvas";
                    LoadingScreenCanvasGO.transform.SetAsLastSibling();
                }
                if (LoadingScreenCanvasGO)
                {
                    _Instance = LoadingScreenCanvasGO.GetComponent<LoadingScreen>();
                }
            }
            return (_Instance);
        }
    }

    /// <summary>
    /// One-shot triggers consumed by Update: DoShow requests a show after 0.75 seconds, DoHide an
    /// immediate hide.
    /// </summary>
    public bool DoShow;
    private float TimeToShow;

    public bool DoHide;
    public float TimeToFadeIn = 0.25f;
    public float TimeToFadeOut = 0.25f;
    private bool IsFadeOut;
    private float FadeOutTime;
    public System.Action OnFadeOutCallback;

    public GameObject Content;
    public Image Background;
    public Image ParrotImage;
    private float DefaultParrotY;
    public Text HintText;
    private float HintTextDefaultY;
    public Button CloseButton;
    private float CloseButtonDefaultX;
    public GameObject CatchRaycastObject;
    /// <summary>
    /// False from PrepareToShow until the frame the fade-out completes; that transition is what
    /// fires OnFadeOutCallback.
    /// </summary>
    private bool WasHidden = true;
    private Color DefaultBackgroundColor = Color.white;
    private Canvas MyCanvas;
    private bool WasIni;

    protected void Awake()
    {
        _Instance = this;
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(_Instance);
        MyCanvas = GetComponent<Canvas>();
        Ini();
    }

    void OnDestroy()
    {
        _Instance = null;
    }

    private void Ini()
    {
        // Repeated every frame from Update, so the canvas rebinds to the current main camera
        // whenever a scene change leaves it without one.
        if (MyCanvas.worldCamera == null)
        {
            MyCanvas.worldCamera = Camera.main;
        }

        if (!WasIni)
        {
            // Content is switched on for the one-time setup and restored afterwards, with the
            // blocker's state matched to it.
            bool ContentActive = Content.GetActive();
            if (!ContentActive)
            {
                Content.SetActive(true);
            }

            WasIni = true;

            // Copies the scale from the CanvasController instance, so one must have awoken before
            // this first runs.
            MyCanvas.scaleFactor = CanvasController.Instance.MyCanvas.scaleFactor;

            DefaultBackgroundColor = Background.color;
            Color bcolor = DefaultBackgroundColor;
            bcolor.a = 0f;
            Background.color = bcolor;

            // Records the designed positions as slide-in targets, then parks the parrot one image
            // height below its anchor, the hint at y -150 and the button at x 200, the same spots
            // the hide tweens return them to.
            DefaultParrotY = ParrotImage.transform.AsRect().anchoredPosition.y;
            ParrotImage.transform.AsRect().anchoredPosition = new Vector2(0, -ParrotImage.transform.AsRect().sizeDelta.y);

            if (HintText)
            {
                HintTextDefaultY = HintText.transform.AsRect().anchoredPosition.y;
                HintText.transform.AsRect().anchoredPosition = new Vector2(HintText.transform.AsRect().anchoredPosition.x, -150);
            }
            if (CloseButton)
            {
                CloseButtonDefaultX = CloseButton.transform.AsRect().anchoredPosition.x;
                CloseButton.transform.AsRect().anchoredPosition = new Vector2(200, CloseButton.transform.AsRect().anchoredPosition.y);
                // Replaces the button label with a fixed string.
                CloseButton.GetComponentInChildren<Text>().text = "谢了，孙贼！";
            }
            if (!ContentActive)
            {
                Content.SetActive(false);
                CatchRaycastObject.SetActive(false);
            }
            else if (!CatchRaycastObject.GetActive())
            {
                CatchRaycastObject.SetActive(true); //block
            }
        }
    }

    public void HideButton(float delay)
    {
        if (CloseButton)
        {
            LeanTween
                .moveX(CloseButton.transform.AsRect(), 200, 0.3f)
                .setDelay(delay);
        }
    }
    public void ShowButton(float delay)
    {
        if (CloseButton)
        {
            LeanTween
                .moveX(CloseButton.transform.AsRect(), CloseButtonDefaultX, 0.8f)
                .setDelay(delay);
        }
    }

    /// <summary>
    /// True while either the content or the raycast blocker is active, which includes the fade-out
    /// before the blocker is switched off; false when no instance exists.
    /// </summary>
    public static bool IsVisible
    {
        get
        {
            if (_Instance)
            {
                if (_Instance.CatchRaycastObject.GetActive() || _Instance.Content.GetActive())
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Returns false once the content is active, which turns Show into a no-op. The setup runs once
    /// per show cycle until Hide clears WasPrepareToShow, so a delayed Show followed by its timed
    /// Show does not restart the parrot tween or the fade state.
    /// </summary>
    private bool PrepareToShow()
    {
        if (!Content.GetActive())
        {
            if (!WasPrepareToShow)
            {
                if (!CatchRaycastObject.GetActive())
                {
                    CatchRaycastObject.SetActive(true);
                }
                if (MainMenuButtonPanel.Get())
                {
                    MainMenuButtonPanel.Get().SwitchState(MainMenuButtonPanel.MenuState.LOADING, null);
                }

                ShowParrot();
                WasHidden = false;
                IsFadeOut = false;
                FadeOutTime = 0;
                WasPrepareToShow = true;
            }
            return (true);
        }
        return (false);
    }

    public void Show(float delay)
    {
        // A positive delay prepares at once, so the blocker and parrot appear before the content,
        // and any further delayed calls are ignored while the countdown is pending. For example,
        // Show(0.75f) followed by Show(0.2f) still shows after 0.75 seconds.
        if (delay > 0)
        {
            if (TimeToShow <= 0)
            {
                TimeToShow = delay;
                PrepareToShow();
            }
        }
        else
        {
            Show();
        }
    }
    public void Show()
    {
        if (ShowLogs) Debug.Log("Show()");

        if (!PrepareToShow())
        {
            return;
        }

        transform.SetAsLastSibling();
        if (!Content.GetActive())
        {
            Content.SetActive(true);
        }

        // The background gets back the opacity captured in Ini. The hint follows after 0.5 s, the
        // close button only after 5 s.
        Background.color = DefaultBackgroundColor;

        if (HintText)
        {
            LeanTween
                .moveY(HintText.transform.AsRect(), HintTextDefaultY, 0.8f)
                .setDelay(0.5f);
        }

        ShowButton(5);
    }

    public void PrepareToHide()
    {
        if (ShowLogs) Debug.Log("PrepareToHide");

        // With a close button the overlay stays up: the button comes in at once, the parrot
        // leaves, and the content goes only when Hide is called. Without a button it hides
        // straight away.
        if (CloseButton)
        {
            ShowButton(0);
            HideParrot();
        }
        else
        {
            Hide();
        }
    }

    private void ShowParrot()
    {
        if (ShowLogs) Debug.Log("ShowParrot()");
        LeanTween.moveY(ParrotImage.transform.AsRect(), DefaultParrotY, TimeToFadeOut);
    }

    private void HideParrot()
    {
        if (ShowLogs) Debug.Log("HideParrot()");
        LeanTween.moveY(ParrotImage.transform.AsRect(), -ParrotImage.transform.AsRect().sizeDelta.y, TimeToFadeOut);
    }

    public void Hide()
    {
        if (ShowLogs) Debug.Log("Hide()");

        if (!Content.GetActive())
        {
            return;
        }

        transform.SetAsLastSibling();
        // Clearing this lets the next Show run its preparation again.
        WasPrepareToShow = false;

        // FadeOutTime was zeroed by PrepareToShow, so Update counts TimeToFadeOut from here; the
        // content is switched off there, not in this method.
        if (!IsFadeOut)
        {
            IsFadeOut = true;
        }

        HideParrot();
        HideButton(0);
        if (HintText)
        {
            LeanTween.moveY(HintText.transform.AsRect(), -150, 0.5f);
        }

        // Returns the menu panel to the state it had before PrepareToShow switched it to loading.
        if (MainMenuButtonPanel.Get())
        {
            MainMenuButtonPanel.Get().SwitchState(MainMenuButtonPanel.Get().PreviousState, null);
        }
    }

    public void HideBackground()
    {
        if (ShowLogs) Debug.Log("HideBackground");
        Color bcolor = DefaultBackgroundColor;
        bcolor.a = 0f;
        Background.color = bcolor;
    }

    private void Update()
    {
        Ini();

        // Example: at 30 fps, dt is clamped from 0.033 to 0.0167, so a 0.25 s fade lasts 15
        // frames, about 0.5 s of real time.
        float dt = Mathf.Clamp(Time.timeScale > 0 ? Time.deltaTime : Time.unscaledDeltaTime, 0f, 1f/60f); // avoid unscaled time problem else on HaltTime

        if (TimeToShow > 0)
        {
            TimeToShow -= dt;
            if (TimeToShow <= 0)
            {
                Show();
            }
        }

        if (DoShow)
        {
            DoShow = false;
            Show(0.75f);
        }

        if (DoHide)
        {
            DoHide = false;
            Hide();
        }
        else if (WasHidden && Content.GetActive())
        {
            Show();
        }
        else if (!Content.GetActive())
        {
            WasHidden = true;
        }

        // FadeOutTime keeps growing after the fade until the next PrepareToShow resets it, so the
        // blocker stays off from here on.
        if (CatchRaycastObject.GetActive() && FadeOutTime > TimeToFadeOut)
        {
            CatchRaycastObject.SetActive(false);
        }

        // While the blocker is up, any UI selection other than the close button is cleared every
        // frame, so keyboard or pad navigation cannot act on controls behind the overlay.
        if (CatchRaycastObject.GetActive() && EventSystem.current && EventSystem.current.currentSelectedGameObject)
        {
            if (!CloseButton || EventSystem.current.currentSelectedGameObject != CloseButton.gameObject)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }

        if (IsFadeOut)
        {
            FadeOutTime += dt;
            // While WasHidden is still false, this frame flips it and invokes OnFadeOutCallback;
            // the content is switched off on a later frame, once WasHidden is true.
            if (FadeOutTime >= TimeToFadeOut)
            {
                if (WasHidden && Content.GetActive())
                {
                    Content.SetActive(false);
                }
                if (!WasHidden)
                {
                    WasHidden = true;
                    if (OnFadeOutCallback != null)
                        OnFadeOutCallback();
                }
            }
        }
    }
}
