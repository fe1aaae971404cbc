/*
 * Checks the main menu through the texts printed in shows, and checks one panel animation directly
 * in this process. The first test walks a script through the sub-menus, the quit confirm box and
 * the way into the selection. Its helper, Menu, compares only the ordered /Canvas/Menu/ text lines
 * of a show. The second test loads the menu scene through Engine, builds a new horizontal panel
 * with the loaded panel's Left and Right buttons, and steps frames to watch it fall and get up.
 * The Engine collection keeps these tests from running in parallel with others in that collection.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MenuTests
{
	/// <summary>
	/// The joined lines must match exactly, so order matters and an extra or missing button fails.
	/// With no texts given, the show must contain no menu text at all.
	/// </summary>
	static void Menu(string show, params string[] texts)
	{
		string buttons = string.Join("\n", show.Split('\n').Where(l => l.StartsWith("text /Canvas/Menu/")));
		Assert.Equal(string.Join("\n", texts.Select(t => "text /Canvas/Menu/" + t)), buttons);
	}

	[Fact]
	public void MainMenuOpensItsSubMenusQuitsOnConfirmAndLeadsOnToTheSelection()
	{
		// The main menu shows Button0, Button1 and Button3 only.
		const string main = "Button0/Text \"MainMenu/SINGLEPLAYER\"|Button1/Text \"MainMenu/MULTIPLAYER\"|Button3/Text \"MainMenu/QUIT\"";
		string[] mainTexts = main.Split('|');
		// The script has nine show lines, but eight blocks are expected: Yes on the quit box ends
		// the host before the last show. Escape returns to the main menu before each horizontal
		// button, and the first of the two Button3 clicks goes back from Multi before the second
		// asks to quit.
		HostRun run = HostRun.Run(string.Join("\n",
			"wait 3", "show",
			"click /Canvas/Menu/Button0", "wait 2", "show",
			"click /Canvas/Menu/Button3", "wait 2", "click /Canvas/Menu/Button1", "wait 2", "show",
			"key Escape", "wait 2", "click /Canvas/Menu/Horizontal/Left", "wait 2", "show",
			"key Escape", "wait 2", "click /Canvas/Menu/Horizontal/Right", "wait 2", "show",
			"click /Canvas/Menu/Button3", "wait 2", "click /Canvas/Menu/Button3", "wait 2", "show",
			"click /Canvas/ConfirmBox/No", "wait 2", "show",
			"key Escape", "wait 2", "show",
			"click /Canvas/ConfirmBox/Yes", "wait 1", "show", ""));
		string[] shows = HostRun.Shows(run);
		Assert.Equal(8, shows.Length);
		Menu(shows[0], mainTexts);
		Assert.Contains("button /Canvas/Menu/Horizontal/Left", shows[0]);
		Menu(shows[1], "Button0/Text \"MainMenu/PRACTICE\"", "Button1/Text \"MainMenu/QUICKPLAY\"", "Button2/Text \"MainMenu/STORYMODE\"", "Button3/Text \"MainMenu/BACK\"");
		Menu(shows[2], "Button1/Text \"MainMenu/LOCAL_MULTI\"", "Button2/Text \"MainMenu/ONLINE_MULTI\"", "Button3/Text \"MainMenu/BACK\"");
		Menu(shows[3], "Button0/Text \"MainMenu/TWITCH_SETTINGS\"", "Button1/Text \"MainMenu/SETTINGS\"", "Button2/Text \"MainMenu/CREDITS\"", "Button3/Text \"MainMenu/BACK\"");
		Menu(shows[4], "Button1/Text \"MainMenu/ACHIEVEMENTS\"", "Button2/Text \"MainMenu/LEADERBOARD\"", "Button3/Text \"MainMenu/BACK\"");
		Menu(shows[5]);
		Assert.Contains("button /Canvas/ConfirmBox/Yes", shows[5]);
		Assert.DoesNotContain("/Canvas/ConfirmBox", shows[6]);
		Assert.Contains("button /Canvas/ConfirmBox/No", shows[7]);
		// The save file is expected to exist after quitting from the menu.
		Assert.True(File.Exists(Path.Combine(run.SaveDir, "OhSir", "progress.json")));

		// Single, then Button1, brings up the tutorial prompt; No leads straight to the selection
		// scene.
		HostRun instant = HostRun.Run("wait 3\nclick /Canvas/Menu/Button0\nwait 2\nclick /Canvas/Menu/Button1\nwait 2\nshow\nclick /Canvas/TutorialPrompt/No\nwait 1\nshow\n");
		Assert.Contains("button /Canvas/TutorialPrompt/No", HostRun.Shows(instant)[0]);
		Assert.StartsWith("newselection", HostRun.Shows(instant)[1]);
	}

	/// <summary>The horizontal buttons' panel anchored at the foot of the screen (its anchored
	/// position is not its local one): after falling down it gets up to where it stood.</summary>
	[Fact]
	public void HorizontalButtonsGetUpToWhereTheyStood()
	{
		Program.Register();
		Engine.LoadNow("menu");
		// The panel created by the loaded menu supplies the Left and Right buttons for the test
		// panel.
		MainMenuHorizontalButtonPanel shown = ((MainMenuButtonPanel)VerticalButtonPanel.Instance).HorizontalButtonsPanel;
		GameObject g = new GameObject("Horizontal", typeof(RectTransform));
		RectTransform rect = (RectTransform)g.transform;
		// Anchored at bottom centre, so the anchored position differs from the local one.
		rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0f);
		rect.anchoredPosition = new Vector2(0f, 60f);
		MainMenuHorizontalButtonPanel panel = g.AddComponent<MainMenuHorizontalButtonPanel>();
		panel.Left = shown.Left;
		panel.Right = shown.Right;
		panel.FallDown(0f);
		for (int i = 0; i < 30; i++) Engine.Frame(Program.FrameSeconds);
		// Thirty frames are expected to be enough for the fall to settle at y = -200.
		Assert.Equal(-200f, rect.anchoredPosition.y);
		panel.GetUp(0f);
		for (int i = 0; i < 30; i++) Engine.Frame(Program.FrameSeconds);
		// GetUp brings the panel back to the 60 it started from, so the rest position is the one
		// it had before the fall.
		Assert.Equal(60f, rect.anchoredPosition.y);
		Assert.True(panel.Left.CanOnClick);
	}
}
