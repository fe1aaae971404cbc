using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class TwitchTests
{
	static GameState.GameData ReadSave(string saveDir)
	{
		string file = Path.Combine(saveDir, "OhSir", "progress.json");
		return JsonUtility.FromJson<GameState.GameData>(Encoding.UTF8.GetString(Convert.FromBase64String(File.ReadAllText(file))));
	}

	/// <summary>The voters listed on one side of the vote table (not its closing notice).</summary>
	static string[] Voters(string show, string side)
	{
		string prefix = "text /InGameUI/VotePanel/" + side + "/Content/Entry(Clone)";
		return show.Split('\n').Where(l => l.StartsWith(prefix) && l.Contains("/Nick \"") && !l.Contains("Twitch/")).Select(l => l.Split('"')[1]).ToArray();
	}

	/// <summary>More, Twitch: a missing and a bare OAuth show the panel's errors, a good one joins;
	/// then a quick duel in which the player always passes and the chat votes two to one for the
	/// player (#1) each round, one vote per user, until the computer's HP runs out.</summary>
	[Fact]
	public void ChatVotesDecideTheDamageOfAQuickDuel()
	{
		List<string> script = new List<string>
		{
			"wait 3", "click /Canvas/Menu/Horizontal/Left", "wait 2", "click /Canvas/Menu/Button0", "wait 2",
			"type /Canvas/TwitchOptions/Channel sirchannel", "type /Canvas/TwitchOptions/Login sirbot",
			"click /Canvas/TwitchOptions/Join", "wait 1", "show", "click /Canvas/TwitchOptions/Join",
			"type /Canvas/TwitchOptions/OAuth oauth:", "click /Canvas/TwitchOptions/Join", "wait 1", "show", "click /Canvas/TwitchOptions/Join",
			"type /Canvas/TwitchOptions/OAuth oauth:abc123", "click /Canvas/TwitchOptions/Join", "wait 1", "show",
			"click /Canvas/Menu/Button3", "wait 2", "click /Canvas/Menu/Button3", "wait 2",
			"click /Canvas/Menu/Button0", "wait 2", "click /Canvas/Menu/Button1", "wait 2", "click /Canvas/TutorialPrompt/No", "wait 3",
			"click /Canvas/Select/Button", "wait 3", "click /Canvas/Select/Button", "wait 3",
			"click /Canvas/Wheeler/Frame/RightHand", "wait 2", "click /Canvas/Select/Button", "wait 8",
			"click /LoadingScreenCanvas/Content/CloseButton", "wait 4",
		};
		// Pass whenever it is the player's turn (ignored otherwise); the votes count only while a vote is open.
		for (int i = 0; i < 70; i++)
		{
			for (int j = 0; j < 4; j++) script.AddRange(new[] { "click /InGameUI/LeftCards/Pass", "wait 1" });
			script.AddRange(new[] { "chat viewer1 #1", "chat viewer2 well said #1 #2", "chat viewer3 #2", "chat viewer4 hello #3", "show" });
		}
		HostRun run = HostRun.Run(string.Join("\n", script) + "\n");
		string[] shows = HostRun.Shows(run);

		Assert.Contains("text /Canvas/TwitchOptions/Message \"Improperly Formatted Credentials\"", shows[0]);
		Assert.Contains("text /Canvas/TwitchOptions/Message \"Invalid OAuth Token\"", shows[1]);
		Assert.Contains("text /Canvas/TwitchOptions/Message \"Twitch/SETTINGS_CHANNEL_JOINED\"", shows[2]);
		Assert.Contains("twitch> Twitch/CHAT_CHANNEL_JOINED", run.Output);

		// While a vote is open the table lists each voter once, on the side voted for.
		string[] voting = shows.Where(s => s.Contains("/InGameUI/VotePanel/Left/Content/Entry(Clone)")).ToArray();
		Assert.NotEmpty(voting);
		foreach (string s in voting)
		{
			Assert.Equal(new[] { "viewer1", "viewer2" }, Voters(s, "Left"));
			Assert.Equal(new[] { "viewer3" }, Voters(s, "Right"));
		}
		// Two votes to one of the base score 10: the computer takes 6, the player 3, three rounds long.
		Assert.Equal(3, run.Output.Split("twitch> Twitch/CHAT_VOTING_FINISHED").Length - 1);
		string[] hit = shows.Where(s => s.Contains("/InGameUI/SpeechBubbles/Left/Notifier")).ToArray();
		Assert.NotEmpty(hit);
		Assert.All(hit, s => Assert.Contains("text /InGameUI/SpeechBubbles/Left/Notifier \"3\"", s));
		Assert.All(hit, s => Assert.Contains("text /InGameUI/SpeechBubbles/Right/Notifier \"6\"", s));
		Assert.StartsWith("menu", shows.Last());

		GameState.GameData saved = ReadSave(run.SaveDir);
		Assert.Equal(new[] { "sirchannel", "sirbot", "oauth:abc123" }, new[] { saved.TwitchChannel, saved.TwitchLogin, saved.TwitchOAuth });
		Assert.Equal(1, saved.SingleFinishedDuelsCount);
	}
}
