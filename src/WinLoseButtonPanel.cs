/*
 * Drives the three-button menu of the win/lose screen, whose buttons fall and rise as the result
 * state changes. RiseUp fills in texts for the result type, shows the buttons or status label that
 * fit WinLoseController's state, and unlocks input 0.75 s later in OnRiseUpFinished. OnClick locks
 * input and passes the choice to WinLoseController. OnHit then drops everything, and
 * OnFallDownFinished raises it again unless the state became MAINMENU or START. Disconnect or
 * opponent-left notices cause the same fall and rise, and a notice that arrives mid-rise waits
 * until the rise ends.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WinLoseButtonPanel : VerticalButtonPanel
{
	public MainMenuLabel JoiningOnlineLabel;
	public MainMenuButton[] Buttons = new MainMenuButton[3];
	float FirstPositionY;
	bool RisingUp;
	bool OpponentLeftWhenRisen;
	bool AlreadyAbandoned;
	void Awake()
	{
		// Clicks and hand moves start locked, and only OnRiseUpFinished unlocks them, so nothing
		// responds before the first RiseUp completes.
		Instance = this;
		SelectedIndex = -1;
		IgnoreClick = true;
		DontMoveHands = true;
		// Index 0 is rematch, 1 is random rematch or replay, and 2 is back, matching the switches
		// in SetButtonsTexts and OnClick.
		Buttons[0].Index = 0;
		Buttons[1].Index = 1;
		Buttons[2].Index = 2;
		FirstPositionY = Buttons[0].gameObject.transform.localPosition.y;
		// The label starts with the waiting text. RiseUp overwrites it only in the opponent-left,
		// disconnected and self-left states, so WAITING_FOR_REMATCH shows whatever text the label
		// last held.
		JoiningOnlineLabel.GetComponentInChildren<Text>().text = I2.Loc.ScriptLocalization.Get("StageMenu/WAITING_FOR_OPPONENT");
		JoiningOnlineLabel.gameObject.SetActive(false);
	}
	void Start()
	{
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].SetupUnderCamera();
		}
		JoiningOnlineLabel.SetupUnderCamera();
	}
	void Update()
	{
		base.Update();
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (!GameSettings.TryCloseConfirmBox())
			{
				// Escape acts as the back button: the hands jump to it, instantly when hidden or
				// over 0.1 s when shown, and the click then passes through OnClick and its
				// IgnoreClick guard.
				if (Buttons[2].CanOnClick)
				{
					LeanTween.moveLocalY(Hands.gameObject, Buttons[2].gameObject.transform.localPosition.y - 10, Hands.IsShowed ? 0.1f : 0);
					OnClick(2);
				}
			}
		}
		
	}
	void SetButtonsTexts()
	{
		for (int i = 0; i < Buttons.Length; i++)
		{
			// Every button is made interactable first, and RiseUp then disables rematch buttons
			// for a multiplayer choice where needed.
			Buttons[i].SetInteractable(true);
		}
		// Only texts are set here, and visibility is decided in RiseUp. A single-player loss
		// leaves button 0 untouched because RiseUp hides it.
		switch (WinLoseController.Instance.Type)
		{
			case WinLoseController.WinLose.MULTIPLAYER_WIN:
				Buttons[0].SetTextAndIcon(ScriptLocalization.Get("StageMenu/REMATCH"), GameSettings.Instance.Icons["IconRematch"]);
				Buttons[1].SetTextAndIcon(ScriptLocalization.Get("StageMenu/RANDOM_REMATCH"), GameSettings.Instance.Icons["IconRandomRematch"]);
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("StageMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				break;
			case WinLoseController.WinLose.MULTIPLAYER_LOSE:
				Buttons[0].SetTextAndIcon(ScriptLocalization.Get("StageMenu/REMATCH"), GameSettings.Instance.Icons["IconRematch"]);
				Buttons[1].SetTextAndIcon(ScriptLocalization.Get("StageMenu/RANDOM_REMATCH"), GameSettings.Instance.Icons["IconRandomRematch"]);
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("StageMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				break;
			case WinLoseController.WinLose.MULTIPLAYER_ABANDONED:
			case WinLoseController.WinLose.MULTIPLAYER_DISCONNECTED:
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				break;
			case WinLoseController.WinLose.SINGLE_LOSE:
				Buttons[1].SetTextAndIcon(ScriptLocalization.Get("StageMenu/REPLAY"), GameSettings.Instance.Icons["IconReplay"]);
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("StageMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				break;
		}
	}
	public override void OnClick(int index)
	{
		// Clicks are ignored while locked, so a double press or a click during a rise or fall
		// triggers only one action.
		if (IgnoreClick)
		{
			return;
		}
		ClickedButton = Buttons[index];
		IgnoreClick = true;
		DontMoveHands = true;
		Hands.Hit();
		// In single play, index 0 does nothing. Multiplayer offers the rematch choices only in the
		// CHOICE state, and in any other state only back is honoured.
		switch (WinLoseController.Instance.Type)
		{
			case WinLoseController.WinLose.SINGLE_LOSE:
				switch (index)
				{
					case 0:
						break;
					case 1:
						WinLoseController.Instance.OnContinue();
						break;
					case 2:
						WinLoseController.Instance.OnBack();
						break;
				}
				break;
			case WinLoseController.WinLose.MULTIPLAYER_WIN:
			case WinLoseController.WinLose.MULTIPLAYER_LOSE:
			case WinLoseController.WinLose.MULTIPLAYER_ABANDONED:
			case WinLoseController.WinLose.MULTIPLAYER_DISCONNECTED:
				if (WinLoseController.Instance.State == WinLoseController.WinLoseState.CHOICE)
				{
					switch (index)
					{
						case 0:
							WinLoseController.Instance.OnRematch();
							break;
						case 1:
							WinLoseController.Instance.OnRandomRematch();
							break;
						case 2:
							WinLoseController.Instance.OnBack();
							break;
					}
				}
				else
				{
					if (index == 2)
					{
						WinLoseController.Instance.OnBack();
					}
				}
				break;
		}
		
	}
	void OnFallDownFinished()
	{
		// In MAINMENU or START the panel stays down, while every other state rises again to show
		// its new buttons or message.
		if (WinLoseController.Instance.State != WinLoseController.WinLoseState.MAINMENU && WinLoseController.Instance.State != WinLoseController.WinLoseState.START)
		{
			RiseUp();
		}
	}
	public void RiseUp()
	{
		RisingUp = true;
		SoundManager.Instance.PlayMenuSound("SlideInBig");
		GameObject eventSystem = GameObject.Find("EventSystem");
		// Clearing both the EventSystem selection and SelectedIndex leaves nothing highlighted
		// until the player selects again.
		eventSystem.GetComponent<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(null);
		SelectedIndex = -1;
		SetButtonsTexts();
		if (WinLoseController.Instance.State == WinLoseController.WinLoseState.CHOICE)
		{
			if (WinLoseController.Instance.Type == WinLoseController.WinLose.SINGLE_LOSE)
			{
				Buttons[0].gameObject.SetActive(false);
				Buttons[1].GetUp(0.0f);
				Buttons[2].GetUp(0.1f);
			}
			else
			{
				// Button 0 is disabled when RandomRematchReceived is set, and button 1 when
				// RematchReceived is set.
				Buttons[0].interactable = !WinLoseController.Instance.RandomRematchReceived;
				Buttons[1].interactable = !WinLoseController.Instance.RematchReceived;
				Buttons[0].GetUp(0.0f);
				Buttons[1].GetUp(0.1f);
				Buttons[2].GetUp(0.2f);
			}
		}
		else if (WinLoseController.Instance.State == WinLoseController.WinLoseState.WAITING_FOR_REMATCH
			 || WinLoseController.Instance.State == WinLoseController.WinLoseState.OPPONENT_LEFT
			 || WinLoseController.Instance.State == WinLoseController.WinLoseState.I_LEFT
			 || WinLoseController.Instance.State == WinLoseController.WinLoseState.DISCONNECTED)
		{
			// In the waiting and left states, only the status label and the back button rise.
			Buttons[0].gameObject.SetActive(false);
			Buttons[1].gameObject.SetActive(false);
			JoiningOnlineLabel.gameObject.SetActive(true);
			if (WinLoseController.Instance.State == WinLoseController.WinLoseState.OPPONENT_LEFT)
			{
				JoiningOnlineLabel.GetComponentInChildren<Text>().text = ScriptLocalization.Get("StageMenu/OPPONENT_LEFT");
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
			}
			else if (WinLoseController.Instance.State == WinLoseController.WinLoseState.DISCONNECTED)
			{
				JoiningOnlineLabel.GetComponentInChildren<Text>().text = ScriptLocalization.Get("OnlineMulti/DISCONNECTED");
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
			}
			else if (WinLoseController.Instance.State == WinLoseController.WinLoseState.I_LEFT)
			{
				JoiningOnlineLabel.GetComponentInChildren<Text>().text = ScriptLocalization.Get("StageMenu/ABANDONED");
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
			}
			JoiningOnlineLabel.GetUp(0.0f);
			Buttons[2].GetUp(0.1f);
		}
		else
		{
			// In the remaining states, only abandoned or disconnected results raise the back
			// button, and other result types raise nothing here.
			if (WinLoseController.Instance.Type == WinLoseController.WinLose.MULTIPLAYER_ABANDONED)
			{
				Buttons[0].gameObject.SetActive(false);
				Buttons[1].gameObject.SetActive(false);
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				Buttons[2].GetUp(0.0f);
			}
			else if (WinLoseController.Instance.Type == WinLoseController.WinLose.MULTIPLAYER_DISCONNECTED)
			{
				Buttons[0].gameObject.SetActive(false);
				Buttons[1].gameObject.SetActive(false);
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.Icons["IconBack"]);
				Buttons[2].GetUp(0.0f);
			}
		}
		// Input stays locked for a fixed 0.75 s after the rise starts.
		LeanTween.delayedCall(0.75f, OnRiseUpFinished);
	}
	void OnRiseUpFinished()
	{
		IgnoreClick = false;
		DontMoveHands = false;
		RisingUp = false;
		// A notice flagged during the rise is replayed now and drops the panel again. Otherwise
		// the hands move to any button selected during the rise.
		if (OpponentLeftWhenRisen)
		{
			OnDisconnectOrOpponentAbandoned();
			OpponentLeftWhenRisen = false;
		}
		else
		{
			if (SelectedIndex != -1)
			{
				// The hands sit 10 units below the selected button's local y.
				LeanTween.moveLocalY(Hands.gameObject, Buttons[SelectedIndex].gameObject.transform.localPosition.y - 10, 0.1f);
				Hands.Show();
			}
		}	
	}
	public override void OnSelect(int index, bool fromSelect = false)
	{
		if (index != SelectedIndex)
		{
			SelectedIndex = index;
			// When fromSelect is set, the selection is not pushed back to the EventSystem.
			if (!fromSelect)
			{
				GameObject eventSystem = GameObject.Find("EventSystem");
				eventSystem.GetComponent<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(Buttons[index].gameObject);
			}
			// While hand moves are locked, only SelectedIndex is recorded, and OnRiseUpFinished
			// moves the hands there later.
			if (!DontMoveHands)
			{
				MainMenuHands.Instance.Show();
				LeanTween.moveLocalY(Hands.gameObject, Buttons[index].gameObject.transform.localPosition.y - 10, 0.1f);
			}
		}	
	}
	public override void OnDeselect(int index)
	{
		SelectedIndex = -1;
		if (!DontMoveHands)
		{
			MainMenuHands.Instance.Hide();
		}	
		GameObject eventSystem = GameObject.Find("EventSystem");
		eventSystem.GetComponent<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(null);
	}
	public override void OnHit()
	{
		LeanTween.rotateZ(gameObject, 5, 0.25f).setEase(ShakeCurve);
		ClickedButton.Shrink();
		// Items fall in reverse index order, starting with the label and back button, each 0.1 s
		// apart, and after 0.75 s OnFallDownFinished decides whether to rise again.
		JoiningOnlineLabel.FallDown(0.0f);
		Buttons[2].FallDown(0.0f);
		Buttons[1].FallDown(0.1f);
		Buttons[0].FallDown(0.2f);
		LeanTween.delayedCall(gameObject, 0.75f, OnFallDownFinished);
	}
	public override void OnHitFinished()
	{
		SoundManager.Instance.PlayMenuSound("FallDownBig");
		Hands.Hide();
		WinLoseController.Instance.OnHitFinished();
	}
	public void OnDisconnectOrOpponentAbandoned()
	{
		Debug.Log("OnDisconnectOrOpponentAbandoned");
		// A notice that arrives during RiseUp is only flagged here and is replayed by
		// OnRiseUpFinished.
		if (RisingUp)
		{
			Debug.Log("OnDisconnectOrOpponentAbandoned:OpponentLeftWhenRisen");
			OpponentLeftWhenRisen = true;
			return;
		}
		// AlreadyAbandoned lets this run at most once per panel, and later notices only log.
		if (!AlreadyAbandoned)
		{
			AlreadyAbandoned = true;
		}
		else
		{
			Debug.Log("OnDisconnectOrOpponentAbandoned:AlreadyAbandoned");
			return;
		}
		// This is the same fall as OnHit without the shake or shrink, and the following rise shows
		// the state-specific message.
		JoiningOnlineLabel.FallDown(0.0f);
		Buttons[2].FallDown(0.0f);
		Buttons[1].FallDown(0.1f);
		Buttons[0].FallDown(0.2f);
		LeanTween.delayedCall(gameObject, 0.75f, OnFallDownFinished);
	}
	public void OnFadeOut()
	{
		// The back button is made non-interactable before it drops, so it cannot be clicked while
		// falling.
		Buttons[2].interactable = false;
		Buttons[2].FallDown(0.0f);
	}
}
