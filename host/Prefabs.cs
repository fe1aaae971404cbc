// The prefabs that the scripts load by path with Resources.Load, built in code.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Builds each prefab that the scripts load by path. Program.Register runs every Prefab-tagged
/// method inside its own Kit.Scope, so a path like "/SoundManager" names a root private to that one
/// build, and each method returns that root. The sound-side prefabs all hold the single Mixer made
/// when the class is first used.
/// </summary>
static class Prefabs
{
	/// <summary>The audio mixer asset, shared by the SoundManager and the menu's volume sliders,
	/// with its exposed volumes at 0 dB.</summary>
	public static readonly AudioMixer Mixer = NewMixer();

	static AudioMixer NewMixer()
	{
		AudioMixer m = new AudioMixer { name = "AudioMixer" };
		// Each of the four exposed volume parameters starts at 0 dB, which leaves every group
		// unattenuated.
		foreach (string p in new[] { "MasterVolume", "MusicVolume", "VOVolume", "SoundVolume" }) m.SetFloat(p, 0f);
		return m;
	}

	[Prefab("GameSettings")]
	static GameObject GameSettings()
	{
		GameSettings s = Kit.Add<GameSettings>("/GameSettings");
		s.ShakeCurve = Kit.Curve();
		s.EnableVO = true;
		// the match version's gentlemen and scenes: all of the sheets' at 1.00
		s.MatchVerDiffDesc.Add(new GameSettings.MatchVerDesc { ForMatchVer = "1.00",
			NewCharacters = new System.Collections.Generic.List<string>(Google2u.GentelmenList.Instance.rowNames),
			NewScenes = new System.Collections.Generic.List<string>(Google2u.SceneList.Instance.rowNames) });
		return s.gameObject;
	}

	[Prefab("GameState")]
	static GameObject GameState()
	{
		// One root carries all four components, and Kit.Obj adds them in the order listed,
		// skipping any that are already there.
		GameObject g = Kit.Obj("/GameState", typeof(SteamManager), typeof(Trollpants.CloudOnce.QuickStart.InitializeCloudOnce), typeof(GameState), typeof(OSSteamController));
		return g;
	}

	/// <summary>AchieveThat's FakeSarverPrefab: the achievements that CloudOnce's Achievements names,
	/// two of them counted in steps (insults naming the devil, finished duels).</summary>
	[Prefab("AchieveThat/FakeSarver")]
	static GameObject FakeSarver()
	{
		ATFakeSarver s = Kit.Add<ATFakeSarver>("/FakeSarver");
		// Each public property of Achievements yields one achievement, with the property's name as
		// both ID and Name. The list follows GetProperties, which does not promise declaration
		// order.
		foreach (System.Reflection.PropertyInfo p in typeof(Trollpants.CloudOnce.Achievements).GetProperties())
		{
			// Step counts are chosen by name: THE_NUMBER_OF_THE_BEAST gets 6 and
			// IT_GETS_BORING_AFTER_AN_HOUR gets 20, so both become INCREMENTAL. Every other name
			// gets 0 and becomes STANDARD.
			int steps = p.Name == "THE_NUMBER_OF_THE_BEAST" ? 6 : p.Name == "IT_GETS_BORING_AFTER_AN_HOUR" ? 20 : 0;
			s.Achievements.Add(new ATAchievements.Achievement { ID = p.Name, Name = p.Name, TotalSteps = steps,
				Type = steps > 0 ? ATAchievements.Achievement.TYPE.INCREMENTAL : ATAchievements.Achievement.TYPE.STANDARD });
		}
		return s.gameObject;
	}

	[Prefab("SoundManager")]
	static GameObject SoundManager()
	{
		SoundManager s = Kit.Add<SoundManager>("/SoundManager");
		s.Mixer = Mixer;
		// The three sources are children of /SoundManager, so they are part of the returned
		// hierarchy.
		s.DefaultAudio = Kit.Add<AudioSource>("/SoundManager/Default");
		s.AmbientAudio = Kit.Add<AudioSource>("/SoundManager/Ambient");
		s.SceneAudio = Kit.Add<AudioSource>("/SoundManager/Scene");
		return s.gameObject;
	}

	static GameObject Music<T>(string name) where T : MusicController
	{
		AudioSource a = Kit.Add<AudioSource>("/" + name);
		// A silent mono clip of 44100 × 120 samples at 44100 Hz lasts 120 seconds, and looping it
		// gives the source a clip with no end.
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
		// /Mustache is a second root in this build's scope, not a child of /MustacheController, so
		// only the MustachePrefab reference links it to the returned object.
		m.MustachePrefab = Kit.Add<SpriteRenderer>("/Mustache");
		m.MustacheFrames = new[] { Kit.Blank("Mustache_0"), Kit.Blank("Mustache_1"), Kit.Blank("Mustache_2") };
		return m.gameObject;
	}

	[Prefab("LoadingScreenCanvas")]
	static GameObject LoadingScreenCanvas()
	{
		LoadingScreen l = Kit.Obj("/LoadingScreenCanvas", typeof(Canvas), typeof(LoadingScreen)).GetComponent<LoadingScreen>();
		// Content starts inactive, so everything built under it below is inactive in the hierarchy
		// as well.
		l.Content = Kit.Hidden("/LoadingScreenCanvas/Content");
		l.Background = Kit.Picture("/LoadingScreenCanvas/Content/Background");
		l.ParrotImage = Kit.Picture("/LoadingScreenCanvas/Content/Parrot");
		// A click calls Hide on this LoadingScreen by name, and the button's label is left with
		// empty text.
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
