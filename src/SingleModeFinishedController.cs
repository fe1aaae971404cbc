/*
 * Runs the end screen of a single-player run: a label, the player's portrait and a summary panel
 * of story stats slide in, and a bottom button's hit slides them out before the next scene loads.
 * Awake parks each piece off-screen and wires the buttons; the fade-in, or Start directly, reaches
 * OnFadedIn, which starts the rise chain. The left button sets Back, and OnHitFinished drops
 * everything before OnFallDownFinished leads to OnFadedOut, which loads the menu when Back is set
 * and the selection scene otherwise. Story stats are shown and then reset to zero for the played
 * character.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class SingleModeFinishedController : GameController {

    public static SingleModeFinishedController Instance;

    public RectTransform        SelectionBottomButtonLeft;
    public RectTransform        SelectionBottomButtonRight;

    public RectTransform        LeftPortrait;
    public Text                 LeftPortraitName;
	public Image				LeftPortraitImage;

    public Text                 Label;

    public RectTransform        SummaryPanel;

    public RectTransform        ContentUnlockedHand;
    public RectTransform        ContentUnlockedHandText;

	public Text					ContinuationsValueText;
	public Text					TimeValueText;
	public Text					BestInsultValueText;

    public AnimationCurve	    RiseUpCurve;

    /// <summary>
    /// When true, OnHitFinished returns without animating.
    /// </summary>
    bool                        IgnoreHit = false;

    /// <summary>
    /// Set by the left button; OnFadedOut loads the menu when true and the selection scene
    /// otherwise.
    /// </summary>
    bool                        Back;

    private SelectionBottomButton ButtonLeft;
    private SelectionBottomButton ButtonRight;

    void Awake() {
        base.Awake();

        Instance = this;

		MustacheController.Get();
		MainMenuMusic.Get();

        // Starting positions are off-screen offsets that OnFadedIn and OnRiseUpFinished tween back
        // to zero.
        Label.rectTransform.anchoredPosition = new Vector2(0, 100);

        LeftPortrait.anchoredPosition = new Vector2(    -GameSettings.Instance.PortraitsOffset, 0);

        SelectionBottomButtonLeft.anchoredPosition = new Vector2(0,  -100);
        SelectionBottomButtonRight.anchoredPosition = new Vector2(0, -100);

        LeftPortraitName.text = string.Empty;

        ButtonLeft = SelectionBottomButtonLeft.GetComponentInChildren<SelectionBottomButton>();
        ButtonRight = SelectionBottomButtonRight.GetComponentInChildren<SelectionBottomButton>();

        // Click handlers only record intent; the scene change waits for the button's hit animation
        // to report through OnHitFinishedAction.
        ButtonLeft.OnClickAction = delegate {
            Instance.OnMainMenu();
        };

        ButtonRight.OnClickAction = delegate {

            Instance.OnPlayAgain();
        };

        ButtonLeft.OnHitFinishedAction  = delegate {

            Instance.OnHitFinished(true);

        };

        ButtonRight.OnHitFinishedAction = delegate {
            Instance.OnHitFinished(false);
        };

        GameState.Instance.SetupScene();

        // The hand starts with zero width; OnStratchHand widens it when fresh content is unlocked.
        ContentUnlockedHand.sizeDelta = new Vector2(0, 35);
    }

    private void Start() {
        // The summary panel starts 300 below; OnRiseUp lifts it to y 15.
        SummaryPanel.anchoredPosition = new Vector2(0, -300);

        // Without the fade-in setting, the rise sequence starts right away.
        if (GameSettings.Instance.StartWithFadeIn) {
            CameraController.SetFadeInProgress(0, true);
            CameraController.FadeIn(0);
        } else {
            OnFadedIn();
        }

		if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY) {
			// Each stat for GentelmanOneId is shown and then set to 0. A missing replays entry
			// shows 0; missing time or best-insult entries leave those texts unchanged.
			if (GameState.Instance.GetData().GentelmanTournamentReplaysCount.ContainsKey(GameSettings.Instance.GentelmanOneId)) {
				ContinuationsValueText.text = GameState.Instance.GetData().GentelmanTournamentReplaysCount[GameSettings.Instance.GentelmanOneId].ToString();
                GameState.Instance.GetData().GentelmanTournamentReplaysCount[GameSettings.Instance.GentelmanOneId] = 0;
            } else {
                ContinuationsValueText.text = "0";
            }

            if (GameState.Instance.GetData().GentelmanTournamentTime.ContainsKey(GameSettings.Instance.GentelmanOneId)) {
                // Seconds are rounded first, then split. Example: 125.6 rounds to 126, giving 2
                // minutes and 6 seconds, shown as 02:06.
                int minutes = Mathf.FloorToInt(Mathf.RoundToInt(GameState.Instance.GetData().GentelmanTournamentTime[GameSettings.Instance.GentelmanOneId]) / 60f);
                int seconds = Mathf.RoundToInt(GameState.Instance.GetData().GentelmanTournamentTime[GameSettings.Instance.GentelmanOneId]) - (minutes * 60);

                TimeValueText.text = String.Format("{0:00}:{1:00}", minutes, seconds);

                GameState.Instance.GetData().GentelmanTournamentTime[GameSettings.Instance.GentelmanOneId] = 0;
            }

            if (GameState.Instance.GetData().GentelmanTournamentBestInsultScore.ContainsKey(GameSettings.Instance.GentelmanOneId)) {
                BestInsultValueText.text = GameState.Instance.GetData().GentelmanTournamentBestInsultScore[GameSettings.Instance.GentelmanOneId].ToString();
                GameState.Instance.GetData().GentelmanTournamentBestInsultScore[GameSettings.Instance.GentelmanOneId] = 0;
            }
        }
    }

    // Update is called once per frame
    void Update() {
        base.Update();

        // Escape acts as the left (main menu) button only when TryCloseConfirmBox returns false
        // and the button is clickable, interactable and active.
        if (Input.GetKeyDown(KeyCode.Escape) && !GameSettings.TryCloseConfirmBox()) {
            if (ButtonLeft.CanOnClick && ButtonLeft.interactable && ButtonLeft.gameObject.GetActive()) {
                ButtonLeft.ShowHandIfCan();
                ButtonLeft.onClick.Invoke();
            }
        }
    }

    public override void OnResolutionMultiplierCalculated(float multiplier) {
        // Integer division: screen width over the whole-number multiplier, plus 200, halved.
        // Example: width 1920, multiplier 3 gives (640 + 200) / 2 = 420.
        ContentUnlockedHandText.anchoredPosition = new Vector2((Screen.width / (int)CameraController.Multiplier + 200) / 2, 0);
    }

    public void OnPlayAgain() {
    }

    public void OnMainMenu() {

        Back = true;
    }

    public void OnHitFinished(bool back) {

        if (IgnoreHit) {
            return;
        }

        // Reverse of the entry: buttons drop, label and portrait leave after 0.25 seconds, and the
        // summary panel falls at 0.5 seconds, its completion leading to OnFadedOut.
        LeanTween.moveY(SelectionBottomButtonLeft,  -100, 0.25f);
        LeanTween.moveY(SelectionBottomButtonRight, -100, 0.25f).setDelay(0.25f);

        LeanTween.moveY(Label.rectTransform,    100, 0.25f).setDelay(0.25f);

        LeanTween.moveX(LeftPortrait,          -GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);

        if (GameState.Instance.IsFreshNewContentUnlocked()) {
            // Shrinks the unlock hand from full to zero width in 0.25 seconds.
            LeanTween.value(gameObject, OnStratchHand, 1, 0f, 0.25f);
        }

        LeanTween.moveY(SummaryPanel, -300, 0.25f).setDelay(0.5f).setOnComplete(OnFallDownFinished);
    }

    public void OnFallDownFinished() {
        OnFadedOut();
    }

    public void OnRiseUp() {

        Google2u.SceneListRow thisScene = Google2u.SceneList.Instance.GetRow(GameSettings.Instance.SceneId);

        // Fills the portrait and name from the first character's row before the summary rises.
        SetPortraitAndName(LeftPortraitImage,        LeftPortraitName,         GameSettings.Instance.GentelmanOneId);

        LeanTween.moveY(SummaryPanel, 15, 0.4f).setDelay(0.25f * 1f).setEase(RiseUpCurve).setOnComplete(OnRiseUpFinished);
    }

    public void OnRiseUpFinished() {

        LeanTween.moveY(SelectionBottomButtonLeft,  0, 0.25f);
        LeanTween.moveY(SelectionBottomButtonRight, 0, 0.25f);

        if (GameState.Instance.IsFreshNewContentUnlocked()) {
            // Grows the unlock hand from zero to full width over one second.
            LeanTween.value(gameObject, OnStratchHand, 0f, 1, 1f);
        }
    }

    private void OnStratchHand(float factor) {
        // factor 0 gives zero width, 1 gives the same span used to place the hand text.
        ContentUnlockedHand.sizeDelta = new Vector2(factor * (Screen.width / (int)CameraController.Multiplier + 200), 35);
    }

    public void SetPortraitAndName(Image portraitSlot, Text nameSlot, string gentelmanId) {
        Google2u.GentelmenListRow gentelman = Google2u.GentelmenList.Instance.GetRow(gentelmanId);

        portraitSlot.sprite = OSAnimationManager.Instance.GetPortrait(gentelman);

        // White leaves the portrait sprite untinted.
        portraitSlot.color = Color.white;
        nameSlot.text = gentelman._Name;
    }

    public override void OnFadedIn() {

        LeanTween.moveY(Label.rectTransform, 0, 0.25f);

        LeanTween.moveX(LeftPortrait, 0, 0.25f).setDelay(0.25f);

        OnRiseUp();

        base.OnFadedIn();
    }

    public override void OnFadedOut() {

        base.OnFadedOut();

        // Clears the fresh-unlock flag before either scene loads.
        GameSettings.IsSomeFreshNewUnlock = false;

        if (Back) {

            GameSettings.Instance.StartWithFadeIn = false;
            SceneManager.LoadScene("menu");

        } else {

            SceneManager.LoadScene("newselection");
        }
    }
}
