// The scenes no code loads, started by the host's first-scene argument: "testgrammar" (the grammar
// test bench: TestGrammarController with its atom buttons), and the classic start screen "start"
// (StartController) with the two scenes it loads by the build indexes GameController.EScene names:
// "selection" (SelectionController, gentlemen chosen by keys) and "game" (the classic duel).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>Names an atom button after its atom, so that the console can click it by path
/// (the clones would all be "TestGrammarButton(Clone)").</summary>
public class NamedAfterAtom : MonoBehaviour
{
	void Start() { name = GetComponent<TestGrammarButton>().Atom.ID; }
}

static class ClassicScenes
{
	// ---- the grammar test bench ---------------------------------------------------------------
	[Scene("testgrammar")]
	static void TestGrammar()
	{
		Kit.Add<EventSystem>("/EventSystem");
		Kit.Add<Canvas>("/Canvas");
		TestGrammarController test = Kit.Add<TestGrammarController>("/TestGrammarController");
		Kit.With(test, "TestGrammarButtonPrefab", Resources.Load<TestGrammarButton>("TestGrammar/TestGrammarButton"),
			"objects", Kit.Add<VerticalLayoutGroup>("/Canvas/Objects"), "predicates", Kit.Add<VerticalLayoutGroup>("/Canvas/Predicates"),
			"verbphrases", Kit.Add<VerticalLayoutGroup>("/Canvas/Verbphrases"), "finishers", Kit.Add<VerticalLayoutGroup>("/Canvas/Finishers"),
			"connectors", Kit.Add<VerticalLayoutGroup>("/Canvas/Connectors"),
			"Sentence", Kit.Label("/Canvas/Sentence", "创造一句话"), "Messages", Kit.Label("/Canvas/Messages", "Messages"), "Points", Kit.Label("/Canvas/Points", "Points"));
		Kit.Button("/Canvas/CalculatePoints", test, "CalculatePoints");
		Kit.Label("/Canvas/CalculatePoints/Text", "Calculate Points");
		Kit.Button("/Canvas/Reset", test, "Reset");
		Kit.Label("/Canvas/Reset/Text", "Reset");
	}

	[Prefab("TestGrammar/TestGrammarButton")]
	static GameObject TestGrammarButton()
	{
		TestGrammarButton b = Kit.Obj("/TestGrammarButton", typeof(NamedAfterAtom)).AddComponent<TestGrammarButton>();
		b.Text = Kit.Label("/TestGrammarButton/Text");
		Kit.Button("/TestGrammarButton", b, "OnClicked");
		return b.gameObject;
	}

	// ---- the classic start screen -------------------------------------------------------------
	/// <summary>The event system, the camera that fades for the given controller, and the canvas.</summary>
	static void Stage(GameController controller)
	{
		Kit.Add<EventSystem>("/EventSystem");
		GameObject camera = Kit.Obj("/Main Camera", typeof(Camera));
		camera.tag = "MainCamera";
		controller.CameraController = Kit.With(Kit.Add<CameraController>("/Main Camera"), "GameController", controller, "FadeTime", 0.5f);
		Kit.Obj("/Canvas", typeof(Canvas), typeof(CanvasController));
	}

	[Scene("start")]
	static void Start()
	{
		StartController start = Kit.Add<StartController>("/StartController");
		Stage(start);
		start.MainPanel = Kit.Obj("/Canvas/MainPanel");
		start.PlaySingleplayer = Kit.Button("/Canvas/MainPanel/SinglePlayer", start, "OnPlaySinglePlayer");
		Kit.Label("/Canvas/MainPanel/SinglePlayer/Text", "Single Player");
		start.PlayLocalMutliplayer = Kit.Button("/Canvas/MainPanel/LocalMultiplayer", start, "OnPlayLocalMultiPlayer");
		Kit.Label("/Canvas/MainPanel/LocalMultiplayer/Text", "Local Multiplayer");
		Kit.Button("/Canvas/MainPanel/NewGrammar", start, "OnNewGrammar");
		start.NewGrammarText = Kit.Label("/Canvas/MainPanel/NewGrammar/Text", "New Grammar: Off");
	}

	/// <summary>The opponent selection: gentlemen chosen with the arrow keys and Return, left then right.</summary>
	[Scene("selection")]
	static void Selection()
	{
		SelectionController selection = Kit.Add<SelectionController>("/SelectionController");
		Stage(selection);
		Kit.Obj("/LeftGentelmanPosition");
		Kit.Obj("/RightGentelmanPosition");
		Kit.With(selection, "PortraitsLayout", Kit.Add<VerticalLayoutGroup>("/Canvas/Portraits"),
			"PortraitPrefab", Resources.Load<Image>("Classic/Portrait"), "GentelmanToSelectPrefab", Resources.Load<GentelmanToSelect>("Classic/GentelmanToSelect"));
	}

	[Prefab("Classic/Portrait")]
	static GameObject Portrait() { return Kit.Picture("/Portrait").gameObject; }

	[Prefab("Classic/GentelmanToSelect")]
	static GameObject GentelmanToSelect() { return Kit.Obj("/GentelmanToSelect", typeof(SpriteRenderer), typeof(OSGentelmanAnimator), typeof(GentelmanToSelect)); }

	/// <summary>The classic duel: the pet store's duel scene, built by DuelScenes.</summary>
	[Scene("game")]
	static void Game()
	{
		DuelScenes.Petstore();
	}
}
