using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class StoryTests
{
	/// <summary>Main menu, Single, Story, no tutorial, the selection screen (shown), its gentleman (Oldtimer) selected.</summary>
	const string ToStoryStage = "wait 3\nclick /Canvas/Menu/Button0\nwait 2\nclick /Canvas/Menu/Button2\nwait 2\nclick /Canvas/TutorialPrompt/No\nwait 3\nshow\n"
		+ "click /Canvas/Select/Button\nwait 4\nshow\n";

	/// <summary>From the main menu to the story's next stage (shown) and into its duel.</summary>
	const string ToDuel = "3 menu0 2 menu2 2 notutorial 3 select 2 show fight 3 close ";

	/// <summary>Oldtimer's story from stage 4 of 5 as once played on the game seeded with 9, in short: a
	/// number waits that many seconds, aN clicks cloud atom N, h1/h2 the hand's atoms. Stage 4 is lost
	/// by passing every turn, so that only the computer's insults hit (the hardest 15), then replayed
	/// and won by the player's insults of 3, 11 and 6 against the computer's 8, 9 and 3; the game is
	/// left at stage 5.</summary>
	const string ToStageFive = ToDuel + "9 pass 20 pass 41 pass 32 pass 26 pass 48 show replay 1 replay 2 close "
		+ "6 a3 5 h2 5 tea 1 pass 24.5 h1 5 a2 5 tea 1 h1 6.5 a6 2 h2 2 pass 17 a0 5 h1 5 tea 1 pass 23 a7 5 h1 5 pass "
		+ "17 h2 5 a4 5 a3 6.5 a8 6.5 a5 2 tea 1 pass 19.5 show 2";

	/// <summary>The next start, seeded with 12: stage 5 won with insults of 8, 10 and 6, the summary.</summary>
	const string Finish = ToDuel + "9 h2 5 h1 5 a1 8 a7 2 a4 2 pass 12.5 h1 5 a4 6.5 h2 51.5 h1 5 a5 6.5 tea 1 a6 5 a4 5 h1 6.5 pass "
		+ "17 a0 5 a8 6.5 a3 5 h2 5 pass 20 show 2";

	static string Script(string moves)
	{
		Dictionary<string, string> clicks = new Dictionary<string, string>
		{
			{ "menu0", "/Canvas/Menu/Button0" }, { "menu2", "/Canvas/Menu/Button2" }, { "notutorial", "/Canvas/TutorialPrompt/No" },
			{ "select", "/Canvas/Select/Button" }, { "fight", "/Canvas/Fight/Button" }, { "close", "/LoadingScreenCanvas/Content/CloseButton" },
			{ "replay", "/Canvas/Buttons/Button1" }, { "tea", "/InGameUI/LeftCards/HandAndTea/Tea" },
			{ "pass", "/InGameUI/LeftCards/Pass" }, { "h1", "/InGameUI/LeftCards/HandAndTea/Hand/Button" }, { "h2", "/InGameUI/LeftCards/HandAndTea/Hand/Button2" },
		};
		return string.Concat(moves.Split(' ').Select(m => (m == "show" ? "show" : char.IsDigit(m[0]) ? "wait " + m
			: "click " + (m[0] == 'a' ? "/InGameUI/Cloud/Atom" + m.Substring(1) : clicks[m])) + "\n"));
	}

	[Fact]
	public void StagesAdvanceOnWinsALossIsReplayedAndTheFinishUnlocksWhatTheNextStartShows()
	{
		string saveDir = HostRun.NewSaveDir();
		HostRun.WriteSave(saveDir, data => data.Gentelman2Stage["Oldtimer"] = 3);
		string[] shows = HostRun.Shows(HostRun.Run(Script(ToStageFive), saveDir, null, Seed(9)));
		Assert.Equal(new[] { "singlemodeinfo", "winlose", "singlemodeinfo" }, shows.Select(s => s.Split('\n')[0]));
		Assert.Contains("text /Canvas/Label \"StageMenu/STAGE 4/5\"", shows[0]);
		Assert.Contains("text /Canvas/Labels/Sub \"StageMenu/LOSE\"", shows[1]);
		Assert.Contains("text /Canvas/Buttons/Button1/Text \"StageMenu/REPLAY\"", shows[1]);
		Assert.Contains("text /Canvas/Label \"StageMenu/STAGE 5/5\"", shows[2]);
		Assert.Contains("text /Canvas/Right/Name \"上帝\"", shows[2]);
		// the best insult is the player's own 11, not the computer's harder 15
		Assert.Equal(11, HostRun.ReadSave(saveDir).GentelmanTournamentBestInsultScore["Oldtimer"]);

		string summary = HostRun.Shows(HostRun.Run(Script(Finish), saveDir, null, Seed(12))).Last();
		Assert.StartsWith("singlemodefinished", summary);
		Assert.Contains("text /Canvas/Summary/Replays/Value \"1\"", summary);
		Assert.Matches("text /Canvas/Summary/Time/Value \"0[1-9]:\\d\\d\"", summary);
		Assert.Contains("text /Canvas/Summary/BestInsult/Value \"11\"", summary);

		GameState.GameData saved = HostRun.ReadSave(saveDir);
		Assert.Equal(0, saved.Gentelman2Stage["Oldtimer"]);
		Assert.Equal(new[] { "Oldtimer" }, saved.GentelmanFinished.List);
		Assert.Equal(new[] { "Fatman" }, saved.GentelmanUnlocked.List);
		Assert.Equal(3, saved.SingleFinishedDuelsCount);

		string selection = HostRun.Shows(HostRun.Run("wait 3\nclick /Canvas/Menu/Button0\nwait 2\nclick /Canvas/Menu/Button2\nwait 3\nshow\n", saveDir))[0];
		Assert.StartsWith("newselection", selection);
		Assert.Contains("/Name \"奈杰尔·H.\"", selection);
	}

	static Dictionary<string, string> Seed(int seed) { return new Dictionary<string, string> { { "UNITY_RANDOM_SEED", seed.ToString() } }; }

	[Fact]
	public void ATruncatedSaveGivesAFreshStartWhichIsSavedAgain()
	{
		foreach (bool halfway in new[] { false, true })
		{
			string saveDir = HostRun.NewSaveDir();
			HostRun.WriteSave(saveDir, data => data.SingleFinishedDuelsCount = 7);
			string save = File.ReadAllText(HostRun.SaveFile(saveDir));
			// cut by one character it is no Base64; cut halfway (at a multiple of 4) it decodes to half a JSON
			File.WriteAllText(HostRun.SaveFile(saveDir), save.Substring(0, halfway ? save.Length / 8 * 4 : save.Length - 1));
			HostRun run = HostRun.Run("wait 3\nshow\n", saveDir);
			Assert.StartsWith("menu", HostRun.Shows(run)[0]);
			Assert.DoesNotContain("Exception", run.Log);
			GameState.GameData saved = HostRun.ReadSave(saveDir);
			Assert.Equal(0, saved.SingleFinishedDuelsCount);
			Assert.Equal(0, saved.Gentelman2Stage["Oldtimer"]);
		}
	}

	[Fact]
	public void OnAPhoneTheCloudCopyMergesIntoAFreshSave()
	{
		Dictionary<string, string> phone = new Dictionary<string, string> { { "UNITY_PLATFORM", "Android" } };
		string saveDir = HostRun.NewSaveDir();
		HostRun.WriteSave(saveDir, data =>
		{
			data.Gentelman2Stage["Oldtimer"] = 3;
			data.GentelmanFinished.Add("John");
			data.GentelmanUnlocked.Add("Fatman");
			data.SingleFinishedDuelsCount = 7;
		});
		HostRun.Run("wait 2\n", saveDir, null, phone);
		File.Delete(HostRun.SaveFile(saveDir));

		string[] shows = HostRun.Shows(HostRun.Run(ToStoryStage, saveDir, null, phone));
		Assert.Contains("text /Canvas/Wheeler/SelectionElement(Clone)/Name \"奈杰尔·H.\"", shows[0]);
		Assert.StartsWith("singlemodeinfo", shows[1]);
		Assert.Contains("text /Canvas/Label \"StageMenu/STAGE 4/5\"", shows[1]);
		GameState.GameData saved = HostRun.ReadSave(saveDir);
		Assert.Equal(3, saved.Gentelman2Stage["Oldtimer"]);
		Assert.Contains("Fatman", saved.GentelmanUnlocked.List);
		Assert.Contains("John", saved.GentelmanFinished.List);
		Assert.Equal(7, saved.SingleFinishedDuelsCount);
	}
}
