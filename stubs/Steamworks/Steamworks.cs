// Stand-in for Steamworks.NET (namespace Steamworks), written from the game's calls in
// OSSteamController: leaderboards through SteamUserStats with CallResult replies, the user's
// persona name and SteamID. The Steam client here is local: the user is named by the setting
// STEAM_PERSONA_NAME (default "Player") and gets a SteamID derived from that name; leaderboards
// are kept in steam_leaderboards.json under Application.persistentDataPath, re-read on every
// call, so several games on one machine share one ranking. A board is created when first found.
// Replies arrive on the next frame (SteamManager's pump) and are handed out by RunCallbacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Steamworks
{
	/// <summary>
	/// A call's reply goes through SteamAPI.Send, which numbers it. SteamManager's Update moves
	/// sent replies to arrived. RunCallbacks then gives each reply to the handler a CallResult
	/// registered under that number, and drops any reply no handler waits for. Leaderboard handles
	/// are positions in a list of names kept only in memory, and downloaded rows sit in a table
	/// under their own counter until GetDownloadedLeaderboardEntry reads them.
	/// </summary>
	public struct SteamAPICall_t { public ulong m_SteamAPICall; }
	public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; }
	public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; }

	public struct CSteamID
	{
		public ulong m_SteamID;
		public CSteamID(ulong id) { m_SteamID = id; }
		public override string ToString() { return m_SteamID.ToString(); }
	}

	public struct LeaderboardFindResult_t
	{
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public byte m_bLeaderboardFound;
	}

	public struct LeaderboardScoreUploaded_t
	{
		public byte m_bSuccess;
		public int m_nScore;
		public byte m_bScoreChanged;
		public int m_nGlobalRankNew;
	}

	public struct LeaderboardScoresDownloaded_t
	{
		public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
		public int m_cEntryCount;
	}

	public struct LeaderboardEntry_t
	{
		public CSteamID m_steamIDUser;
		public int m_nGlobalRank;
		public int m_nScore;
	}

	public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest = 1 }

	public enum ELeaderboardDataRequest
	{
		k_ELeaderboardDataRequestGlobal = 0,
		k_ELeaderboardDataRequestGlobalAroundUser = 1,
	}

	public static class SteamAPI
	{
		private static readonly object s_lock = new object();
		private static ulong s_lastCall;
		private static readonly List<KeyValuePair<ulong, object>> s_sent = new List<KeyValuePair<ulong, object>>();
		private static readonly List<KeyValuePair<ulong, object>> s_arrived = new List<KeyValuePair<ulong, object>>();
		private static readonly Dictionary<ulong, Action<object>> s_waiting = new Dictionary<ulong, Action<object>>();

		/// <summary>Hands out every reply that has arrived to the CallResult waiting for it.</summary>
		public static void RunCallbacks()
		{
			var due = new List<KeyValuePair<Action<object>, object>>();
			lock (s_lock)
			{
				foreach (var reply in s_arrived)
				{
					Action<object> handler;
					if (s_waiting.Remove(reply.Key, out handler))
						due.Add(new KeyValuePair<Action<object>, object>(handler, reply.Value));
				}
				s_arrived.Clear();
			}
			foreach (var d in due)
				d.Key(d.Value);
		}

		internal static void ReceiveReplies()
		{
			lock (s_lock)
			{
				s_arrived.AddRange(s_sent);
				s_sent.Clear();
			}
		}

		internal static SteamAPICall_t Send(object reply)
		{
			lock (s_lock)
			{
				s_lastCall++;
				s_sent.Add(new KeyValuePair<ulong, object>(s_lastCall, reply));
				return new SteamAPICall_t { m_SteamAPICall = s_lastCall };
			}
		}

		internal static void Wait(ulong call, Action<object> handler)
		{
			lock (s_lock)
			{
				if (handler == null) s_waiting.Remove(call);
				else s_waiting[call] = handler;
			}
		}
	}

	public class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		private ulong m_call;

		/// <summary>Waits for the reply to one call; setting another call drops the earlier one.</summary>
		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func)
		{
			if (m_call != 0)
				SteamAPI.Wait(m_call, null);
			m_call = hAPICall.m_SteamAPICall;
			ulong call = m_call;
			// bIOFailure is always false here, whereas Steamworks.NET passes true when the call
			// failed on the client's side.
			SteamAPI.Wait(call, reply => {
				if (m_call == call) m_call = 0;
				func((T)reply, false);
			});
		}
	}

	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			return SteamUser.PersonaName;
		}

		public static string GetFriendPersonaName(CSteamID steamIDFriend)
		{
			if (steamIDFriend.m_SteamID == SteamUser.GetSteamID().m_SteamID)
				return SteamUser.PersonaName;
			string name = SteamUserStats.NameOf(steamIDFriend.m_SteamID);
			return name ?? string.Empty;
		}
	}

	public static class SteamUser
	{
		internal static string PersonaName
		{
			get
			{
				string name = Environment.GetEnvironmentVariable("STEAM_PERSONA_NAME");
				return string.IsNullOrEmpty(name) ? "Player" : name;
			}
		}

		/// <summary>An individual account id in the public universe, from a hash of the persona name.</summary>
		public static CSteamID GetSteamID()
		{
			// Steam gives the signed-in account's own id. Here a hash of the persona name is added
			// to the base id, so equal names get equal ids.
			uint hash = 2166136261;
			foreach (char c in PersonaName)
				hash = (hash ^ c) * 16777619;
			return new CSteamID(76561197960265728UL + hash);
		}
	}

	public static class SteamUserStats
	{
		internal sealed class Entry
		{
			public ulong User { get; set; }
			public string Name { get; set; }
			public int Score { get; set; }
		}

		private static readonly List<string> s_boardNames = new List<string>();
		private sealed class Download
		{
			public int FirstRank;
			public Entry[] Rows;
		}

		private static readonly Dictionary<ulong, Download> s_downloads = new Dictionary<ulong, Download>();
		private static ulong s_lastDownload;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "steam_leaderboards.json"); }
		}

		/// <summary>Each board is a list sorted highest score first; equal scores keep the earlier one ahead.</summary>
		private static Dictionary<string, List<Entry>> ReadBoards()
		{
			try
			{
				if (File.Exists(FilePath))
					return JsonSerializer.Deserialize<Dictionary<string, List<Entry>>>(File.ReadAllText(FilePath));
			}
			catch (Exception e)
			{
				Debug.LogError("Steam stand-in: can't read " + FilePath + ": " + e.Message);
			}
			return new Dictionary<string, List<Entry>>();
		}

		private static void WriteBoards(Dictionary<string, List<Entry>> boards)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(boards));
		}

		private static List<Entry> Board(Dictionary<string, List<Entry>> boards, SteamLeaderboard_t board)
		{
			int index = (int)board.m_SteamLeaderboard - 1;
			if (index < 0 || index >= s_boardNames.Count)
				return null;
			List<Entry> entries;
			if (!boards.TryGetValue(s_boardNames[index], out entries))
				boards[s_boardNames[index]] = entries = new List<Entry>();
			return entries;
		}

		internal static string NameOf(ulong user)
		{
			foreach (var board in ReadBoards().Values)
				foreach (var e in board)
					if (e.User == user)
						return e.Name;
			return null;
		}

		/// <summary>
		/// Always reports the board as found and creates it on first use. Steamworks'
		/// FindLeaderboard instead reports a missing board as not found and leaves creating it to
		/// FindOrCreateLeaderboard.
		/// </summary>
		public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
		{
			if (!s_boardNames.Contains(pchLeaderboardName))
				s_boardNames.Add(pchLeaderboardName);
			var handle = new SteamLeaderboard_t { m_SteamLeaderboard = (ulong)(s_boardNames.IndexOf(pchLeaderboardName) + 1) };
			return SteamAPI.Send(new LeaderboardFindResult_t { m_hSteamLeaderboard = handle, m_bLeaderboardFound = 1 });
		}

		/// <summary>Keeps the better of the stored and the uploaded score; ranks count from 1.</summary>
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			// The upload method and the score details are ignored: the best score is always kept
			// and no details are stored, whereas Steam can force an update and keeps up to 64
			// details per entry.
			var reply = new LeaderboardScoreUploaded_t { m_nScore = nScore };
			var boards = ReadBoards();
			List<Entry> entries = Board(boards, hSteamLeaderboard);
			if (entries != null)
			{
				ulong user = SteamUser.GetSteamID().m_SteamID;
				int previous = entries.FindIndex(e => e.User == user);
				if (previous < 0 || entries[previous].Score < nScore)
				{
					if (previous >= 0)
						entries.RemoveAt(previous);
					int at = entries.FindIndex(e => e.Score < nScore);
					if (at < 0) at = entries.Count;
					entries.Insert(at, new Entry { User = user, Name = SteamUser.PersonaName, Score = nScore });
					reply.m_bScoreChanged = 1;
				}
				else
					entries[previous].Name = SteamUser.PersonaName;
				WriteBoards(boards);
				reply.m_nGlobalRankNew = entries.FindIndex(e => e.User == user) + 1;
				reply.m_bSuccess = 1;
			}
			return SteamAPI.Send(reply);
		}

		/// <summary>
		/// Global: ranks nRangeStart..nRangeEnd. Around the user: rows nRangeStart..nRangeEnd away from
		/// the user's own (0, 0 is just the user's row; nothing when the user has no score).
		/// </summary>
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			var reply = new LeaderboardScoresDownloaded_t();
			List<Entry> entries = Board(ReadBoards(), hSteamLeaderboard) ?? new List<Entry>();
			int first = nRangeStart - 1, last = nRangeEnd - 1;
			if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
			{
				ulong user = SteamUser.GetSteamID().m_SteamID;
				int own = entries.FindIndex(e => e.User == user);
				first = own < 0 ? 0 : own + nRangeStart;
				last = own < 0 ? -1 : own + nRangeEnd;
			}
			first = Math.Max(first, 0);
			last = Math.Min(last, entries.Count - 1);
			var rows = new Download { FirstRank = first + 1, Rows = last < first ? new Entry[0] : entries.GetRange(first, last - first + 1).ToArray() };
			lock (s_downloads)
			{
				s_lastDownload++;
				s_downloads[s_lastDownload] = rows;
				reply.m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t { m_SteamLeaderboardEntries = s_lastDownload };
			}
			reply.m_cEntryCount = rows.Rows.Length;
			return SteamAPI.Send(reply);
		}

		/// <summary>
		/// pDetails is left untouched, whereas Steam copies the entry's stored details into it.
		/// </summary>
		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
		{
			pLeaderboardEntry = new LeaderboardEntry_t();
			lock (s_downloads)
			{
				Download rows;
				if (!s_downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out rows) || index < 0 || index >= rows.Rows.Length)
					return false;
				pLeaderboardEntry.m_steamIDUser = new CSteamID(rows.Rows[index].User);
				pLeaderboardEntry.m_nGlobalRank = rows.FirstRank + index;
				pLeaderboardEntry.m_nScore = rows.Rows[index].Score;
				return true;
			}
		}
	}
}
