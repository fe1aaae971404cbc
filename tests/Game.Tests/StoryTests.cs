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

	/// <summary>Oldtimer's story from stage 4 of 5 as once played on the game seeded with 5, in short: a
	/// number waits that many seconds, aN clicks cloud atom N, h1/h2 the hand's atoms. Stage 4 is lost
	/// by passing every turn, so that only the computer's insults hit (13 and 15), then replayed and
	/// won by the player's insults of 9.5 and 4.5 against the computer's 7.5 and 12; the game is left
	/// at stage 5.</summary>
	const string ToStageFive = ToDuel + "5 pass 45 pass 52 show replay 1 replay 2 close "
		+ "5 h2 5 a7 5.5 tea 1 h2 42.5 a5 5.5 a0 5 pass 37.5 a1 5.5 a0 5.5 tea 1 h1 4.5 a4 5.5 pass 14.5 show 2";

	/// <summary>The next start, seeded with 12: stage 5 won with insults of 9, 9 and 4.5, the summary.</summary>
	const string Finish = ToDuel + "8 a3 5 a4 5.5 pass 16.5 a3 4.5 h2 5 a7 5.5 a5 5 pass 23 a8 5 a4 5.5 pass 24.5 show 2";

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
		string[] shows = HostRun.Shows(HostRun.Run(Script(ToStageFive), saveDir, null, Seed(5)));
		Assert.Equal(new[] { "singlemodeinfo", "winlose", "singlemodeinfo" }, shows.Select(s => s.Split('\n')[0]));
		Assert.Contains("text /Canvas/Label \"StageMenu/STAGE 4/5\"", shows[0]);
		Assert.Contains("text /Canvas/Labels/Sub \"StageMenu/LOSE\"", shows[1]);
		Assert.Contains("text /Canvas/Buttons/Button1/Text \"StageMenu/REPLAY\"", shows[1]);
		Assert.Contains("text /Canvas/Label \"StageMenu/STAGE 5/5\"", shows[2]);
		Assert.Contains("text /Canvas/Right/Name \"上帝\"", shows[2]);
		// the best insult is the player's own 9.5, rounded up, not the computer's harder 13 and 15
		Assert.Equal(10, HostRun.ReadSave(saveDir).GentelmanTournamentBestInsultScore["Oldtimer"]);

		string summary = HostRun.Shows(HostRun.Run(Script(Finish), saveDir, null, Seed(12))).Last();
		Assert.StartsWith("singlemodefinished", summary);
		Assert.Contains("text /Canvas/Summary/Replays/Value \"1\"", summary);
		Assert.Matches("text /Canvas/Summary/Time/Value \"0[1-9]:\\d\\d\"", summary);
		Assert.Contains("text /Canvas/Summary/BestInsult/Value \"10\"", summary);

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
