/*
 * Runs the end-of-match screen. Awake reads the outcome and the abandon and disconnect flags into
 * Type and State, and sets the labels and the parrot image; Start fades in and fills the
 * portraits, and OnRiseUp slides everything into place. Local choices (OnContinue, OnBack,
 * OnRematch, OnRandomRematch, OnHitFinished) and the remote handlers for Photon RPCs all lead to
 * HideAndFadeOut, which slides everything out and ends in OnFadedOut. OnFadedOut picks the next
 * scene from Back, Type and those flags. A rematch starts only once both sides have asked, and for
 * a random rematch only the master client picks the stage and sends it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Globalization;

public class WinLoseController : GameController
{
	public static WinLoseController Instance;

	public WinLoseButtonPanel WinLoseButtonPanel;

	public RectTransform LeftPortrait;
	public RectTransform RightPortrait;

	public RectTransform ContentUnlockedHand;
	public RectTransform ContentUnlockedHandText;

	public RectTransform Labels;
	public Image WinLoseImage;
	public Text MainLabel;
	public Text SubLabel;
	public Sprite ParrotLose;
	public Sprite ParrotWin;

	/// <summary>
	/// Copied from GameSettings.WinLoseType late in Awake, after the abandon and disconnect checks
	/// may have overwritten that setting.
	/// </summary>
	public WinLose Type;
	/// <summary>
	/// CHOICE while waiting for input, WAITING_FOR_REMATCH after this side asks, and START or
	/// MAINMENU once leaving; the abandon and disconnect handlers skip their button changes in
	/// those last two.
	/// </summary>
	public WinLoseState State;

	bool Multiplayer;

	GameObject NetController;
	PhotonView NetControllerPhotonView;

	/// <summary>
	/// Set when this side asks; the remote handlers check them to tell whether both sides now
	/// agree.
	/// </summary>
	bool RematchSent;
	bool RandomRematchSent;

	/// <summary>
	/// Set when the opponent asked first, or restored from GameSettings in Awake; the local rematch
	/// handlers start at once when either is set.
	/// </summary>
	public bool RematchReceived;
	public bool RandomRematchReceived;

	/// <summary>
	/// Scene ids the opponent reported for a random rematch; ChooseRandomScene narrows this list in
	/// place.
	/// </summary>
	StringList AvailableScenes;

	/// <summary>
	/// Starts as GameSettings.SceneId, so a plain rematch replays the same stage; a random rematch
	/// replaces it.
	/// </summary>
	string SceneToLoad;

	/// <summary>
	/// Set by OnBack and cleared by OnContinue; it steers HideAndFadeOut and OnFadedOut toward
	/// leaving rather than a rematch.
	/// </summary>
	bool Back;

	public enum WinLose
	{
		MULTIPLAYER_WIN,
		MULTIPLAYER_LOSE,
		MULTIPLAYER_ABANDONED,
		MULTIPLAYER_DISCONNECTED,
		SINGLE_LOSE
	}

	public enum WinLoseFinalWinner
	{
		NONE,
		ME,
		OPPONENT
	}

	public enum WinLoseState
	{
		MAINMENU,
		CHOICE,
		I_LEFT,
		OPPONENT_LEFT,
		DISCONNECTED,
		WAITING_FOR_REMATCH,
		START
	}

	void Awake()
	{
		base.Awake();

		Instance = this;

		WasConnected = true;

		MustacheController.Get();

		MainMenuMusic.Get().FadeInSpeed = 1f;
		MainMenuMusic.Get().FadingPitch = false;
		MainMenuMusic.Get().FadeIn();

		// The default is CHOICE. The checks below run in priority order, so a broken match (self
		// left, opponent left, disconnected) overrides any stored rematch request, and at most one
		// of the rematch flags is restored.
		State = WinLoseState.CHOICE;

		if (Abandoned)
		{
			State = WinLoseState.I_LEFT;
			GameSettings.Instance.WinLoseType = WinLose.MULTIPLAYER_ABANDONED;
		}
		else if (OpponentAbandoned)
		{
			State = WinLoseState.OPPONENT_LEFT;
			GameSettings.Instance.WinLoseType = WinLose.MULTIPLAYER_ABANDONED;
		}
		else if (Disconnected)
		{
			State = WinLoseState.DISCONNECTED;
			GameSettings.Instance.WinLoseType = WinLose.MULTIPLAYER_DISCONNECTED;
		}
		else if (GameSettings.Instance.WinLoseRematchReceived)
		{
			RematchReceived = true;
		}
		else if (GameSettings.Instance.WinLoseRandomRematchReceived)
		{
			RandomRematchReceived = true;
			// A stored random-rematch request also needs the opponent's scene list, which
			// GameSettings keeps as JSON.
			AvailableScenes = JsonUtility.FromJson<StringList>(GameSettings.Instance.WinLoseAvailableScenes);
		}

		// Portraits start off-screen at minus and plus PortraitsOffset, and OnRiseUp slides them
		// to x = 0.
		LeftPortrait.anchoredPosition = new Vector2(-GameSettings.Instance.PortraitsOffset, 0);
		RightPortrait.anchoredPosition = new Vector2( GameSettings.Instance.PortraitsOffset, 0);

		LeftPortraitPanel.PortraitName.text = string.Empty;
		RightPortraitPanel.PortraitName.text = string.Empty;

		LeftPortraitPanel.PortraitMultiStat.SetActive(false);
		RightPortraitPanel.PortraitMultiStat.SetActive(false);

		// Update global ranking place at end of game
		GameState.Instance.UpdateGlobalRankingPlace();

		// The master client takes index 0. On the master, GentelmanOne becomes its own id; on the
		// other client, it becomes the opponent's id. Either way, both clients show the master's
		// fighter in the left slot.
		if (OSNetController.IsConnectedInRoomAndTwoPlayers())
		{
			GameSettings.Instance.NetGentelmanIndex = PhotonNetwork.isMasterClient ? 0 : 1;
		}

		if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
		{
			if (GameSettings.Instance.NetGentelmanIndex == 0)
			{
				GameSettings.Instance.GentelmanOneId = GameSettings.Instance.NetMyGentelmanId;
				GameSettings.Instance.GentelmanTwoId = GameSettings.Instance.NetOpponentGentelmanId;
			}
			else
			{
				GameSettings.Instance.GentelmanOneId = GameSettings.Instance.NetOpponentGentelmanId;
				GameSettings.Instance.GentelmanTwoId = GameSettings.Instance.NetMyGentelmanId;
			}
		}

		// The image and labels start 300 units up, and OnRiseUp moves them down.
		WinLoseImage.rectTransform.anchoredPosition = new Vector2(0, 300);
		Labels.anchoredPosition = new Vector2(0, 300);
		Type = GameSettings.Instance.WinLoseType;

		// The stage label is the current stage plus one over the SingleMode row count; for
		// example, stage index 2 with 10 rows reads 3/10.
		if (Type == WinLose.SINGLE_LOSE)
		{
			Multiplayer = false;
			MainLabel.text = I2.Loc.ScriptLocalization.Get("StageMenu/STAGE") + " " + (GameState.Instance.GetCurrentStage(GameSettings.Instance.GentelmanOneId) + 1) + "/" + Google2u.SingleMode.Instance.Rows.Count;
			SubLabel.text = I2.Loc.ScriptLocalization.Get("StageMenu/LOSE");
			WinLoseImage.sprite = ParrotLose;
			WinLoseImage.rectTransform.sizeDelta = ParrotLose.rect.size;
		}
		else
		{
			// A disconnect or leaving the match yourself shows a loss without fetching the net
			// controller. Only the remaining multiplayer outcomes, including the opponent leaving,
			// fetch the PhotonView used for RPCs.
			if (Type == WinLose.MULTIPLAYER_DISCONNECTED)
			{
				MainLabel.text = I2.Loc.ScriptLocalization.Get("OnlineMulti/DISCONNECTED");
				SubLabel.text = string.Empty;
				WinLoseImage.sprite = ParrotLose;
				WinLoseImage.rectTransform.sizeDelta = ParrotLose.rect.size;
			}
			else if (Type == WinLose.MULTIPLAYER_ABANDONED && State == WinLoseState.I_LEFT)
			{
				MainLabel.text = I2.Loc.ScriptLocalization.Get("StageMenu/LOSE");
				SubLabel.text = string.Empty;
				WinLoseImage.sprite = ParrotLose;
				WinLoseImage.rectTransform.sizeDelta = ParrotLose.rect.size;
			}
			else
			{
				Multiplayer = true;
				NetController = GameSettings.Instance.GetNetController();
				NetControllerPhotonView = NetController.GetComponent<PhotonView>();

				if (Type == WinLose.MULTIPLAYER_LOSE)
				{
					MainLabel.text = I2.Loc.ScriptLocalization.Get("StageMenu/LOSE");
					SubLabel.text = string.Empty;
					WinLoseImage.sprite = ParrotLose;
					WinLoseImage.rectTransform.sizeDelta = ParrotLose.rect.size;
				}
				else
				{
					MainLabel.text = I2.Loc.ScriptLocalization.Get("StageMenu/WIN");
					SubLabel.text = string.Empty;
					WinLoseImage.sprite = ParrotWin;
					WinLoseImage.rectTransform.sizeDelta = ParrotWin.rect.size;
				}
			}

			// When FinalWinner is set, it overrides the main label and parrot chosen above but
			// leaves SubLabel unchanged.
			if (GameSettings.Instance.FinalWinner == WinLoseFinalWinner.ME)
			{
				MainLabel.text = I2.Loc.ScriptLocalization.Get("StageMenu/WIN");
				WinLoseImage.sprite = ParrotWin;
				WinLoseImage.rectTransform.sizeDelta = ParrotWin.rect.size;
			}
			else if (GameSettings.Instance.FinalWinner == WinLoseFinalWinner.OPPONENT)
			{
				MainLabel.text = I2.Loc.ScriptLocalization.Get("StageMenu/LOSE");
				WinLoseImage.sprite = ParrotLose;
				WinLoseImage.rectTransform.sizeDelta = ParrotLose.rect.size;
			}
		}

		SceneToLoad = GameSettings.Instance.SceneId;

		// The unlock hand starts with zero width and a height of 35; OnStratchHand widens it
		// later.
		ContentUnlockedHand.sizeDelta = new Vector2(0, 35);
	}

	void Start() 
	{
		// Both branches reset the fade progress to 0; only without fade-in is OnFadedIn called
		// here directly, so the rise-up starts at once.
		if (GameSettings.Instance.StartWithFadeIn)
		{
			CameraController.SetFadeInProgress(0f, true);
			CameraController.FadeIn();
		}
		else
		{
			CameraController.SetFadeInProgress(0f, true);
			OnFadedIn();
		}

		// In multiplayer no name slot is passed, so the names stay empty and the multi-stat panels
		// are shown instead; this side also sends its own state over the PhotonView.
		if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
		{
			SetPortraitAndName(LeftPortraitPanel.PortraitImage, null, GameSettings.Instance.GentelmanOneId);
			SetPortraitAndName(RightPortraitPanel.PortraitImage, null, GameSettings.Instance.GentelmanTwoId);

			NetSentOpponentState();

			LeftPortraitPanel.PortraitMultiStat.SetActive(true);
			RightPortraitPanel.PortraitMultiStat.SetActive(true);

			UpdateMultiStatsUI(true);
		}
		else
		{
			SetPortraitAndName(LeftPortraitPanel.PortraitImage, LeftPortraitPanel.PortraitName, GameSettings.Instance.GentelmanOneId);
			SetPortraitAndName(RightPortraitPanel.PortraitImage, RightPortraitPanel.PortraitName, GameSettings.Instance.GentelmanTwoId);
		}
	}

	void Update()
	{
		base.Update();
	}

	public override void OnResolutionMultiplierCalculated(float multiplier)
	{
		// The text sits at half of (screen width integer-divided by the multiplier, plus 200); for
		// example, width 1920 with multiplier 2 gives (960 + 200) / 2 = 580.
		if (ContentUnlockedHandText && CameraController)
		{
			ContentUnlockedHandText.anchoredPosition = new Vector2((Screen.width / (int)CameraController.Multiplier + 200) / 2, 0);
		}
	}

	/// <summary>
	/// Looks up the fighter row by id, sets the sprite with an opaque white tint, and stores the
	/// name in GameSettings for whichever panel owns the slot. The name text is set only when a
	/// slot is passed, and an empty id logs an error and changes nothing.
	/// </summary>
	public void SetPortraitAndName(Image portraitSlot, Text nameSlot, string gentelmanId)
	{
		if (gentelmanId.Length <= 0)
		{
			Debug.LogError("gentelmanId.Length <= 0");
			return;
		}

		Google2u.GentelmenListRow gentelmenRow = Google2u.GentelmenList.Instance.GetRow(gentelmanId);
		portraitSlot.sprite = OSAnimationManager.Instance.GetPortrait(gentelmenRow);
		portraitSlot.color = Color.white;

		if (portraitSlot == LeftPortraitPanel.PortraitImage)
		{
			GameSettings.Instance.GentelmanOneName = gentelmenRow._Name;
		}
		else if (portraitSlot == RightPortraitPanel.PortraitImage)
		{
			GameSettings.Instance.GentelmanTwoName = gentelmenRow._Name;
		}

		if (nameSlot)
		{
			nameSlot.text = gentelmenRow._Name;
		}
	}
	
	public override void OnFadedIn()
	{
		// Starts the rise-up tweens before the base fade-in handling runs.
		OnRiseUp();

		base.OnFadedIn();
	}

	/// <summary>
	/// Picks the next scene in priority order. Going back disconnects, drops the net controller,
	/// and loads multijoining or menu without fade-in. A single-player loss hands over to
	/// GameState. A broken match records its reason, saves, and reloads winlose. Otherwise, the
	/// rematch scene is loaded through its SceneList Unity scene name.
	/// </summary>
	public override void OnFadedOut()
	{
		base.OnFadedOut();

		GameSettings.IsSomeFreshNewUnlock = false;
				
		if (Back)
		{
			GameSettings.Instance.ResetMultiplayerData();
			// Setting Disconnected before calling Disconnect makes OnDisconnected, if it runs,
			// return at its guard.
			Disconnected = true;
			OSNetController.Get().Disconnect();
			GameSettings.Instance.DestroyNetController();
			GameSettings.Instance.StartWithFadeIn = false;

			if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
			{
				GameSettings.Instance.LoadScene("multijoining", false);
			}
			else
			{
				GameSettings.Instance.LoadScene("menu", false);
			}
		}
		else if (Type == WinLose.SINGLE_LOSE)
		{
			// The mustache and the music are destroyed only on the paths that go to gameplay; the
			// back and broken-match paths keep them.
			MustacheController.Get().Destroy();
			MainMenuMusic.Get().Destroy();
			GameState.Instance.LoadScene();
		}
		else if (Disconnected || OpponentAbandoned || Abandoned)
		{
			if (Disconnected)
			{
				GameSettings.Instance.WinLoseDisconnected = true;
			}
			else
			{
				GameSettings.Instance.WinLosePlayerLeft = true;
				GameSettings.Instance.WinLosePlayerLeftInGame = false;
			}
			
			GameState.Instance.Save();
			GameSettings.Instance.LoadScene("winlose", false);
		}
		else
		{
			MustacheController.Get().Destroy();
			MainMenuMusic.Get().Destroy();
			GameSettings.Instance.SceneId = SceneToLoad;
			GameSettings.Instance.LoadScene(Google2u.SceneList.Instance.GetRow(SceneToLoad)._UnitySceneName, true);
		}
	}

	public void OnRiseUp()
	{
		// Portraits slide in over 0.25 s, and the image and labels over 0.4 s. The image stops at
		// y = 0 only for a single-player loss with no fresh unlock, otherwise at 25.
		// OnRiseUpFinished runs after 0.75 s, once these tweens are done.
		LeanTween.moveX(LeftPortrait, 0, 0.25f);
		LeanTween.moveX(RightPortrait, 0, 0.25f);

		LeanTween.moveY(WinLoseImage.rectTransform, (Type == WinLose.SINGLE_LOSE && !GameState.Instance.IsFreshNewContentUnlocked()) ? 0 : 25, 0.4f);
		LeanTween.moveY(Labels, 0, 0.4f);

		((WinLoseButtonPanel)VerticalButtonPanel.Instance).RiseUp();

		LeanTween.delayedCall(0.75f, OnRiseUpFinished);
	}

	public void OnRiseUpFinished()
	{
		// With a fresh unlock the hand widens from 0 to full over 1 s; for a single-player loss,
		// it is first moved to y = -18 almost instantly.
		if (GameState.Instance.IsFreshNewContentUnlocked())
		{
			if (Type == WinLose.SINGLE_LOSE)
			{
				LeanTween.moveY(ContentUnlockedHand, -18f, 0.01f);
			}

			LeanTween.value(gameObject, OnStratchHand, 0, 1, 1f);
		}
	}

	void OnStratchHand(float factor)
	{
		// The width is factor times (screen width integer-divided by the multiplier, plus 200);
		// for example, factor 0.5 at 1920 with multiplier 2 gives 0.5 * 1160 = 580.
		ContentUnlockedHand.sizeDelta = new Vector2(factor * (Screen.width / (int)CameraController.Multiplier + 200), 35);
	}

	/// <summary>
	/// OnContinue and OnBack only set Back; OnHitFinished then acts on it.
	/// </summary>
	public void OnContinue()
	{
		Back = false;
	}

	public void OnBack()
	{
		Back = true;
	}

	/// <summary>
	/// Marks and sends this side's request. If the opponent already asked for either kind, the
	/// match starts at once on SceneToLoad; otherwise Buttons[1] is disabled while waiting.
	/// </summary>
	public void OnRematch()
	{
		RematchSent = true;
		State = WinLoseState.WAITING_FOR_REMATCH;

		NetSentRematch();

		if (RematchReceived || RandomRematchReceived)
		{
			State = WinLoseState.START;
			HideAndFadeOut();
		}
		else
		{
			WinLoseButtonPanel.Buttons[1].interactable = false;
		}
	}

	/// <summary>
	/// The request carries this side's unlocked scenes. When both sides asked for random, only the
	/// master picks, sends and starts, while the other client waits for OnRemoteSetRandomScene. If
	/// the opponent asked for a plain rematch, the current stage is kept.
	/// </summary>
	public void OnRandomRematch()
	{
		RandomRematchSent = true;
		State = WinLoseState.WAITING_FOR_REMATCH;
		
		NetSentRandomRematch();

		if (RematchReceived || RandomRematchReceived)
		{
			if (RandomRematchReceived)
			{
				if (PhotonNetwork.isMasterClient)
				{
					ChooseRandomScene();
					NetSentSetRandomScene();
					State = WinLoseState.START;
					HideAndFadeOut();
				}
			}
			else
			{
				State = WinLoseState.START;
				HideAndFadeOut();
			}
		}
		else
		{
			WinLoseButtonPanel.Buttons[0].interactable = false;
		}
	}

	public void OnHitFinished()
	{
		// PlayerLeft is sent only when backing out of a normally finished multiplayer match that
		// neither side has left. It sets I_LEFT, which MAINMENU then replaces.
		if (Back)
		{
			if (Type != WinLose.MULTIPLAYER_ABANDONED && Type != WinLose.MULTIPLAYER_DISCONNECTED && Type != WinLose.SINGLE_LOSE)
			{
				if (State != WinLoseState.OPPONENT_LEFT && State != WinLoseState.I_LEFT)
				{
					NetSentPlayerLeft();
				}
			}

			State = WinLoseState.MAINMENU;
			HideAndFadeOut();
		}
		else if (Type == WinLose.SINGLE_LOSE)
		{
			State = WinLoseState.START;
			HideAndFadeOut();
		}

		if (GameState.Instance.IsFreshNewContentUnlocked())
		{
			LeanTween.value(gameObject, OnStratchHand, 1f, 0f, 0.25f);
		}
	}

	/// <summary>
	/// Slides the labels and image back up to 300 and the portraits back off-screen. Back and
	/// broken matches call OnFadedOut directly after 0.25 s; other exits show the loading screen
	/// and use the camera fade-out instead.
	/// </summary>
	public void HideAndFadeOut()
	{
		WinLoseButtonPanel.OnFadeOut();
		
		LeanTween.moveY(Labels, 300, 0.25f);

		LeanTween.moveX(LeftPortrait, -GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed);
		LeanTween.moveX(RightPortrait, GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed);

		LeanTween.moveY(WinLoseImage.rectTransform, 300, 0.25f);

		if (Back)
		{
			LeanTween.delayedCall(0.25f, OnFadedOut);
		}
		else if (Disconnected || OpponentAbandoned || Abandoned)
		{
			LeanTween.delayedCall(0.25f, OnFadedOut);
		}
		else
		{
			LoadingScreen.Instance.ShowLoadingScreen = true;
			CameraController.FadeOut();
		}
	}

	/// <summary>
	/// Keeps only scenes both players can play. The opponent's list is first filtered by this
	/// side's unlocked scenes, then by the scenes introduced up to the lower MatchVer of the two
	/// players.
	/// </summary>
	void ChooseRandomScene()
	{
		StringList myAvailableScenesUnlocked = GameState.Instance.GetAvailableScenes();
		AvailableScenes.List.RemoveAll(scene => !myAvailableScenesUnlocked.Contains(scene));

		// Take the lower MatchVer of both players in order to choose only scenes available for
		// players with different MatchVer (maybe new version has been released)
		float matchVer = Mathf.Min(float.Parse(GameSettings.Instance.CurrentMatchVer, CultureInfo.InvariantCulture), float.Parse(GameSettings.Instance.NetOpponentMatchVer, CultureInfo.InvariantCulture));
		matchVer = Mathf.Max(matchVer, 1f); // Cannot be less than 1.0f

		StringList availableScenesForCurrentMatchVer = new StringList();

		// Get all new scenes that became available in latest matchVers up to matchVer
		foreach (GameSettings.MatchVerDesc matchVerDesc in GameSettings.Instance.MatchVerDiffDesc)
		{
			// Only if listed matchVer is not higher than our current MatchVer
			if (float.Parse(matchVerDesc.ForMatchVer, CultureInfo.InvariantCulture) <= matchVer)
			{
				foreach (string newScene in matchVerDesc.NewScenes)
				{
					if (!availableScenesForCurrentMatchVer.Contains(newScene))
					{
						availableScenesForCurrentMatchVer.Add(newScene);
					}
				}
			}
			else
			{
				// The loop stops at the first entry above matchVer, so later entries are never
				// read. For example, entries 1.0 [A, B], 1.1 [C] and 1.2 [D] with matchVer 1.1
				// collect A, B and C.
				break;
			}
		}

		// Remove scenes that are not available for BOTH players with different MatchVer
		AvailableScenes.List.RemoveAll(scene => !availableScenesForCurrentMatchVer.Contains(scene));

		// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to Count
		// - 1.
		SceneToLoad = AvailableScenes.List[UnityEngine.Random.Range(0, AvailableScenes.List.Count)];
		Debug.Log("ChooseRandomScene:" + SceneToLoad);
	}
	
	void NetSentOpponentState()
	{
		GameState.Instance.NetSentMyState(NetControllerPhotonView);
	}

	/// <summary>
	/// Sends this side's unlocked scenes as JSON, plus TwitchEnabled, to the other player; the
	/// format matches what OnRemoteRandomRematch parses into AvailableScenes.
	/// </summary>
	void NetSentRandomRematch()
	{
		NetControllerPhotonView.RPC("OnRandomRematch", PhotonTargets.Others, GameState.Instance.GetAvailableScenesAsJson(), GameSettings.Instance.TwitchEnabled);
	}

	void NetSentRematch()
	{
		NetControllerPhotonView.RPC("OnRematch", PhotonTargets.Others, GameSettings.Instance.TwitchEnabled);
	}

	void NetSentPlayerLeft()
	{
		// State becomes I_LEFT before the RPC goes out with false as its inGame argument.
		State = WinLoseState.I_LEFT;
		NetControllerPhotonView.RPC("OnPlayerLeft", PhotonTargets.Others, false);
	}

	void NetSentSetRandomScene()
	{
		NetControllerPhotonView.RPC("OnSetRandomScene", PhotonTargets.Others, SceneToLoad);
	}
	
	/// <summary>
	/// If this side already asked for either kind, the match starts. Otherwise the request is
	/// stored and Buttons[1] is disabled, so a later OnRematch or OnRandomRematch starts it.
	/// </summary>
	public void OnRemoteRematch()
	{
		if (RematchSent || RandomRematchSent)
		{
			State = WinLoseState.START;
			HideAndFadeOut();
		}
		else
		{
			WinLoseButtonPanel.Buttons[1].interactable = false;
			RematchReceived = true;
		}
	}

	/// <summary>
	/// Always stores the opponent's scene list. If both sides asked for random, only the master
	/// acts; if this side asked for a plain rematch, it starts on the current stage; otherwise the
	/// request is stored and Buttons[0] is disabled.
	/// </summary>
	public void OnRemoteRandomRematch(string availableUnlockedJson)
	{
		Debug.Log("OnRemoteRandomRematch:" + availableUnlockedJson);

		AvailableScenes = JsonUtility.FromJson<StringList>(availableUnlockedJson);

		if (RandomRematchSent)
		{
			if (PhotonNetwork.isMasterClient)
			{
				ChooseRandomScene();
				NetSentSetRandomScene();
				State = WinLoseState.START;
				HideAndFadeOut();
			}
		}
		else if (RematchSent)
		{
			State = WinLoseState.START;
			HideAndFadeOut();
		}
		else
		{
			WinLoseButtonPanel.Buttons[0].interactable = false;
			RandomRematchReceived = true;
		}
	}

	/// <summary>
	/// On the non-master side of a random rematch, takes the master's chosen scene and starts.
	/// </summary>
	public void OnRemoteSetRandomScene(string sceneId)
	{
		Debug.Log("OnRemoteSetRandomScene:" + sceneId);
		SceneToLoad = sceneId;
		State = WinLoseState.START;
		HideAndFadeOut();
	}

	/// <summary>
	/// Forwards to OnOpponentAbandoned, whose guard ignores a repeated notice.
	/// </summary>
	public void OnRemotePlayerLeft(bool inGame)
	{
		Debug.Log("OnRemotePlayerLeft inGame: " + inGame);

		OnOpponentAbandoned(inGame);
	}
	
	/// <summary>
	/// The flag guard lets the base handling run only once. Unless the screen is already leaving
	/// (START or MAINMENU), both buttons are disabled and the panel switches to its abandoned mode.
	/// </summary>
	public override void OnAbandoned(bool inGame)
	{
		Debug.Log("WinLoseController OnAbandoned: " + Abandoned + " inGame: " + inGame);

		if (!Abandoned)
		{
			base.OnAbandoned(inGame);

			if (State != WinLoseState.START && State != WinLoseState.MAINMENU)
			{
				State = WinLoseState.I_LEFT;

				WinLoseButtonPanel.Buttons[0].interactable = false;
				WinLoseButtonPanel.Buttons[1].interactable = false;

				WinLoseButtonPanel.OnDisconnectOrOpponentAbandoned();
			}
		}
	}
	
	/// <summary>
	/// Same pattern as OnAbandoned, applied to the opponent leaving.
	/// </summary>
	public override void OnOpponentAbandoned(bool inGame)
	{
		Debug.Log("WinLoseController OnOpponentAbandoned: " + OpponentAbandoned + " inGame: " + inGame);

		if (!OpponentAbandoned)
		{
			base.OnOpponentAbandoned(inGame);

			if (State != WinLoseState.START && State != WinLoseState.MAINMENU)
			{
				State = WinLoseState.OPPONENT_LEFT;

				WinLoseButtonPanel.Buttons[0].interactable = false;
				WinLoseButtonPanel.Buttons[1].interactable = false;

				WinLoseButtonPanel.OnDisconnectOrOpponentAbandoned();
			}
		}
	}
	
	/// <summary>
	/// Runs once. The button changes are skipped when either abandon flag is already set or when
	/// the screen is already leaving.
	/// </summary>
	public override void OnDisconnected()
	{
		Debug.Log("WinLoseController OnDisconnected " + Disconnected);

		if (!Disconnected)
		{
			base.OnDisconnected();

			if (!Abandoned && !OpponentAbandoned && State != WinLoseState.START && State != WinLoseState.MAINMENU)
			{
				State = WinLoseState.DISCONNECTED;

				WinLoseButtonPanel.Buttons[0].interactable = false;
				WinLoseButtonPanel.Buttons[1].interactable = false;

				WinLoseButtonPanel.OnDisconnectOrOpponentAbandoned();
			}
		}
	}
}
