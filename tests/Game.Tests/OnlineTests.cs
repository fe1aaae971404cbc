using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Xunit;

/// <summary>Job 6, the online duel: the relay (the stand-in for the Photon cloud) and two games in
/// their own processes, each played by a console player who reads `show` before acting.</summary>
public class OnlineTests
{
	/// <summary>Game seconds per wall-clock second while online, the same for both games.</summary>
	const string ClockRate = "4";

	/// <summary>A game in its own process, answering one console line at a time.</summary>
	sealed class Game : IDisposable
	{
		readonly Process process;
		readonly StringBuilder log = new StringBuilder();
		public readonly string Name;
		readonly string saveDir = HostRun.NewSaveDir();

		public Game(string name, int port)
		{
			Name = name;
			ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
			info.ArgumentList.Add(typeof(Program).Assembly.Location);
			info.Environment["XDG_DATA_HOME"] = saveDir;
			info.Environment["HOME"] = saveDir;
			info.Environment["UNITY_PERSISTENT_DATA_PATH"] = Path.Combine(saveDir, "persistent");
			info.Environment["UNITY_RANDOM_SEED"] = name == "A" ? "1" : "2";
			info.Environment["PHOTON_RELAY_PORT"] = port.ToString();
			info.Environment["PHOTON_CLOCK_RATE"] = ClockRate;
			process = Process.Start(info);
			process.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
			process.BeginErrorReadLine();
		}

		public void Do(params string[] lines) { foreach (string l in lines) process.StandardInput.WriteLine(l); }

		/// <summary>What `show` prints: the scene's name on the first line, then texts and buttons.</summary>
		public string Show()
		{
			Do("show", "end");
			StringBuilder shown = new StringBuilder();
			string line;
			while ((line = process.StandardOutput.ReadLine()) != null && line != "unknown command end") shown.AppendLine(line);
			if (line == null) throw new Exception(Name + " ended:\n" + Log());
			return shown.ToString();
		}

		/// <summary>Shows until one passes the check, acting on each other one and waiting a second between.</summary>
		public string Until(Func<string, bool> check, int seconds, Action<string> meanwhile = null)
		{
			for (int i = 0; i < seconds; i++)
			{
				string shown = Show();
				if (check(shown)) return shown;
				if (meanwhile != null) meanwhile(shown);
				Do("wait 1");
			}
			throw new Exception(Name + " waited in vain; last seen:\n" + Show() + "\nlog:\n" + Log());
		}

		/// <summary>The online counts in the save file: wins, losses, abandoned.</summary>
		public int[] Counts()
		{
			string file = Path.Combine(saveDir, "OhSir", "progress.json");
			GameState.GameData d = UnityEngine.JsonUtility.FromJson<GameState.GameData>(Encoding.UTF8.GetString(Convert.FromBase64String(File.ReadAllText(file))));
			return new[] { d.MultiWinsCount, d.MultiLosesCount, d.MultiAbandonedCount };
		}

		public string Log() { lock (log) return string.Join("\n", log.ToString().Split('\n').TakeLast(60)); }

		public void Dispose()
		{
			Do("quit");
			if (!process.WaitForExit(30000)) process.Kill(true);
		}
	}

	static string Root([CallerFilePath] string file = "") { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "..")); }

	static bool In(string shown, string scene) { return ("\n" + shown).Contains("\nscene " + scene + "\n"); }

	static bool InDuel(string shown) { return !new[] { "menu", "newselection", "multijoining", "multimodeinfo", "winlose" }.Any(s => In(shown, s)); }

	/// <summary>From the menu: Multi, Online, no tutorial, the first gentleman and the first open
	/// scene, to multijoining.</summary>
	static void ToJoining(Game g)
	{
		g.Until(s => In(s, "multijoining") && s.Contains("button /Canvas/Menu/Button2"), 120, s =>
		{
			if (s.Contains("button /Canvas/TutorialPrompt/No")) g.Do("click /Canvas/TutorialPrompt/No");
			else if (s.Contains("\"MainMenu/ONLINE_MULTI\"")) g.Do("click /Canvas/Menu/Button2");
			else if (s.Contains("\"MainMenu/MULTIPLAYER\"")) g.Do("click /Canvas/Menu/Button1");
			else if (s.Contains("button /Canvas/Select/Button")) g.Do("click /Canvas/Select/Button", "wait 6");
			else if (In(s, "newselection") && s.Contains("\"Selection/SCENE_SELECTION\"")) g.Do("click /Canvas/Wheeler/Frame/RightHand");
		});
		g.Do("wait 2");
	}

	/// <summary>Once the buttons have risen: the private room button, the password, confirm.</summary>
	static void PrivateRoom(Game g, string password)
	{
		g.Do("wait 2", "click /Canvas/Menu/Button2", "wait 3", "type /Canvas/Menu/Password " + password, "wait 1", "click /Canvas/Menu/Button2");
	}

	/// <summary>Into the duel past the loading screen, till the cloud is dealt; then, to the end, an
	/// atom from the cloud each second in turn and a pass every third (ignored when it is not one's
	/// turn). Gives the last screen. The loading screen's close button is clicked once it is on the
	/// screen in the duel and the duel waits behind it for the click: at once on the room's master
	/// (the Left side), on the other side once the master's roles have dealt the hands (a click
	/// before that hides the loading screen under the fade-in that then comes, and no duel starts).</summary>
	static string Duel(Game g, string side, bool toTheEnd = true)
	{
		const string close = "/LoadingScreenCanvas/Content/CloseButton";
		int n = 0;
		string shown = g.Until(s => InDuel(s) && s.Contains("text /InGameUI/Cloud/Atom0") && !s.Contains("button " + close), 120, s =>
		{
			if (InDuel(s) && s.Contains("button " + close) && (side == "Left" || s.Contains("Cards/HandAndTea/Hand/Button "))) g.Do("click " + close);
		});
		if (!toTheEnd) return shown;
		return g.Until(s => In(s, "winlose") && s.Contains("button /Canvas/Buttons/Button0") && s.Contains("\"StageMenu/REMATCH\""), 400, s =>
		{
			g.Do("click /InGameUI/Cloud/Atom" + (n++ % 9));
			if (n % 3 == 0) g.Do("click /InGameUI/" + side + "Cards/Pass");
		});
	}

	/// <summary>Plays both games at once, each till its own end and then on while the other gets
	/// there (a game stands still while it gets no console line).</summary>
	static string[] Both(Game a, Func<string> playA, Game b, Func<string> playB)
	{
		Task<string> ta = Task.Run(playA), tb = Task.Run(playB);
		Task.WaitAny(ta, tb);
		foreach (Task<string> t in new[] { ta, tb }) if (t.IsFaulted) throw t.Exception;
		Game first = ta.IsCompleted ? a : b;
		Task<string> done = ta.IsCompleted ? ta : tb, other = ta.IsCompleted ? tb : ta;
		while (done.Status == TaskStatus.RanToCompletion && !other.IsCompleted)
		{
			first.Do("wait 1");
			first.Show();
		}
		return new[] { ta.Result, tb.Result };
	}

	[Fact(Timeout = 300000)]
	public async Task TwoGamesMeetThroughTheRelayPlayRematchAndSeeTheOtherLeave()
	{
		await Task.Run(Play);
	}

	static void Play()
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		foreach (string a in new[] { "run", "--project", Path.Combine(Root(), "stubs", "PhotonServer"), "--", "0" }) info.ArgumentList.Add(a);
		using (Process relay = Process.Start(info))
		{
			try
			{
				string line;
				while ((line = relay.StandardOutput.ReadLine()) != null && !line.StartsWith("relay listening on ")) { }
				Assert.NotNull(line);
				int port = int.Parse(line.Substring(line.LastIndexOf(':') + 1));
				using (Game a = new Game("A", port))
				using (Game b = new Game("B", port))
				{
					// A makes a public room and waits; B, started then, joins it. Both see the other's
					// state in multimodeinfo, then play the duel to its end in step.
					ToJoining(a);
					a.Do("click /Canvas/Menu/Button1");
					a.Until(s => s.Contains("\"OnlineMulti/WAITING_FOR_OPPONENT\""), 30);
					string[] meet = Both(a,
						() => a.Until(s => In(s, "multimodeinfo") && s.Contains("(OnlineMulti/OPPONENT_PORTRAIT_SUFFIX)"), 120),
						b, () => { ToJoining(b); b.Do("click /Canvas/Menu/Button1"); return b.Until(s => In(s, "multimodeinfo"), 60); });
					Assert.Contains("text /Canvas/Right/Panel/Stats/WinLose \"0/0\"", meet[0]);
					string[] results = Both(a, () => Duel(a, "Left"), b, () => Duel(b, "Right"));
					string[] labels = results.Select(r => r.Split('\n').First(l => l.StartsWith("text /Canvas/Labels/Main"))).ToArray();
					Assert.Equal(new[] { "text /Canvas/Labels/Main \"StageMenu/LOSE\"", "text /Canvas/Labels/Main \"StageMenu/WIN\"" }, labels.OrderBy(l => l));
					bool aWon = labels[0].Contains("WIN");

					// Both ask for a rematch: the duel starts again.
					foreach (Game g in new[] { a, b }) g.Do("wait 2", "click /Canvas/Buttons/Button0");
					Assert.All(Both(a, () => Duel(a, "Left", false), b, () => Duel(b, "Right", false)), r => Assert.True(InDuel(r)));

					// A leaves mid-duel by the pause menu: A sees its abandoned loss, B that A left and its win.
					string[] left = Both(a,
						() =>
						{
							a.Until(s => s.Contains("text /InGameUI/Cloud/Atom0"), 60);
							foreach (string button in new[] { "/InGameUI/Pause", "/InGameUI/Menu/MainMenu", "/InGameUI/ConfirmBox/Yes" })
							{
								a.Until(s => s.Contains("button " + button), 10);
								a.Do("click " + button);
							}
							return a.Until(s => In(s, "winlose") && s.Contains("\"StageMenu/ABANDONED\""), 60);
						},
						b, () => b.Until(s => In(s, "winlose") && s.Contains("\"StageMenu/OPPONENT_LEFT\""), 120));
					Assert.Contains("text /Canvas/Labels/Main \"StageMenu/LOSE\"", left[0]);
					Assert.Contains("text /Canvas/Labels/Main \"StageMenu/WIN\"", left[1]);
					// The saved counts: the first duel's win and loss, then A's abandoned rematch and B's win by it.
					Assert.Equal(aWon ? new[] { 1, 0, 1 } : new[] { 0, 1, 1 }, a.Counts());
					Assert.Equal(aWon ? new[] { 1, 1, 0 } : new[] { 2, 0, 0 }, b.Counts());

					// Both go back to joining; B makes a private room, A gives the same password and meets B.
					foreach (Game g in new[] { a, b }) g.Do("wait 2", "click /Canvas/Buttons/Button2");
					TaskCompletionSource<bool> waiting = new TaskCompletionSource<bool>();
					Assert.All(Both(a,
						() =>
						{
							a.Until(s => In(s, "multijoining") && s.Contains("button /Canvas/Menu/Button2"), 30);
							if (!waiting.Task.Wait(60000)) throw new TimeoutException("B made no private room");
							PrivateRoom(a, "tea");
							return Duel(a, "Right", false);
						},
						b, () =>
						{
							b.Until(s => In(s, "multijoining") && s.Contains("button /Canvas/Menu/Button2"), 30);
							PrivateRoom(b, "tea");
							b.Until(s => s.Contains("\"OnlineMulti/WAITING_FOR_OPPONENT\""), 30);
							waiting.SetResult(true);
							return Duel(b, "Left", false);
						}), r => Assert.True(InDuel(r)));
				}
			}
			finally
			{
				relay.Kill(true);
			}
		}
	}
}
