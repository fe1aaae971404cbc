using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The duel's rules, on the pet shop scene loaded in this process: John (left, weak on
/// STYLE) against Margaret (right, weak on AGE), each matrix value 3, 15 HP each.</summary>
[Collection("Engine")]
public class RulesTests
{
	static AtomManager M { get { return AtomManager.Instance; } }
	static PersonController[] Players { get { return GameBaseController.Instance.Players; } }

	/// <summary>Loads the duel and runs it to its first round, where it stands still while no frames run.</summary>
	static void Duel()
	{
		Program.Register();
		GameSettings s = GameSettings.Instance;
		s.GameType = GameSettings.EGameType.SINGLEPLAYER;
		s.SinglePlayerGameType = GameSettings.ESinglePlayerGameType.INSTANT;
		s.GentelmanOneId = "John";
		s.GentelmanTwoId = "Margaret";
		Engine.LoadNow("petstore");
		// The pause button is off from the game's preparation until its first round.
		int frames = 0;
		while (frames++ < 100 && CanvasController.Instance.Pause.interactable) Engine.Frame(Program.FrameSeconds);
		while (frames++ < 1500 && !CanvasController.Instance.Pause.interactable) Engine.Frame(Program.FrameSeconds);
		Assert.True(CanvasController.Instance.Pause.interactable, "the first round did not begin");
	}

	/// <summary>Ends the round and deals a new one: the nine cloud atoms and both hands.</summary>
	static void Deal(string cloud, string left = "YOUR_MOTHER MATE", string right = "IS_OLD MATE")
	{
		M.OnRoundEnd();
		M.OnRoundBegin(cloud.Split(' ').ToList(), left.Split(' ').ToList(), right.Split(' ').ToList());
		GameBaseController.Instance.RefreshAtomButtons(true);
	}

	const string Cloud9 = "A_HAMSTER IS IS_SILLY I_BET AND CONTINUATION A_CHEESE_SHOP LOOKS_LIKE IS_RUDE";

	static AtomManager.AtomChoiceResult Say(int player, string id)
	{
		Atom atom;
		if (!M.Atoms.TryGetValue(id, out atom))
		{
			M.AddToCurrentHand(player, id);
			atom = M.CurrentPlayerHands[player].Last();
		}
		M.OnTurnBegin(player);
		return M.OnAtomChoosing(atom, player);
	}

	/// <summary>Says the atoms in turn, each of which must be accepted.</summary>
	static void Sentence(int player, string ids)
	{
		foreach (string id in ids.Split(' ')) Assert.NotEqual(AtomManager.AtomChoiceResult.FAIL, Say(player, id));
	}

	static float Score(int player, Dictionary<string, int> combos = null)
	{
		return M.ComputeCurrentRoundScoreForPlayer(player, combos ?? new Dictionary<string, int>());
	}

	const AtomManager.AtomChoiceResult FAIL = AtomManager.AtomChoiceResult.FAIL;
	const AtomManager.AtomChoiceResult SUCCESS = AtomManager.AtomChoiceResult.SUCCESS;
	const AtomManager.AtomChoiceResult FORCED_PASS = AtomManager.AtomChoiceResult.FORCED_PASS;

	[Fact]
	public void WhichAtomMayComeNextAndWhenASentenceCanBeFinished()
	{
		Duel();
		Deal(Cloud9);

		// Object, then a verbphrase, then a finisher, which ends the sentence.
		Assert.Equal(FAIL, Say(0, "AND"));
		Assert.Equal(FAIL, Say(0, "IS_SILLY"));
		Assert.False(M.SentenceCanBeFinished(0));
		Assert.Equal(SUCCESS, Say(0, "A_HAMSTER"));
		Assert.False(M.SentenceCanBeFinished(0));
		Assert.Equal(FAIL, Say(0, "I_BET"));
		Assert.Equal(SUCCESS, Say(0, "IS_SILLY"));
		Assert.True(M.SentenceCanBeFinished(0));
		Assert.Equal(FAIL, Say(0, "A_CHEESE_SHOP"));
		Assert.Equal(FORCED_PASS, Say(0, "I_BET"));
		Assert.Equal(FAIL, Say(0, "AND"));

		// Object, predicate, object; "and" joins objects, and after it a verbphrase only where a predicate came before.
		Sentence(1, "YOUR_MOTHER IS");
		Assert.False(M.SentenceCanBeFinished(1));
		Assert.Equal(FAIL, Say(1, "IS_SILLY"));
		Assert.Equal(SUCCESS, Say(1, "A_HAMSTER"));
		Assert.True(M.SentenceCanBeFinished(1));
		Assert.Equal(SUCCESS, Say(1, "AND"));
		Assert.Equal(SUCCESS, Say(1, "IS_RUDE"));
		Deal(Cloud9);
		Sentence(1, "A_HAMSTER AND");
		Assert.Equal(FAIL, Say(1, "IS_SILLY"));
		Sentence(1, "A_CHEESE_SHOP IS_SILLY");
		Assert.True(M.SentenceCanBeFinished(1));

		// Passing: an unfinished sentence gets the mumble that scores nothing, a finished one an exclamation.
		Deal(Cloud9);
		Sentence(0, "A_HAMSTER");
		M.OnTurnEnd(0, true);
		Assert.Equal("BLA_BLA", M.CurrentSentences[0].Atoms.Last().ID);
		Assert.Equal(0, Score(0));
		Sentence(1, "YOUR_FATHER IS_SILLY");
		M.OnTurnEnd(1, true);
		Assert.EndsWith("!", M.CurrentSentences[1].String);
		Assert.Equal(3, Score(1));
	}

	[Fact]
	public void ScoringComesFromTheMatricesWithCombosVulnerabilityAndRestrictedAtoms()
	{
		Duel();
		Deal(Cloud9);
		Sentence(0, "A_HAMSTER IS_SILLY");
		Assert.Equal(3, Score(0));
		Sentence(0, "I_BET");
		Assert.Equal(3 + 3, Score(0));
		Sentence(1, "YOUR_MOTHER LOOKS_LIKE A_HAMSTER");
		Assert.Equal(3, Score(1));

		// Two objects of one phrase: the best pair counts whole, the others half (3 + 1.5, rounded up); two phrases add up.
		Deal(Cloud9);
		Sentence(1, "YOUR_FATHER AND A_CHEESE_SHOP IS_SILLY");
		Assert.Equal(5, Score(1));
		Sentence(0, "A_CHEESE_SHOP IS_SILLY AND YOUR_FATHER IS_RUDE");
		Assert.Equal(6, Score(0));

		// The opponent's weakness doubles (John: STYLE, Margaret: AGE); scene and gentleman atoms count 1.5 times.
		Deal(Cloud9);
		Sentence(1, "A_CHEAP_SUIT IS_SILLY");
		Assert.Equal(6, Score(1));
		Sentence(0, "A_HAMSTER IS_OLD");
		Assert.Equal(6, Score(0));
		Deal(Cloud9);
		Sentence(1, "A_DEAD_PARROT IS_SILLY");
		Assert.Equal(5, Score(1));
		Sentence(0, "A_LAZY_OLD_CODGER IS_MINGING");
		Assert.Equal(7, Score(0));

		// An object said again in the next round multiplies by its run; a round without it ends the run.
		Deal(Cloud9);
		Sentence(0, "A_HAMSTER IS_SILLY");
		Deal(Cloud9);
		Sentence(0, "A_HAMSTER IS_RUDE");
		Dictionary<string, int> combos = new Dictionary<string, int>();
		Assert.Equal(6, Score(0, combos));
		Assert.Equal(2, combos["A_HAMSTER"]);
		Deal(Cloud9);
		Sentence(0, "A_HAMSTER IS_SILLY");
		Assert.Equal(9, Score(0));
		Deal(Cloud9);
		Sentence(0, "A_CHEESE_SHOP IS_SILLY");
		Deal(Cloud9);
		Sentence(0, "A_HAMSTER IS_SILLY");
		Assert.Equal(3, Score(0));
	}

	[Fact]
	public void EveryRoundDealsFromTheSamePools()
	{
		Duel();
		Random.InitState(1);
		// John's own atoms are a few dozen copies beside some thousand shared ones: as rare in the hands of the last rounds as in the first.
		int[] own = new int[2];
		for (int round = 0; round < 40; round++)
		{
			M.OnRoundEnd();
			M.OnRoundBegin();
			own[round / 20] += M.CurrentPlayerHands[0].Count(a => a.GentelmanRestricted == "John");
		}
		Assert.InRange(own[1], 0, own[0] + 4);
	}

	sealed class Listener : IPointsInflictedListener
	{
		public void OnInflicting(int points) { }
		public void OnPointsInflicted() { }
	}

	[Fact]
	public void SuddenDeathWhenBothFallWhereTheBetterSentenceTakesAllAndATieFellsBoth()
	{
		Duel();
		Deal(Cloud9);
		Sentence(0, "A_HAMSTER IS_SILLY");
		Players[0].SetHP(0);
		Players[1].SetHP(0);
		GameBaseController.Instance.OnRoundFinished();
		Assert.True(GameBaseController.Instance.IsSuddenDeath());
		Assert.False(Players[0].IsDead() || Players[1].IsDead());

		// No combos in sudden death; the sentences score 3 and 6: the better one takes all 15 HP, the other 15 * 3/6.
		Deal(Cloud9);
		Sentence(0, "A_HAMSTER IS_SILLY");
		Sentence(1, "A_CHEESE_SHOP IS_SILLY AND A_HAMSTER IS_RUDE");
		Assert.Equal(3, Score(0));
		Players[0].OnForcedPassed();
		Players[1].OnForcedPassed();
		GameBaseController.Instance.NextTurn();
		Assert.Equal(15, GameBaseController.Instance.SuddenDeathPointsInflicted(0));
		Assert.Equal(7, GameBaseController.Instance.SuddenDeathPointsInflicted(1));
		Players[0].InflictPoints(3, new Listener());
		Players[1].InflictPoints(5, new Listener());
		Assert.True(Players[0].IsDead());
		Assert.False(Players[1].IsDead());

		// Equal sentences with 15 and 12 HP: each takes all the other's HP, so neither survives the tie.
		GameBaseController.Instance.PlayerHP[1] = 12;
		GameBaseController.Instance.PlaySuddenDeath();
		Deal(Cloud9);
		Sentence(0, "A_HAMSTER IS_SILLY");
		Sentence(1, "A_HAMSTER IS_RUDE");
		Assert.Equal(Score(0), Score(1));
		GameBaseController.Instance.NextTurn();
		Assert.Equal(15, GameBaseController.Instance.SuddenDeathPointsInflicted(0));
		Assert.Equal(12, GameBaseController.Instance.SuddenDeathPointsInflicted(1));
		Players[0].InflictPoints(3, new Listener());
		Players[1].InflictPoints(3, new Listener());
		Assert.True(Players[0].IsDead() && Players[1].IsDead());
	}

	[Fact]
	public void FailPointsGrowWithTimeoutsInARowAndStartAgainAfterAPick()
	{
		Duel();
		Deal(Cloud9);
		SideNotifierUIController side = Players[0].SideNotifierUI;
		string[] points = new string[5];
		for (int i = 0; i < 3; i++)
		{
			Players[0].OnTimeoutFail();
			points[i] = side.VulnerabilityPoints.text;
		}
		Sentence(0, "A_HAMSTER");
		Players[0].OnTimeoutFail();
		points[3] = side.VulnerabilityPoints.text;
		Players[0].OnTimeoutFail();
		Players[0].OnWrongAtomFail();
		points[4] = side.VulnerabilityPoints.text;
		Assert.Equal(new[] { "3", "12", "24", "3", "3" }, points);
	}

	/// <summary>Three combos shown on one side; the middle one ends first, then the others: each
	/// notifier goes back to the side's pool.</summary>
	[Fact]
	public void ComboNotifiersGoBackToTheirSideInAnyOrder()
	{
		Duel();
		SideNotifierUIController side = Players[0].SideNotifierUI;
		Atom atom = M.Atoms["A_HAMSTER"];
		SideNotifierUI[] combos = Enumerable.Range(2, 3).Select(n => side.NotifyCombo(atom, n)).ToArray();
		Assert.Empty(side.Notifiers);
		foreach (int i in new[] { 1, 0, 2 })
		{
			combos[i].FadeOut();
			for (int f = 0; f < 20; f++) Engine.Frame(Program.FrameSeconds);
		}
		Assert.Equal(3, side.Notifiers.Count);
	}

	static AIController.AIChoice Choice(string strategy)
	{
		return AIController.Instance.Strategies[strategy].MakeChoice(1);
	}

	static void Chosen(AIController.AIChoice.Choice place, int index, AIController.AIChoice choice)
	{
		Assert.Equal(place, choice.Chosen);
		Assert.Equal(index, choice.Index);
	}

	/// <summary>The computer's picks, as by the cloud's buttons: takes cloud atom i.</summary>
	static void Take(int i)
	{
		global::Cloud.Instance.CloudButtons[i].OnUsed(true);
		Assert.NotEqual(FAIL, M.OnAtomChoosing(global::Cloud.Instance.CloudButtons[i].AtomHolder.Atom, 1));
	}

	[Fact]
	public void TheComputersStrategiesPickByTheGrammar()
	{
		const AIController.AIChoice.Choice CLOUD = AIController.AIChoice.Choice.CLOUD;
		Duel();
		// Cloud: 0 A_HAMSTER, 1 IS, 2 IS_SILLY, 3 I_BET, 4 AND, 5 CONTINUATION, 6 A_CHEESE_SHOP, 7 LOOKS_LIKE, 8 IS_RUDE.
		Deal(Cloud9);
		M.OnTurnBegin(1);
		foreach (string s in new[] { "fast", "long", "predicate", "fast_cont" }) Chosen(CLOUD, 0, Choice(s));
		Take(0);
		Chosen(CLOUD, 1, Choice("fast"));
		Chosen(CLOUD, 4, Choice("long"));
		Chosen(CLOUD, 1, Choice("predicate"));
		Take(2);
		Chosen(CLOUD, 3, Choice("fast"));
		Assert.Equal(AIController.AIChoice.Choice.PASS, Choice("fast_no_finisher").Chosen);
		Chosen(CLOUD, 4, Choice("long"));

		// Object and verbphrase with "and" at hand but no object or verbphrase left: the finisher, in either grammar.
		Deal(Cloud9, right: "MATE MATE");
		M.OnTurnBegin(1);
		Take(0);
		Take(2);
		foreach (int i in new[] { 6, 8 }) global::Cloud.Instance.CloudButtons[i].OnUsed(true);
		Chosen(CLOUD, 3, Choice("long"));
		Chosen(CLOUD, 3, Choice("predicate"));
		Chosen(CLOUD, 3, new AIStrategyLong().MakeChoice(1));

		// Object and predicate, with no object left to take: tea first, then a pass, or the continuation if it wraps.
		Deal(Cloud9);
		M.OnTurnBegin(1);
		Take(6);
		Take(7);
		global::Cloud.Instance.CloudButtons[0].OnUsed(true);
		Assert.Equal(AIController.AIChoice.Choice.TEA, Choice("fast").Chosen);
		Players[1].JustDrinkTea();
		Assert.Equal(AIController.AIChoice.Choice.PASS, Choice("fast").Chosen);
		Chosen(CLOUD, 5, Choice("fast_cont"));

		// With fewer than four atoms left on the cloud, the continuation strategy holds the sentence over.
		foreach (int i in new[] { 1, 2, 3, 4 }) global::Cloud.Instance.CloudButtons[i].OnUsed(true);
		Chosen(CLOUD, 5, Choice("连续"));
	}
}
