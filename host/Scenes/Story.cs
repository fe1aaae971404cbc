// The story scenes built in code: "singlemodeinfo" (the stage before a duel), "singlemodefinished"
// (the summary after the last stage) and "winlose" (a single-player loss with its replay, and the
// end of an online match), holding what their controllers look up and are wired to.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class StoryScenes
{
	/// <summary>The scene's controller, with the event system, the canvas and the camera with its fader.</summary>
	static T Stage<T>() where T : GameController
	{
		// Every scene here shares this setup: the event system, a canvas with its
		// CanvasController, the tagged main camera, then the controller on its own object, named
		// after the type (for example "/SingleModeInfoController"). The camera's CameraController
		// needs the controller in place first, so it can be handed over in the next step.
		Kit.Add<EventSystem>("/EventSystem");
		Kit.Obj("/Canvas", typeof(Canvas), typeof(CanvasController));
		Kit.Add<Camera>("/Main Camera").tag = "MainCamera";
		CameraController camera = Kit.Add<CameraController>("/Main Camera");
		T controller = Kit.Add<T>("/" + typeof(T).Name);
		// The camera and the controller point at each other: the fader's GameController field gets
		// the controller, and the controller's CameraController field gets the fader, with the
		// same 0.5 fade time the other scenes use.
		Kit.With(camera, "GameController", controller, "FadeTime", 0.5f);
		controller.CameraController = camera;
		return controller;
	}

	/// <summary>
	/// Gives back the RectTransform of the object at path, which the calls below hand to portrait,
	/// panel and hand fields.
	/// </summary>
	static RectTransform Rect(string path) { return Kit.Obj(path).GetComponent<RectTransform>(); }

	[Scene("singlemodeinfo")]
	static void SingleModeInfo()
	{
		SingleModeInfoController c = Stage<SingleModeInfoController>();
		// The stage card gets its own Canvas and the same fields that OnlineScenes.Element fills,
		// built inline here with the same child paths.
		SelectionElement e = Kit.Obj("/Canvas/Stage", typeof(Canvas)).AddComponent<SelectionElement>();
		Kit.Label("/Canvas/Stage/Name");
		Kit.Add<SelectionButton>("/Canvas/Stage/Button");
		Kit.With(e, "GentelmanImage", Kit.Picture("/Canvas/Stage/Picture"), "InfoButton", Kit.Picture("/Canvas/Stage/Info"),
			"InfoLogo", Kit.Picture("/Canvas/Stage/Info/Logo"), "UnlockedFrame", Rect("/Canvas/Stage/Unlocked"),
			"Frame", Kit.Picture("/Canvas/Stage/Frame"), "TournamentFinishedIcon", Kit.Picture("/Canvas/Stage/Finished"));
		// The bottom buttons come from OnlineScenes.BottomButton, whose second argument becomes
		// the button label's text, here the StageMenu/BACK and StageMenu/FIGHT strings.
		Kit.With(c, "SelectionElement", e, "RiseUpCurve", Kit.Curve(),
			"Label", Kit.Label("/Canvas/Label"),
			"LeftPortrait", Rect("/Canvas/Left"), "LeftPortraitImage", Kit.Picture("/Canvas/Left/Portrait"), "LeftPortraitName", Kit.Label("/Canvas/Left/Name"),
			"RightPortrait", Rect("/Canvas/Right"), "RightPortraitImage", Kit.Picture("/Canvas/Right/Portrait"), "RightPortraitName", Kit.Label("/Canvas/Right/Name"),
			"SelectionBottomButtonLeft", OnlineScenes.BottomButton("/Canvas/Back", "StageMenu/BACK"),
			"SelectionBottomButtonRight", OnlineScenes.BottomButton("/Canvas/Fight", "StageMenu/FIGHT"));
	}

	[Scene("singlemodefinished")]
	static void SingleModeFinished()
	{
		SingleModeFinishedController c = Stage<SingleModeFinishedController>();
		// These three captions get only their text; no controller field holds them.
		Kit.Label("/Canvas/Summary/Replays/Caption", "StageMenu/REPLAYS");
		Kit.Label("/Canvas/Summary/Time/Caption", "StageMenu/TIME");
		Kit.Label("/Canvas/Summary/BestInsult/Caption", "StageMenu/BEST_INSULT");
		// The Unlocked object gets its picture here, before Rect below fetches the same object's
		// RectTransform for ContentUnlockedHand.
		Kit.Picture("/Canvas/Unlocked");
		// The summary values start as "0", "00:00" and "0"; the controller receives their Text
		// components to fill in.
		Kit.With(c, "RiseUpCurve", Kit.Curve(),
			"Label", Kit.Label("/Canvas/Label", "StageMenu/TOURNAMENT_FINISHED"),
			"LeftPortrait", Rect("/Canvas/Left"), "LeftPortraitImage", Kit.Picture("/Canvas/Left/Portrait"), "LeftPortraitName", Kit.Label("/Canvas/Left/Name"),
			"SummaryPanel", Rect("/Canvas/Summary"),
			"ContinuationsValueText", Kit.Label("/Canvas/Summary/Replays/Value", "0"),
			"TimeValueText", Kit.Label("/Canvas/Summary/Time/Value", "00:00"),
			"BestInsultValueText", Kit.Label("/Canvas/Summary/BestInsult/Value", "0"),
			"ContentUnlockedHand", Rect("/Canvas/Unlocked"), "ContentUnlockedHandText", Rect("/Canvas/Unlocked/Text"),
			"SelectionBottomButtonLeft", OnlineScenes.BottomButton("/Canvas/MainMenu", "MainMenu/BACK"),
			"SelectionBottomButtonRight", OnlineScenes.BottomButton("/Canvas/PlayAgain", "StageMenu/PLAY_AGAIN"));
	}

	[Scene("winlose")]
	static void WinLose()
	{
		WinLoseController c = Stage<WinLoseController>();
		// This waiting label goes to the button panel as its JoiningOnlineLabel.
		MainMenuLabel waiting = Kit.Add<MainMenuLabel>("/Canvas/Waiting");
		Kit.Label("/Canvas/Waiting/Text");
		WinLoseButtonPanel panel = Kit.Add<WinLoseButtonPanel>("/Canvas/Buttons");
		MainMenuButton[] buttons = new MainMenuButton[3];
		// Three buttons, each sending its click to its own OnClick, like the main menu's vertical
		// buttons.
		for (int i = 0; i < 3; i++)
		{
			string path = "/Canvas/Buttons/Button" + i;
			buttons[i] = Kit.Add<MainMenuButton>(path);
			buttons[i].onClick.AddPersistentCall(buttons[i], "OnClick");
			Kit.Picture(path);
			Kit.Label(path + "/Text");
			buttons[i].Icon = Kit.Picture(path + "/Icon");
		}
		MainMenuHands hands = Kit.Add<MainMenuHands>("/Canvas/Buttons/Hands");
		Kit.With(hands, "LeftHand", Kit.Picture("/Canvas/Buttons/Hands/Left"), "RightHand", Kit.Picture("/Canvas/Buttons/Hands/Right"),
			"Fist", Kit.Blank("Fist"), "Point", Kit.Blank("Point"), "HitCurve", Kit.Curve());
		// The panel receives the whole button array through its Buttons field, together with the
		// waiting label and the hands.
		Kit.With(panel, "Buttons", buttons, "JoiningOnlineLabel", waiting, "Hands", hands,
			"ButtonsGetUpCurve", Kit.Curve(), "ShakeCurve", Kit.Curve(), "ShrinkingCurve", Kit.Curve());
		Kit.Picture("/Canvas/Unlocked");
		// Both portrait panels come from OnlineScenes.Portrait, and the two parrot sprites go to
		// the controller alongside the WinLoseImage picture.
		Kit.With(c, "WinLoseButtonPanel", panel,
			"LeftPortrait", Rect("/Canvas/Left"), "RightPortrait", Rect("/Canvas/Right"),
			"LeftPortraitPanel", OnlineScenes.Portrait("/Canvas/Left/Panel"), "RightPortraitPanel", OnlineScenes.Portrait("/Canvas/Right/Panel"),
			"ContentUnlockedHand", Rect("/Canvas/Unlocked"), "ContentUnlockedHandText", Rect("/Canvas/Unlocked/Text"),
			"Labels", Rect("/Canvas/Labels"), "MainLabel", Kit.Label("/Canvas/Labels/Main"), "SubLabel", Kit.Label("/Canvas/Labels/Sub"),
			"WinLoseImage", Kit.Picture("/Canvas/Parrot"), "ParrotLose", Kit.Blank("ParrotLose"), "ParrotWin", Kit.Blank("ParrotWin"));
	}
}
