// The duel scenes built in code, named as SceneList's UnitySceneName names them (petstore, train,
// lake, hospital, heaven, gym): each one's scenery with its turn indicator, the /InGameUI objects
// that SceneController.SetupGentelman and the game controllers find or are wired to, and the
// SceneController itself, built last so that everything it reaches in its Awake is awake. Also the
// prefabs the SceneController holds: the five game controllers and the gentleman.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each scene method lays out its own scenery under /Scenery, picks the Indicator or Indicators to
/// pass on, and ends in Duel. Duel builds the camera, the /InGameUI canvas, the voice player, intro
/// and outro, and then sets the SceneController's fields by name through Kit.With. The controller
/// and gentleman fields receive Resources.Load results for paths that the Prefab methods at the end
/// of the file register. Kit makes a path on first use, so wherever Rect or Kit.Get reads an object
/// back, the call that put its component there must run first.
/// </summary>
static class DuelScenes
{
	// ---- the scenes ---------------------------------------------------------------------------
	[Scene("petstore")]
	internal static void Petstore()
	{
		DeadParrot parrot = Kit.Add<DeadParrot>("/Scenery/Parrot");
		Kit.With(parrot, "PointingLeft", Kit.Blank("ParrotLeft"), "PointingRight", Kit.Blank("ParrotRight"), "Dead", Kit.Blank("ParrotDead"));
		// The renderer goes on the parrot's own object, after its three sprites are set.
		Kit.Add<SpriteRenderer>("/Scenery/Parrot");
		OSPetstoreMonsterAnimator monster = Kit.Add<OSPetstoreMonsterAnimator>("/Scenery/Monster");
		// The monster animates the renderer on its own object through two one-frame clips, Idle
		// and Smile, each a child object built by Clip.
		Kit.With(monster, "SpriteToAnimate", Kit.Add<SpriteRenderer>("/Scenery/Monster"), "IdleClip", Clip("/Scenery/Monster/Idle"), "SmileClip", Clip("/Scenery/Monster/Smile"));
		// The parrot itself is this scene's only Indicator, where lake, hospital, heaven and gym
		// pass the turn light.
		Duel("Parrot", true, parrot);
	}

	[Scene("train")]
	static void Train()
	{
		TrainLampIndicator lamps = Kit.Add<TrainLampIndicator>("/Scenery/Lamps");
		lamps.Lamps = new[] { Kit.Add<SpriteRenderer>("/Scenery/Lamps/Left"), Kit.Add<SpriteRenderer>("/Scenery/Lamps/Right") };
		// The tile is built inactive with a fresh Offset material and handed to TrainBackground as
		// SpritePrefab.
		SpriteRenderer tile = Kit.Hidden("/Scenery/Tile", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		tile.material = Offset();
		Kit.With(Kit.Add<TrainBackground>("/Scenery/Background"), "Sprite", Kit.Blank("TrainBackground"), "SpritePrefab", tile, "TimeThreshold", 4f);
		Kit.Add<TrainPoles>("/Scenery/Poles").Poles = new[] { Kit.Obj("/Scenery/Poles/Pole", typeof(SpriteRenderer)) };
		TrainSuitcases suitcases = Kit.Add<TrainSuitcases>("/Scenery/Suitcases");
		Kit.With(suitcases, "FrontSuitcases", new[] { Kit.Obj("/Scenery/Suitcases/Front", typeof(SpriteRenderer)) },
			"BackSuitcases", new[] { Kit.Obj("/Scenery/Suitcases/Back", typeof(SpriteRenderer)) }, "SuitcaseCurves", new[] { Kit.Curve() });
		Duel("Train", true, lamps);
	}

	[Scene("lake")]
	static void Lake()
	{
		// Two small and two big clouds move between x = -8 and x = 8, the small ones at 0.2 and
		// the big ones at 0.1, each kind drawing from a one-sprite pool.
		Kit.With(Kit.Add<LakeClouds>("/Scenery/Clouds"), "SmallClouds", new[] { Kit.Blank("SmallCloud") }, "BigClouds", new[] { Kit.Blank("BigCloud") },
			"UnicornCloud", Kit.Blank("UnicornCloud"), "SmallCloudsCount", 2, "BigCloudsCount", 2, "SmallCloudsSpeed", 0.2f, "BigCloudsSpeed", 0.1f,
			"LeftX", -8f, "RightX", 8f, "UnicornThreshold", 5);
		Kit.With(Kit.Add<LakeGrass>("/Scenery/Grass"), "GrassBack", Kit.Add<SpriteRenderer>("/Scenery/Grass/Back"), "GrassFront", Kit.Add<SpriteRenderer>("/Scenery/Grass/Front"));
		Duel("Lake", true, Light());
	}

	[Scene("hospital")]
	static void Hospital()
	{
		// The EKG's renderer and its Offset material go on before HospitalEKG is added to the same
		// object.
		Kit.Add<SpriteRenderer>("/Scenery/EKG").material = Offset();
		Kit.Add<HospitalEKG>("/Scenery/EKG").TimeThreshold = 2f;
		Kit.Obj("/Scenery/Ping", typeof(SpriteRenderer), typeof(HospitalPing));
		Duel("Hospital", true, Light());
	}

	[Scene("heaven")]
	static void Heaven()
	{
		Kit.Add<HeavenClouds>("/Scenery/Clouds").Clouds = new[] { Kit.Add<SpriteRenderer>("/Scenery/Clouds/A"), Kit.Add<SpriteRenderer>("/Scenery/Clouds/B") };
		Duel("Heaven", true, Light());
	}

	/// <summary>The tutorial's scene: no intro or outro, and the prompt that TutorialGameController finds.</summary>
	[Scene("gym")]
	static void Gym()
	{
		// The light is built before the prompt buttons. Both buttons get a null target, so
		// Kit.Button wires no click to them.
		Indicator light = Light();
		Kit.Button("/InGameUI/TutorialPrompt/PanelBackground/Buttons/Yes", null, null);
		Kit.Button("/InGameUI/TutorialPrompt/PanelBackground/Buttons/No", null, null);
		// false makes Duel leave Intro and Outro null.
		Duel("Gym", false, light);
	}

	// ---- scenery helpers ----------------------------------------------------------------------
	/// <summary>A scenery clip of one blank frame, named after its object.</summary>
	static OSSceneAnimationClip Clip(string path)
	{
		OSSceneAnimationClip c = Kit.Add<OSSceneAnimationClip>(path);
		// c.name is the object's name, so the Idle clip's single frame is a blank sprite named
		// "Idle".
		c.Frames = new[] { Kit.Blank(c.name) };
		c.FrameRate = 8;
		return c;
	}

	/// <summary>The scrolling sprite material with its _Offset.</summary>
	static Material Offset() { return new Material(Shader.Find("Sprites/Offset")); }

	/// <summary>The turn light (inactive until the first round).</summary>
	static Indicator Light() { return Kit.Hidden("/Scenery/Light", typeof(Animator), typeof(AudioSource), typeof(LightInidicator)).GetComponent<LightInidicator>(); }

	/// <summary>
	/// Every object Kit makes has a RectTransform, so it can be read back here. A path that does
	/// not exist yet is created empty.
	/// </summary>
	static RectTransform Rect(string path) { return Kit.Obj(path).GetComponent<RectTransform>(); }

	static RectTransform Sized(string path, float width, float height)
	{
		RectTransform r = Rect(path);
		// A new RectTransform's anchors coincide, so sizeDelta is the rect's size, for example 150
		// × 10 for an HP bar.
		r.sizeDelta = new Vector2(width, height);
		return r;
	}

	static GentelmanButton CardButton(string path)
	{
		// The Image at the same path becomes the button's target graphic.
		GentelmanButton b = Kit.Add<GentelmanButton>(path);
		b.targetGraphic = Kit.Picture(path);
		b.UsedSprite = Kit.Blank("Used");
		return b;
	}

	/// <summary>An atom button: its text is the button (PersonController.ClearAtomButtons reads it while the button is inactive).</summary>
	static T Atom<T>(string path, UnityEngine.Object target = null, string method = null, params object[] args) where T : AtomButton
	{
		// With the default null target no click is wired, which is how the hand buttons are built.
		T b = Kit.Button<T>(path, target, method, args);
		b.targetGraphic = Kit.Label(path);
		// AtomHolder goes on the button's own object as well.
		Kit.Add<AtomHolder>(path);
		return b;
	}

	// ---- the duel -----------------------------------------------------------------------------
	static void Duel(string sceneName, bool introOutro, params Indicator[] indicators)
	{
		Kit.Add<EventSystem>("/EventSystem");
		GameObject cameraObject = Kit.Obj("/Main Camera", typeof(Camera));
		cameraObject.tag = "MainCamera";
		// The camera object is tagged MainCamera and is handed below to the SceneController as
		// MainCamera.
		Kit.With(Kit.Add<CameraController>("/Main Camera"), "FadeTime", 0.5f, "PostprocessMaterial", new Material(Shader.Find("Fade")));

		CanvasController canvas = Kit.Obj("/InGameUI", typeof(Canvas), typeof(CanvasController)).GetComponent<CanvasController>();
		// Menu and ConfirmBox start inactive. Their buttons below call OnResume, OnMainMenu,
		// OnConfirm and OnNonConfirm on the canvas by name.
		Kit.With(canvas, "GentelmanButton", Kit.Blank("GentelmanButton"), "GentelmanButtonHighlighted", Kit.Blank("GentelmanButtonHighlighted"),
			"GentelmanButtonPressed", Kit.Blank("GentelmanButtonPressed"),
			"Pause", Kit.Button("/InGameUI/Pause", canvas, "OnPause"),
			"Menu", Kit.Hidden("/InGameUI/Menu").GetComponent<RectTransform>(),
			"ConfirmBox", Kit.Hidden("/InGameUI/ConfirmBox").GetComponent<RectTransform>());
		Kit.Button("/InGameUI/Menu/Resume", canvas, "OnResume");
		Kit.Button("/InGameUI/Menu/MainMenu", canvas, "OnMainMenu");
		Kit.Button("/InGameUI/ConfirmBox/Yes", canvas, "OnConfirm");
		Kit.Button("/InGameUI/ConfirmBox/No", canvas, "OnNonConfirm");
		Kit.Add<FocusButton>("/InGameUI/FocusButton");
		Kit.Add<HintsController>("/InGameUI/Hints");
		// Timer shares its object with the Text and AudioSource it is given.
		Kit.Obj("/InGameUI/Timer", typeof(Text), typeof(AudioSource), typeof(Timer));

		Cloud cloud = Kit.Add<Cloud>("/InGameUI/Cloud");
		// Nine slots are filled by the loop below, Atom0 to Atom8.
		cloud.CloudButtons = new CloudButton[9];
		// i is boxed into each button's call arguments at build time, so clicking Atom4 calls
		// OnCloudButton(4), not the loop's final value.
		for (int i = 0; i < 9; i++) cloud.CloudButtons[i] = Atom<CloudButton>("/InGameUI/Cloud/Atom" + i, cloud, "OnCloudButton", i);

		SentenceUIController speech = Kit.Add<SentenceUIController>("/InGameUI/SpeechBubbles");
		// Bubble("Left") runs before Kit.Get reads Left/Notifier because arguments are evaluated
		// left to right. Reversed, Kit.Get would create an empty Notifier and return null.
		Kit.With(speech, "Left", Bubble("Left"), "Right", Bubble("Right"),
			"LeftNotifier", Kit.Get<Text>("/InGameUI/SpeechBubbles/Left/Notifier"), "RightNotifier", Kit.Get<Text>("/InGameUI/SpeechBubbles/Right/Notifier"),
			"MiddleText", Kit.Label("/InGameUI/SpeechBubbles/Middle"),
			"ExpandingCurve", Kit.Curve(), "MiddleCurve", Kit.Curve(), "MiddleNotifyCurve", Kit.Curve(), "MiddleHitCurve", Kit.Curve(),
			"HittingCurve", Kit.Curve(), "HitedCurve", Kit.Curve(), "NotifyCurve", Kit.Curve());
		Side("Left", true);
		Side("Right", false);
		VotePanel();

		VOPlayer vo = Kit.Add<VOPlayer>("/VOPlayer");
		// The two mono voices are left first, then right.
		vo.MonoVoices = new[] { Kit.Add<AudioSource>("/VOPlayer/Left"), Kit.Add<AudioSource>("/VOPlayer/Right") };
		vo.StereoVoice = Kit.Add<AudioSource>("/VOPlayer/Stereo");

		Fail fail = Kit.Add<Fail>("/Fail");
		AudioSource music = Kit.Add<AudioSource>("/InGameMusic");
		// For the gym both stay null, and Kit.With sets the fields to null.
		Intro intro = introOutro ? Kit.Hidden("/Intro", typeof(Intro)).GetComponent<Intro>() : null;
		Outro outro = introOutro ? Kit.Hidden("/Outro", typeof(Outro)).GetComponent<Outro>() : null;

		// The object is new and holds only its AudioSource when SceneController is added, after
		// everything else in the scene.
		SceneController scene = Kit.Obj("/SceneController", typeof(AudioSource)).AddComponent<SceneController>();
		// Players starts as two null slots. TestClips holds one silent clip of 44100 samples at
		// 44100 Hz, one second long.
		Kit.With(scene, "SceneName", sceneName, "Fail", fail, "Intro", intro, "Outro", outro, "InGameMusic", music, "TestClips", new[] { AudioClip.Create("TestClip", 44100, 1, 44100, false) },
			"Indicators", indicators, "FullCup", Kit.Blank("FullCup"), "EmptyCup", Kit.Blank("EmptyCup"), "MainCamera", cameraObject,
			"Players", new PersonController[2],
			"SinglePlayerGameControllerPrefab", Resources.Load<SinglePlayerGameController>("Duel/SinglePlayerGameController"),
			"TutorialGameControllerPrefab", Resources.Load<TutorialGameController>("Duel/TutorialGameController"),
			"MultiLocalGameControllerPrefab", Resources.Load<MultiLocalGameController>("Duel/MultiLocalGameController"),
			"MultiMasterGameControllerPrefab", Resources.Load<MultiMasterGameController>("Duel/MultiMasterGameController"),
			"MutliSlaveGameControllerPrefab", Resources.Load<MultiSlaveGameController>("Duel/MultiSlaveGameController"),
			"GentelmanControllerPrefab", Resources.Load<PersonController>("Duel/Gentelman"));
	}

	/// <summary>A speech bubble: its picture, the clipped line and the points notifier beside it.</summary>
	static SentenceUI Bubble(string side)
	{
		string path = "/InGameUI/SpeechBubbles/" + side;
		SentenceUI s = Kit.Add<SentenceUI>(path);
		Kit.Picture(path);
		// The bubble starts at SentenceUI.MinWidth wide and 40 high.
		Sized(path, SentenceUI.MinWidth, 40);
		Kit.Add<Mask>(path + "/Clipper");
		Kit.Label(path + "/Clipper/Text");
		Kit.Label(path + "/Notifier");
		return s;
	}

	/// <summary>One side's cards (pass, tea, the hand of two), HP bar, side notifiers, cup and place.</summary>
	static void Side(string side, bool left)
	{
		string cards = "/InGameUI/" + side + "Cards";
		// The card buttons are built before CardsUI so that Rect finds their RectTransforms, e.g.
		// /InGameUI/LeftCards/HandAndTea/Tea.
		CardButton(cards + "/Pass");
		CardButton(cards + "/HandAndTea/Tea");
		CardButton(cards + "/HandAndTea/Hand");
		// The hand's two buttons are atom buttons with no click target.
		Kit.With(Kit.Add<CardsUI>(cards), "Pass", Rect(cards + "/Pass"), "Tea", Rect(cards + "/HandAndTea/Tea"),
			"Hand", Rect(cards + "/HandAndTea/Hand"), "HandAndTea", Rect(cards + "/HandAndTea"), "IsLeft", left,
			"HandButtons", new Button[] { Atom<HandButton>(cards + "/HandAndTea/Hand/Button"), Atom<HandButton>(cards + "/HandAndTea/Hand/Button2") });

		// For the left side this is /InGameUI/HPBarLeft, holding the 150 × 10 bar, the bonus bar,
		// a marker and the name label.
		string bar = "/InGameUI/HPBar" + side;
		Kit.Picture(bar + "/HPBar");
		Sized(bar + "/HPBar", 150, 10);
		Kit.Picture(bar + "/HPBarBonus");
		Kit.Obj(bar + "/Marker");
		Kit.Label(bar + "/Name");

		string notifiers = "/InGameUI/" + side + "SideNotifiers";
		SideNotifierUIController n = Kit.Add<SideNotifierUIController>(notifiers);
		Kit.With(n, "VulnerabilitiesNotifier", Kit.Picture(notifiers + "/Vulnerability"), "VulnerabilityCurve", Kit.Curve(),
			"VulnerabilityFingerDown", Kit.Blank("FingerDown"), "VulnerabilityFist", Kit.Blank("Fist"),
			"VulnerabilityPoints", Kit.Label(notifiers + "/Vulnerability/Points"), "VulnerabilitiesNotifierText", Kit.Label(notifiers + "/Vulnerability/Text"),
			"WaitingNotifier", Kit.Picture(notifiers + "/Waiting"), "WaitingNotifierText", Kit.Label(notifiers + "/Waiting/Text"));
		// Combo0 to Combo2 are each built inactive with a Text and a SideNotifierUI, and appended
		// to Notifiers in that order.
		for (int i = 0; i < 3; i++) n.Notifiers.Add(Kit.Hidden(notifiers + "/Combo" + i, typeof(Text), typeof(SideNotifierUI)).GetComponent<SideNotifierUI>());

		// Tea graphics and gentleman positions are roots outside the canvas, e.g. /teaLeftGFX and
		// /LeftGentelmanPosition.
		Kit.Add<SpriteRenderer>("/tea" + side + "GFX");
		Kit.Obj("/" + side + "GentelmanPosition");
	}

	/// <summary>The Twitch vote table, kept below the screen until a vote.</summary>
	static void VotePanel()
	{
		const string p = "/InGameUI/VotePanel";
		VotePanel v = Kit.Add<VotePanel>(p);
		// The entry prefabs are objects inside this scene under each ScrollRect's Content, not
		// separately registered prefabs.
		Kit.With(v, "ShakeCurve", Kit.Curve(), "LeftScrollRect", Kit.Add<ScrollRect>(p + "/Left"), "RightScrollRect", Kit.Add<ScrollRect>(p + "/Right"),
			"VotePanelEntryLeftPrefab", VoteEntry(p + "/Left/Content/Entry"), "VotePanelEntryRightPrefab", VoteEntry(p + "/Right/Content/Entry"),
			"FistLeft", Sized(p + "/FistLeft", 100, 40), "FistRight", Sized(p + "/FistRight", 100, 40),
			"PortraitLeft", Kit.Picture(p + "/PortraitLeft"), "PortraitRight", Kit.Picture(p + "/PortraitRight"),
			"TextLeft", Kit.Label(p + "/TextLeft"), "TextRight", Kit.Label(p + "/TextRight"), "TwitchHat", Rect(p + "/TwitchHat"));
	}

	static GameObject VoteEntry(string path)
	{
		Kit.With(Kit.Add<VotePanelEntry>(path), "NrText", Kit.Label(path + "/Nr"), "NickText", Kit.Label(path + "/Nick"), "ScoreText", Kit.Label(path + "/Score"));
		// The entry's object is read back by path once its VotePanelEntry and three labels are in
		// place.
		return Kit.Obj(path);
	}

	// ---- the prefabs the SceneController holds ------------------------------------------------
	/// <summary>A game controller, kept inactive as SceneController wakes it only after wiring it.</summary>
	static GameObject Controller<T>() where T : GameBaseController
	{
		// Hidden keeps the controller inactive. PlayerHP is two zeros, one per player.
		GameObject g = Kit.Hidden("/" + typeof(T).Name, typeof(T));
		g.GetComponent<T>().PlayerHP = new float[2];
		return g;
	}

	[Prefab("Duel/SinglePlayerGameController")] static GameObject SinglePlayer() { return Controller<SinglePlayerGameController>(); }
	[Prefab("Duel/MultiLocalGameController")] static GameObject MultiLocal() { return Controller<MultiLocalGameController>(); }
	/// <summary>Active: SceneController.OnHandshake wires it after instantiating and never wakes it.</summary>
	[Prefab("Duel/MultiMasterGameController")]
	static GameObject MultiMaster()
	{
		GameObject g = Controller<MultiMasterGameController>();
		g.SetActive(true);
		return g;
	}
	[Prefab("Duel/MultiSlaveGameController")] static GameObject MultiSlave() { return Controller<MultiSlaveGameController>(); }

	[Prefab("Duel/TutorialGameController")]
	static GameObject Tutorial()
	{
		GameObject g = Controller<TutorialGameController>();
		// The hand is loaded by the path that PointingHand below registers.
		g.GetComponent<TutorialGameController>().ShortPointingHandPrefab = Resources.Load<ShortPointingHand>("Duel/ShortPointingHand");
		return g;
	}

	[Prefab("Duel/ShortPointingHand")]
	static GameObject PointingHand()
	{
		ShortPointingHand h = Kit.Add<ShortPointingHand>("/ShortPointingHand");
		h.MyHandImage = Kit.Picture("/ShortPointingHand/Hand");
		return h.gameObject;
	}

	/// <summary>The gentleman: his sprite with its animator and shadow; SetupGentelman fills in the rest.</summary>
	[Prefab("Duel/Gentelman")]
	static GameObject Gentelman()
	{
		// PersonController is added after the SpriteRenderer and OSGentelmanAnimator are on the
		// object. Hand starts as two null slots.
		PersonController p = Kit.Obj("/Gentelman", typeof(SpriteRenderer), typeof(OSGentelmanAnimator)).AddComponent<PersonController>();
		p.Hand = new HandButton[2];
		p.Shadow = Kit.Add<SpriteRenderer>("/Gentelman/Shadow");
		return p.gameObject;
	}
}
