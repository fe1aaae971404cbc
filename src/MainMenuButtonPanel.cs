/*
 * Drives the main menu as a state machine whose screens share four vertical buttons and a
 * horizontal pair. A click goes to OnClick, which records the button, blocks further clicks,
 * starts the hand hit and picks the next MenuState. OnHit then runs SwitchState, which drops the
 * buttons, moves the logo and side panels, and after 0.75 s calls OnFallDownFinished. That method
 * either leaves the menu (scene load, tutorial, quit) or sets which buttons are visible and calls
 * RiseUp. RiseUp relabels and raises the buttons, and OnRiseUpFinished re-enables clicks 0.75 s
 * later.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using I2.Loc;
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.QuickStart;

public class MainMenuButtonPanel : VerticalButtonPanel
	{
	public enum MenuState
		{
		MENUSTARTED = 0,
		SINGLE = 1,
		MULTI = 2,
		MORE = 3,
		SETTINGS = 4,
		TWITCH = 5,
		CREDITS = 6,
		TUTORIAL = 7,
		STATS = 8,
		STARTSELECTION = 9,
		STARTTUTORIAL = 10,
		QUIT = 11,
		LOADING = 12,
		}

	/// <summary>
	/// Static, so it survives scene reloads: Awake shows the top menu only on the first load and
	/// later restores the screen from the current game type.
	/// </summary>
	private static bool						MenuLoaded;
	private static bool						WasFirstStart;

	public static MainMenuButtonPanel		MainMenuButtonPanelInstance = null;

	public MainMenuHorizontalButtonPanel	HorizontalButtonsPanel;
	public RectTransform					Logo;
	public RectTransform					SoundOptions;
	public GameObject						FullScreenSection;
	public CreditsScreen					CreditsPanel;
	public RectTransform					TwitchOptions;

	private float							FirstPositionY;
	private bool							IgnoreOnHit;

	/// <summary>
	/// Screen shown before the current one; the State setter keeps it up to date.
	/// </summary>
	public MenuState						PreviousState;
	private MenuState						CurrentState;

	/// <summary>
	/// Slots 0 to 3 are the vertical buttons. Slots 4 and 5 match the left and right horizontal
	/// buttons, whose icons are Settings and Stats on the top menu.
	/// </summary>
	public MainMenuButton[]					Buttons = new MainMenuButton[6];

	public static MainMenuButtonPanel Get()
		{
		return MainMenuButtonPanelInstance;
		}

	private MenuState State
		{
		get
			{
			return CurrentState;
			}
		// Changing the state records the old one as PreviousState unless the old one is LOADING or
		// already equals PreviousState. For example, MENUSTARTED to SINGLE sets PreviousState to
		// MENUSTARTED. Assigning the current value changes nothing.
		set
			{
			if(CurrentState != value)
				{
				if(PreviousState != CurrentState && CurrentState != MenuState.LOADING)
					{
					PreviousState = CurrentState;
					}
				Debug.Log("MenuState: " + value);
				CurrentState = value;
				}
			}
		}

	void Awake()
		{
		VerticalButtonPanel.Instance = this;
		MainMenuButtonPanelInstance = this;
		// Clicks stay blocked and the hands stay still until the first rise-up finishes in
		// OnRiseUpFinished.
		SelectedIndex = -1;
		IgnoreClick = true;
		DontMoveHands = true;

		if(FullScreenSection && Application.isMobilePlatform)
			{
			FullScreenSection.SetActive(false);
			}

		Buttons[0].Index = 0;
		Buttons[1].Index = 1;
		Buttons[2].Index = 2;
		Buttons[3].Index = 3;
		Buttons[4].Index = 4;
		Buttons[5].Index = 5;

		// When the scene loads again, for example on the way back from a game, the menu reopens on
		// the Singleplayer or Multiplayer screen that matches GameSettings' game type.
		if(!MenuLoaded)
			{
			State = MenuState.MENUSTARTED;
			MenuLoaded = true;
			// On the first launch of a full-screen macOS player, switches to the last entry of
			// Screen.resolutions.
			if(Application.platform == RuntimePlatform.OSXPlayer && Screen.fullScreen)
				{
				Resolution[] resolutions = Screen.resolutions;
				if(resolutions != null && resolutions.Length > 0)
					{
					Screen.SetResolution(resolutions[resolutions.Length - 1].width, resolutions[resolutions.Length - 1].height, true);
					}
				}
			}
		else
			{
			switch(GameSettings.Instance.GameType)
				{
				case GameSettings.EGameType.SINGLEPLAYER:
					State = MenuState.SINGLE;
					break;
				case GameSettings.EGameType.LOCAL_MULTIPLAYER:
					State = MenuState.MULTI;
					break;
				case GameSettings.EGameType.MULTIPLAYER:
					State = MenuState.MULTI;
					break;
				}
			}

		FirstPositionY = Buttons[0].gameObject.transform.localPosition.y;
		WasFirstStart = true;
		}

	void OnDestroy()
		{
		VerticalButtonPanel.Instance = null;
		MainMenuButtonPanelInstance = null;
		}

	new void Update()
		{
		base.Update();
		// Escape acts like button 3, which is Back or Quit on desktop. It does nothing when a
		// confirm box was closed instead or button 3 cannot be clicked. The hands jump there at
		// once when hidden and slide in 0.1 s when shown.
		if(Input.GetKeyDown(KeyCode.Escape))
			{
			if(!GameSettings.TryCloseConfirmBox() && Buttons[3].CanOnClick)
				{
				LeanTween.moveLocalY(Hands.gameObject, Buttons[3].gameObject.transform.localPosition.y - 10f, Hands.IsShowed ? 0.1f : 0f);
				if(State != MenuState.MENUSTARTED)
					{
					OnClick(3);
					}
				else if(!Application.isMobilePlatform)
					{
					OnClick(3);
					}
				else if(!LoadingScreen.IsVisible)
					{
					State = MenuState.QUIT;
					// newState equals State here, so only the fall-down transition runs.
					SwitchState(State, ClickedButton);
					}
				}
			}
		}

	void SetButtonsTexts()
		{
		// Re-enables every button first, because EnableButtons may have disabled them.
		for(int i = 0; i < Buttons.Length; i++)
			{
			Buttons[i].SetInteractable(true);
			}

		switch(State)
			{
			case MenuState.MENUSTARTED:
				Buttons[0].SetTextAndIcon(ScriptLocalization.Get("MainMenu/SINGLEPLAYER"), GameSettings.Instance.Icons["IconSingleplayer"]);
				Buttons[1].SetTextAndIcon(ScriptLocalization.Get("MainMenu/MULTIPLAYER"), GameSettings.Instance.Icons["IconMultiplayer"]);
				// Button 3 on the top menu is Quit on desktop and Credits on mobile.
				if(!Application.isMobilePlatform)
					{
					Buttons[3].SetTextAndIcon(ScriptLocalization.Get("MainMenu/QUIT"), GameSettings.Instance.Icons["IconQuit"]);
					}
				else
					{
					Buttons[3].SetTextAndIcon(ScriptLocalization.Get("MainMenu/CREDITS"), GameSettings.Instance.Icons["IconCredits"]);
					}
				// Outside the Mac App Store build, Settings and Stats sit on the horizontal pair.
				// In that build, Settings takes vertical button 2 instead.
				if(!GameSettings.Instance.IsMacAppStore())
					{
					HorizontalButtonsPanel.Left.SetIcon(GameSettings.Instance.Icons["IconSettings2"]);
					HorizontalButtonsPanel.Right.SetIcon(GameSettings.Instance.Icons[Application.platform == RuntimePlatform.Android ? "IconGoogleStats" : "IconStats"]);
					}
				else
					{
					Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/SETTINGS"), GameSettings.Instance.Icons["IconSettings2"]);
					}
				break;
			case MenuState.SINGLE:
				Buttons[0].SetTextAndIcon(ScriptLocalization.Get("MainMenu/PRACTICE"), GameSettings.Instance.Icons["IconPractice"]);
				Buttons[1].SetTextAndIcon(ScriptLocalization.Get("MainMenu/QUICKPLAY"), GameSettings.Instance.Icons["IconInstant"]);
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/STORYMODE"), GameSettings.Instance.Icons["IconTurnament"]);
				Buttons[3].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				break;
			case MenuState.MORE:
				Buttons[0].SetTextAndIcon(ScriptLocalization.Get("MainMenu/TWITCH_SETTINGS"), GameSettings.Instance.Icons["IconTwitch"]);
				Buttons[1].SetTextAndIcon(ScriptLocalization.Get("MainMenu/SETTINGS"), GameSettings.Instance.Icons["IconSettings"]);
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/CREDITS"), GameSettings.Instance.Icons["IconCredits"]);
				Buttons[3].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				break;
			case MenuState.STATS:
				if(Application.platform == RuntimePlatform.Android)
					{
					Buttons[1].SetTextAndIcon(ScriptLocalization.Get("MainMenu/ACHIEVEMENTS"), GameSettings.Instance.Icons["IconAchievementsGooglePlay"]);
					Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/LEADERBOARD"), GameSettings.Instance.Icons["IconLeaderboardGooglePlay"]);
					}
				else
					{
					Buttons[1].SetTextAndIcon(ScriptLocalization.Get("MainMenu/ACHIEVEMENTS"), GameSettings.Instance.Icons["IconAchievements"]);
					Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/LEADERBOARD"), GameSettings.Instance.Icons["IconLeaderboard"]);
					}
				Buttons[3].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				break;
			case MenuState.TUTORIAL:
				Buttons[1].SetTextAndIcon(ScriptLocalization.Get("MainMenu/PRACTICE_BASIC"), GameSettings.Instance.Icons["IconPractice"]);
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/PRACTICE_ADVANCED"), GameSettings.Instance.Icons["IconPractice"]);
				Buttons[3].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				break;
			case MenuState.MULTI:
				Buttons[1].SetTextAndIcon(ScriptLocalization.Get("MainMenu/LOCAL_MULTI"), GameSettings.Instance.Icons["IconLocalMulti"]);
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/ONLINE_MULTI"), GameSettings.Instance.Icons["IconOnline"]);
				Buttons[3].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				break;
			case MenuState.SETTINGS:
			case MenuState.TWITCH:
				Buttons[3].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				break;
			case MenuState.CREDITS:
				Buttons[3].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				break;
			case MenuState.LOADING:
				break;
			}
		}

	void Start()
		{
		// Only the four vertical buttons and the horizontal panel are set up here.
		for(int i = 0; i < 4; i++)
			{
			Buttons[i].SetupUnderCamera();
			}
		HorizontalButtonsPanel.SetupUnderCamera();
		}

	public void Ini()
		{
		// The menu is shown directly only when no loading screen is visible. With a
		// CameraController present, the camera fades in at once. Without one, the loading screen
		// is told to prepare to hide.
		bool showMenu = true;
		CameraController cameraController = Camera.main.GetComponent<CameraController>();
		if(cameraController)
			{
			if(LoadingScreen.IsVisible)
				{
				cameraController.FadeIn(0f);
				showMenu = false;
				}
			}
		else if(LoadingScreen.IsVisible)
			{
			LoadingScreen.Instance.PrepareToHide();
			showMenu = false;
			}

		if(showMenu)
			{
			// Skips the fall-down and lays out and raises the buttons for the current state.
			OnFallDownFinished();
			LeanTween.moveY(Logo, 70f, 0.4f);
			}
		}

	public void UpdatePlayerDescScoreText()
		{
		GameState.Instance.UpdateCurrentMultiHighScore();
		}

	public void ShowLeaderboards()
		{
		Debug.Log("ShowLeaderboards()");
		if(GameState.Instance)
			{
			InitializeCloudOnce cloudOnce = GameState.Instance.GetComponent<InitializeCloudOnce>();
			if(cloudOnce && cloudOnce.enabled)
				{
				// When not signed in, the sign-in callback opens the multiplayer leaderboard on
				// success. When already signed in, the leaderboard opens immediately.
				if(!Trollpants.CloudOnce.Cloud.IsSignedIn)
					{
					Trollpants.CloudOnce.Cloud.SignIn(true, delegate(bool signedIn) { if(signedIn) Trollpants.CloudOnce.Cloud.Leaderboards.ShowOverlay(CloudIDs.LeaderboardIDs.MultiplayerScores); });
					}
				if(Trollpants.CloudOnce.Cloud.IsSignedIn)
					{
					Trollpants.CloudOnce.Cloud.Leaderboards.ShowOverlay(CloudIDs.LeaderboardIDs.MultiplayerScores);
					}
				}
			// On Steam builds with Steam initialised, the Steam score view opens as well.
			if(GameState.Instance.SteamEnabled && SteamManager.Initialized)
				{
				OSSteamController.ShowScore();
				}
			}
		}

	public override void OnClick(int index)
		{
		// Clicks are dropped while the loading screen shows or while a transition is running.
		if(LoadingScreen.IsVisible)
			return;
		if(IgnoreClick)
			return;

		ClickedButton = Buttons[index];
		// Stays set until OnRiseUpFinished, or until OnHit takes the IgnoreOnHit path.
		IgnoreClick = true;
		DontMoveHands = true;
		Hands.Hit();

		switch(State)
			{
			case MenuState.MENUSTARTED:
				switch(index)
					{
					case 0:
						State = MenuState.SINGLE;
						break;
					case 1:
						State = MenuState.MULTI;
						break;
					// Only the Mac App Store build has a vertical button 2 on the top menu.
					// Elsewhere the state stays MENUSTARTED, so the following transition rebuilds
					// the same menu.
					case 2:
						if(GameSettings.Instance.IsMacAppStore())
							{
							State = MenuState.MORE;
							}
						break;
					case 3:
						if(Application.isMobilePlatform)
							{
							State = MenuState.CREDITS;
							}
						else
							{
							State = MenuState.QUIT;
							}
						break;
					// Indexes 4 and 5 are the horizontal pair. Index 4 opens Settings directly on
					// mobile and the More screen on desktop.
					case 4:
						if(Application.isMobilePlatform)
							{
							State = MenuState.SETTINGS;
							}
						else
							{
							State = MenuState.MORE;
							}
						break;
					case 5:
						State = MenuState.STATS;
						break;
					}
				break;
			case MenuState.SINGLE:
				switch(index)
					{
					case 0:
						State = MenuState.TUTORIAL;
						break;
					case 1:
						GameSettings.Instance.SinglePlayerGameType = GameSettings.ESinglePlayerGameType.INSTANT;
						NewStartController.Instance.OnPlaySinglePlayer();
						State = MenuState.STARTSELECTION;
						break;
					case 2:
						GameSettings.Instance.SinglePlayerGameType = GameSettings.ESinglePlayerGameType.STORY;
						NewStartController.Instance.OnPlaySinglePlayer();
						State = MenuState.STARTSELECTION;
						break;
					case 3:
						State = MenuState.MENUSTARTED;
						break;
					}
				break;
			case MenuState.MORE:
				switch(index)
					{
					case 0:
						State = MenuState.TWITCH;
						break;
					case 1:
						State = MenuState.SETTINGS;
						break;
					case 2:
						State = MenuState.CREDITS;
						break;
					case 3:
						State = MenuState.MENUSTARTED;
						break;
					}
				break;
			case MenuState.STATS:
				switch(index)
					{
					// Overlays open after the hand hit has played. IgnoreOnHit then makes the next
					// OnHit re-enable the menu without any transition.
					case 1:
						if(AchieveThat.Get())
							{
							LeanTween.delayedCall(Hands.HitDuration, AchieveThat.Get().Achievements.Display);
							}
						IgnoreOnHit = true;
						break;
					case 2:
						LeanTween.delayedCall(Hands.HitDuration, ShowLeaderboards);
						IgnoreOnHit = true;
						break;
					case 3:
						State = MenuState.MENUSTARTED;
						break;
					}
				break;
			case MenuState.TUTORIAL:
				switch(index)
					{
					case 1:
						NewStartController.Instance.PrepareTutorial(false);
						State = MenuState.STARTTUTORIAL;
						break;
					case 2:
						NewStartController.Instance.PrepareTutorial(true);
						State = MenuState.STARTTUTORIAL;
						break;
					case 3:
						State = MenuState.SINGLE;
						break;
					}
				break;
			case MenuState.MULTI:
				switch(index)
					{
					case 1:
						NewStartController.Instance.OnPlayLocalMultiPlayer();
						State = MenuState.STARTSELECTION;
						break;
					case 2:
						NewStartController.Instance.OnPlayMultiPlayer();
						State = MenuState.STARTSELECTION;
						break;
					case 3:
						State = MenuState.MENUSTARTED;
						break;
					}
				break;
			case MenuState.SETTINGS:
				switch(index)
					{
					case 0:
						State = MenuState.MENUSTARTED;
						break;
					case 1:
						State = MenuState.MENUSTARTED;
						break;
					case 2:
						State = MenuState.CREDITS;
						break;
					case 3:
						if(Application.isMobilePlatform)
							{
							State = MenuState.MENUSTARTED;
							}
						else
							{
							State = MenuState.MORE;
							}
						// Settings are saved when leaving the screen with Back.
						GameState.Instance.Save();
						break;
					}
				break;
			case MenuState.TWITCH:
				if(index == 3)
					{
					State = MenuState.MORE;
					TwitchPanel.Instance.Save();
					GameState.Instance.Save();
					}
				break;
			case MenuState.CREDITS:
				// Indexes 0 to 2 all return to SETTINGS, although the Credits layout shows only
				// button 3.
				switch(index)
					{
					case 0:
						State = MenuState.SETTINGS;
						break;
					case 1:
						State = MenuState.SETTINGS;
						break;
					case 2:
						State = MenuState.SETTINGS;
						break;
					case 3:
						if(Application.isMobilePlatform)
							{
							State = MenuState.MENUSTARTED;
							}
						else
							{
							State = MenuState.MORE;
							}
						break;
					}
				break;
			}
		}

	void OnFallDownFinished()
		{
		// Runs when the fall-down ends and also from Ini. STARTSELECTION opens the newselection
		// scene once the tutorial prompt has been seen, and shows the prompt otherwise.
		if(State == MenuState.STARTSELECTION)
			{
			switch(GameSettings.Instance.GameType)
				{
				case GameSettings.EGameType.SINGLEPLAYER:
				case GameSettings.EGameType.LOCAL_MULTIPLAYER:
				case GameSettings.EGameType.MULTIPLAYER:
					if(GameState.Instance.Data.TutorialPrompted)
						{
						SceneManager.LoadScene("newselection");
						}
					else
						{
						NewStartController.Instance.ShowTutorialPrompt();
						}
					break;
				}
			}
		else if(State == MenuState.MULTI)
			{
			Buttons[0].gameObject.SetActive(false);
			Buttons[1].gameObject.SetActive(true);
			Buttons[2].gameObject.SetActive(true);
			Buttons[3].gameObject.SetActive(true);
			HorizontalButtonsPanel.gameObject.SetActive(false);
			RiseUp();
			}
		else if(State == MenuState.STARTTUTORIAL)
			{
			CameraController.Instance.FadeOut(0f);
			}
		else if(State == MenuState.MORE)
			{
			// The Twitch entry, button 0, is hidden on mobile.
			Buttons[0].gameObject.SetActive(!Application.isMobilePlatform);
			Buttons[1].gameObject.SetActive(true);
			Buttons[2].gameObject.SetActive(true);
			Buttons[3].gameObject.SetActive(true);
			HorizontalButtonsPanel.gameObject.SetActive(false);
			RiseUp();
			}
		else if(State == MenuState.STATS)
			{
			Buttons[0].gameObject.SetActive(false);
			Buttons[1].gameObject.SetActive(true);
			Buttons[2].gameObject.SetActive(true);
			Buttons[3].gameObject.SetActive(true);
			HorizontalButtonsPanel.gameObject.SetActive(false);
			RiseUp();
			}
		else if(State == MenuState.TUTORIAL)
			{
			Buttons[0].gameObject.SetActive(false);
			Buttons[1].gameObject.SetActive(true);
			Buttons[2].gameObject.SetActive(true);
			Buttons[3].gameObject.SetActive(true);
			HorizontalButtonsPanel.gameObject.SetActive(false);
			RiseUp();
			}
		else if(State == MenuState.SETTINGS)
			{
			Buttons[0].gameObject.SetActive(false);
			Buttons[1].gameObject.SetActive(false);
			Buttons[2].gameObject.SetActive(false);
			Buttons[3].gameObject.SetActive(true);
			HorizontalButtonsPanel.gameObject.SetActive(false);
			LeanTween.moveY(SoundOptions, 30f, 0.4f);
			RiseUp();
			}
		else if(State == MenuState.TWITCH)
			{
			Buttons[0].gameObject.SetActive(false);
			Buttons[1].gameObject.SetActive(false);
			Buttons[2].gameObject.SetActive(false);
			Buttons[3].gameObject.SetActive(true);
			HorizontalButtonsPanel.gameObject.SetActive(false);
			LeanTween.moveY(TwitchOptions, 30f, 0.4f);
			RiseUp();
			}
		else if(State == MenuState.CREDITS)
			{
			Buttons[0].gameObject.SetActive(false);
			Buttons[1].gameObject.SetActive(false);
			Buttons[2].gameObject.SetActive(false);
			Buttons[3].gameObject.SetActive(true);
			HorizontalButtonsPanel.gameObject.SetActive(false);
			CreditsPanel.gameObject.SetActive(true);
			RiseUp();
			}
		else if(State == MenuState.LOADING)
			{
			Buttons[0].gameObject.SetActive(false);
			Buttons[1].gameObject.SetActive(false);
			Buttons[2].gameObject.SetActive(false);
			Buttons[3].gameObject.SetActive(false);
			HorizontalButtonsPanel.gameObject.SetActive(false);
			RiseUp();
			}
		else if(State == MenuState.QUIT)
			{
			NewStartController.Instance.Quit();
			}
		else if(State == MenuState.MENUSTARTED)
			{
			Buttons[0].gameObject.SetActive(true);
			Buttons[1].gameObject.SetActive(true);
			Buttons[3].gameObject.SetActive(true);
			if(!GameSettings.Instance.IsMacAppStore())
				{
				Buttons[2].gameObject.SetActive(false);
				HorizontalButtonsPanel.gameObject.SetActive(true);
				}
			else
				{
				Buttons[2].gameObject.SetActive(true);
				HorizontalButtonsPanel.gameObject.SetActive(false);
				}
			RiseUp();
			}
		else
			{
			Buttons[0].gameObject.SetActive(true);
			Buttons[1].gameObject.SetActive(true);
			Buttons[2].gameObject.SetActive(true);
			Buttons[3].gameObject.SetActive(true);
			HorizontalButtonsPanel.gameObject.SetActive(false);
			RiseUp();
			}
		}

	void RiseUp()
		{
		// No slide sound plays for LOADING, where every button is hidden.
		if(State != MenuState.LOADING)
			{
			SoundManager.Instance.PlayMenuSound("SlideInBig");
			}
		GameObject eventSystem = GameObject.Find("EventSystem");
		eventSystem.GetComponent<EventSystem>().SetSelectedGameObject(null);
		SelectedIndex = -1;
		// Labels are set before the buttons rise, so each screen's text appears with it.
		SetButtonsTexts();
		// Buttons rise top to bottom, 0.1 s apart. Clicks unlock after 0.75 s, once the last 0.3 s
		// delay and its animation have passed.
		Buttons[0].GetUp(0f);
		Buttons[1].GetUp(0.1f);
		Buttons[2].GetUp(0.2f);
		Buttons[3].GetUp(0.3f);
		HorizontalButtonsPanel.GetUp(0.2f);
		LeanTween.delayedCall(0.75f, OnRiseUpFinished);
		}

	void OnRiseUpFinished()
		{
		IgnoreClick = false;
		DontMoveHands = false;
		// A selection made during the animation set SelectedIndex without moving the hands, so the
		// hands catch up here.
		if(SelectedIndex != -1)
			{
			LeanTween.moveLocalY(Hands.gameObject, Buttons[SelectedIndex].gameObject.transform.localPosition.y - 10f, 0.1f);
			Hands.Show();
			}
		}

	public override void OnSelect(int index, bool fromSelect = false)
		{
		Debug.LogError("OnSelect " + index);
		if(LoadingScreen.IsVisible)
			return;

		if(index != SelectedIndex)
			{
			SelectedIndex = index;
			// fromSelect means the EventSystem already holds this selection, so it is not set
			// again.
			if(!fromSelect)
				{
				GameObject eventSystem = GameObject.Find("EventSystem");
				eventSystem.GetComponent<EventSystem>().SetSelectedGameObject(Buttons[index].gameObject);
				}
			if(!DontMoveHands)
				{
				// Indexes 4 and 5 point the left or right hand at the horizontal pair.
				if(index == 4)
					{
					MainMenuHands.Instance.ShowLeft();
					LeanTween.moveLocalY(Hands.gameObject, HorizontalButtonsPanel.gameObject.transform.localPosition.y - 10f, 0.1f);
					}
				else if(index == 5)
					{
					MainMenuHands.Instance.ShowRight();
					LeanTween.moveLocalY(Hands.gameObject, HorizontalButtonsPanel.gameObject.transform.localPosition.y - 10f, 0.1f);
					}
				else
					{
					MainMenuHands.Instance.Show();
					LeanTween.moveLocalY(Hands.gameObject, Buttons[index].gameObject.transform.localPosition.y - 10f, 0.1f);
					}
				}
			}
		}

	public override void OnDeselect(int index)
		{
		if(LoadingScreen.IsVisible)
			return;

		SelectedIndex = -1;
		if(!DontMoveHands)
			{
			MainMenuHands.Instance.Hide();
			}
		GameObject eventSystem = GameObject.Find("EventSystem");
		eventSystem.GetComponent<EventSystem>().SetSelectedGameObject(null);
		}

	public override void OnHit()
		{
		if(LoadingScreen.IsVisible)
			return;

		// Set by the Achievements and Leaderboard clicks: resets selection and unlocks the menu in
		// place of a screen change.
		if(IgnoreOnHit)
			{
			IgnoreOnHit = false;
			GameObject eventSystem = GameObject.Find("EventSystem");
			eventSystem.GetComponent<EventSystem>().SetSelectedGameObject(null);
			SelectedIndex = -1;
			IgnoreClick = false;
			DontMoveHands = false;
			return;
			}
		// Replays the state chosen by OnClick, which may be unchanged, through the fall-down
		// transition.
		SwitchState(State, ClickedButton);
		}

	public void SwitchState(MenuState newState, MainMenuButton clickedButton = null)
		{
		if(State != newState)
			{
			State = newState;
			}
		if(ShakeCurve != null)
			{
			LeanTween.rotateZ(gameObject, 5f, 0.25f).setEase(ShakeCurve);
			}
		if(clickedButton)
			{
			clickedButton.Shrink();
			}

		// Buttons fall bottom to top, 0.1 s apart, the reverse of RiseUp.
		Buttons[3].FallDown(0f);
		Buttons[2].FallDown(0.1f);
		Buttons[1].FallDown(0.2f);
		Buttons[0].FallDown(0.3f);
		HorizontalButtonsPanel.FallDown(0.2f);

		// Screens with their own content push the logo up to y 300. Other screens keep it at 70.
		if(State == MenuState.STARTSELECTION || State == MenuState.SETTINGS || State == MenuState.TWITCH || State == MenuState.CREDITS || State == MenuState.LOADING)
			{
			LeanTween.moveY(Logo, 300f, 0.4f);
			}
		else
			{
			LeanTween.moveY(Logo, 70f, 0.4f);
			}
		// Sound and Twitch options sit at y 30 only on their own screen (set in
		// OnFallDownFinished), so any other state moves them out to 400.
		if(State != MenuState.SETTINGS)
			{
			LeanTween.moveY(SoundOptions, 400f, 0.4f);
			}
		if(State != MenuState.TWITCH)
			{
			LeanTween.moveY(TwitchOptions, 400f, 0.4f);
			}
		if(State != MenuState.CREDITS && CreditsPanel.gameObject.GetActive())
			{
			CreditsPanel.FadeOut();
			}
		// Bound to this gameObject and timed to match RiseUp's 0.75 s.
		LeanTween.delayedCall(gameObject, 0.75f, OnFallDownFinished);
		}

	public override void OnHitFinished()
		{
		SoundManager.Instance.PlayMenuSound("FallDownBig");
		Hands.Hide();
		}

	public void QuitNotConfirmed()
		{
		// Raises the top menu without a fall-down, because the QUIT transition already dropped the
		// buttons.
		State = MenuState.MENUSTARTED;
		RiseUp();
		}

	public void EnableButtons(bool enable)
		{
		for(int i = 0; i < Buttons.Length; i++)
			{
			Buttons[i].SetInteractable(enable);
			}
		}
	}
