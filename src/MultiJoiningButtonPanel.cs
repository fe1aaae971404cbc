/*
 * Drives the online-play menu as a small state machine over MenuState. A click records the room
 * type and the next state. OnHit then calls SwitchState, which drops the widgets, and
 * OnFallDownFinished runs 0.65 s later. It either loads the selection scene or shows the buttons,
 * password input or joining label for the new state and calls RiseUp. RiseUp refreshes texts and
 * raises everything, and OnRiseUpFinished re-enables input 0.75 s later. IgnoreClick and
 * DontMoveHands stay set from a click until that callback, so input during the animations is
 * dropped.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using I2.Loc;

public class MultiJoiningButtonPanel : VerticalButtonPanel
{
	/// <summary>
	/// Awake gives these indexes 0–3. Index 3 is Back or cancel in every state, 2 is the private
	/// room or confirm, and 1 is the public room. Index 0 is hidden in every state that sets
	/// visibility here, though it still rises and falls with the others.
	/// </summary>
	public MainMenuButton[] Buttons = new MainMenuButton[4];
	public MainMenuInput PasswordInput;
	/// <summary>
	/// Focus of the password field as seen on the previous Update, so Update can spot the frame on
	/// which focus was just lost.
	/// </summary>
	bool PasswordInputWasFocused;

	public MainMenuLabel Label;

	public RectTransform Logo;
	public RectTransform LeftPortrait;
	public RectTransform RightPortrait;
	public SelectionElement SelectionElement;

	public PortraitPanel LeftPortraitPanel;
	public PortraitPanel RightPortraitPanel;

	/// <summary>
	/// The selection element starts at +450 in Awake when not coming from the selection scene. A
	/// Back transition in SwitchState moves it to -450.
	/// </summary>
	float OffsetY = 450f;

	float FirstPositionY;
	/// <summary>
	/// JOININGSTARTED offers public, private and back. MULTIPRIVATE shows the password input with
	/// confirm and back. JOINONLINE shows the joining label with only the cancel button.
	/// </summary>
	public enum MenuState
	{
		JOININGSTARTED = 0,
		MULTIPRIVATE = 1,
		JOINONLINE = 2,
	}
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Get returns null while no panel exists.
	/// </summary>
	static public MultiJoiningButtonPanel MultiJoiningButtonPanelInstance = null;
	public static MultiJoiningButtonPanel Get()
	{
		return MultiJoiningButtonPanelInstance;
	}
	
	MultiJoiningButtonPanel.MenuState State;
	public MultiJoiningButtonPanel.MenuState GetState()
	{
		return State;
	}

	/// <summary>
	/// Set only by button 3 on the first screen. Once true, the next OnFallDownFinished loads the
	/// selection scene instead of showing a new state.
	/// </summary>
	bool Back;
	/// <summary>
	/// True when the portraits must slide in from offscreen during Start.
	/// </summary>
	bool LeanTweanForPortraits;
	public bool IsBack()
	{
		return Back;
	}

	void Awake()
	{
		GameSettings.Instance.ResetMultiplayerData();
		Instance = this;
		MultiJoiningButtonPanel.MultiJoiningButtonPanelInstance = this;
		// -1 means nothing is selected. The two flags block clicks and hand movement until the
		// first OnRiseUpFinished.
		SelectedIndex = -1;
		IgnoreClick = true;
		DontMoveHands = true;
		// The password input shares index 1 with Buttons[1]. OnSelect and OnDeselect compare
		// SelectedIndex to it to keep the field selected while the player types.
		PasswordInput.Index = 1;
		Buttons[0].Index = 0;
		Buttons[1].Index = 1;
		Buttons[2].Index = 2;
		Buttons[3].Index = 3;
		State = MenuState.JOININGSTARTED;
		FirstPositionY = Buttons[0].gameObject.transform.localPosition.y;

		// Portraits
		if (GameSettings.Instance.LastWasSelectionScene)
		{
			// don't need to do nothing
			SelectionElement.CanvasRectTransform.anchoredPosition = new Vector2(0, 0);
			// The flag is consumed here, so a later load from any other scene plays the slide-in
			// again.
			GameSettings.Instance.LastWasSelectionScene = false;
			LeanTweanForPortraits = false;
		}
		else
		{
			// Start then moves it down to y = 65.
			SelectionElement.CanvasRectTransform.anchoredPosition = new Vector2(0, OffsetY);
			LeanTweanForPortraits = true;
		}
		SelectionElement.DisableButton();

		if (LeanTweanForPortraits)
		{
			// Portraits start offscreen at ±PortraitsOffset and Start slides them to x = 0.
			LeftPortrait.anchoredPosition = new Vector2(-GameSettings.Instance.PortraitsOffset, 0);
			RightPortrait.anchoredPosition = new Vector2(GameSettings.Instance.PortraitsOffset, 0);
		}

		LeftPortraitPanel.PortraitName.text = string.Empty;
		RightPortraitPanel.PortraitName.text = string.Empty;

		LeftPortraitPanel.PortraitMultiStat.SetActive(false);
		RightPortraitPanel.PortraitMultiStat.SetActive(false);

		// setup net variables
		GameSettings.Instance.NetOpponentGentelmanId = string.Empty;
		// Opponent data is cleared so no values from a previous match are carried into the new
		// room.
		GameSettings.Instance.NetOpponentSceneId = string.Empty;
		GameSettings.Instance.NetOpponentPlatform = string.Empty;
		GameSettings.Instance.NetOpponentMatchVer = string.Empty;

		// force UI start with menu scene id!
		// can be updated from selection scene
		GameSettings.Instance.SceneId = GameSettings.Instance.NetMySceneId;

		GameState.Instance.UpdateGlobalRankingPlace();
	}
		
	void Start()
	{
		// 1. Portraits
		SetPortraitAndName(LeftPortraitPanel.PortraitImage, null, GameSettings.Instance.NetMyGentelmanId);
		if (RightPortraitPanel)
		{
			// Only an empty right slot gets the placeholder: a half-transparent online icon,
			// mirrored horizontally by the -1 x scale.
			if (RightPortraitPanel.PortraitImage.sprite == null)
			{
				RightPortraitPanel.PortraitImage.sprite = GameSettings.Instance.Icons["IconOnline"];
				RightPortraitPanel.PortraitImage.transform.localScale = new Vector3(-1f, 1f, 1f);
				RightPortraitPanel.PortraitImage.color = new Color(1f, 1f, 1f, 0.5f);
				RightPortraitPanel.PortraitImage.SetNativeSize();
			}
		}

		// 2. Scene and Shear
		Google2u.SceneListRow myScene = Google2u.SceneList.Instance.GetRow(GameSettings.Instance.NetMySceneId);
		SelectionElement.SetupScene(GameSettings.Instance.NetMySceneId, myScene, GameSettings.Instance.ScenePortraits[myScene._PortraitIndex]);
		// Moves the element to y = 65 and, in parallel, grows its height from its current value to
		// 155 over 0.4 s.
		LeanTween.moveY(SelectionElement.CanvasRectTransform, 65f, 0.4f);
		LeanTween.value(SelectionElement.gameObject,
			(float factor) => { SelectionElement.CanvasRectTransform.sizeDelta = new Vector2(SelectionElement.CanvasRectTransform.sizeDelta.x, factor); },
			SelectionElement.CanvasRectTransform.sizeDelta.y, 155f, 0.4f);

		for (int i = 0; i < 4; i++)
		{
			Buttons[i].SetupUnderCamera();
		}
		// For the label, SetupUnderCamera shifts it 200 units down so GetUp can raise it into
		// view.
		PasswordInput.SetupUnderCamera();
		PasswordInput.gameObject.SetActive(false);

		Label.SetupUnderCamera();
		Label.gameObject.SetActive(false);

		// While the loading screen is still visible, only the fade-in or PrepareToHide is started
		// here. RiseUp is skipped, so IgnoreClick stays true and clicks are not accepted from
		// here.
		bool onScreen = true;
		if (Camera.main.GetComponent<CameraController>())
		{
			if (LoadingScreen.IsVisible)
			{
				Camera.main.GetComponent<CameraController>().FadeIn(0);
				onScreen = false;
			}
		}
		else
		{
			if (LoadingScreen.IsVisible)
			{
				LoadingScreen.Instance.PrepareToHide();
				onScreen = false;
			}
		}

		if (onScreen)
		{
			RiseUp();
			LeanTween.moveY(Logo, 70f, 0.4f);
		}

		Buttons[0].gameObject.SetActive(false);
		Buttons[1].gameObject.SetActive(true);
		Buttons[2].gameObject.SetActive(true);
		Buttons[3].gameObject.SetActive(true);
		// The public-room button stays disabled while TwitchEnabled is set. SetButtonsTexts
		// repeats this rule after every rise.
		Buttons[1].SetInteractable(!GameSettings.Instance.TwitchEnabled);

		// Win/loss stats for the local player are shown only for the MULTIPLAYER game type.
		if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
		{
			LeftPortraitPanel.PortraitMultiStat.SetActive(true);
			UpdateMultiStatsUI(LeftPortraitPanel);
		}

		if (LeanTweanForPortraits)
		{
			LeanTween.moveX(LeftPortrait, 0, 0.25f).setDelay(0.25f);
			LeanTween.moveX(RightPortrait, 0, 0.25f).setDelay(0.25f);
			LeanTweanForPortraits = false;
		}
	}

	public void UpdateMultiStatsUI(PortraitPanel portraitPanel)
	{
		// Returns when the panel converts to false, as an unassigned reference does.
		if (portraitPanel == false)
		{
			return;
		}

		Debug.Log("UpdateMultiStatsUI in Joining");

		if (portraitPanel.PortraitName)
		{
			// A set nickname wins: nickname Player1 with match version 3 shows "Player1 (v3)".
			// Otherwise the name that SetPortraitAndName stored for the left slot is used.
			if (GameState.Instance.GetData().MultiNickName.Length > 0)
			{
				portraitPanel.PortraitName.text = GameState.Instance.GetData().MultiNickName + " (v" + GameSettings.Instance.CurrentMatchVer + ")";
			}
			else
			{
				portraitPanel.PortraitName.text = GameSettings.Instance.GentelmanOneName + " (v" + GameSettings.Instance.CurrentMatchVer + ")";
			}
		}

		if (portraitPanel.PortraitMultiStat != null)
		{
			portraitPanel.PortraitMultiStat.SetActive(true);
		}
		
		if (portraitPanel.PortraitWinLoseText)
		{
			// Shown as wins/losses, e.g. 12 wins and 5 losses display "12/5".
			portraitPanel.PortraitWinLoseText.text = GameState.Instance.GetData().MultiWinsCount.ToString() + "/" + GameState.Instance.GetData().MultiLosesCount.ToString();
		}
		
		if (portraitPanel.PortraitAbandonedText)
		{
			portraitPanel.PortraitAbandonedText.text = GameState.Instance.GetData().MultiAbandonedCount.ToString();
		}

		if (portraitPanel.PortraitPlaceText)
		{
			string rankText = GameState.Instance.GetNewTextForRankPlce(true);
			// An empty rank text leaves the previously shown placement untouched.
			if (rankText.Length > 0)
			{
				portraitPanel.PortraitPlaceText.text = rankText;
			}
		}
	}
	
	void OnDestroy()
	{
		Instance = null;
		MultiJoiningButtonPanel.MultiJoiningButtonPanelInstance = null;
	}

	void Update() // Android or keyboard Back button
	{
		base.Update ();

		// canUpdate turns false on the frame the password field loses focus after being focused. A
		// key that ended editing is then handled only as confirm below, never as Back.
		bool canUpdate = true;
		if (PasswordInput && PasswordInput.gameObject.GetActive())
		{
			InputField passwordInputField = PasswordInput.GetComponent<InputField>();
			if (passwordInputField)
			{
				if (passwordInputField.IsActive() && PasswordInputWasFocused && !passwordInputField.isFocused)
				{
					canUpdate = false;
					if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
					{
						// Confirm fires only when button 2 is interactable, which
						// OnPasswordInputValueChange ties to a non-empty password.
						if (Buttons[2].interactable)
						{
							// The hands move to 10 units below the button, instantly when they are
							// hidden and over 0.1 s otherwise.
							LeanTween.moveLocalY(Hands.gameObject, Buttons[2].gameObject.transform.localPosition.y - 10, Hands.IsShowed ? 0.1f : 0f);
							OnClick(2);
							return;
						}
					}
				}
				// Recorded every frame so the next Update can compare against it.
				PasswordInputWasFocused = passwordInputField.isFocused;
			}
		}

		if (canUpdate && Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape first closes an open confirm box. Only when none was closed does it act as
			// button 3.
			if (!GameSettings.TryCloseConfirmBox())
			{
				if (Buttons[3].CanOnClick)
				{
					LeanTween.moveLocalY(Hands.gameObject, Buttons[3].gameObject.transform.localPosition.y - 10, Hands.IsShowed ? 0.1f : 0f);
					OnClick(3);
					return;
				}
			}
		}
	}

	public void SetPortraitAndName(Image portraitSlot, Text nameSlot, string gentelmanId)
	{
		// An empty id logs an error and leaves the slot and names unchanged.
		if (gentelmanId.Length <= 0)
		{
			Debug.LogError("gentelmanId.Length <= 0");
			return;
		}
		
		Google2u.GentelmenListRow gentelmanRow = Google2u.GentelmenList.Instance.GetRow(gentelmanId);
		portraitSlot.sprite = OSAnimationManager.Instance.GetPortrait(gentelmanRow);
		portraitSlot.color = Color.white;
		// The slot is matched by reference. The name is stored as GentelmanOneName or
		// GentelmanTwoName, which UpdateMultiStatsUI uses when no nickname is set.
		if (portraitSlot == LeftPortraitPanel.PortraitImage)
		{
			GameSettings.Instance.GentelmanOneName = gentelmanRow._Name;
		}
		else if (portraitSlot == RightPortraitPanel.PortraitImage)
		{
			GameSettings.Instance.GentelmanTwoName = gentelmanRow._Name;
		}

		if (nameSlot)
		{
			nameSlot.text = gentelmanRow._Name;
		}
	}
	
	void SetButtonsTexts()
	{
		// Every button is re-enabled first, so each state below applies only its own restriction.
		// In MULTIPRIVATE, OnFallDownFinished disables confirm again afterwards if the password is
		// empty.
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].SetInteractable(true);
		}

		switch (State)
		{
			case MultiJoiningButtonPanel.MenuState.JOININGSTARTED:
				Buttons[1].SetTextAndIcon(ScriptLocalization.Get("MainMenu/JOIN_OR_CREATE_PUBLIC_ROOM"), GameSettings.Instance.Icons["IconPublicMulti"]);
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/JOIN_OR_CREATE_PRIVATE_ROOM"), GameSettings.Instance.Icons["IconPrivateMulti"]);
    		Buttons[3].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				Buttons[1].SetInteractable(!GameSettings.Instance.TwitchEnabled);
				break;
			// Only buttons visible in a state get new texts. Hidden ones keep whatever they showed
			// before.
			case MultiJoiningButtonPanel.MenuState.MULTIPRIVATE:
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/JOIN_OR_CREATE_PRIVATE_ROOM"), GameSettings.Instance.Icons["IconOnline"]);
    		Buttons[3].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				break;
			case MultiJoiningButtonPanel.MenuState.JOINONLINE:
    		Buttons[3].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				break;
		}
	}

	override public void OnClick(int index)
	{
		// Clicks are dropped while the loading screen shows or while an animation holds
		// IgnoreClick.
		if (LoadingScreen.IsVisible)
		{
			return;
		}

		if (IgnoreClick)
		{
			return;
		}
		
		ClickedButton = Buttons[index];

		// Input stays blocked until the next OnRiseUpFinished. The state change below shows only
		// after the fall-down.
		IgnoreClick = true;
		DontMoveHands = true;
		Hands.Hit();

		switch (State)
		{
			case MultiJoiningButtonPanel.MenuState.JOININGSTARTED:
				// Indexes 0 and 1 both choose a public room and go straight to joining. Index 2
				// asks for a password first. Index 3 marks Back so the fall-down leaves the scene.
				switch (index)
				{
					case 0:
					case 1:
            GameSettings.Instance.OnlineMultiPlayerGameType = GameSettings.EOnlineMultiPlayerGameType.PUBLIC;
            State = MultiJoiningButtonPanel.MenuState.JOINONLINE;
						break;
					case 2:
		      GameSettings.Instance.OnlineMultiPlayerGameType = GameSettings.EOnlineMultiPlayerGameType.PRIVATE;
				  State = MultiJoiningButtonPanel.MenuState.MULTIPRIVATE;
						break;
		  		case 3:
					Back = true;
						break;
				}
				break;
			case MultiJoiningButtonPanel.MenuState.JOINONLINE:
				switch (index)
				{
					// Cancel returns to the screen the join came from: the password screen for
					// private rooms, otherwise the first screen. It also disconnects.
					case 3:
						// Cancel joining
						if (GameSettings.Instance.OnlineMultiPlayerGameType == GameSettings.EOnlineMultiPlayerGameType.PRIVATE)
						{
							State = MenuState.MULTIPRIVATE;
						}
						else
						{
							State = MenuState.JOININGSTARTED;
						}

            OSNetController.Get().Disconnect();
						break;
				}
				break;
			case MultiJoiningButtonPanel.MenuState.MULTIPRIVATE:
				switch (index)
				{
					// The PRIVATE room type was already stored when this screen was entered, so
					// confirm only switches to joining.
					case 2:
						State = MultiJoiningButtonPanel.MenuState.JOINONLINE;
						break;
					case 3:
						State = MultiJoiningButtonPanel.MenuState.JOININGSTARTED;
						break;
				}
				break;
		}
	}

	public void OnPasswordInputValueChange()
	{
		// Outside MULTIPRIVATE this changes nothing. Inside it, confirm is interactable exactly
		// when the password is non-empty.
		if (State == MultiJoiningButtonPanel.MenuState.MULTIPRIVATE)
		{
			bool interactable = PasswordInput.text.Length > 0;
			if (Buttons[2].interactable != interactable)
			{
				Buttons[2].interactable = interactable;
			}
		}
	}

	void OnFallDownFinished()
	{
		if (Back)
		{
			GameSettings.Instance.StartWithFadeIn = false;

			SceneManager.LoadScene("newselection");
		}
		else
		{
			// Decides which widget shows: the password input on the private screen and the label
			// while joining.
			bool passwordScreen = State == MenuState.MULTIPRIVATE;
			bool joinOnline = State == MenuState.JOINONLINE;

			PasswordInput.gameObject.SetActive(passwordScreen);
			Label.gameObject.SetActive(joinOnline);

			if (State == MenuState.JOININGSTARTED)
			{
				Buttons[0].gameObject.SetActive(false);
				Buttons[1].gameObject.SetActive(true);
				Buttons[2].gameObject.SetActive(true);
				Buttons[3].gameObject.SetActive(true);
				RiseUp();
			}
			else if (State == MenuState.JOINONLINE)
			{
				Buttons[0].gameObject.SetActive(false);
				Buttons[1].gameObject.SetActive(false);
				Buttons[2].gameObject.SetActive(false);
				Buttons[3].gameObject.SetActive(true);
				PasswordInput.gameObject.SetActive(false);
				Label.gameObject.SetActive(true);
				Label.SetText(ScriptLocalization.Get("OnlineMulti/JOINING_TO_GAME"));

				// RiseUp is started before the join request, so the label and cancel button rise
				// while connecting.
				RiseUp();

				// start joining here!
				switch (GameSettings.Instance.GameType)
				{
					case GameSettings.EGameType.MULTIPLAYER:
						{
							// When already in a room with two players, the master client takes
							// gentleman index 0 and the other player index 1.
							if (OSNetController.IsConnectedInRoomAndTwoPlayers())
							{
								GameSettings.Instance.NetGentelmanIndex = PhotonNetwork.isMasterClient ? 0 : 1;
							}

							// A private room is joined or created with the typed password, and a
							// public room with the custom public call.
							if (GameSettings.Instance.OnlineMultiPlayerGameType == GameSettings.EOnlineMultiPlayerGameType.PRIVATE)
							{
								OSNetController.Get().JoinOrCreatePrivateRoom("multimodeinfo", PasswordInput.GetPassword());
							}
							else
							{
								OSNetController.Get().JoinOrCreateCustomPublicRoom("multimodeinfo");
							}
						}

						break;
				}
			}
			else
			{
				// This branch is reached only in MULTIPRIVATE, so buttons 0 and 1 are hidden while
				// confirm and back remain.
				Buttons[0].gameObject.SetActive(!(passwordScreen || joinOnline));
				Buttons[1].gameObject.SetActive(!(passwordScreen || joinOnline));
				Buttons[2].gameObject.SetActive(!joinOnline);
				Buttons[3].gameObject.SetActive(true);
				RiseUp();
			}

			// Runs after RiseUp's SetButtonsTexts has enabled every button, so an empty password
			// disables confirm again.
			if (passwordScreen)
			{
				OnPasswordInputValueChange();
			}
		}
	}

	void RiseUp()
	{
		SoundManager.Instance.PlayMenuSound("SlideInBig");
		GameObject eventSystem = GameObject.Find("EventSystem");
		// Clearing the selection here means OnRiseUpFinished shows the hands only if a button gets
		// selected during the rise.
		eventSystem.GetComponent<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(null);
		SelectedIndex = -1;
		SetButtonsTexts();
		if (PasswordInput.gameObject.activeInHierarchy)
		{
			PasswordInput.GetUp(0f);
		}
		if (Label.gameObject.activeInHierarchy)
		{
			Label.GetUp(0f);
		}
		// Buttons start rising 0.1 s apart. Clicks stay blocked until OnRiseUpFinished runs 0.75 s
		// after this call.
		Buttons[0].GetUp(0f);
		Buttons[1].GetUp(0.1f);
		Buttons[2].GetUp(0.2f);
		Buttons[3].GetUp(0.3f);
		LeanTween.delayedCall(0.75f, OnRiseUpFinished);
	}

	void OnRiseUpFinished()
	{
		IgnoreClick = false;
		DontMoveHands = false;
		// A selection made while input was blocked gets its hands now, since OnSelect skipped them
		// under DontMoveHands.
		if (SelectedIndex != -1)
		{
			LeanTween.moveLocalY(Hands.gameObject, Buttons[SelectedIndex].gameObject.transform.localPosition.y - 10, 0.1f);
			Hands.Show();
		}
	}

	override public void OnSelect(int index, bool fromSelect = false)
	{
		if (LoadingScreen.IsVisible)
		{
			return;
		}

		if (index != SelectedIndex)
		{
			// While the password field is selected and being edited, a new selection does not take
			// over. Only the hands move below.
			if (PasswordInput.gameObject.GetActive() && State == MultiJoiningButtonPanel.MenuState.MULTIPRIVATE && SelectedIndex == PasswordInput.Index && PasswordInput.isFocused && PasswordInput.IsDuringEditing)
			{
				// we keep selected input OR... it will be unselected in Deselect
			}
			else
			{
				SelectedIndex = index;

				// Very very very very very very important we DON'T UPDATE Unity event system RIGHT NOW!!!
				if (!fromSelect)
				{
					GameObject eventSystem = GameObject.Find("EventSystem");
					eventSystem.GetComponent<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(Buttons[index].gameObject);
				}
			}
			
			// The hands follow the newly selected button even when the field kept the selection.
			if (!DontMoveHands)
			{
				MainMenuHands.Instance.Show();

				LeanTween.moveLocalY(Hands.gameObject, Buttons[index].gameObject.transform.localPosition.y - 10, 0.1f);
			}
		}
	}

	override public void OnDeselect(int index)
	{
		if (LoadingScreen.IsVisible)
		{
			return;
		}

		if (!DontMoveHands)
		{
			MainMenuHands.Instance.Hide();
		}
		// Same editing check as OnSelect. The field stays selected and the hands return to
		// Buttons[SelectedIndex], i.e. Buttons[1], because the input shares index 1.
		if (PasswordInput.gameObject.GetActive() && State == MultiJoiningButtonPanel.MenuState.MULTIPRIVATE && SelectedIndex == PasswordInput.Index && PasswordInput.isFocused && PasswordInput.IsDuringEditing)
		{
			// we keep selected input
			if (!DontMoveHands)
			{
				MainMenuHands.Instance.Show();
				LeanTween.moveLocalY(Hands.gameObject, Buttons[SelectedIndex].gameObject.transform.localPosition.y - 10, 0.1f);
			}
		}
		else
		{
			// Any other deselect clears both this panel's index and the event system's selection.
			SelectedIndex = -1;
			GameObject eventSystem = GameObject.Find("EventSystem");
			eventSystem.GetComponent<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(null);
		}
	}

	override public void OnHit()
	{
		if (LoadingScreen.IsVisible)
		{
			return;
		}

		// State was already changed by OnClick, so SwitchState only plays the exit animation for
		// it.
		SwitchState(State, ClickedButton);
	}

	public void SwitchState(MenuState newState, MainMenuButton clickedButton = null)
	{
		if (State != newState)
		{
			State = newState;
		}
		if (ShakeCurve != null)
		{
			LeanTween.rotateZ(gameObject, 5f, 0.25f).setEase(ShakeCurve);
		}

		if (clickedButton)
		{
			clickedButton.Shrink();
		}
		// Buttons fall in reverse index order, 0.1 s apart, with the input and label falling
		// alongside the last one.
		Buttons[3].FallDown(0f);
		Buttons[2].FallDown(0.1f);
		Buttons[1].FallDown(0.2f);
		Buttons[0].FallDown(0.3f);
		if (PasswordInput.gameObject.activeInHierarchy)
		{
			PasswordInput.FallDown(0.3f);
		}
		if (Label.gameObject.activeInHierarchy)
		{
			Label.FallDown(0.3f);
		}
		LeanTween.moveY(Logo, 70f, 0.4f);

		// Only when leaving the menu do the portraits slide back to ±PortraitsOffset and the
		// selection element move to y = -450.
		if (Back)
		{
			LeanTween.moveX(LeftPortrait, -GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
			LeanTween.moveX(RightPortrait, GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
			LeanTween.moveY(SelectionElement.CanvasRectTransform, -OffsetY, 0.25f).setDelay(0.4f);
		}

		// OnFallDownFinished then shows the new state or loads the selection scene.
		LeanTween.delayedCall(0.65f, OnFallDownFinished);
	}

	override public void OnHitFinished()
	{
		SoundManager.Instance.PlayMenuSound("FallDownBig");
		Hands.Hide();
	}
	
	public void QuitNotConfirmed()
	{
		// Only State is reset. Back and the stored room type keep their values, and the screen
		// rises without a fall-down first.
		State = MenuState.JOININGSTARTED;
		RiseUp();
	}
}
