using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class StoryTests
{
	static string SaveFile(string saveDir) { return Path.Combine(saveDir, "OhSir", "progress.json"); }

	/// <summary>Writes progress.json as GameState writes it: its GameData as JSON, in Base64.</summary>
	static void WriteSave(string saveDir, Action<GameState.GameData> edit)
	{
		GameState.GameData data = new GameState.GameData();
		foreach (string id in Google2u.GentelmenList.Instance.rowNames)
		{
			data.Gentelman2Stage.Add(id, 0);
			data.UsedGentelman.Add(id, new StringList());
		}
		edit(data);
		Directory.CreateDirectory(Path.GetDirectoryName(SaveFile(saveDir)));
		File.WriteAllText(SaveFile(saveDir), Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonUtility.ToJson(data))));
	}

	static GameState.GameData ReadSave(string saveDir)
	{
		return JsonUtility.FromJson<GameState.GameData>(Encoding.UTF8.GetString(Convert.FromBase64String(File.ReadAllText(SaveFile(saveDir)))));
	}

	static string[] Shows(HostRun run) { return run.Output.Split("scene ").Skip(1).ToArray(); }
}
