using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>A local two-player duel and the pause in a duel, played through the host's console by
/// players who read each `show` before the next line.</summary>
public class LocalTests
{
	static readonly string[] Sides = { "Left", "Right" };

	/// <summary>Multi, Local, two different gentlemen and the first open scene, to the duel's first turn.</summary>
	static (string Scene, Dictionary<string, string> Texts, HashSet<string> Buttons) ToDuel(DuelTests.Console c)
	{
		foreach (string line in new[] { "wait 4", "click /Canvas/Menu/Button1", "wait 2", "click /Canvas/Menu/Button1", "wait 3", "click /Canvas/TutorialPrompt/No", "wait 4" })
			c.Do(line);
		string first = null;
		for (int step = 0; step < 200; step++)
		{
			var show = c.Show();
			if (Sides.Any(s => show.Buttons.Contains("/InGameUI/" + s + "Cards/Pass"))) return show;
			string close = show.Buttons.FirstOrDefault(b => b.StartsWith("/LoadingScreenCanvas"));
			string label = show.Texts.GetValueOrDefault("/Canvas/Label", "");
			bool select = show.Buttons.Contains("/Canvas/Select/Button");
			if (close != null) c.Do("click " + close);
			else if (show.Scene != "newselection") { c.Do("wait 0.5"); continue; }
			else if (label == "Selection/GENTELMAN_SELECTION_1" && select) c.Do("click /Canvas/Select/Button");
			else if (label == "Selection/GENTELMAN_SELECTION_2")
			{
				// The wheel still stands on the first player's gentleman: turn it to another open one.
				string name = show.Texts.GetValueOrDefault("/Canvas/RightPortrait/Name", "");
				first = first ?? name;
				if (name == first || name == "Locked") c.Do("click /Canvas/Wheeler/Frame/LeftHand");
				else if (select) c.Do("click /Canvas/Select/Button");
			}
			else if (label == "Selection/SCENE_SELECTION") c.Do(select ? "click /Canvas/Select/Button" : "click /Canvas/Wheeler/Frame/RightHand");
			c.Do("wait 3");
		}
		throw new Exception("no duel reached");
	}

	/// <summary>The two players at one screen, each building a sentence in turn: an object, then a
	/// verbphrase or a predicate and an object, then pass; the hand first, then the cloud.</summary>
	sealed class Players
	{
		public readonly List<string> Played = new List<string>();
		readonly Dictionary<string, List<string>> sentences = Sides.ToDictionary(s => s, s => new List<string>());
		readonly HashSet<string> passed = new HashSet<string>();

		/// <summary>Whoever's turn it is (his pass button is up) clicks one thing; false if it is no one's turn.</summary>
		public bool Turn(DuelTests.Console c, (string Scene, Dictionary<string, string> Texts, HashSet<string> Buttons) show)
		{
			string side = Sides.FirstOrDefault(s => show.Buttons.Contains("/InGameUI/" + s + "Cards/Pass"));
			if (side == null) return false;
			string cards = "/InGameUI/" + side + "Cards";
			List<string> sentence = sentences[side];
			if (passed.Remove(side)) sentence.Clear();
			string[] hand = { cards + "/HandAndTea/Hand/Button", cards + "/HandAndTea/Hand/Button2" };
			var atoms = (Played.Contains(side + " hand") ? DuelTests.Cloud.Concat(hand) : hand.Concat(DuelTests.Cloud)).Where(show.Buttons.Contains)
				.Select(b => (Button: b, Type: DuelTests.TypeOf.GetValueOrDefault(show.Texts.GetValueOrDefault(b, ""), ""))).ToList();
			string last = sentence.LastOrDefault();
			string[] wanted = last == null || last == "PREDICATE" ? new[] { "OBJECT" }
				: last == "OBJECT" && !sentence.Contains("PREDICATE") ? new[] { "VERBPHRASE", "PREDICATE" } : new string[0];
			var pick = atoms.FirstOrDefault(a => wanted.Contains(a.Type));
			if (pick.Button != null)
			{
				Played.Add(side + (pick.Button.StartsWith("/InGameUI/Cloud") ? " cloud" : " hand"));
				sentence.Add(pick.Type);
				c.Do("click " + pick.Button);
			}
			else { Played.Add(side + " pass"); passed.Add(side); c.Do("click " + cards + "/Pass"); }
			return true;
		}
	}

	[Fact]
	public void TwoPlayersDuelByClicksToAWinnerAndBackToTheMenu()
	{
		List<string> seen = new List<string>();
		Players players = new Players();
		string saveDir;
		using (DuelTests.Console c = new DuelTests.Console())
		{
			saveDir = c.SaveDir;
			var show = ToDuel(c);
			for (int step = 0; step < 800 && show.Scene != "menu"; step++, show = c.Show())
			{
				seen.AddRange(show.Texts.Select(t => t.Key + " " + t.Value));
				c.Do(players.Turn(c, show) ? "wait 1" : "wait 0.5");
			}
			Assert.Equal("menu", show.Scene);
		}

		// Two gentlemen; both played atoms, from hand and cloud; the winner spoke the scene's outro line for him.
		string[] names = Sides.Select(s => seen.First(t => t.StartsWith("/InGameUI/HPBar" + s + "/Name ")).Split(' ', 2)[1]).ToArray();
		Assert.NotEqual(names[0], names[1]);
		foreach (string side in Sides) Assert.Contains(players.Played, p => p.StartsWith(side + " ") && !p.EndsWith(" pass"));
		Assert.Contains(players.Played, p => p.EndsWith(" hand"));
		Assert.Contains(players.Played, p => p.EndsWith(" cloud"));
		Assert.Contains("/InGameUI/SpeechBubbles/Middle GAMEPLAY/THE_END", seen);
		var outros = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "JSON", "Scenes"), "Outro*.json", SearchOption.AllDirectories)
			.SelectMany(f => Regex.Matches(File.ReadAllText(f), "\"Text\": \"([^\"]+)\"").Select(m => m.Groups[1].Value)).ToArray();
		var winners = seen.Select(t => Regex.Match(t, "^/InGameUI/SpeechBubbles/(Left|Right)/Clipper/Text (.{3,})$"))
			.Where(m => m.Success && outros.Any(o => o.StartsWith(m.Groups[2].Value))).Select(m => m.Groups[1].Value).Distinct();
		Assert.Single(winners);
		GameState.GameData data = JsonUtility.FromJson<GameState.GameData>(Encoding.UTF8.GetString(Convert.FromBase64String(
			File.ReadAllText(Path.Combine(saveDir, "OhSir", "progress.json")))));
		Assert.Equal(1, data.LocalMultiFinishedDuelsCount);
	}

	[Fact]
	public void PauseStopsTheTimerAndTheSpeechAndMainMenuLeavesTheDuel()
	{
		string saveDir;
		Players players = new Players();
		using (DuelTests.Console c = new DuelTests.Console())
		{
			saveDir = c.SaveDir;
			Func<string, (string Scene, Dictionary<string, string> Texts, HashSet<string> Buttons)> Do = line => { c.Do(line); return c.Show(); };
			ToDuel(c);

			// Escape in a turn: the pause menu, the timer stands; Escape again: it runs on.
			var paused = Do("key Escape");
			Assert.Contains("/InGameUI/Menu/Resume", paused.Buttons);
			Assert.Contains("/InGameUI/Menu/MainMenu", paused.Buttons);
			Assert.Equal(paused.Texts["/InGameUI/Timer"], Do("wait 4").Texts["/InGameUI/Timer"]);
			Do("key Escape");
			var resumed = Do("wait 2");
			Assert.DoesNotContain("/InGameUI/Menu/Resume", resumed.Buttons);
			Assert.True(int.Parse(resumed.Texts["/InGameUI/Timer"]) < int.Parse(paused.Texts["/InGameUI/Timer"]));

			// Both pass to end the round; the pause button in their speech: the bubbles stand still, then go on.
			var show = resumed;
			for (; !(players.Played.Contains("Left pass") && players.Played.Contains("Right pass")); show = c.Show())
				c.Do(players.Turn(c, show) ? "wait 1" : "wait 0.5");
			while (show.Texts.ContainsKey("/InGameUI/Timer")) show = Do("wait 0.5");
			var speaking = Do("click /InGameUI/Pause");
			Assert.Contains(speaking.Texts.Keys, k => k.StartsWith("/InGameUI/SpeechBubbles/") && k.EndsWith("/Clipper/Text"));
			Assert.DoesNotContain(speaking.Texts.Keys, k => k.EndsWith("/Notifier"));
			Func<Dictionary<string, string>, string[]> speech = texts => texts.Where(t => t.Key.StartsWith("/InGameUI/SpeechBubbles/")).Select(t => t.Key + " " + t.Value).ToArray();
			Assert.Equal(speech(speaking.Texts), speech(Do("wait 5").Texts));
			Do("click /InGameUI/Menu/Resume");
			Assert.Contains(Enumerable.Range(0, 10).Select(_ => Do("wait 1")), s => s.Texts.Keys.Any(k => k.EndsWith("/Notifier")));

			// Main menu asks first; No stays paused, Yes leaves the duel for the menu.
			Do("key Escape");
			Assert.Contains("/InGameUI/ConfirmBox/Yes", Do("click /InGameUI/Menu/MainMenu").Buttons);
			var stayed = Do("click /InGameUI/ConfirmBox/No");
			Assert.DoesNotContain("/InGameUI/ConfirmBox/Yes", stayed.Buttons);
			Assert.Contains("/InGameUI/Menu/Resume", stayed.Buttons);
			Do("click /InGameUI/Menu/MainMenu");
			Do("click /InGameUI/ConfirmBox/Yes");
			Assert.Equal("menu", Do("wait 4").Scene);
		}

		// A duel left half-way is not a finished one; the abandoned count is kept for online duels only.
		GameState.GameData data = JsonUtility.FromJson<GameState.GameData>(Encoding.UTF8.GetString(Convert.FromBase64String(
			File.ReadAllText(Path.Combine(saveDir, "OhSir", "progress.json")))));
		Assert.Equal(0, data.LocalMultiFinishedDuelsCount);
		Assert.Equal(0, data.MultiAbandonedCount);
	}
}
