/*
 * Connects the game to Steam leaderboards. Start checks that GameState and Steam are ready, stores
 * the Steam persona name as the player's nickname and calls Init. Init starts an asynchronous
 * leaderboard lookup and a timer that marks a pump of Steam callbacks due, which Update runs on the
 * main thread. When the lookup's handler runs and the board was found, it saves the leaderboard
 * handle and sets s_initialized. UpdateScore and LoadScores then start calls
 * whose results come back through the matching CallResult handlers. The Show methods open Steam
 * community pages in the browser.
 */
using UnityEngine;
using Steamworks;


public class OSSteamController : MonoBehaviour {

	#region SteamLeaderboard
	/// <summary>
	/// Set only by OnLeaderboardFindResult; every public method except Init returns early while it
	/// is false.
	/// </summary>
	private static bool s_initialized = false;
	private const string s_leaderboardName = "MultiplayerScores";
	/// <summary>
	/// KeepBest makes Steam keep the better of the stored and uploaded score, so uploading 300 over
	/// a stored 500 leaves 500.
	/// </summary>
	private const ELeaderboardUploadScoreMethod s_leaderboardMethod = ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest;
	/// <summary>
	/// Handle filled in by the find callback and passed to every upload and download.
	/// </summary>
	private static SteamLeaderboard_t s_currentLeaderboard;
	private static System.Threading.Timer s_callbackTimer;
	private static volatile bool s_callbacksDue = false;
	private static CallResult<LeaderboardFindResult_t> m_findResult = new CallResult<LeaderboardFindResult_t>();
	private static CallResult<LeaderboardScoreUploaded_t> m_uploadResult = new CallResult<LeaderboardScoreUploaded_t>();
	private static CallResult<LeaderboardScoresDownloaded_t> m_downloadResult = new CallResult<LeaderboardScoresDownloaded_t>();
	#endregion

	// Use this for initialization
	void Start () {
		if (GameState.Instance && SteamManager.Initialized) {
			OSSteamController.Init ();

			string playerName = SteamFriends.GetPersonaName ();
			// The Steam persona name replaces the stored nickname whenever it is non-empty; an
			// empty persona name is written only when no nickname is stored yet.
			if(GameState.Instance.Data.MultiNickName == string.Empty || playerName != string.Empty){
				GameState.Instance.SetPlayerName(playerName);
			}

			Debug.Log("MultiNickName: " + playerName);
			} else
				Debug.LogError ("MultiNickName: DUPA :(");
	}
	
	// Update is called once per frame
	void Update () {
		if (s_callbacksDue) {
			s_callbacksDue = false;
			SteamAPI.RunCallbacks();
		}
	}


	#region SteamLeaderboard

	/// <summary>
	/// Works only after Init's lookup has completed; the upload is asynchronous, and
	/// OnLeaderboardUploadResult only logs its outcome.
	/// </summary>
	public static void UpdateScore(int score)
	{
		if (!s_initialized) {
			Debug.Log ("Can't upload to the leaderboard because isn't loadded yet");
			return;
		}

		if (GameSettings.Instance.ShowMultiplayerLogs)
			Debug.Log("uploading score(" + score + ") to steam leaderboard(" + s_leaderboardName + ")");

		// No detail ints are attached to the score (null array, count 0).
		SteamAPICall_t hSteamAPICall = SteamUserStats.UploadLeaderboardScore(s_currentLeaderboard, s_leaderboardMethod, score, null, 0);
		m_uploadResult.Set(hSteamAPICall, OnLeaderboardUploadResult);
	}

	public static void ShowScore()
	{
		if (!s_initialized) {
			Debug.Log ("Can't show leaderboard because isn't loadded yet");
			return;
		}

		if (GameSettings.Instance.ShowMultiplayerLogs)
			Debug.Log("showing leaderboard(" + s_leaderboardName + ")");

		// Opens a fixed community page; no Steam API call is made, and only the s_initialized
		// guard ties this method to the lookup.
		Application.OpenURL("http://steamcommunity.com/stats/YOUR_STEAM_APP_ID/leaderboards");
	}

	public static void LoadScores()
	{
		if (!s_initialized) {
			Debug.Log ("Can't load leaderboard because isn't loadded yet");
			return;
		}

		if (GameSettings.Instance.ShowMultiplayerLogs)
			Debug.Log("loading leaderboard(" + s_leaderboardName + ")");

		// Around-user with a range of 0 to 0 asks for just the player's own row, which the
		// download handler reads for the global rank.
		SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(s_currentLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, 0, 0);
		m_downloadResult.Set(hSteamAPICall, OnLeaderboardScoresDownloadResult);
	}

	public static void ShowAchievements()
	{
		if (!s_initialized) {
			Debug.Log ("Can't show achievements because isn't loadded yet");
			return;
		}

		// The profile URL is built from the current user's SteamID.
		string achievementLink = "http://steamcommunity.com/profiles/" + SteamUser.GetSteamID () + "/stats/appid/YOUR_STEAM_APP_ID/achievements";
		if (GameSettings.Instance.ShowMultiplayerLogs)
			Debug.Log("showing achievements: " +achievementLink);

		Application.OpenURL(achievementLink);
	}

	/// <summary>
	/// Called from Start; the other public methods do nothing until the find result requested here
	/// arrives.
	/// </summary>
	public static void Init()
	{
		SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard(s_leaderboardName);
		m_findResult.Set(hSteamAPICall, OnLeaderboardFindResult);

		// Without callbacks being pumped, none of the CallResult handlers would be delivered.
		InitTimer ();
	}

	private static void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool failure) 
	{
		if (GameSettings.Instance.ShowMultiplayerLogs)
			Debug.Log("STEAM LEADERBOARDS: Found - " + pCallback.m_bLeaderboardFound + " leaderboardID - " + pCallback.m_hSteamLeaderboard.m_SteamLeaderboard);
		// Stores the returned handle and sets s_initialized only when the board was found, so the
		// guarded public methods start working after this callback runs.
		if (failure || pCallback.m_bLeaderboardFound == 0)
			return;
		s_currentLeaderboard = pCallback.m_hSteamLeaderboard;
		s_initialized = true;
	}

	private static void OnLeaderboardUploadResult(LeaderboardScoreUploaded_t pCallback, bool failure) 
	{
		if (GameSettings.Instance.ShowMultiplayerLogs)
			Debug.Log("STEAM LEADERBOARDS: failure - " + failure + " Completed - " 
			          + pCallback.m_bSuccess + " NewScore: " + pCallback.m_nGlobalRankNew + " Score " + pCallback.m_nScore + " HasChanged - " + pCallback.m_bScoreChanged);
	}

	private static void OnLeaderboardScoresDownloadResult(LeaderboardScoresDownloaded_t pCallback, bool failure) 
	{
		if (GameSettings.Instance.ShowMultiplayerLogs)
			Debug.Log("STEAM LEADERBOARDS: Found - " + failure + " EntryCount - " + pCallback.m_cEntryCount);
		Debug.Log(SteamUser.GetSteamID ().m_SteamID);
		for(int i = 0; i < pCallback.m_cEntryCount; i++)
		{
			LeaderboardEntry_t LEentry;
			// Buffer for up to three detail ints per entry; the 3 passed below must match its
			// length.
			int[] downloadedDetails = new int[3];
			SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, i, out LEentry, downloadedDetails, 3);

			Debug.Log(LEentry.m_nGlobalRank + "# (" + LEentry.m_nScore + "points) " + SteamFriends.GetFriendPersonaName(LEentry.m_steamIDUser) + " (" + LEentry.m_steamIDUser + ")");


			// calculate and set global ranking place
			if(LEentry.m_steamIDUser.m_SteamID == SteamUser.GetSteamID().m_SteamID ){
				
				if(LEentry.m_nGlobalRank <= 100){
						Debug.Log("User " + SteamUser.GetSteamID ().m_SteamID + " is in first 100");
				}
				
				// The stored place is written only when it differs from the downloaded rank.
				if(GameState.Instance.GetData().GlobalRankingPlace != LEentry.m_nGlobalRank){
					GameState.Instance.GetData().GlobalRankingPlace = LEentry.m_nGlobalRank;
				}
			}

		}

		// Runs even when no entry matched, so the UI refreshes with whatever place GameState
		// already holds.
		GameState.Instance.LoadedRankPlace = true;
		GameState.Instance.UpdateRankPlaceUI ();
	}

	public static void InitTimer()
	{
		// A due time of 0 and a period of 1000 ms make the first tick fire at once and then once
		// per second, on a thread-pool thread; a timer from an earlier Init is disposed first.
		if (s_callbackTimer != null)
			s_callbackTimer.Dispose();
		s_callbackTimer = new System.Threading.Timer(OnCallbackTimer, null, 0, 1000);
	}
	private static void OnCallbackTimer(object state)
	{
		// Marks the pending Steam results due; Update hands them to the CallResult handlers
		// registered above on the main thread.
		s_callbacksDue = true;
	}
	#endregion
}
