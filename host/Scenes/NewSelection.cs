// The "newselection" scene built in code: the wheel of seven selection elements (made by
// SelectionWheeler from its element prefab) with the frame and its two hand buttons, the info
// panel, the two portraits, the label, the back and select buttons, the camera with its fader and
// the voice player; and the selection element prefab.
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class NewSelectionScene
{
	static RectTransform Rect(string path) { return Kit.Obj(path).GetComponent<RectTransform>(); }

	/// <summary>A bottom button (its label, the hand that punches it) under a sliding holder.</summary>
	static RectTransform BottomButton(string holder, string term)
	{
		SelectionBottomButton b = Kit.Add<SelectionBottomButton>(holder + "/Button");
		Kit.Picture(holder + "/Button");
		Kit.Label(holder + "/Button/Label");
		Kit.Add<Localize>(holder + "/Button/Label").Term = term;
		Kit.With(b, "Hand", Kit.Picture(holder + "/Button/Hand"), "HandPointing", Kit.Blank("HandPointing"), "HandFist", Kit.Blank("HandFist"),
			"LockedSprite", Kit.Blank("ButtonLocked"), "HitCurve", Kit.Curve(), "ShakeCurve", Kit.Curve(), "ShrinkCurve", Kit.Curve());
		return Rect(holder);
	}

	[Scene("newselection")]
	static void Build()
	{
		Kit.Add<EventSystem>("/EventSystem");
		Kit.Add<Camera>("/Main Camera").tag = "MainCamera";
		CameraController camera = Kit.Add<CameraController>("/Main Camera");
		Kit.Obj("/Canvas", typeof(Canvas), typeof(CanvasController));

		// The frame around the middle element, whose hands turn the wheel left and right.
		SelectionWheeler wheeler = Kit.Add<SelectionWheeler>("/Canvas/Wheeler");
		Rect("/Canvas/Wheeler").sizeDelta = new Vector2(800, 300);
		SelectionFrame frame = Kit.Obj("/Canvas/Wheeler/Frame", typeof(Image)).AddComponent<SelectionFrame>();
		SelectionFrame.FrameSprites[] frames = new SelectionFrame.FrameSprites[3];
		for (int i = 0; i < frames.Length; i++)
			frames[i] = new SelectionFrame.FrameSprites { Frame = Kit.Blank("Frame" + i), HandPointing = Kit.Blank("HandPointing" + i), HandOK = Kit.Blank("HandOK" + i) };
		Kit.With(frame, "LeftHand", Kit.Picture("/Canvas/Wheeler/Frame/LeftHand"), "RightHand", Kit.Picture("/Canvas/Wheeler/Frame/RightHand"),
			"LeftButton", Kit.Button("/Canvas/Wheeler/Frame/LeftHand", wheeler, "OnSelect", -1),
			"RightButton", Kit.Button("/Canvas/Wheeler/Frame/RightHand", wheeler, "OnSelect", 1),
			"Frames", frames);
		Kit.With(wheeler, "Frame", Kit.Get<Image>("/Canvas/Wheeler/Frame"), "SelectionElementPrefab", Resources.Load<SelectionElement>("Selection/SelectionElement"),
			"RiseUpCurve", Kit.Curve(), "ShakeCurve", Kit.Curve(), "InfoSlideInCurve", Kit.Curve(), "ElementSlideInCurve", Kit.Curve(),
			"InfoIcon", Kit.Blank("InfoIcon"), "LockIcon", Kit.Blank("LockIcon"));

		SelectionInfo info = Kit.Add<SelectionInfo>("/Canvas/Info");
		Kit.With(info, "Label", Kit.Label("/Canvas/Info/Label"), "Vulnerabilities", Rect("/Canvas/Info/Vulnerabilities"),
			"VulnerabilitiesText", Kit.Label("/Canvas/Info/Vulnerabilities/Text"), "InfoText", Kit.Label("/Canvas/Info/Text"));

		VOPlayer vo = Kit.Add<VOPlayer>("/VOPlayer");
		vo.MonoVoices = new[] { Kit.Add<AudioSource>("/VOPlayer/Left"), Kit.Add<AudioSource>("/VOPlayer/Right") };
		vo.StereoVoice = Kit.Add<AudioSource>("/VOPlayer/Stereo");

		// The controller last: its Awake reaches the frame (SelectionFrame.Instance) and the bottom buttons.
		Text label = Kit.Label("/Canvas/Label");
		Kit.Add<Localize>("/Canvas/Label");
		NewSelectionController c = Kit.Add<NewSelectionController>("/NewSelectionController");
		Kit.With(c, "CameraController", camera, "Info", info, "Label", label, "LockIcon", Kit.Blank("LockIcon"),
			"LeftPortrait", Rect("/Canvas/LeftPortrait"), "LeftPortraitImage", Kit.Picture("/Canvas/LeftPortrait/Image"), "LeftPortraitName", Kit.Label("/Canvas/LeftPortrait/Name"),
			"RightPortrait", Rect("/Canvas/RightPortrait"), "RightPortraitImage", Kit.Picture("/Canvas/RightPortrait/Image"), "RightPortraitName", Kit.Label("/Canvas/RightPortrait/Name"),
			"SelectionBottomButtonLeft", BottomButton("/Canvas/Back", "Selection/BACK"),
			"SelectionBottomButtonRight", BottomButton("/Canvas/Select", "Selection/SELECT"));
		Kit.With(camera, "GameController", c, "FadeTime", 0.5f);
	}

	/// <summary>One element of the wheel: the gentleman's (or scene's) picture, which is its button,
	/// its name, the info button, the new-unlock frame and the finished-tournament icon.</summary>
	[Prefab("Selection/SelectionElement")]
	static GameObject Element()
	{
		const string p = "/SelectionElement";
		SelectionElement e = Kit.Obj(p, typeof(Canvas), typeof(OSGentelmanAnimator)).AddComponent<SelectionElement>();
		Kit.Add<SelectionButton>(p + "/Picture").targetGraphic = Kit.Picture(p + "/Picture");
		Kit.Label(p + "/Name");
		Kit.With(e, "GentelmanImage", Kit.Get<Image>(p + "/Picture"), "InfoButton", Kit.Picture(p + "/Info"), "InfoLogo", Kit.Picture(p + "/Info/Logo"),
			"UnlockedFrame", Rect(p + "/Unlocked"), "TournamentFinishedIcon", Kit.Picture(p + "/Finished"));
		return e.gameObject;
	}
}
