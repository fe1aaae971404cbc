/*
 * Drives the host program through HostRun with scripted console lines and checks the text each
 * `show` prints. One test clicks through the grammar bench: it builds a sentence, scores it and
 * resets. The other plays a full duel from the classic start screen with the old and then the new
 * grammar, passing every human turn. Every assertion works on the blocks that HostRun.Shows cuts
 * out of the output, so each check depends on a `show` line placed at the right point in the
 * script.
 */
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class ClassicTests
{
	/// <summary>The lines of each `show`, one block per show.</summary>
	[Fact]
	public void GrammarBenchBuildsASentenceAndResets()
	{
		// The run starts in the testgrammar scene. The second object, clicked with no predicate
		// before it, is expected to be refused; after the predicate, the same object is accepted.
		HostRun run = HostRun.Run(
			"click /Canvas/Objects/YOUR_MOTHER\nclick /Canvas/Objects/SPAM\nshow\n" +
			"click /Canvas/Predicates/SMELLS_OF\nclick /Canvas/Objects/SPAM\nclick /Canvas/CalculatePoints\nshow\n" +
			"click /Canvas/Reset\nclick /Canvas/Verbphrases/IS_OLD\nshow\n", firstScene: "testgrammar");
		// Three show lines in the script give three blocks; shows[0] is taken after the first two
		// clicks.
		string[] shows = HostRun.Shows(run);
		Assert.Equal(3, shows.Length);
		Assert.StartsWith("testgrammar", shows[0]);
		Assert.Contains("text /Canvas/Sentence \"你妈\"", shows[0]);
		Assert.Contains("text /Canvas/Messages \"原子SPAM type OBJECT is not valid\"", shows[0]);
		Assert.Contains("text /Canvas/Sentence \"你妈 闻起来像是 发垃圾邮件\"", shows[1]);
		Assert.Contains("原子SPAM chosen, next valid atom types: CONTINUATION CONNECTOR FINISHER ", shows[1]);
		// After CalculatePoints the points text must be a positive integer with no leading zero.
		Assert.Matches("text /Canvas/Points \"[1-9][0-9]*\"", shows[1]);
		Assert.Contains("text /Canvas/Sentence \"创造一句话\"", shows[2]);
		Assert.Contains("text /Canvas/Messages \"原子IS_OLD type VERBPHRASE is not valid\"", shows[2]);
	}

	/// <summary>The classic start screen, John against Margaret by keys, the human passing every turn
	/// until the computer's insults end the duel.</summary>
	static HostRun ClassicDuel(bool newGrammar)
	{
		StringBuilder script = new StringBuilder();
		// New Grammar is toggled before the first show, so shows[0] already reports its label as
		// On.
		if (newGrammar) script.Append("click /Canvas/MainPanel/NewGrammar\n");
		script.Append("show\nclick /Canvas/MainPanel/SinglePlayer\nwait 2\nkey Return\nkey DownArrow\nkey Return\nwait 4\n");
		script.Append("click /LoadingScreenCanvas/Content/CloseButton\nwait 12\nshow\n");
		// Ninety rounds of pass, wait and show; the duel is expected to end and return to the menu
		// within them, which the assertion on the last show checks.
		for (int i = 0; i < 90; i++) script.Append("click /InGameUI/LeftCards/Pass\nwait 1\nshow\n");
		return HostRun.Run(script.ToString(), firstScene: "start");
	}

	[Fact]
	public void ClassicStartScreenRunsADuelWithEitherGrammar()
	{
		foreach (bool newGrammar in new[] { false, true })
		{
			HostRun run = ClassicDuel(newGrammar);
			string[] shows = HostRun.Shows(run);
			Assert.Contains("text /Canvas/MainPanel/NewGrammar/Text \"New Grammar: " + (newGrammar ? "On" : "Off") + "\"", shows[0]);
			Assert.StartsWith("game", shows[1]);
			Assert.Contains("text /InGameUI/HPBarLeft/Name \"小碎臀先生\"", shows[1]);
			Assert.Contains("text /InGameUI/HPBarRight/Name \"玛姬太太\"", shows[1]);
			// the old grammar deals a cloud of 7 atoms, the new one of 9
			Assert.Equal(newGrammar, shows[1].Contains("/InGameUI/Cloud/Atom8 "));
			Assert.Contains(shows, s => Regex.IsMatch(s, "text /InGameUI/SpeechBubbles/Left/Notifier \"[1-9][0-9]*\""));
			Assert.Contains(shows, s => s.Contains("\"GAMEPLAY/THE_END\""));
			Assert.StartsWith("menu", shows.Last());
			// Failures inside the host surface only in its stderr log, so the log is searched for
			// exceptions.
			Assert.DoesNotContain("Exception", run.Log);
		}
	}
}
