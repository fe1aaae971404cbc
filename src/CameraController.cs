/*
 * Drives the main orthographic camera: it picks a pixel scale that fits the screen, letterboxes
 * the viewport when needed, and runs full-screen fades through a post-process material.
 * CalculateAndSetResolutionMultiplier runs in Start and again from Update whenever the screen size
 * changes, and reports the scale to GameController and CanvasController. FadeOut and FadeIn tween
 * FadeInProgress, which OnRenderImage passes to the shader every frame. When a tween finishes,
 * OnFadedOut or OnFadedIn calls back into GameController. The loading screen can hold the fade-in
 * until its close button is clicked or its timer runs out.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
    public static CameraController Instance;

    public GameController GameController;
    public Camera Camera;
    public float FadeTime;
    public float Multiplier;
    public bool IsFadeOut;
    /// <summary>
    /// Top of the fade range: FadeOut tweens from here down to 0, and DoFadeIn tweens from 0 up to
    /// here.
    /// </summary>
    float FadeThreshold = 1f;
    /// <summary>
    /// Cached screen size, compared in Update to spot a resize.
    /// </summary>
    int ScreenHeight;
    int ScreenWidth;
    /// <summary>
    /// Set by DoFadeIn and read in OnRenderImage, so the Twitch icon appears on the first rendered
    /// frame after the fade-in starts.
    /// </summary>
    bool ShowTwitchLogo;

    public Material PostprocessMaterial;
    /// <summary>
    /// Value sent to the shader as _Progress: 0 at the end of a fade-out, 1 at the end of a
    /// fade-in.
    /// </summary>
    public float FadeInProgress;

    void Awake() {
        Instance = this;
        Camera = GetComponent<Camera>();
        // Starts fully faded in behind an already visible loading screen, so the first frames
        // don't flash the faded state.
        if (LoadingScreen.IsVisible) FadeInProgress = 1f;
    }

    void Start() {
        // Runs in Start rather than Awake, because Unity finishes every Awake first and
        // GameController.Awake is what sets GCInstance.
        CalculateAndSetResolutionMultiplier();
        GameController.GCInstance.OnResolutionMultiplierCalculated(Multiplier);
    }
    void CalculateAndSetResolutionMultiplier() {
        Debug.Log("CalculateAndSetResolutionMultiplier:" + Screen.height);
        ScreenHeight = Screen.height;
        ScreenWidth = Screen.width;
        // Base size gives 50 pixels per world unit; the division by Multiplier at the end scales
        // this up.
        Camera.orthographicSize = Screen.height / 2f / 50f;
        Multiplier = 1;
        int minWidth = 480;
        int minHeight = 270;
        // Finds the largest whole scale at which 480x270 still fits. For 1920x1080 this gives 4,
        // because 5 would need 2400x1350.
        while ((minWidth * (Multiplier + 1)) <= Screen.width && (minHeight * (Multiplier + 1)) <= Screen.height) {
            Multiplier++;
        }
        int extendedWidth = 690;
        int extendedHeight = 410;
        // Letterboxes when the scaled 690x410 area is smaller than the screen on either axis, or
        // when a scale-1 screen is shorter than 410 pixels.
        if ((Multiplier > 1 && (extendedWidth * Multiplier < Screen.width || extendedHeight * Multiplier < Screen.height)) || (Multiplier == 1 && Screen.height < extendedHeight)) {
            BlackBar(extendedWidth * Multiplier, extendedHeight * Multiplier);
            if (extendedHeight * Multiplier < Screen.height) {
                // With a vertical bar, the size is taken from the viewport's pixel height so the
                // pixel scale stays the same.
                Camera.orthographicSize = Screen.height * Camera.rect.height / 2f / 50f;
            }
        } else {
            RemoveBlackBar();
            // Off mobile, steps down one level if the 690x410 area still covers the screen at that
            // level. For 1920x1080, 2070x1230 covers it, so 4 becomes 3 and the final
            // orthographicSize is 10.8/3 = 3.6.
            if (!Application.isMobilePlatform && Multiplier > 1 && (extendedWidth * (Multiplier - 1) >= Screen.width) && (extendedHeight * (Multiplier - 1) >= Screen.height)) {
                Multiplier--;
            }
        }
        // For screens taller than 410 that only reached scale 1, a fractional scale is used
        // instead. For 1000x500, 500/410 ≈ 1.22; the width allows 1000/690 ≈ 1.45, and 500/1.45 ≈
        // 345 is still above 270, so 1.45 is used.
        if (Multiplier == 1 && Screen.height > extendedHeight) {
            Multiplier = (float)Screen.height / (float)extendedHeight;
            if (Screen.width > extendedWidth * Multiplier) {
                float widthMultiplier = (float)Screen.width / (float)extendedWidth;
                if (Screen.height / widthMultiplier > minHeight) {
                    Multiplier = widthMultiplier;
                } else {
                    BlackBar(extendedWidth * Multiplier, extendedHeight * Multiplier);
                }
            }
        }
        Camera.orthographicSize /= Multiplier;
        CanvasController.Instance.SetResolutionMultiplier(Multiplier);
    }

    /// <summary>
    /// Shrinks the normalized viewport to the given pixel size, centered, on each axis that is
    /// larger than that size. Axes that already fit keep the full 1.
    /// </summary>
    void BlackBar(float extendedWidth, float extendedHeight) {
        float tempHeight = 1;
        if (extendedHeight < Screen.height) {
            tempHeight = extendedHeight / Screen.height;
        }
        float tempWidth = 1;
        if (extendedWidth < Screen.width) {
            tempWidth = extendedWidth / Screen.width;
        }
        Rect tempRect = Camera.rect;
        tempRect.width = tempWidth;
        tempRect.height = tempHeight;
        tempRect.x = (1f - tempWidth) / 2f;
        tempRect.y = (1f - tempHeight) / 2f;
        Camera.rect = tempRect;
    }

    void RemoveBlackBar() {
        Rect tempRect = Camera.rect;
        tempRect.width = 1;
        tempRect.height = 1;
        tempRect.x = 0;
        tempRect.y = 0;
        Camera.rect = tempRect;
    }

    /// <summary>
    /// Recalculates only when the size differs from the values cached by the last calculation.
    /// </summary>
    void Update() {
        if (ScreenHeight != Screen.height || ScreenWidth != Screen.width) {
            CalculateAndSetResolutionMultiplier();
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination) {
        PostprocessMaterial.SetFloat("_Progress", FadeInProgress);
        Graphics.Blit(source, destination, PostprocessMaterial);
        if (ShowTwitchLogo) {
            ShowTwitchLogo = false;
            TwitchIconCanvas.Instance.Show();
        }
    }

    public void FadeOut(float delay = 0) {
        // Music starts fading at half the delay. The pitch curve 1-(1-f)² keeps the pitch high
        // longer; at half volume the pitch is 0.75.
        LeanTween.delayedCall(delay * .5f, () => {
            if (MainMenuMusic._Instance) {
                MainMenuMusic._Instance.FadingPitch = true;
                MainMenuMusic._Instance.FadeOut();
            }
            if (SceneController.Instance && SceneController.Instance.InGameMusic) {
                LeanTween.value(SceneController.Instance.InGameMusic.gameObject, (factor) => {
                    if (SceneController.Instance.InGameMusic) {
                        SceneController.Instance.InGameMusic.volume = factor;
                        SceneController.Instance.InGameMusic.pitch = 1 - Mathf.Pow(1 - factor, 2);
                    }
                }, SceneController.Instance.InGameMusic.volume, 0, FadeTime);
            }
        });
        IsFadeOut = true;
        if (GameSettings.Instance.ShowFadeLogs) Debug.Log("FadeOut " + delay + " LoadingScreen.Instance.ShowLoadingScreen: " + LoadingScreen.Instance.ShowLoadingScreen);
        LeanTween.delayedCall(delay + .5f, () => {
            SoundManager.Instance.PlayMenuSound("ScreenFadeOut");
        });
        // The visual fade waits the full delay before it runs, then ends in OnFadedOut.
        LeanTween.value(this.gameObject, OnUpdatePostprocess, FadeThreshold, 0, FadeTime).setOnComplete(OnFadedOut).setDelay(delay);
    }

    public void FadeIn(float delay = 0) {
        if (SceneController.Instance && SceneController.Instance.InGameMusic) {
            LeanTween.value(SceneController.Instance.InGameMusic.gameObject, (factor) => {
                if (SceneController.Instance.InGameMusic) SceneController.Instance.InGameMusic.volume = factor;
            }, 0, SceneController.Instance.InGameMusic.volume, FadeTime);
        }
        // A fade-in clears the request, so the next fade-out only shows the loading screen if
        // something asks for it again.
        if (SceneController.Instance) LoadingScreen.Instance.ShowLoadingScreen = false;
        if (GameSettings.Instance.ShowFadeLogs) Debug.Log("FadeIn " + delay + " LoadingScreen.Instance.ShowLoadingScreen: " + LoadingScreen.Instance.ShowLoadingScreen);

        if (LoadingScreen.IsVisible) SetFadeInProgress(1f);

        LeanTween.delayedCall(delay, () => {
            // With the loading screen up, the fade waits for the close button or TimeToFadeOut.
            // The listener is removed before it is added, so repeated FadeIn calls register
            // DoFadeIn only once.
            if (LoadingScreen.IsVisible) {
                SetFadeInProgress(1f);
                if (LoadingScreen.IsVisible) LoadingScreen.Instance.PrepareToHide();
                if (LoadingScreen.Instance.CloseButton) {
                    LoadingScreen.Instance.CloseButton.onClick.RemoveListener(DoFadeIn);
                    LoadingScreen.Instance.CloseButton.onClick.AddListener(DoFadeIn);
                } else {
                    LeanTween.delayedCall(LoadingScreen.Instance.TimeToFadeOut, DoFadeIn);
                }
            } else {
                SetFadeInProgress(0);
                DoFadeIn();
            }
        });
    }

    void DoFadeIn() {
        if (GameSettings.Instance.ShowFadeLogs) Debug.Log("DoFadeIn, LoadingScreen.IsVisible: " + LoadingScreen.IsVisible);
        if (LoadingScreen.IsVisible) {
            // Resets from the 1 held behind the loading screen, so the tween below starts from 0.
            SetFadeInProgress(0f);
            SoundManager.Instance.PlayMenuSound("ScreenFadeIn");
            LeanTween.value(this.gameObject, OnUpdatePostprocess, 0, FadeThreshold, FadeTime).setOnComplete(OnFadedIn);
        } else {
            SoundManager.Instance.PlayMenuSound("ScreenFadeIn");
            LeanTween.value(this.gameObject, OnUpdatePostprocess, 0, FadeThreshold, FadeTime).setOnComplete(OnFadedIn);
        }

        if (GameSettings.Instance.TwitchEnabled) ShowTwitchLogo = true;
    }

    public void OnFadedOut() {
        Debug.Log("ShowLoadingScreen " + LoadingScreen.Instance.ShowLoadingScreen);
        if (GameSettings.Instance.TwitchEnabled) TwitchIconCanvas.Instance.Hide();
        // When a loading screen is requested, it is shown at full progress, and GameController
        // hears of the fade-out only after TimeToFadeIn.
        if (LoadingScreen.Instance.ShowLoadingScreen) {
            SetFadeInProgress(1f);
            LoadingScreen.Instance.Show();

            LeanTween.delayedCall(LoadingScreen.Instance.TimeToFadeIn, () => {
                this.GameController.OnFadedOut();
            });
        } else {
            this.GameController.OnFadedOut();
        }
    }

    public void OnFadedIn() {
        if (GameSettings.Instance.ShowFadeLogs) Debug.Log("OnFadedIn");
        this.GameController.OnFadedIn();
    }

    void OnUpdatePostprocess(float progress) {
        FadeInProgress = progress;
    }

    public void SetFadeInProgress(float newValue, bool onFadeIn = false) {
        // With onFadeIn set, the fade is skipped and held at 1 if the loading screen is visible or
        // StartWithFadeIn is off. For example, SetFadeInProgress(0, true) with StartWithFadeIn off
        // stores 1.
        if (onFadeIn && (LoadingScreen.IsVisible || !GameSettings.Instance.StartWithFadeIn)) {
            FadeInProgress = 1;
        } else {
            FadeInProgress = newValue;
        }
        if (GameSettings.Instance.ShowFadeLogs) Debug.Log("SetFadeInProgress newValue " + newValue + " > " + FadeInProgress + " onFadeIn: " + onFadeIn);
    }
}
