/*
 * Plays a quick duel against the computer by talking to the host process one line at a time and
 * choosing each move from the previous `show`. Console keeps the process open, writes commands to
 * it and parses each show into a scene, texts by path and clickable buttons. The test loop reads a
 * show, closes loading screens and steps through the selection scene. On the player's turn it
 * tries a wrong atom, a timer run-out and tea once each, then builds sentences from hand and cloud
 * atoms or passes. The done and seen lists are then checked against the scene files' outro lines
 * and the saved progress.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>A quick duel against the computer, played through the host's console by a player who
/// reads each `show` before the next line: from the menu to the duel's end and back.</summary>
public class DuelTests
{
	/// <summary>The host in its own process, answering one console line at a time.</summary>
	internal sealed class Console : IDisposable
	{
		readonly Process process;
		public readonly StringBuilder Log = new StringBuilder();
		public readonly string SaveDir = HostRun.NewSaveDir();

		/// <summary>
		/// Uses the same environment as HostRun.Run, so saves land under SaveDir and the random
		/// seed is fixed at 1. Stderr is collected asynchronously into Log under a lock because the
		/// handler runs on another thread, while stdout is read synchronously by Show.
		/// </summary>
		public Console()
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
			info.ArgumentList.Add(typeof(Program).Assembly.Location);
			info.Environment["XDG_DATA_HOME"] = SaveDir;
			info.Environment["HOME"] = SaveDir;
			info.Environment["UNITY_PERSISTENT_DATA_PATH"] = Path.Combine(SaveDir, "persistent");
			info.Environment["UNITY_RANDOM_SEED"] = "1";
			process = Process.Start(info);
			process.ErrorDataReceived += (s, e) => { lock (Log) Log.AppendLine(e.Data); };
			process.BeginErrorReadLine();
		}

		public void Do(string line) { process.StandardInput.WriteLine(line); }

		/// <summary>The answer to `show`: the scene, then the texts by path and the buttons that can be pressed.</summary>
		public (string Scene, Dictionary<string, string> Texts, HashSet<string> Buttons) Show()
		{
			// The host does not recognise `end`, so its reply "unknown command end" marks where
			// this show's output stops, and the loop returns without blocking on a read. If the
			// stream closes first, ReadLine gives null and whatever was parsed is returned.
			Do("show");
			Do("end");
			var texts = new Dictionary<string, string>();
			var buttons = new HashSet<string>();
			string scene = null, line;
			while ((line = process.StandardOutput.ReadLine()) != null && line != "unknown command end")
			{
				// The match is computed for every line but used only when the line is not a scene
				// line; a text path printed twice keeps its later value.
				Match m = Regex.Match(line, "^text (\\S+) \"(.*)\"$");
				if (line.StartsWith("scene ")) scene = line.Substring(6);
				else if (m.Success) texts[m.Groups[1].Value] = m.Groups[2].Value;
				else if (line.StartsWith("button ")) buttons.Add(line.Substring(7));
			}
			return (scene, texts, buttons);
		}

		public void Dispose()
		{
			Do("quit");
			// Dispose sends quit and allows a minute for the process to exit before it kills the
			// whole process tree.
			if (!process.WaitForExit(60000)) process.Kill(true);
		}
	}

	const string Cards = "/InGameUI/LeftCards";
	static readonly string[] Hand = { Cards + "/HandAndTea/Hand/Button", Cards + "/HandAndTea/Hand/Button2" };
	/// <summary>
	/// Nine cloud slots, Atom0 to Atom8, which covers the larger cloud dealt by the new grammar.
	/// </summary>
	internal static readonly string[] Cloud = Enumerable.Range(0, 9).Select(i => "/InGameUI/Cloud/Atom" + i).ToArray();

	/// <summary>An atom's type by the text its button shows.</summary>
	internal static readonly Dictionary<string, string> TypeOf = Google2u.AtomsList.Instance.Rows
		.SelectMany(r => new[] { r._Text, r._TextPlural, r._FinisherAlternative }.Where(t => t.Length > 0).Select(t => (t, r._Type)))
		.GroupBy(p => p.t).ToDictionary(g => g.Key, g => g.First()._Type);

	[Fact]
	public void QuickDuelAgainstTheComputerIsPlayedToItsEndAndCounted()
	{
		List<string> seen = new List<string>(), done = new List<string>();
		string saveDir;
		using (Console c = new Console())
		{
			saveDir = c.SaveDir;
			foreach (string line in new[] { "wait 3", "click /Canvas/Menu/Button0", "wait 2", "click /Canvas/Menu/Button1", "wait 2",
				"click /Canvas/TutorialPrompt/No", "wait 3" })
				c.Do(line);
			List<string> sentence = new List<string>();
			bool passed = false, wasInDuel = false;
			// Up to 600 shows. The loop ends early only when the menu appears after HP bar names
			// have been seen.
			for (int step = 0; step < 600; step++)
			{
				var show = c.Show();
				seen.AddRange(show.Texts.Select(t => t.Key + " " + t.Value));
				if (show.Scene == "menu" && wasInDuel) break;
				// wasInDuel stops the main menu shown before the duel from ending the loop.
				wasInDuel |= show.Texts.ContainsKey("/InGameUI/HPBarLeft/Name");
				string close = show.Buttons.FirstOrDefault(b => b.StartsWith("/LoadingScreenCanvas"));
				if (close != null) { c.Do("click " + close); c.Do("wait 1"); continue; }
				if (show.Scene == "newselection")
				{
					// The gentleman, then the scene: turn the wheel to one that is not locked.
					c.Do(show.Buttons.Contains("/Canvas/Select/Button") ? "click /Canvas/Select/Button" : "click /Canvas/Wheeler/Frame/LeftHand");
					c.Do("wait 3");
					continue;
				}
				// With no Pass button up it is not the player's turn, so the loop waits half a
				// second and looks again.
				if (!show.Buttons.Contains(Cards + "/Pass")) { c.Do("wait 0.5"); continue; }

				// The player's turn: an object, then a verbphrase or a predicate and an object, then the finish.
				if (passed) { sentence.Clear(); passed = false; }
				// Once any hand atom has been played, cloud buttons are tried first, so both
				// sources end up used.
				var atoms = (done.Contains("hand") ? Cloud.Concat(Hand) : Hand.Concat(Cloud)).Where(show.Buttons.Contains).Select(b => (Button: b, Type: TypeOf.GetValueOrDefault(show.Texts.GetValueOrDefault(b, ""), ""))).ToList();
				string last = sentence.LastOrDefault();
				// An empty sentence, or one ending in PREDICATE, wants OBJECT; a first OBJECT
				// wants VERBPHRASE or PREDICATE; anything else wants nothing, which leads to a
				// pass. Example: OBJECT, PREDICATE, OBJECT wants nothing because the sentence
				// already contains PREDICATE.
				string[] wanted = last == null ? new[] { "OBJECT" } : last == "PREDICATE" ? new[] { "OBJECT" }
					: last == "OBJECT" && !sentence.Contains("PREDICATE") ? new[] { "VERBPHRASE", "PREDICATE" } : new string[0];
				var pick = atoms.FirstOrDefault(a => wanted.Contains(a.Type));
				string wrong = atoms.FirstOrDefault(a => a.Type == "PREDICATE").Button;
				// At the start of a fresh sentence a predicate is clicked where an object belongs,
				// to draw the WRONG_ATOM notifier; it is deliberately not added to sentence.
				if (!done.Contains("wrong") && last == null && wrong != null) { done.Add("wrong"); c.Do("click " + wrong); c.Do("wait 3"); }
				else if (!done.Contains("timeout") && last != null)
				{
					done.Add("timeout");
					for (int i = 0; i < 30 && !seen.Contains("/InGameUI/Timer 0"); i++)
					{
						c.Do("wait 0.5");
						seen.AddRange(c.Show().Texts.Select(t => t.Key + " " + t.Value));
					}
				}
				else if (!done.Contains("tea") && last != null && show.Buttons.Contains(Cards + "/HandAndTea/Tea")) { done.Add("tea"); c.Do("click " + Cards + "/HandAndTea/Tea"); c.Do("wait 1"); }
				else if (pick.Button != null)
				{
					done.Add(pick.Button.StartsWith("/InGameUI/Cloud") ? "cloud" : "hand");
					sentence.Add(pick.Type);
					c.Do("click " + pick.Button);
					c.Do("wait 1");
				}
				else { done.Add("pass"); passed = true; c.Do("click " + Cards + "/Pass"); c.Do("wait 1"); }
			}
			c.Do("wait 2");
		}

		Assert.Contains("wrong", done);
		Assert.Contains("timeout", done);
		Assert.Contains("tea", done);
		Assert.Contains("hand", done);
		Assert.Contains("cloud", done);
		Assert.Contains("pass", done);
		Assert.Contains("/InGameUI/LeftSideNotifiers/Vulnerability/Text Gameplay/WRONG_ATOM", seen);
		Assert.Contains("/InGameUI/Timer 0", seen);
		Assert.Contains(seen, t => Regex.IsMatch(t, "^/InGameUI/SpeechBubbles/(Left|Right)/Notifier [0-9]+$"));
		Assert.Contains("/InGameUI/SpeechBubbles/Middle GAMEPLAY/THE_END", seen);
		// Outro lines are gathered from every Outro*.json under the copied Resources folder. A
		// bubble text of at least four characters after the space must be the start of one of
		// those lines.
		string[] outros = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "JSON", "Scenes"), "Outro*.json", SearchOption.AllDirectories)
			.SelectMany(f => Regex.Matches(File.ReadAllText(f), "\"Text\": \"([^\"]+)\"").Select(m => m.Groups[1].Value)).ToArray();
		Assert.Contains(seen, t => Regex.IsMatch(t, "^/InGameUI/SpeechBubbles/(Left|Right)/Clipper/Text .{4}") && outros.Any(o => o.StartsWith(t.Substring(t.IndexOf(' ') + 1))));
		// progress.json holds Base64 of the GameData JSON, decoded here the same way as
		// HostRun.ReadSave does it.
		GameState.GameData data = JsonUtility.FromJson<GameState.GameData>(Encoding.UTF8.GetString(Convert.FromBase64String(
			File.ReadAllText(Path.Combine(saveDir, "OhSir", "progress.json")))));
		Assert.Equal(1, data.SingleFinishedDuelsCount);
	}
}
