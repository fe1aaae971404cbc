// The online scenes built in code: "multijoining" (public or private room: the buttons, the password
// field and the joining label of MultiJoiningButtonPanel) and "multimodeinfo" (the two players'
// gentlemen, scenes and states, the countdown: MultiModeInfoController), and the two prefabs the
// scripts load: "OSMAINNET" (OSNetController, the room making) and "NetController" (PhotonView and
// OSNetViewController, the RPC target each player instantiates over the network).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class OnlineScenes
{
	[Prefab("OSMAINNET")]
	static GameObject OSMainNet() { return Kit.Obj("/OSMAINNET", typeof(OSNetController)); }

	[Prefab("NetController")]
	static GameObject NetController() { return Kit.Obj("/NetController", typeof(PhotonView), typeof(OSNetViewController)); }

	[Scene("multijoining")]
	static void MultiJoining()
	{
		Kit.Obj("/EventSystem", typeof(EventSystem));
		Kit.Add<Camera>("/Main Camera").tag = "MainCamera";
		Kit.Obj("/Canvas", typeof(Canvas), typeof(CanvasController));

		// the scene card first: it wakes before the panel, which disables its button on waking
		SelectionElement element = Element("/Canvas/Scene");
		MultiJoiningButtonPanel panel = Kit.Add<MultiJoiningButtonPanel>("/Canvas/Menu");
		Kit.With(panel, "SelectionElement", element, "Logo", Rect("/Canvas/Logo"), "LeftPortrait", Rect("/Canvas/Left"), "RightPortrait", Rect("/Canvas/Right"),
			"LeftPortraitPanel", Portrait("/Canvas/Left/Panel"), "RightPortraitPanel", Portrait("/Canvas/Right/Panel"));
		Kit.With(panel, "ButtonsGetUpCurve", Kit.Curve(), "ShakeCurve", Kit.Curve(), "ShrinkingCurve", Kit.Curve());
		for (int i = 0; i < 4; i++)
		{
			string path = "/Canvas/Menu/Button" + i;
			MainMenuButton b = Kit.Add<MainMenuButton>(path);
			b.onClick.AddPersistentCall(b, "OnClick");
			Kit.Picture(path);
			b.Icon = Kit.Picture(path + "/Icon");
			Kit.Label(path + "/Text");
			panel.Buttons[i] = b;
		}
		MainMenuInput password = panel.PasswordInput = Kit.Add<MainMenuInput>("/Canvas/Menu/Password");
		Kit.Picture("/Canvas/Menu/Password");
		password.textComponent = Kit.Label("/Canvas/Menu/Password/Text");
		password.onValueChanged.AddPersistentCall(panel, "OnPasswordInputValueChange");
		panel.Label = Kit.Add<MainMenuLabel>("/Canvas/Menu/Label");
		Kit.Label("/Canvas/Menu/Label/Text");
		MainMenuHands hands = panel.Hands = Kit.Add<MainMenuHands>("/Canvas/Menu/Hands");
		Kit.With(hands, "LeftHand", Kit.Picture("/Canvas/Menu/Hands/Left"), "RightHand", Kit.Picture("/Canvas/Menu/Hands/Right"),
			"Fist", Kit.Blank("Fist"), "Point", Kit.Blank("Point"), "HitCurve", Kit.Curve());

	}

	[Scene("multimodeinfo")]
	static void MultiModeInfo()
	{
		Kit.Obj("/EventSystem", typeof(EventSystem));
		Kit.Obj("/Canvas", typeof(Canvas), typeof(CanvasController));
		Camera camera = Kit.Add<Camera>("/Main Camera");
		camera.tag = "MainCamera";
		CameraController cameraController = Kit.Add<CameraController>("/Main Camera");
		MultiModeInfoController c = Kit.Add<MultiModeInfoController>("/MultiModeInfoController");
		Kit.With(cameraController, "GameController", c, "FadeTime", 0.5f);
		c.CameraController = cameraController;

		SelectionElement e = Element("/Canvas/Scenes/Scene");
		Kit.With(e, "GreenFrameSprite", Kit.Blank("GreenFrame"), "BlueFrameSprite", Kit.Blank("BlueFrame"));
		Kit.With(c, "SelectionElement", e, "RiseUpCurve", Kit.Curve(),
			"Label", Kit.Label("/Canvas/Label"),
			"ConnectionInfoText", Kit.Label("/Canvas/ConnectionInfo"), "CounterLabelText", Kit.Label("/Canvas/Counter"),
			"LeftPortrait", Rect("/Canvas/Left"), "RightPortrait", Rect("/Canvas/Right"),
			"LeftPortraitPanel", Portrait("/Canvas/Left/Panel"), "RightPortraitPanel", Portrait("/Canvas/Right/Panel"),
			"SelectionBottomButtonLeft", BottomButton("/Canvas/Back", "MainMenu/BACK"),
			"SelectionBottomButtonRight", BottomButton("/Canvas/Ready", ""));
	}

	static RectTransform Rect(string path) { return Kit.Obj(path).GetComponent<RectTransform>(); }

	/// <summary>A portrait panel: picture, name and the online stats box.</summary>
	internal static PortraitPanel Portrait(string path)
	{
		PortraitPanel p = Kit.Add<PortraitPanel>(path);
		Kit.Label(path + "/Stats/WinLoseCaption", "OnlineMulti/WIN_LOSE");
		Kit.Label(path + "/Stats/AbandonedCaption", "OnlineMulti/ABANDONED");
		return Kit.With(p, "PortraitImage", Kit.Picture(path + "/Portrait"), "PortraitName", Kit.Label(path + "/Name"),
			"PortraitMultiStat", Kit.Obj(path + "/Stats"), "PortraitWinLoseText", Kit.Label(path + "/Stats/WinLose"),
			"PortraitAbandonedText", Kit.Label(path + "/Stats/Abandoned"), "PortraitPlaceText", Kit.Label(path + "/Stats/Place"),
			"PortraitPlaceImage", Kit.Picture(path + "/Stats/PlaceIcon"));
	}

	/// <summary>A scene card: its own canvas, the name (its first text), the picture and the frame.</summary>
	static SelectionElement Element(string path)
	{
		Kit.Label(path + "/Name");
		Kit.Add<SelectionButton>(path + "/Button");
		SelectionElement e = Kit.Obj(path, typeof(Canvas)).AddComponent<SelectionElement>();
		return Kit.With(e, "GentelmanImage", Kit.Picture(path + "/Picture"), "InfoButton", Kit.Picture(path + "/Info"),
			"InfoLogo", Kit.Picture(path + "/Info/Logo"), "UnlockedFrame", Rect(path + "/Unlocked"),
			"Frame", Kit.Picture(path + "/Frame"), "TournamentFinishedIcon", Kit.Picture(path + "/Finished"));
	}

	/// <summary>A bottom button (the hand that punches it, its label) under a sliding holder.</summary>
	internal static RectTransform BottomButton(string holder, string text)
	{
		SelectionBottomButton b = Kit.Add<SelectionBottomButton>(holder + "/Button");
		Kit.Picture(holder + "/Button");
		Kit.Label(holder + "/Button/Label", text);
		Kit.With(b, "Hand", Kit.Picture(holder + "/Button/Hand"), "HandPointing", Kit.Blank("HandPointing"), "HandFist", Kit.Blank("HandFist"),
			"HitCurve", Kit.Curve(), "ShakeCurve", Kit.Curve(), "ShrinkCurve", Kit.Curve());
		return Rect(holder);
	}
}
