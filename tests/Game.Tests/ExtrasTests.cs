/*
 * Runs scripted host sessions for the settings, credits, stats and achievements screens and checks
 * both the printed shows and the save left in the run's folder. Some tests run the host twice on
 * one save folder, or write the save beforehand with HostRun.WriteSave, to show that values
 * survive a restart. The Steam test gives two players one shared persistent data path, so both
 * runs write to the same leaderboard file. The phone test sets platform variables that route
 * achievements, scores and the save through CloudOnce, then checks how the cloud copy merged with
 * a locally edited save. The script constants are joined in order, and each assumes the screen the
 * previous one left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>Settings, credits, stats and achievements; the cloud save on a phone.</summary>
public class ExtrasTests
{
	/// <summary>
	/// Returns null when the save holds no achievement with that ID, so a missing ID fails with a
	/// null reference at .State or .CurrentSteps.
	/// </summary>
	static ATAchievements.Achievement Achievement(GameState.GameData data, string id) { return data.Achievements.FirstOrDefault(a => a.ID == id); }

	/// <summary>
	/// Goes from the main menu, through its right horizontal button, to the stats menu.
	/// </summary>
	const string ToStats = "wait 3\nclick /Canvas/Menu/Horizontal/Right\nwait 2\n";
	/// <summary>
	/// Both of these are used inside the stats menu, and the scripts that use them click Button3
	/// afterwards to go back.
	/// </summary>
	const string ShowAchievements = "click /Canvas/Menu/Button1\nwait 2\n";
	const string ShowLeaderboard = "click /Canvas/Menu/Button2\nwait 2\n";
	/// <summary>From the main menu: Multi, Online, no tutorial, the first gentleman, the next scene on the wheel; the online lobby shown.</summary>
	const string ToOnlineLobby = "click /Canvas/Menu/Button1\nwait 2\nclick /Canvas/Menu/Button2\nwait 2\nclick /Canvas/TutorialPrompt/No\nwait 3\n"
		+ "click /Canvas/Select/Button\nwait 6\nclick /Canvas/Wheeler/Frame/RightHand\nwait 2\nclick /Canvas/Select/Button\nwait 6\nshow\n";
	/// <summary>Single, Practice, Basic: the tutorial in the gym; then pause, main menu, yes, and the loading screen closed.</summary>
	const string TutorialAndBack = "wait 3\nclick /Canvas/Menu/Button0\nwait 2\nclick /Canvas/Menu/Button0\nwait 2\nclick /Canvas/Menu/Button1\nwait 5\nshow\n"
		+ "click /InGameUI/Pause\nwait 2\nclick /InGameUI/Menu/MainMenu\nwait 2\nclick /InGameUI/ConfirmBox/Yes\nwait 5\n"
		+ "click /LoadingScreenCanvas/Content/CloseButton\nwait 3\n";

	[Fact]
	public void SettingsVolumeAndMuteAreKeptInTheSaveAndComeBackOnTheNextStart()
	{
		// Master volume is typed into its slider as 0.5, while music and full screen are toggled
		// by their buttons. The show comes before Button3 leaves the settings.
		HostRun first = HostRun.Run(string.Join("\n",
			"wait 3", "click /Canvas/Menu/Horizontal/Left", "wait 2", "click /Canvas/Menu/Button1", "wait 2",
			"type /Canvas/SoundOptions/MasterVolume/Slider 0.5", "click /Canvas/SoundOptions/MusicVolume/Button", "wait 1",
			"click /Canvas/SoundOptions/FullScreen/Button", "wait 1", "show", "click /Canvas/Menu/Button3", "wait 2", ""));
		string shown = HostRun.Shows(first)[0];
		Assert.Contains("slider /Canvas/SoundOptions/MasterVolume/Slider 0.5", shown);
		// The trailing newline pins the slider value to exactly 0, not just a value that starts
		// with 0.
		Assert.Contains("slider /Canvas/SoundOptions/MusicVolume/Slider 0\n", shown);
		Assert.Contains("text /Canvas/SoundOptions/MusicVolume/Button/Text \"OFF\"", shown);
		Assert.Contains("text /Canvas/SoundOptions/FullScreen/Button/Text \"ON\"", shown);
		GameState.GameData saved = HostRun.ReadSave(first.SaveDir);
		Assert.Equal(0.5f, saved.AudioSettings["MasterVolume"]);
		Assert.Equal(0f, saved.AudioSettings["MusicVolume"]);

		// A second run on the same save folder, so the values shown can only come from the save;
		// VOVolume was never touched and stays ON.
		string again = HostRun.Shows(HostRun.Run("wait 3\nclick /Canvas/Menu/Horizontal/Left\nwait 2\nclick /Canvas/Menu/Button1\nwait 2\nshow\n", first.SaveDir))[0];
		Assert.Contains("slider /Canvas/SoundOptions/MasterVolume/Slider 0.5", again);
		Assert.Contains("text /Canvas/SoundOptions/MusicVolume/Button/Text \"OFF\"", again);
		Assert.Contains("text /Canvas/SoundOptions/VOVolume/Button/Text \"ON\"", again);
	}

	[Fact]
	public void CreditsRunAndBackLeadsToTheMenu()
	{
		HostRun run = HostRun.Run(string.Join("\n",
			"wait 3", "click /Canvas/Menu/Horizontal/Left", "wait 2", "click /Canvas/Menu/Button2", "wait 5", "show",
			"click /Canvas/Menu/Button3", "wait 3", "show", ""));
		string[] shows = HostRun.Shows(run);
		Assert.Contains("text /Canvas/Credits/Scroll/Viewport/Content/Text \"Credits\"", shows[0]);
		Assert.Contains("text /Canvas/Menu/Button3/Text \"MainMenu/BACK\"", shows[0]);
		// While credits are shown, the menu offers only Back, with no Button0.
		Assert.DoesNotContain("/Canvas/Menu/Button0", shows[0]);
		Assert.DoesNotContain("/Canvas/Credits", shows[1]);
		Assert.Contains("text /Canvas/Menu/Button2/Text \"MainMenu/CREDITS\"", shows[1]);
	}

	[Fact]
	public void StatsListTheAchievementsAndTheSteamLeaderboardRanksThePlayersByWinsShownInTheOnlineLobby()
	{
		// The steam folder becomes the persistent data path for both runs, so Alice's run and
		// Bob's run read and write one steam_leaderboards.json.
		string steam = HostRun.NewSaveDir();
		string alice = HostRun.NewSaveDir(), bob = HostRun.NewSaveDir();
		HostRun.WriteSave(alice, data => data.MultiWinsCount = 5);
		HostRun.WriteSave(bob, data => data.MultiWinsCount = 3);
		// Alice's short run puts her 5 on the shared board. Bob's 3 then ranks second, which the
		// lobby shows as 2#.
		HostRun.Run("wait 2\n", alice, null, new Dictionary<string, string> { { "STEAM_PERSONA_NAME", "Alice" }, { "UNITY_PERSISTENT_DATA_PATH", steam } });
		HostRun run = HostRun.Run(ToStats + ShowAchievements + ShowLeaderboard + "click /Canvas/Menu/Button3\nwait 2\n" + ToOnlineLobby, bob, null,
			new Dictionary<string, string> { { "STEAM_PERSONA_NAME", "Bob" }, { "UNITY_PERSISTENT_DATA_PATH", steam } });
		string lobby = HostRun.Shows(run)[0];
		Assert.StartsWith("multijoining", lobby);
		Assert.Contains("text /Canvas/Left/Panel/Stats/Place \"2# OnlineMulti/PLACE\"", lobby);
		Assert.Contains("text /Canvas/Left/Panel/Name \"Bob (v1.00)\"", lobby);

		// Each achievement listed by the stats screen logs a "[Log] ID: " line, and 18 are
		// expected.
		string[] listed = run.Log.Split('\n').Where(l => l.StartsWith("[Log] ID: ")).ToArray();
		Assert.Equal(18, listed.Length);
		Assert.Contains("[Log] ID: MIC_DROP MIC_DROP HIDDEN", listed);
		Assert.Contains("OpenURL http://steamcommunity.com/stats/", run.Log);
		GameState.GameData saved = HostRun.ReadSave(bob);
		Assert.Equal("Bob", saved.MultiNickName);
		Assert.Equal(3, saved.LastMultiHighScore);
		string board = File.ReadAllText(Path.Combine(steam, "steam_leaderboards.json"));
		// The pattern requires Alice before Bob, so the board is ordered by score from high to
		// low.
		Assert.Matches("\"MultiplayerScores\":\\[\\{[^}]*\"Name\":\"Alice\",\"Score\":5\\},\\{[^}]*\"Name\":\"Bob\",\"Score\":3\\}\\]", board);
	}

	/// <summary>From the main menu: Single, Story, the first gentleman, Fight; the duel with every turn passed
	/// (loading screens closed) until it is lost; then back to the main menu.</summary>
	static readonly string StoryDuelLost = "click /Canvas/Menu/Button0\nwait 2\nclick /Canvas/Menu/Button2\nwait 2\nclick /Canvas/TutorialPrompt/No\nwait 3\n"
		+ "click /Canvas/Select/Button\nwait 4\nclick /Canvas/Fight/Button\nwait 5\n"
		+ string.Concat(Enumerable.Repeat("click /LoadingScreenCanvas/Content/CloseButton\nclick /InGameUI/LeftCards/Pass\nwait 1\n", 200))
		+ "show\nclick /Canvas/Buttons/Button2\nwait 5\nclick /LoadingScreenCanvas/Content/CloseButton\nwait 3\nclick /Canvas/Menu/Button3\nwait 2\n";

	[Fact]
	public void AchievementsUnlockedAndIncrementedInPlayAreKeptAndShownInStats()
	{
		// The tutorial run, then stats, with the achievements list logged; its first show is taken
		// in the gym.
		HostRun tutorial = HostRun.Run(TutorialAndBack + ToStats + ShowAchievements);
		Assert.StartsWith("gym", HostRun.Shows(tutorial)[0]);
		Assert.Contains("[Log] ID: I_KNOW_INSULTS I_KNOW_INSULTS UNLOCKED", tutorial.Log);
		Assert.Contains("[Log] ID: MIC_DROP MIC_DROP HIDDEN", tutorial.Log);

		// A second run on the same save loses a story duel. The achievements unlocked in the
		// tutorial are still listed as unlocked.
		HostRun duel = HostRun.Run("wait 3\n" + StoryDuelLost + ToStats + ShowAchievements, tutorial.SaveDir);
		Assert.Contains("text /Canvas/Labels/Sub \"StageMenu/LOSE\"", HostRun.Shows(duel)[0]);
		Assert.Contains("[Log] ID: I_KNOW_INSULTS I_KNOW_INSULTS UNLOCKED", duel.Log);
		Assert.Contains("[Log] ID: MIC_DROP MIC_DROP HIDDEN", duel.Log);
		GameState.GameData saved = HostRun.ReadSave(tutorial.SaveDir);
		Assert.Equal(ATAchievements.Achievement.STATE.UNLOCKED, Achievement(saved, "I_KNOW_INSULTS").State);
		// The incremental achievement has advanced by exactly one step across the two runs.
		Assert.Equal(1, Achievement(saved, "IT_GETS_BORING_AFTER_AN_HOUR").CurrentSteps);
	}

	[Fact]
	public void OnAPhoneAchievementsScoresAndTheSaveGoThroughCloudOnceAndMergeWithAnotherDevice()
	{
		// The Android platform and a CloudOnce player name put the host on its phone cloud path.
		Dictionary<string, string> phone = new Dictionary<string, string> { { "UNITY_PLATFORM", "Android" }, { "CLOUDONCE_PLAYER_NAME", "Bob" } };
		string saveDir = HostRun.NewSaveDir();
		HostRun.WriteSave(saveDir, data => data.MultiWinsCount = 2);
		HostRun first = HostRun.Run(TutorialAndBack, saveDir, null, phone);
		Assert.StartsWith("gym", HostRun.Shows(first)[0]);

		// The same player on another phone, with its own progress: the cloud copy merges into it.
		HostRun.WriteSave(saveDir, data =>
		{
			// Overwriting the local save stands in for another device: it has fewer wins and a
			// partly advanced incremental achievement, while the cloud keeps what the first run
			// stored.
			data.MultiWinsCount = 1;
			data.Achievements.Add(new ATAchievements.Achievement { ID = "THE_NUMBER_OF_THE_BEAST", Type = ATAchievements.Achievement.TYPE.INCREMENTAL, CurrentSteps = 2, TotalSteps = 6 });
		});
		HostRun second = HostRun.Run(ToStats + ShowAchievements + ShowLeaderboard + "click /Canvas/Menu/Button3\nwait 2\n" + ToOnlineLobby, saveDir, null, phone);
		Assert.Contains("text /Canvas/Left/Panel/Stats/Place \"1# OnlineMulti/PLACE\"", HostRun.Shows(second)[0]);
		Assert.Contains("OnNewCloudValues", second.Log);
		Assert.Contains("[Log] CloudOnce achievement I_KNOW_INSULTS: unlocked 100%", second.Log);
		Assert.Contains("[Log] CloudOnce leaderboard MultiplayerScores: 1# Bob 2", second.Log);
		GameState.GameData merged = HostRun.ReadSave(saveDir);
		// The merge keeps the cloud's 2 wins over the local 1 and the I_KNOW_INSULTS unlock from
		// the first run, and also keeps the local 2 steps of the achievement added only on this
		// device.
		Assert.Equal(2, merged.MultiWinsCount);
		Assert.Equal(ATAchievements.Achievement.STATE.UNLOCKED, Achievement(merged, "I_KNOW_INSULTS").State);
		Assert.Equal(2, Achievement(merged, "THE_NUMBER_OF_THE_BEAST").CurrentSteps);
		Assert.Equal("Bob", merged.MultiNickName);
	}
}
