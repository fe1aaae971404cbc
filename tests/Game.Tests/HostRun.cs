using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

/// <summary>Runs the host program in its own process, fed console lines, and gives what it printed.</summary>
public sealed class HostRun
{
	public string Output;
	public string Log;
	public string SaveDir;

	/// <summary>A fresh save folder for a run (or a series of runs of one player).</summary>
	public static string NewSaveDir()
	{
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
		info.Environment["XDG_DATA_HOME"] = saveDir;
		info.Environment["HOME"] = saveDir;
		info.Environment["UNITY_PERSISTENT_DATA_PATH"] = Path.Combine(saveDir, "persistent");
		info.Environment["UNITY_RANDOM_SEED"] = "1";
		if (env != null) foreach (KeyValuePair<string, string> e in env) info.Environment[e.Key] = e.Value;
		using (Process p = Process.Start(info))
		{
			var err = p.StandardError.ReadToEndAsync();
			var outp = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(script);
			p.StandardInput.Close();
			if (!p.WaitForExit(300000)) { p.Kill(true); throw new TimeoutException("host did not end"); }
			return new HostRun { Output = outp.Result, Log = err.Result, SaveDir = saveDir };
		}
	}

	public override string ToString() { return Output; }
}
