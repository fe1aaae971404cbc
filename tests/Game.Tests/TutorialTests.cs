/*
 * Plays the gym tutorial through a DuelTests.Console: it opens the tutorial from the menu, then
 * loops over screen snapshots. On each snapshot it closes a loading screen, accepts the tutorial
 * prompt, clicks through comments, or builds a sentence from the offered atoms and otherwise takes
 * tea or passes. Every shown text goes into seen and every player row into turns. After the
 * console is disposed, these lists, the prompt flag and the saved achievement state are checked.
 */
using System.Collections.Generic;
using System.Linq;
using Google2u;
using Xunit;

/// <summary>The tutorial in the gym: the basic lesson to its prompt, Yes, the advanced lesson to its end, back to the menu.</summary>
public class TutorialTests
{
	const string Cards = "/InGameUI/LeftCards", Yes = "/InGameUI/TutorialPrompt/PanelBackground/Buttons/Yes";
	static readonly string[] Hand = { Cards + "/HandAndTea/Hand/Button", Cards + "/HandAndTea/Hand/Button2" };

	[Fact]
	public void BasicLessonPromptYesAdvancedLessonBackToTheMenuWithIKnowInsultsUnlocked()
	{
		List<string> seen = new List<string>(), turns = new List<string>();
		bool prompted = false, menu = false;
		string saveDir;
		using (DuelTests.Console c = new DuelTests.Console())
		{
			// Kept outside the using block so the save can still be read after the console is
			// disposed.
			saveDir = c.SaveDir;
			foreach (string line in new[] { "wait 3", "click /Canvas/Menu/Button0", "wait 2", "click /Canvas/Menu/Button0", "wait 2", "click /Canvas/Menu/Button1", "wait 5" })
				c.Do(line);
			List<string> sentence = new List<string>();
			// The 1000-step cap ends the loop if the menu never comes back; menu then stays false
			// and the final assertion fails.
			for (int step = 0; step < 1000 && !menu; step++)
			{
				var show = c.Show();
				seen.AddRange(show.Texts.Select(t => t.Key + " " + t.Value));
				if (show.Scene == "menu") { menu = true; break; }
				string close = show.Buttons.FirstOrDefault(b => b.StartsWith("/LoadingScreenCanvas"));
				if (close != null) { c.Do("click " + close); c.Do("wait 1"); continue; }
				if (show.Buttons.Contains(Yes)) { prompted = true; c.Do("click " + Yes); c.Do("wait 5"); continue; }
				// When the left speech bubble text is gone, the tracked sentence starts over.
				if (!show.Texts.ContainsKey("/InGameUI/SpeechBubbles/Left/Clipper/Text")) sentence.Clear();
				var atoms = DuelTests.Cloud.Concat(Hand).Where(show.Buttons.Contains)
					.Select(b => (Button: b, Type: DuelTests.TypeOf.GetValueOrDefault(show.Texts.GetValueOrDefault(b, ""), ""))).ToList();
				string tea = Cards + "/HandAndTea/Tea", pass = Cards + "/Pass";
				bool canTea = show.Buttons.Contains(tea), canPass = show.Buttons.Contains(pass);
				// A comment waits for a click; the computer's rows play by themselves.
				if (atoms.Count == 0 && !canTea && !canPass) { c.Do("key Mouse0"); c.Do("wait 1"); continue; }

				// The player's row: the atoms it allows (an object, then a verbphrase or a predicate and an object), tea, or the finish.
				turns.Add(string.Join("|", atoms.Select(a => show.Texts[a.Button])) + (canTea ? " tea" : "") + (canPass ? " pass" : ""));
				string last = sentence.LastOrDefault();
				// An empty sentence or one ending in PREDICATE wants OBJECT, and OBJECT with no
				// PREDICATE yet wants VERBPHRASE or PREDICATE. OBJECT, PREDICATE, OBJECT wants
				// OBJECT again, while OBJECT, VERBPHRASE wants nothing, so that row ends with tea
				// or pass.
				string[] wanted = last == null || last == "PREDICATE" ? new[] { "OBJECT" } : last == "OBJECT" && !sentence.Contains("PREDICATE") ? new[] { "VERBPHRASE", "PREDICATE" } : new string[0];
				var pick = atoms.FirstOrDefault(a => wanted.Contains(a.Type));
				// atoms cannot be empty here, because a row with no atoms, tea or pass was already
				// skipped above.
				if (pick.Button == null && !canPass && !canTea) pick = atoms[0];
				if (pick.Button != null) { sentence.Add(pick.Type); c.Do("click " + pick.Button); }
				else c.Do("click " + (canTea && atoms.Count == 0 ? tea : pass));
				c.Do("wait 1");
			}
			c.Do("wait 2");
		}

		// Matches the right bubble against the first eight characters of a lesson row's
		// commentary.
		string Said(string rowId) { return "/InGameUI/SpeechBubbles/Right/Clipper/Text " + TutorialBasicLesson.Instance.GetRow(rowId)._Commentary.Substring(0, 8); }
		Assert.Contains(seen, t => t.StartsWith(Said("basic")));
		Assert.Equal("你老婆", turns[0]);
		Assert.Contains(seen, t => t.StartsWith("/InGameUI/SpeechBubbles/Right/Clipper/Text 你的脸庞"));
		Assert.Contains(turns, t => t == " tea");
		Assert.True(prompted);
		Assert.Contains(seen, t => t.StartsWith(Said("ar1p1")));
		// The finish commentary holds alternatives split on '|', and the first six characters of
		// any one of them are enough.
		Assert.Contains(seen, t => TutorialBasicLesson.Instance.GetRow("finish")._Commentary.Split('|').Any(o => t.StartsWith("/InGameUI/SpeechBubbles/Right/Clipper/Text " + o.Substring(0, 6))));
		Assert.True(menu);
		GameState.GameData saved = HostRun.ReadSave(saveDir);
		// First throws if the save holds no I_KNOW_INSULTS entry.
		Assert.Equal(ATAchievements.Achievement.STATE.UNLOCKED, saved.Achievements.First(a => a.ID == "I_KNOW_INSULTS").State);
	}
}
