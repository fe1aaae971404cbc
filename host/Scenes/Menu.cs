// The "menu" scene, built in code: the camera and canvas, the start controller, the main menu's
// vertical button panel with its hands and the two small horizontal buttons, the sound, Twitch
// and credits panels, the quit confirm box, the tutorial prompt, the splash and AchieveThat.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>Stands in for the splash animation: its last frame's event calls IniMainManu.Ini,
/// here after the splash's length.</summary>
public class SplashAnimationEnd : MonoBehaviour
{
	public float Length = 2f;

	void Start() { Invoke("End", Length); }

	void End() { GetComponent<IniMainManu>().Ini(); }
}

static class MenuScene
{
	[Scene("menu")]
	static void Build()
	{
		Kit.Obj("/EventSystem", typeof(EventSystem));
		Camera camera = Kit.Add<Camera>("/Main Camera");
		camera.tag = "MainCamera";
		CameraController cameraController = Kit.Add<CameraController>("/Main Camera");
		NewStartController start = Kit.Add<NewStartController>("/NewStartController");
		Kit.With(cameraController, "GameController", start, "FadeTime", 0.5f);
		Kit.Obj("/Canvas", typeof(Canvas), typeof(CanvasController));

		MainMenuButtonPanel panel = Kit.Add<MainMenuButtonPanel>("/Canvas/Menu");
		panel.ButtonsGetUpCurve = Kit.Curve();
		panel.ShakeCurve = Kit.Curve();
		panel.ShrinkingCurve = Kit.Curve();
		panel.Logo = Kit.Picture("/Canvas/Logo").rectTransform;
		for (int i = 0; i < 4; i++) panel.Buttons[i] = MenuButton("/Canvas/Menu/Button" + i, true);
		MainMenuHorizontalButtonPanel horizontal = panel.HorizontalButtonsPanel = Kit.Add<MainMenuHorizontalButtonPanel>("/Canvas/Menu/Horizontal");
		panel.Buttons[4] = horizontal.Left = MenuButton("/Canvas/Menu/Horizontal/Left", false);
		panel.Buttons[5] = horizontal.Right = MenuButton("/Canvas/Menu/Horizontal/Right", false);
		MainMenuHands hands = panel.Hands = Kit.Add<MainMenuHands>("/Canvas/Menu/Hands");
		hands.LeftHand = Kit.Picture("/Canvas/Menu/Hands/Left");
		hands.RightHand = Kit.Picture("/Canvas/Menu/Hands/Right");
		hands.Fist = Kit.Blank("Fist");
		hands.Point = Kit.Blank("Point");
		hands.HitCurve = Kit.Curve();

		// Settings: a volume slider with an on/off button for each of the mixer's groups, and the full screen toggle.
		panel.SoundOptions = Kit.Obj("/Canvas/SoundOptions").transform.AsRect();
		panel.SoundOptions.anchoredPosition = new Vector2(0, 400);
		foreach (string group in new[] { "MasterVolume", "MusicVolume", "VOVolume", "SoundVolume" })
		{
			string path = "/Canvas/SoundOptions/" + group;
			Kit.With(Kit.Add<MainMenuSlider>(path), "Mixer", Prefabs.Mixer, "MixerParameter", group,
				"Slider", Kit.Add<Slider>(path + "/Slider"), "Button", Kit.Button<global::MenuButton>(path + "/Button", null, null));
			Kit.Label(path + "/Button/Text", "ON");
		}
		panel.FullScreenSection = Kit.Obj("/Canvas/SoundOptions/FullScreen");
		FullscreenToggler toggler = Kit.Add<FullscreenToggler>("/Canvas/SoundOptions/FullScreen");
		toggler.FullScreenButton = Kit.Button<global::MenuButton>("/Canvas/SoundOptions/FullScreen/Button", toggler, "OnToggleFullscreenButton").gameObject;
		Kit.Label("/Canvas/SoundOptions/FullScreen/Button/Text");

		// Twitch: channel, login and OAuth fields, the vote delay and the join button.
		panel.TwitchOptions = Kit.Obj("/Canvas/TwitchOptions").transform.AsRect();
		panel.TwitchOptions.anchoredPosition = new Vector2(0, 400);
		TwitchPanel twitch = Kit.Add<TwitchPanel>("/Canvas/TwitchOptions");
		twitch.Channel = TwitchField("/Canvas/TwitchOptions/Channel");
		twitch.Login = TwitchField("/Canvas/TwitchOptions/Login");
		twitch.OAuth = TwitchField("/Canvas/TwitchOptions/OAuth");
		twitch.OAuth.contentType = InputField.ContentType.Password;
		twitch.DelaySlider = Kit.With(Kit.Add<TwitchSlider>("/Canvas/TwitchOptions/Delay"), "Slider", Kit.Add<Slider>("/Canvas/TwitchOptions/Delay/Slider"),
			"DelayValueText", Kit.Label("/Canvas/TwitchOptions/Delay/Value"), "DelayValueDesc", Kit.Label("/Canvas/TwitchOptions/Delay/Desc"));
		Kit.Button<global::MenuButton>("/Canvas/TwitchOptions/Join", twitch, "ToggleJoin");
		twitch.EnableButtonText = Kit.Label("/Canvas/TwitchOptions/Join/Text");
		twitch.Message = Kit.Label("/Canvas/TwitchOptions/Message");

		// Credits: a scrolling text between two spacers.
		CreditsScreen credits = panel.CreditsPanel = Kit.Add<CreditsScreen>("/Canvas/Credits");
		credits.gameObject.SetActive(false);
		credits.Background = Kit.Picture("/Canvas/Credits/Background");
		credits.Logo = Kit.Picture("/Canvas/Credits/Logo");
		credits.MyScrollRect = Kit.Add<ScrollRect>("/Canvas/Credits/Scroll");
		credits.MyScrollBar = Kit.Add<Scrollbar>("/Canvas/Credits/Scroll/Scrollbar");
		credits.MyViewport = Kit.Obj("/Canvas/Credits/Scroll/Viewport");
		credits.BeforeTextObject = Kit.Obj("/Canvas/Credits/Scroll/Viewport/Content/Before", typeof(LayoutElement));
		credits.TextObject = Kit.Label("/Canvas/Credits/Scroll/Viewport/Content/Text", "Credits");
		credits.AfterTextObject = Kit.Obj("/Canvas/Credits/Scroll/Viewport/Content/After", typeof(LayoutElement));

		// The achievements, kept across scenes; DebugMode lists them in the log when Stats shows them.
		Kit.With(Kit.Add<AchieveThat>("/AchieveThat"), "FakeSarverPrefab", Resources.Load<GameObject>("AchieveThat/FakeSarver"), "DebugMode", true);

		start.ConfirmBox = Box("/Canvas/ConfirmBox", "Are you sure?", start, "OnConfirm", "OnNonConfirm");
		start.TutorialPromptBox = Box("/Canvas/TutorialPrompt", "Learn to insult in the tutorial first?", start, "OnTutorial", "OnNonTutorial");

		start.CameraController = cameraController;
		start.SplashScreenAnimator = Kit.Obj("/Canvas/Splash", typeof(Animator), typeof(IniMainManu), typeof(SplashAnimationEnd)).GetComponent<Animator>();
	}

	/// <summary>A menu button: an icon and a text; its click calls its own OnClick, which tells the panel.</summary>
	static MainMenuButton MenuButton(string path, bool withText)
	{
		MainMenuButton b = Kit.Button<MainMenuButton>(path, null, null);
		b.onClick.AddPersistentCall(b, "OnClick");
		Kit.Picture(path);
		b.Icon = Kit.Picture(path + "/Icon");
		if (withText) Kit.Label(path + "/Text");
		return b;
	}

	static TwitchInput TwitchField(string path)
	{
		TwitchInput f = Kit.Add<TwitchInput>(path);
		Kit.Picture(path);
		f.textComponent = Kit.Label(path + "/Text");
		return f;
	}

	/// <summary>A hidden box with a question and yes / no buttons calling target's methods.</summary>
	static RectTransform Box(string path, string question, Object target, string yes, string no)
	{
		GameObject box = Kit.Hidden(path);
		Kit.Label(path + "/Question", question);
		Kit.Button<global::MenuButton>(path + "/Yes", target, yes);
		Kit.Label(path + "/Yes/Text", "Yes");
		Kit.Button<global::MenuButton>(path + "/No", target, no);
		Kit.Label(path + "/No/Text", "No");
		return box.transform.AsRect();
	}
}
