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

	/// <summary>Oldtimer's story from stage 4 of 5 as once played on the seeded game, in short: a
	/// number waits that many seconds, aN clicks cloud atom N, h1/h2 the hand's atoms. Stage 4 is lost
	/// by letting the clock run and replayed, the replay and stage 5 are won.</summary>
	const string Played = "3 menu0 2 menu2 2 notutorial 3 select 5 show "
		+ "fight 1 fight 1 close 90 show replay 1 replay 1 close "
		+ "8 h2 5 a5 6 a8 7 h1 2 tea 1 h1 2 h2 2 pass 13 a2 6 h2 5 a3 5 a5 5 h1 32 show "
		+ "fight 1 fight 1 close 8 a6 5 h2 6 h1 20 a2 5 a3 5 a7 5 h1 8 a0 2 tea 1 h1 2 h2 2 pass 20 show mainmenu 4";

	static string Script(string moves)
	{
		Dictionary<string, string> clicks = new Dictionary<string, string>
		{
			{ "menu0", "/Canvas/Menu/Button0" }, { "menu2", "/Canvas/Menu/Button2" }, { "notutorial", "/Canvas/TutorialPrompt/No" },
			{ "select", "/Canvas/Select/Button" }, { "fight", "/Canvas/Fight/Button" }, { "close", "/LoadingScreenCanvas/Content/CloseButton" },
			{ "replay", "/Canvas/Buttons/Button1" }, { "mainmenu", "/Canvas/MainMenu/Button" }, { "tea", "/InGameUI/LeftCards/HandAndTea/Tea" },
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
		string[] shows = HostRun.Shows(HostRun.Run(Script(Played), saveDir));
		Assert.Equal(new[] { "singlemodeinfo", "winlose", "singlemodeinfo", "singlemodefinished" }, shows.Select(s => s.Split('\n')[0]));
		Assert.Contains("text /Canvas/Label \"StageMenu/STAGE 4/5\"", shows[0]);
		Assert.Contains("text /Canvas/Labels/Sub \"StageMenu/LOSE\"", shows[1]);
		Assert.Contains("text /Canvas/Buttons/Button1/Text \"StageMenu/REPLAY\"", shows[1]);
		Assert.Contains("text /Canvas/Label \"StageMenu/STAGE 5/5\"", shows[2]);
		Assert.Contains("text /Canvas/Right/Name \"上帝\"", shows[2]);
		Assert.Contains("text /Canvas/Summary/Replays/Value \"1\"", shows[3]);
		Assert.Matches("text /Canvas/Summary/Time/Value \"0[1-9]:\\d\\d\"", shows[3]);
		Assert.Matches("text /Canvas/Summary/BestInsult/Value \"[1-9]\\d*\"", shows[3]);

		GameState.GameData saved = HostRun.ReadSave(saveDir);
		Assert.Equal(0, saved.Gentelman2Stage["Oldtimer"]);
		Assert.Equal(new[] { "Oldtimer" }, saved.GentelmanFinished.List);
		Assert.Equal(new[] { "Fatman" }, saved.GentelmanUnlocked.List);
		Assert.Equal(3, saved.SingleFinishedDuelsCount);

		string selection = HostRun.Shows(HostRun.Run("wait 3\nclick /Canvas/Menu/Button0\nwait 2\nclick /Canvas/Menu/Button2\nwait 3\nshow\n", saveDir))[0];
		Assert.StartsWith("newselection", selection);
		Assert.Contains("/Name \"奈杰尔·H.\"", selection);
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
