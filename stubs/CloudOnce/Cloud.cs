// Stand-in for the CloudOnce plug-in's runtime (namespace Trollpants.CloudOnce), written from the
// game's calls in GameState, MainMenuButtonPanel and ATMobileMethods. The platform service is
// local: signing in succeeds on a phone platform (Application.platform IPhonePlayer or Android)
// and fails elsewhere; the player is named by the setting CLOUDONCE_PLAYER_NAME (default
// "Player"). Under Application.persistentDataPath, cloudonce_<PlayerID>.json holds the player's
// cloud save, cloudonce_achievements_<PlayerID>.json the player's achievements and
// cloudonce_leaderboards.json the leaderboards (best score per player, highest first). Sign-in,
// cloud load, score and user lookups answer a frame later (from a hidden "CloudOnce" object's
// Update), as the services answer after the call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Trollpants.CloudOnce.Internal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

namespace Trollpants.CloudOnce
{
	public static class Cloud
	{
		private static bool s_cloudSaveEnabled = true;
		private static bool s_signedIn;

		public static event UnityAction<bool> OnSignedInChanged;
		public static event UnityAction OnSignInFailed;
		public static event UnityAction<string[]> OnNewCloudValues;
		public static event UnityAction<bool> OnCloudLoadComplete;

		public static bool IsSignedIn { get { return s_signedIn; } }

		public static string PlayerDisplayName
		{
			get
			{
				if (!s_signedIn)
					return string.Empty;
				string name = Environment.GetEnvironmentVariable("CLOUDONCE_PLAYER_NAME");
				return string.IsNullOrEmpty(name) ? "Player" : name;
			}
		}

		/// <summary>A stable id made from the display name.</summary>
		public static string PlayerID
		{
			get
			{
				if (!s_signedIn)
					return string.Empty;
				uint hash = 2166136261;
				foreach (char c in PlayerDisplayName)
					hash = (hash ^ c) * 16777619;
				return "P" + hash.ToString("X8");
			}
		}

		public static void Initialize(bool cloudSaveEnabled, bool autoSignIn)
		{
			s_cloudSaveEnabled = cloudSaveEnabled;
			if (autoSignIn)
				SignIn(false, null);
		}

		public static void SignIn(bool autoCloudLoad = true, UnityAction<bool> callback = null)
		{
			Later.Run(() => {
				bool phone = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
				if (!phone)
				{
					Debug.Log("CloudOnce stand-in: no game service on " + Application.platform);
					if (OnSignInFailed != null) OnSignInFailed();
					if (callback != null) callback(false);
					return;
				}
				if (!s_signedIn)
				{
					s_signedIn = true;
					if (OnSignedInChanged != null) OnSignedInChanged(true);
				}
				if (callback != null) callback(true);
				if (autoCloudLoad)
					Storage.Load();
			});
		}

		/// <summary>Only the signed-in player is known to the local service.</summary>
		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			Later.Run(() => {
				var users = new List<IUserProfile>();
				foreach (string id in userIDs)
					if (s_signedIn && id == PlayerID)
						users.Add(new UserProfile(id, PlayerDisplayName));
				callback(users.ToArray());
			});
		}

		private static string FilePath(string name)
		{
			return Path.Combine(Application.persistentDataPath, name);
		}

		internal static T ReadFile<T>(string name) where T : new()
		{
			try
			{
				if (File.Exists(FilePath(name)))
					return JsonSerializer.Deserialize<T>(File.ReadAllText(FilePath(name)));
			}
			catch (Exception e)
			{
				Debug.LogError("CloudOnce stand-in: can't read " + FilePath(name) + ": " + e.Message);
			}
			return new T();
		}

		internal static void WriteFile<T>(string name, T content)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath(name), JsonSerializer.Serialize(content));
		}

		public static class Storage
		{
			private static string FileName { get { return "cloudonce_" + PlayerID + ".json"; } }

			/// <summary>Writes the values set on this device to the player's cloud save (newest value wins).</summary>
			public static void Save()
			{
				if (!s_signedIn || !s_cloudSaveEnabled)
				{
					Debug.Log("CloudOnce stand-in: cloud save skipped, not signed in or disabled");
					return;
				}
				var cloud = ReadFile<Dictionary<string, DataManager.Item>>(FileName);
				DataManager.CopyNewerTo(cloud);
				WriteFile(FileName, cloud);
			}

			/// <summary>Reads the player's cloud save, takes the newer values and names them in OnNewCloudValues.</summary>
			public static void Load()
			{
				Later.Run(() => {
					if (!s_signedIn || !s_cloudSaveEnabled)
					{
						if (OnCloudLoadComplete != null) OnCloudLoadComplete(false);
						return;
					}
					string[] changed = DataManager.TakeNewer(ReadFile<Dictionary<string, DataManager.Item>>(FileName));
					if (changed.Length > 0 && OnNewCloudValues != null)
						OnNewCloudValues(changed);
					if (OnCloudLoadComplete != null) OnCloudLoadComplete(true);
				});
			}
		}

		public static class Achievements
		{
			private sealed class State
			{
				public bool Revealed { get; set; }
				public bool Unlocked { get; set; }
				public double Percent { get; set; }
			}

			private static string FileName { get { return "cloudonce_achievements_" + PlayerID + ".json"; } }

			/// <summary>Reads the player's achievements, changes one and writes them back.</summary>
			private static void Change(string id, Action<State> change)
			{
				if (!s_signedIn)
				{
					Debug.Log("CloudOnce stand-in: achievement " + id + " not sent, not signed in");
					return;
				}
				var states = ReadFile<Dictionary<string, State>>(FileName);
				State state;
				if (!states.TryGetValue(id, out state))
					states[id] = state = new State();
				change(state);
				WriteFile(FileName, states);
			}

			public static void IncrementAchievement(string id, double currentProgress, double goal)
			{
				Change(id, state => {
					state.Revealed = true;
					state.Percent = Math.Max(state.Percent, Math.Min(100.0, currentProgress / goal * 100.0));
					state.Unlocked |= currentProgress >= goal;
				});
			}

			public static void RevealAchievement(string id)
			{
				Change(id, state => state.Revealed = true);
			}

			public static void UnlockAchievement(string id)
			{
				Change(id, state => {
					state.Revealed = state.Unlocked = true;
					state.Percent = 100.0;
				});
			}

			/// <summary>The overlay is the log: one line per achievement the service holds.</summary>
			public static void ShowOverlay()
			{
				if (!s_signedIn)
					return;
				foreach (var pair in ReadFile<Dictionary<string, State>>(FileName))
					Debug.Log("CloudOnce achievement " + pair.Key + ": " + (pair.Value.Unlocked ? "unlocked" : pair.Value.Revealed ? "revealed" : "hidden") + " " + pair.Value.Percent + "%");
			}
		}

		public static class Leaderboards
		{
			private const string FileName = "cloudonce_leaderboards.json";

			internal sealed class Entry
			{
				public string User { get; set; }
				public string Name { get; set; }
				public long Score { get; set; }
				public DateTime Date { get; set; }
			}

			/// <summary>The overlay is the log: the board's rows, or every board's for an empty id.</summary>
			public static void ShowOverlay(string id = "")
			{
				if (!s_signedIn)
					return;
				foreach (var board in ReadFile<Dictionary<string, List<Entry>>>(FileName))
					if (id == string.Empty || id == board.Key)
						for (int i = 0; i < board.Value.Count; i++)
							Debug.Log("CloudOnce leaderboard " + board.Key + ": " + (i + 1) + "# " + board.Value[i].Name + " " + board.Value[i].Score);
			}

			/// <summary>Keeps the player's best score; equal scores keep the earlier one ahead.</summary>
			public static void SubmitScore(string id, long score, Action<bool> onComplete)
			{
				if (!s_signedIn)
				{
					if (onComplete != null) onComplete(false);
					return;
				}
				var boards = ReadFile<Dictionary<string, List<Entry>>>(FileName);
				List<Entry> board;
				if (!boards.TryGetValue(id, out board))
					boards[id] = board = new List<Entry>();
				string user = PlayerID;
				int own = board.FindIndex(e => e.User == user);
				if (own < 0 || board[own].Score < score)
				{
					if (own >= 0)
						board.RemoveAt(own);
					int at = board.FindIndex(e => e.Score < score);
					board.Insert(at < 0 ? board.Count : at, new Entry { User = user, Name = PlayerDisplayName, Score = score, Date = DateTime.Now });
					WriteFile(FileName, boards);
				}
				if (onComplete != null) onComplete(true);
			}

			public static void LoadScores(string id, Action<IScore[]> callback)
			{
				Later.Run(() => {
					var scores = new List<IScore>();
					List<Entry> board;
					if (s_signedIn && ReadFile<Dictionary<string, List<Entry>>>(FileName).TryGetValue(id, out board))
						for (int i = 0; i < board.Count; i++)
							scores.Add(new Score { leaderboardID = id, userID = board[i].User, rank = i + 1, value = board[i].Score, date = board[i].Date });
					callback(scores.ToArray());
				});
			}
		}

		private sealed class UserProfile : IUserProfile
		{
			public UserProfile(string id, string userName) { this.id = id; this.userName = userName; }
			public string id { get; private set; }
			public string userName { get; private set; }
		}

		private sealed class Score : IScore
		{
			public string leaderboardID { get; set; }
			public long value { get; set; }
			public string userID { get; set; }
			public int rank { get; set; }
			public string formattedValue { get { return value.ToString(); } }
			public DateTime date { get; set; }
		}
	}

	/// <summary>Runs the services' answers on the main thread at its next Update.</summary>
	internal sealed class Later : MonoBehaviour
	{
		private static Later s_instance;
		private static readonly List<Action> s_queue = new List<Action>();

		public static void Run(Action action)
		{
			if (s_instance == null)
			{
				var go = new GameObject("CloudOnce");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_instance = go.AddComponent<Later>();
			}
			s_queue.Add(action);
		}

		private void Update()
		{
			var due = s_queue.ToArray();
			s_queue.Clear();
			foreach (var action in due)
				action();
		}
	}
}
