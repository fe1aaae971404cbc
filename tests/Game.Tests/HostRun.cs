/*
 * Starts the built host with dotnet, writes a whole script to its standard input at once, waits
 * for it to exit and returns its stdout, stderr and save folder. Each run gets a new save folder
 * unless one is passed in, so tests can chain several runs of one player. WriteSave and ReadSave
 * convert between GameData and the Base64-of-JSON form of progress.json, so tests can seed a save
 * and inspect it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>Runs the host program in its own process, fed console lines, and gives what it printed.</summary>
public sealed class HostRun
{
	public string Output;
	public string Log;
	public string SaveDir;

	/// <summary>A fresh save folder for a run (or a series of runs of one player).</summary>
	public static string NewSaveDir()
	{
		// A GUID without hyphens keeps folder names distinct between runs and between tests
		// running in parallel.
		string dir = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static HostRun Run(string script, string saveDir = null, string firstScene = null, Dictionary<string, string> env = null)
	{
		saveDir = saveDir ?? NewSaveDir();
		ProcessStartInfo info = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		info.ArgumentList.Add(typeof(Program).Assembly.Location);
		if (firstScene != null) info.ArgumentList.Add(firstScene);
		// HOME, XDG_DATA_HOME and Unity's persistent path all point into the save folder, and the
		// seed fixes randomness. Entries in env are applied after these and override them.
		info.Environment["XDG_DATA_HOME"] = saveDir;
		info.Environment["HOME"] = saveDir;
		info.Environment["UNITY_PERSISTENT_DATA_PATH"] = Path.Combine(saveDir, "persistent");
		info.Environment["UNITY_RANDOM_SEED"] = "1";
		if (env != null) foreach (KeyValuePair<string, string> e in env) info.Environment[e.Key] = e.Value;
		using (Process p = Process.Start(info))
		{
			// Both output streams are read asynchronously before any input is written, so a full
			// pipe cannot stall the host while the script is still being sent.
			var err = p.StandardError.ReadToEndAsync();
			var outp = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(script);
			// Closing stdin gives the host end of input after the script's last line.
			p.StandardInput.Close();
			// Allows five minutes, then kills the process tree and throws.
			if (!p.WaitForExit(300000)) { p.Kill(true); throw new TimeoutException("host did not end"); }
			return new HostRun { Output = outp.Result, Log = err.Result, SaveDir = saveDir };
		}
	}

	public override string ToString() { return Output; }

	/// <summary>What each `show` printed, one string a show.</summary>
	public static string[] Shows(HostRun run) { return run.Output.Split("scene ").Skip(1).ToArray(); }

	public static string SaveFile(string saveDir) { return Path.Combine(saveDir, "OhSir", "progress.json"); }

	/// <summary>Writes progress.json as GameState writes it: its GameData as JSON, in Base64.</summary>
	public static void WriteSave(string saveDir, Action<GameState.GameData> edit)
	{
		GameState.GameData data = new GameState.GameData();
		// Every gentleman starts at stage 0 with an empty used list, and the caller's edit is
		// applied on top of that.
		foreach (string id in Google2u.GentelmenList.Instance.rowNames)
		{
			data.Gentelman2Stage.Add(id, 0);
			data.UsedGentelman.Add(id, new StringList());
		}
		edit(data);
		Directory.CreateDirectory(Path.GetDirectoryName(SaveFile(saveDir)));
		File.WriteAllText(SaveFile(saveDir), Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonUtility.ToJson(data))));
	}

	public static GameState.GameData ReadSave(string saveDir)
	{
		return JsonUtility.FromJson<GameState.GameData>(Encoding.UTF8.GetString(Convert.FromBase64String(File.ReadAllText(SaveFile(saveDir)))));
	}
}
