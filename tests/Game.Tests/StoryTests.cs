using System;
using System.Collections.Generic;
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

	/// <summary>Main menu, Single, Story, no tutorial, the selection screen (shown), its gentleman (Oldtimer) selected.</summary>
	const string ToStoryStage = "wait 3\nclick /Canvas/Menu/Button0\nwait 2\nclick /Canvas/Menu/Button2\nwait 2\nclick /Canvas/TutorialPrompt/No\nwait 3\nshow\n"
		+ "click /Canvas/Select/Button\nwait 4\nshow\n";

	[Fact]
	public void OnAPhoneTheCloudCopyMergesIntoAFreshSave()
	{
		Dictionary<string, string> phone = new Dictionary<string, string> { { "UNITY_PLATFORM", "Android" } };
		string saveDir = HostRun.NewSaveDir();
		WriteSave(saveDir, data =>
		{
			data.Gentelman2Stage["Oldtimer"] = 3;
			data.GentelmanFinished.Add("John");
			data.GentelmanUnlocked.Add("Fatman");
			data.SingleFinishedDuelsCount = 7;
		});
		HostRun.Run("wait 2\n", saveDir, null, phone);
		File.Delete(SaveFile(saveDir));

		string[] shows = Shows(HostRun.Run(ToStoryStage, saveDir, null, phone));
		Assert.Contains("text /Canvas/Wheeler/SelectionElement(Clone)/Name \"奈杰尔·H.\"", shows[0]);
		Assert.StartsWith("singlemodeinfo", shows[1]);
		Assert.Contains("text /Canvas/Label \"StageMenu/STAGE 4/5\"", shows[1]);
		GameState.GameData saved = ReadSave(saveDir);
		Assert.Equal(3, saved.Gentelman2Stage["Oldtimer"]);
		Assert.Contains("Fatman", saved.GentelmanUnlocked.List);
		Assert.Contains("John", saved.GentelmanFinished.List);
		Assert.Equal(7, saved.SingleFinishedDuelsCount);
	}
}
