// The prefabs that the scripts load by path with Resources.Load, built in code.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

static class Prefabs
{
	/// <summary>The audio mixer asset, shared by the SoundManager and the menu's volume sliders,
	/// with its exposed volumes at 0 dB.</summary>
	public static readonly AudioMixer Mixer = NewMixer();

	static AudioMixer NewMixer()
	{
		AudioMixer m = new AudioMixer { name = "AudioMixer" };
		foreach (string p in new[] { "MasterVolume", "MusicVolume", "VOVolume", "SoundVolume" }) m.SetFloat(p, 0f);
		return m;
	}

	[Prefab("GameSettings")]
	static GameObject GameSettings()
	{
		GameSettings s = Kit.Add<GameSettings>("/GameSettings");
		s.ShakeCurve = Kit.Curve();
		return s.gameObject;
	}

	[Prefab("GameState")]
	static GameObject GameState()
	{
		GameObject g = Kit.Obj("/GameState", typeof(SteamManager), typeof(Trollpants.CloudOnce.QuickStart.InitializeCloudOnce), typeof(GameState));
		return g;
	}

	[Prefab("SoundManager")]
	static GameObject SoundManager()
	{
		SoundManager s = Kit.Add<SoundManager>("/SoundManager");
		s.Mixer = Mixer;
		s.DefaultAudio = Kit.Add<AudioSource>("/SoundManager/Default");
		s.AmbientAudio = Kit.Add<AudioSource>("/SoundManager/Ambient");
		s.SceneAudio = Kit.Add<AudioSource>("/SoundManager/Scene");
		return s.gameObject;
	}

	static GameObject Music<T>(string name) where T : MusicController
	{
		AudioSource a = Kit.Add<AudioSource>("/" + name);
		a.clip = AudioClip.Create(name, 44100 * 120, 1, 44100, false);
		a.loop = true;
		return Kit.Add<T>("/" + name).gameObject;
	}

	[Prefab("MainMenuMusic")]
	static GameObject MainMenuMusic() { return Music<MainMenuMusic>("MainMenuMusic"); }

	[Prefab("CreditsMusic")]
	static GameObject CreditsMusic() { return Music<CreditsMusic>("CreditsMusic"); }

	[Prefab("MustacheController")]
	static GameObject MustacheController()
	{
		MustacheController m = Kit.Add<MustacheController>("/MustacheController");
		m.MustachePrefab = Kit.Add<SpriteRenderer>("/Mustache");
		m.MustacheFrames = new[] { Kit.Blank("Mustache_0"), Kit.Blank("Mustache_1"), Kit.Blank("Mustache_2") };
		return m.gameObject;
	}

	[Prefab("LoadingScreenCanvas")]
	static GameObject LoadingScreenCanvas()
	{
		LoadingScreen l = Kit.Obj("/LoadingScreenCanvas", typeof(Canvas), typeof(LoadingScreen)).GetComponent<LoadingScreen>();
		l.Content = Kit.Hidden("/LoadingScreenCanvas/Content");
		l.Background = Kit.Picture("/LoadingScreenCanvas/Content/Background");
		l.ParrotImage = Kit.Picture("/LoadingScreenCanvas/Content/Parrot");
		l.CloseButton = Kit.Button("/LoadingScreenCanvas/Content/CloseButton", l, "Hide");
		Kit.Label("/LoadingScreenCanvas/Content/CloseButton/Text");
		l.CatchRaycastObject = Kit.Hidden("/LoadingScreenCanvas/CatchRaycast", typeof(Image));
		return l.gameObject;
	}

	[Prefab("ScreenLockerCanvas")]
	static GameObject ScreenLockerCanvas()
	{
		ScreenLocker s = Kit.Obj("/ScreenLockerCanvas", typeof(Canvas), typeof(ScreenLocker)).GetComponent<ScreenLocker>();
		s.CatchRaycastObject = Kit.Obj("/ScreenLockerCanvas/CatchRaycast", typeof(Image));
		return s.gameObject;
	}

	[Prefab("TwitchIconCanvas")]
	static GameObject TwitchIconCanvas()
	{
		TwitchIconCanvas t = Kit.Obj("/TwitchIconCanvas", typeof(Canvas), typeof(TwitchIconCanvas)).GetComponent<TwitchIconCanvas>();
		t.Icon = Kit.Picture("/TwitchIconCanvas/Icon").rectTransform;
		return t.gameObject;
	}

	[Prefab("TwitchController")]
	static GameObject TwitchController() { return Kit.Obj("/TwitchController", typeof(TwitchController)); }
}
