/*
 * Keeps the player's persistent progress as one serializable GameData object. It loads it from a
 * local save file at startup, merges in copies that arrive from CloudOnce cloud storage, and
 * writes it back to disk and to the cloud. Awake sets up the singleton, calls Setup to load or
 * create Data, and then subscribes to the cloud sign-in and load events. The handlers merge cloud
 * data, fix achievement definitions and call Save. Save is reached directly or through the
 * NotifySaveState countdown in LateUpdate. It also submits the multiplayer score and pushes
 * achievements to Steam. The class also drives single-player tournament stages and unlocking.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using I2.Loc;
using Trollpants.CloudOnce;
using static Trollpants.CloudOnce.Leaderboards;
using Trollpants.CloudOnce.QuickStart;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameState : MonoBehaviour
{
	private static GameState _Instance;

	/// <summary>
	/// File name joined with GetSaveDir(); the same name is used for both reading in Setup and
	/// writing in Save.
	/// </summary>
	private string SaveFileName = "progress.json";

	public bool SteamEnabled;

	public bool MacAppStore;

	public string MacAppStoreLeaderboardID = string.Empty;

	private ILeaderboard MacLeaderboard;

	public bool ShowCloudDebug = true;

	public bool StateLoadAndSaveLog = true;

	[HideInInspector]
	public bool LoadedRankPlace;

	[HideInInspector]
	public bool WasFirstSuccessfullCloudLoad;

	[HideInInspector]
	public bool ForceSaveInCloud;

	/// <summary>
	/// Makes the Steam achievement sync in Save run at most once until OnSignedInChanged sees a new
	/// player ID.
	/// </summary>
	private bool WasSendAchievementStates;

	[HideInInspector]
	public string CloudSignedUserID = string.Empty;

	private string CloudSignedPlayerID = string.Empty;

	public bool WasCloudInitialized;

	/// <summary>
	/// Seconds left before a deferred Save; any negative value means no save is pending.
	/// </summary>
	private float TimeToSaveState = -1f;

	private bool QuitingApp;

	public GameState.GameData Data;

	public StringList AvailableScenes = new StringList();

	public List<string> VisibleGentelman = new List<string>();

	public List<string> VisibleScenes = new List<string>();

	/// <summary>
	/// Looks up the "GameState" object and, if there is none, instantiates the "GameState" resource
	/// prefab. That prefab's Awake assigns _Instance, so the first access builds the object on
	/// demand.
	/// </summary>
	public static GameState Instance
	{
		get
		{
			if (GameState._Instance == null)
			{
				GameObject gameStateObject = GameObject.Find("GameState");
				if (!gameStateObject)
				{
					UnityEngine.Object.Instantiate(Resources.Load("GameState"), Vector3.zero, Quaternion.identity);
				}
			}
			return GameState._Instance;
		}
	}

	private void Awake()
	{
		// The instance is stored and marked DontDestroyOnLoad before Setup runs, so Data survives
		// scene loads and Instance returns this object during the rest of Awake.
		Application.runInBackground = true;
		Application.targetFrameRate = 60;
		base.name = "GameState";
		GameState._Instance = this;
		UnityEngine.Object.DontDestroyOnLoad(this);
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.Setup();
		RuntimePlatform platform = Application.platform;
		// Cloud handlers are only wired on iOS and Android, and only when an enabled
		// InitializeCloudOnce component sits on the same object.
		if (platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.Android)
		{
			if (GameState._Instance.ShowCloudDebug)
			{
				UnityEngine.Debug.Log("准备云储存");
			}
			InitializeCloudOnce initializeCloudOnce = GameState.Instance.GetComponent<InitializeCloudOnce>();
			if (initializeCloudOnce && initializeCloudOnce.enabled)
			{
				// Each handler is removed before it is added so that a second Awake cannot
				// subscribe it twice.
				Trollpants.CloudOnce.Cloud.OnNewCloudValues -= this.OnNewCloudValues;
				Trollpants.CloudOnce.Cloud.OnNewCloudValues += this.OnNewCloudValues;
				Trollpants.CloudOnce.Cloud.OnCloudLoadComplete -= this.OnCloudLoadComplete;
				Trollpants.CloudOnce.Cloud.OnCloudLoadComplete += this.OnCloudLoadComplete;
				Trollpants.CloudOnce.Cloud.OnSignedInChanged -= this.OnSignedInChanged;
				Trollpants.CloudOnce.Cloud.OnSignedInChanged += this.OnSignedInChanged;
				Trollpants.CloudOnce.Cloud.OnSignInFailed += delegate()
				{
					UnityEngine.Debug.LogError("!!! Trollpants.CloudOnce.Cloud.OnSignInFailed");
				};
				initializeCloudOnce.Ini();
			}
		}
		// Schedules a first save one second after startup; LateUpdate counts it down.
		this.NotifySaveState(1f);
		// Assumes a SteamManager component exists on the same GameObject; its enabled flag decides
		// all later Steam calls.
		this.SteamEnabled = base.gameObject.GetComponent<SteamManager>().enabled;
	}

	private void LateUpdate()
	{
		// Time is taken from unscaled delta, capped at 1/60 s per frame, so long frames and pauses
		// do not shorten the wait. For example, NotifySaveState(1f) needs at least 60 frames
		// before Save runs.
		if (this.TimeToSaveState >= 0f)
		{
			this.TimeToSaveState -= Mathf.Clamp(Time.unscaledDeltaTime, 0f, 1f / 60f);
			if (this.TimeToSaveState < 0f)
			{
				this.Save();
				this.TimeToSaveState = -1f;
			}
		}
	}

	/// <summary>
	/// Sends this player's nickname, win, loss and abandon counts and ranking place to the other
	/// room members through the "OnOpponentState" RPC.
	/// </summary>
	public void NetSentMyState(PhotonView netControllerPhotonView)
	{
		if (netControllerPhotonView != null)
		{
			netControllerPhotonView.RPC("OnOpponentState", PhotonTargets.Others, new object[]
			{
				this.Data.MultiNickName,
				this.Data.MultiWinsCount,
				this.Data.MultiLosesCount,
				this.Data.MultiAbandonedCount,
				(this.Data.GlobalRankingPlace <= 0) ? ((!this.LoadedRankPlace) ? -2 : 0) : this.Data.GlobalRankingPlace
			});
		}
	}

	/// <summary>
	/// Refreshes this player's leaderboard place from Steam and/or the CloudOnce multiplayer
	/// leaderboard. The cloud query runs only after sign-in and a first successful cloud merge.
	/// </summary>
	public void UpdateGlobalRankingPlace()
	{
		if (Instance && Instance.SteamEnabled && SteamManager.Initialized)
		{
			OSSteamController.LoadScores();
		}
		if (Trollpants.CloudOnce.Cloud.IsSignedIn && this.WasFirstSuccessfullCloudLoad)
		{
			MultiplayerScores.LoadScores(delegate(IScore[] scores)
			{
				if (scores.Length > 0)
				{
					UnityEngine.Debug.Log(string.Concat(new object[]
					{
						"Got ",
						scores.Length,
						" scores. Search my by PlayerID: ",
						Trollpants.CloudOnce.Cloud.PlayerID
					}));
					// Finds this player's own entry by comparing userID with the signed-in
					// PlayerID. If the player is not in the returned scores, GlobalRankingPlace
					// keeps its previous value.
					foreach (IScore score in scores)
					{
						if (score.userID == Trollpants.CloudOnce.Cloud.PlayerID)
						{
							if (score.rank <= 100)
							{
								UnityEngine.Debug.Log("User " + score.userID + " is in first 100");
							}
							if (this.Data.GlobalRankingPlace != score.rank)
							{
								this.Data.GlobalRankingPlace = score.rank;
							}
							break;
						}
					}
				}
				else
				{
					UnityEngine.Debug.Log("No scores loaded");
				}
				// Marked as loaded even on an empty result, so the UI switches from blank to "no
				// place" text.
				this.LoadedRankPlace = true;
				this.UpdateRankPlaceUI();
			});
		}
	}

	/// <summary>
	/// Pushes the current ranking text to whichever of the three UI panels currently exists.
	/// </summary>
	public void UpdateRankPlaceUI()
	{
		if (MainMenuButtonPanel.MainMenuButtonPanelInstance)
		{
			MainMenuButtonPanel.MainMenuButtonPanelInstance.UpdatePlayerDescScoreText();
		}
		if (MultiJoiningButtonPanel.MultiJoiningButtonPanelInstance)
		{
			MultiJoiningButtonPanel.MultiJoiningButtonPanelInstance.UpdateMultiStatsUI(MultiJoiningButtonPanel.MultiJoiningButtonPanelInstance.LeftPortraitPanel);
		}
		if (GameController.GCInstance)
		{
			GameController.GCInstance.UpdateMultiStatsUI(false, true);
		}
	}

	/// <summary>
	/// Builds the rank label. For this player it returns "N# PLACE" when the place is positive, the
	/// no-place text once loading finished, and empty before that. For the opponent, the received
	/// value -2 maps to the no-place text and 0 to empty. For example, place 7 becomes "7# "
	/// followed by the localized word.
	/// </summary>
	public string GetNewTextForRankPlce(bool myPlayer)
	{
		if (myPlayer)
		{
			if (this.Data.GlobalRankingPlace > 0)
			{
				return this.Data.GlobalRankingPlace + "# " + ScriptLocalization.Get("OnlineMulti/PLACE");
			}
			if (this.LoadedRankPlace)
			{
				return ScriptLocalization.Get("OnlineMulti/NO_PLACE");
			}
		}
		else
		{
			if (GameSettings.Instance.MultiOpponentRankingPlace > 0)
			{
				return GameSettings.Instance.MultiOpponentRankingPlace + "# " + ScriptLocalization.Get("OnlineMulti/PLACE");
			}
			if (GameSettings.Instance.MultiOpponentRankingPlace == -2)
			{
				return ScriptLocalization.Get("OnlineMulti/NO_PLACE");
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Called with the names of changed cloud variables; only a non-empty "progress" value is read
	/// and merged.
	/// </summary>
	private void OnNewCloudValues(string[] values)
	{
		if (values == null)
		{
			return;
		}
		if (this.ShowCloudDebug)
		{
			UnityEngine.Debug.Log("OnNewCloudValues: " + values.Length);
		}
		foreach (string key in values)
		{
			if (key == "progress" && CloudVariables.progress != string.Empty && CloudVariables.progress != null)
			{
				if (this.ShowCloudDebug)
				{
					UnityEngine.Debug.Log("OnNewCloudValues DESERIALIZE:" + CloudVariables.progress.Length);
				}
				// Cloud progress is stored with every double quote turned into '|' (see Save), so
				// the swap is reversed here before parsing.
				string progressString = CloudVariables.progress.Replace('|', '"');
				GameState.GameData gameDataFromString = this.GetGameDataFromString(progressString);
				if (gameDataFromString != null)
				{
					// Merge keeps the larger or united values from both copies. The local file is
					// then rewritten with the merged result, and cloud saving becomes allowed.
					bool merged = this.Data.Merge(gameDataFromString);
					if (this.ShowCloudDebug)
					{
						UnityEngine.Debug.Log("Save merging success: " + merged);
						UnityEngine.Debug.Log("Set WasFirstSuccessfullCloudLoad to true from " + this.WasFirstSuccessfullCloudLoad);
					}
					this.WasFirstSuccessfullCloudLoad = true;
					this.FixAchievementsInState();
					this.Save();
				}
				else if (this.ShowCloudDebug)
				{
					UnityEngine.Debug.Log("new state is null");
				}
			}
		}
	}

	/// <summary>
	/// Handles the result of Cloud.Storage.Load() the same way OnNewCloudValues does. It merges
	/// only when the load succeeded and progress is non-empty.
	/// </summary>
	private void OnCloudLoadComplete(bool result)
	{
		if (this.ShowCloudDebug)
		{
			UnityEngine.Debug.Log("OnCloudLoadComplete: " + result);
		}
		if (result && CloudVariables.progress != string.Empty && CloudVariables.progress != null)
		{
			string progressString = CloudVariables.progress.Replace('|', '"');
			if (this.ShowCloudDebug)
			{
				UnityEngine.Debug.Log("CloudVariables.progress:" + progressString.Length);
			}
			GameState.GameData gameDataFromString = this.GetGameDataFromString(progressString);
			if (gameDataFromString != null)
			{
				bool merged = this.Data.Merge(gameDataFromString);
				if (this.ShowCloudDebug)
				{
					UnityEngine.Debug.Log("Save merging success: " + merged);
					UnityEngine.Debug.Log("Set WasFirstSuccessfullCloudLoad to true from " + this.WasFirstSuccessfullCloudLoad);
				}
				this.WasFirstSuccessfullCloudLoad = true;
				this.FixAchievementsInState();
				this.Save();
			}
			else if (this.ShowCloudDebug)
			{
				UnityEngine.Debug.Log("new state is null");
			}
		}
	}

	/// <summary>
	/// Overwrites the name, description, XP, step count and type of each saved achievement with the
	/// definition held by AchieveThat's FakeSarverPrefab, matched by ID. Definitions changed in the
	/// game therefore win over old saved copies, while state and progress are kept. Entries with
	/// empty IDs or no match are left alone.
	/// </summary>
	private void FixAchievementsInState()
	{
		if (!AchieveThat.Get())
		{
			return;
		}
		ATFakeSarver fakeSarver = AchieveThat.Get().FakeSarverPrefab.GetComponent<ATFakeSarver>();
		if (fakeSarver)
		{
			foreach (ATAchievements.Achievement achievement in this.Data.Achievements)
			{
				if (achievement != null)
				{
					if (achievement.ID.Length > 0)
					{
						ATAchievements.Achievement serverAchievement = fakeSarver.GetAchievement(achievement.ID);
						if (serverAchievement != null)
						{
							if (achievement.Name != serverAchievement.Name)
							{
								achievement.Name = serverAchievement.Name;
								UnityEngine.Debug.Log("Fix Name in Achievement: " + achievement.ID);
							}
							if (achievement.Description != serverAchievement.Description)
							{
								achievement.Description = serverAchievement.Description;
								UnityEngine.Debug.Log("Fix Description in Achievement: " + achievement.ID);
							}
							if (achievement.XpValue != serverAchievement.XpValue)
							{
								achievement.XpValue = serverAchievement.XpValue;
								UnityEngine.Debug.Log("Fix XpValue in Achievement: " + achievement.ID);
							}
							if (achievement.TotalSteps != serverAchievement.TotalSteps)
							{
								achievement.TotalSteps = serverAchievement.TotalSteps;
								UnityEngine.Debug.Log("Fix TotalSteps in Achievement: " + achievement.ID);
							}
							if (achievement.Type != serverAchievement.Type)
							{
								achievement.Type = serverAchievement.Type;
								UnityEngine.Debug.Log("Fix Type in Achievement: " + achievement.ID);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs on every sign-in state change. It records that a sign-in event happened, remembers the
	/// sign-in choice, and treats a changed player ID as a new account.
	/// </summary>
	private void OnSignedInChanged(bool isSignedIn)
	{
		if (this.ShowCloudDebug)
		{
			UnityEngine.Debug.Log("OnSignedInChanged isSignedIn: " + isSignedIn);
		}
		// Once this is true, Save and OnApplicationQuit no longer force AutoSignToCloud off.
		this.Data.WasFirstSignedIn = true;
		if (this.Data.AutoSignToCloud != isSignedIn)
		{
			this.Data.AutoSignToCloud = isSignedIn;
			this.NotifySaveState(0.5f);
		}
		// A different player ID resets all per-account flags, so nothing is pushed to the new
		// account's cloud until its own progress has been loaded and merged.
		if (this.CloudSignedPlayerID != Trollpants.CloudOnce.Cloud.PlayerID)
		{
			if (this.ShowCloudDebug)
			{
				UnityEngine.Debug.Log("CloudSignedPlayerID != Trollpants.CloudOnce.Cloud.PlayerID");
				UnityEngine.Debug.Log("Set WasFirstSuccessfullCloudLoad to false from " + this.WasFirstSuccessfullCloudLoad);
			}
			this.CloudSignedPlayerID = Trollpants.CloudOnce.Cloud.PlayerID;
			this.WasFirstSuccessfullCloudLoad = false;
			this.ForceSaveInCloud = false;
			this.WasSendAchievementStates = false;
			if (isSignedIn)
			{
				if (this.ShowCloudDebug)
				{
					UnityEngine.Debug.Log("Try Trollpants.CloudOnce.Cloud.Storage.Load()");
				}
				Trollpants.CloudOnce.Cloud.Storage.Load();
			}
		}
		// Adopts the platform display name as the multiplayer nickname only if none has been set
		// yet.
		if (this.Data.MultiNickName == string.Empty && Trollpants.CloudOnce.Cloud.PlayerDisplayName != string.Empty)
		{
			this.SetPlayerName(Trollpants.CloudOnce.Cloud.PlayerDisplayName);
		}
		this.CloudSignedUserID = string.Empty;
		if (isSignedIn && this.CloudSignedPlayerID.Length > 0)
		{
			// The callback keeps the id of the last returned profile; with one requested ID that
			// is the signed-in user.
			Trollpants.CloudOnce.Cloud.LoadUsers(new string[]
			{
				this.CloudSignedPlayerID
			}, delegate(IUserProfile[] users)
			{
				for (int i = 0; i < users.Length; i++)
				{
					this.CloudSignedUserID = users[i].id;
					UnityEngine.Debug.Log("Current Trollpants.CloudOnce.Cloud UserID: " + this.CloudSignedUserID);
				}
			});
		}
		// The place is marked unloaded before the refresh so the UI shows blank rather than stale
		// text until the query returns.
		this.LoadedRankPlace = false;
		this.UpdateGlobalRankingPlace();
	}

	public void SetPlayerName(string nickName)
	{
		UnityEngine.Debug.Log("SetPlayerName: " + nickName);
		this.Data.MultiNickName = nickName;
	}

	public GameState.GameData GetData()
	{
		return this.Data;
	}

	public void Touch()
	{
	}

	/// <summary>
	/// Loads Data from disk, or creates fresh data when there is no save directory, no file, or the
	/// file cannot be parsed. It then derives the scene and character lists and audio levels from
	/// it; those steps need Data to be non-null.
	/// </summary>
	private void Setup()
	{
		UnityEngine.Debug.Log("=== 载入存档 ===");
		string saveDir = this.GetSaveDir();
		if (saveDir == string.Empty || !Directory.Exists(saveDir))
		{
			if (saveDir == string.Empty)
			{
				UnityEngine.Debug.LogError("Initialize new Data because not save path!");
			}
			this.Initialize();
		}
		else
		{
			string path = System.IO.Path.Combine(saveDir, this.SaveFileName);
			if (File.Exists(path))
			{
				UnityEngine.Debug.Log("Reading game state from " + path);
				// GetGameDataFromString returns null on a parse exception, which falls through to
				// Initialize below.
				this.Data = this.GetGameDataFromString(File.ReadAllText(path));
				if (this.Data != null)
				{
					this.FixAchievementsInState();
				}
				else
				{
					this.Initialize();
				}
			}
			else
			{
				this.Initialize();
			}
		}
		this.SetAvailableScenes();
		this.SetVisible();
		this.RefreshAudioSettings();
	}

	/// <summary>
	/// Creates empty progress with every gentleman in the gentlemen table at stage 0 and with an
	/// empty used-opponent list.
	/// </summary>
	private void Initialize()
	{
		this.Data = new GameState.GameData();
		for (int i = 0; i < Google2u.GentelmenList.Instance.rowNames.Length; i++)
		{
			this.Data.Gentelman2Stage.Add(Google2u.GentelmenList.Instance.rowNames[i], 0);
			this.Data.UsedGentelman.Add(Google2u.GentelmenList.Instance.rowNames[i], new StringList());
		}
	}

	/// <summary>
	/// Starts with every scene that is neither hidden nor locked in the scene table, then appends
	/// the scenes the player has unlocked.
	/// </summary>
	private void SetAvailableScenes()
	{
		for (int i = 0; i < Google2u.SceneList.Instance.rowNames.Length; i++)
		{
			if (!Google2u.SceneList.Instance.Rows[i]._Hidden && !Google2u.SceneList.Instance.Rows[i]._Locked)
			{
				this.AvailableScenes.Add(Google2u.SceneList.Instance.rowNames[i]);
			}
		}
		this.AvailableScenes.List.AddRange(this.Data.ScenesUnlocked.List);
	}

	/// <summary>
	/// A scene or gentleman is visible if the table does not hide it or the player has unlocked it.
	/// </summary>
	private void SetVisible()
	{
		for (int i = 0; i < Google2u.SceneList.Instance.rowNames.Length; i++)
		{
			if (!Google2u.SceneList.Instance.Rows[i]._Hidden || this.Data.ScenesUnlocked.Contains(Google2u.SceneList.Instance.rowNames[i]))
			{
				this.VisibleScenes.Add(Google2u.SceneList.Instance.rowNames[i]);
			}
		}
		for (int j = 0; j < Google2u.GentelmenList.Instance.rowNames.Length; j++)
		{
			if (!Google2u.GentelmenList.Instance.Rows[j]._Hidden || this.Data.GentelmanUnlocked.Contains(Google2u.GentelmenList.Instance.rowNames[j]))
			{
				this.VisibleGentelman.Add(Google2u.GentelmenList.Instance.rowNames[j]);
			}
		}
	}

	/// <summary>
	/// Prepares a single-player duel for GentelmanOneId from the SingleMode row at that gentleman's
	/// current stage. It picks an opponent from the row's list, excluding the player and opponents
	/// already beaten in this run.
	/// </summary>
	public void SetupScene()
	{
		if (!this.Data.Gentelman2Stage.ContainsKey(GameSettings.Instance.GentelmanOneId))
		{
			this.Data.Gentelman2Stage.Add(GameSettings.Instance.GentelmanOneId, 0);
		}
		// The stage value is used directly as a row index, so it must stay below SingleMode row
		// count; OnGameWon resets it to 0 at the last row.
		Google2u.SingleModeRow singleModeRow = Google2u.SingleMode.Instance.Rows[this.Data.Gentelman2Stage[GameSettings.Instance.GentelmanOneId]];
		if (!this.Data.UsedGentelman.ContainsKey(GameSettings.Instance.GentelmanOneId))
		{
			this.Data.UsedGentelman.Add(GameSettings.Instance.GentelmanOneId, new StringList());
		}
		StringList usedGentelman = this.Data.UsedGentelman[GameSettings.Instance.GentelmanOneId];
		List<string> opponentIds = new List<string>(singleModeRow._Gentelmen);
		opponentIds.Remove(GameSettings.Instance.GentelmanOneId);
		opponentIds.RemoveAll((string id) => usedGentelman.Contains(id));
		string gentelmanTwoId;
		// When every candidate is used up, any gentleman in the row may be drawn, including the
		// player's own. For example, with row [A,B,C], player A and used [B], the only choice is
		// C. With used [B,C], the draw falls back to all of A, B and C.
		if (opponentIds.Count == 0)
		{
			gentelmanTwoId = singleModeRow._Gentelmen[UnityEngine.Random.Range(0, singleModeRow._Gentelmen.Count)];
		}
		else
		{
			gentelmanTwoId = opponentIds[UnityEngine.Random.Range(0, opponentIds.Count)];
		}
		GameSettings.Instance.GentelmanTwoId = gentelmanTwoId;
		GameSettings.Instance.SingleStoryModeRole = singleModeRow._PlayerRole;
		GameSettings.Instance.SceneId = singleModeRow._Scene;
		AIController.Instance.SetRandomStrategies(singleModeRow._AI);
	}

	/// <summary>
	/// Loads the Unity scene named by the SceneId that SetupScene stored in GameSettings.
	/// </summary>
	public void LoadScene()
	{
		GameSettings.Instance.LoadScene(((Google2u.SceneListRow)Google2u.SceneList.Instance.GetGenRow(GameSettings.Instance.SceneId))._UnitySceneName, false);
	}

	/// <summary>
	/// Advances gentelmanId's tournament after a win and returns true when the tournament is
	/// completed. Both dictionaries must already hold gentelmanId, which SetupScene ensures.
	/// </summary>
	public bool OnGameWon(string gentelmanId, string opponentId)
	{
		bool result = false;
		// The last stage is row count - 1. For example, with 5 rows a win at stage 4 completes the
		// run: the stage goes back to 0 and the used-opponent list is cleared.
		if (this.Data.Gentelman2Stage[gentelmanId] + 1 == Google2u.SingleMode.Instance.Rows.Count)
		{
			this.Data.Gentelman2Stage[gentelmanId] = 0;
			this.Data.UsedGentelman[gentelmanId].Clear();
			result = true;
			if (!this.Data.GentelmanFinished.Contains(gentelmanId))
			{
				this.Data.GentelmanFinished.Add(gentelmanId);
				// Only the first completion for a gentleman counts toward the scene and gentleman
				// unlock thresholds.
				this.CheckUnlock(this.Data.GentelmanFinished.List.Count);
				if (AchieveThat.Get())
				{
					AchieveThat.Get().Achievements.Unlock("LEARN_THE_MEANING_OF_LIFE");
				}
			}
			// A gentleman with no replay-count entry counts as 0 replays.
			this.CheckLoWang(this.Data.GentelmanTournamentReplaysCount.ContainsKey(gentelmanId) ? this.Data.GentelmanTournamentReplaysCount[gentelmanId] : 0);
			if (AchieveThat.Get())
			{
				if (this.Data.GentelmanUnlocked.List.Count >= 2)
				{
					AchieveThat.Get().Achievements.Unlock("HIGH_FIVE");
				}
				if (this.Data.GentelmanUnlocked.Contains("God"))
				{
					AchieveThat.Get().Achievements.Unlock("DONT_TELL_A_SOUL");
				}
			}
		}
		else
		{
			// Otherwise the stage moves forward and the beaten opponent is excluded from later
			// draws in this run.
			this.Data.Gentelman2Stage[gentelmanId]++;
			this.Data.UsedGentelman[gentelmanId].Add(opponentId);
		}
		this.Save();
		return result;
	}

	/// <summary>
	/// Forces a final save that also reaches the cloud, even if no cloud copy was merged in this
	/// session.
	/// </summary>
	private void OnApplicationQuit()
	{
		this.QuitingApp = true;
		this.ForceSaveInCloud = true;
		if (this.Data != null && !this.Data.WasFirstSignedIn)
		{
			this.Data.AutoSignToCloud = false;
		}
		this.Save();
	}

	/// <summary>
	/// The score is the win count; losses and abandons do not affect it.
	/// </summary>
	public int CalculateScore(int winsCount = 0, int losesCount = 0, int abandonedCount = 0)
	{
		return winsCount;
	}

	public int UpdateCurrentMultiHighScore()
	{
		this.Data.CurrentMultiHighScore = this.CalculateScore(this.Data.MultiWinsCount, this.Data.MultiLosesCount, this.Data.MultiAbandonedCount);
		return this.Data.CurrentMultiHighScore;
	}

	/// <summary>
	/// Restarts the countdown rather than adding to it. Negative times become 0, which saves on the
	/// next LateUpdate.
	/// </summary>
	public void NotifySaveState(float time_to_save = 1f)
	{
		UnityEngine.Debug.Log("=== NotifySaveState(" + time_to_save + ") ===");
		this.TimeToSaveState = Mathf.Max(time_to_save, 0f);
	}

	private string SaveGameStateToEncodedString()
	{
		if (this.StateLoadAndSaveLog)
		{
			UnityEngine.Debug.Log("SaveGameStateToEncodedString()");
		}
		string json = JsonUtility.ToJson(this.Data);
		if (this.StateLoadAndSaveLog)
		{
			UnityEngine.Debug.Log("End SaveGameStateToEncodedString()");
		}
		return this.EncodeSaveString(json);
	}

	private string EncodeSaveString(string sourceString)
	{
		if (this.StateLoadAndSaveLog)
		{
			UnityEngine.Debug.Log("EncodeSaveString()");
		}
		byte[] bytes = Encoding.UTF8.GetBytes(sourceString);
		// Base64 of the UTF-8 JSON is the on-disk format; GetGameDataFromString reverses it.
		string result = Convert.ToBase64String(bytes).Replace(" ", "+");
		if (this.StateLoadAndSaveLog)
		{
			UnityEngine.Debug.Log("End EncodeSaveString()");
		}
		return result;
	}

	/// <summary>
	/// Writes Data to disk, then submits the multiplayer score if it changed. Next it pushes
	/// progress to the cloud on mobile when allowed, and once per account it replays saved
	/// achievement states to Steam. A write failure is only logged; the later steps still run.
	/// </summary>
	public void Save()
	{
		UnityEngine.Debug.Log("=== SAVE ===");
		// After cloud initialization, auto sign-in stays off until the first sign-in event has
		// been seen.
		if (!this.Data.WasFirstSignedIn && this.WasCloudInitialized)
		{
			this.Data.AutoSignToCloud = false;
		}
		this.UpdateCurrentMultiHighScore();
		string saveDir = this.GetSaveDir();
		if (saveDir == string.Empty)
		{
			UnityEngine.Debug.LogError("Can't save game. No save path!");
		}
		else
		{
			try
			{
				if (!Directory.Exists(saveDir))
				{
					UnityEngine.Debug.Log("Before creating " + saveDir);
					Directory.CreateDirectory(saveDir);
					UnityEngine.Debug.Log("After creating " + saveDir);
				}
				string path = System.IO.Path.Combine(saveDir, this.SaveFileName);
				UnityEngine.Debug.Log("Writing game state to " + path);
				string contents = this.SaveGameStateToEncodedString();
				File.WriteAllText(path, contents);
			}
			catch
			{
				UnityEngine.Debug.LogError("Can't save games at path: " + saveDir);
			}
		}
		// Any pending deferred save is cancelled because this save has just happened.
		this.TimeToSaveState = -1f;
		// The score counts as reported only when at least one service took it. Otherwise
		// LastMultiHighScore stays behind, and a later Save retries.
		if (this.Data.LastMultiHighScore != this.Data.CurrentMultiHighScore)
		{
			bool scoreSubmitted = false;
			if (this.SteamEnabled && SteamManager.Initialized)
			{
				OSSteamController.UpdateScore(this.Data.CurrentMultiHighScore);
				scoreSubmitted = true;
			}
			if (Trollpants.CloudOnce.Cloud.IsSignedIn && (this.WasFirstSuccessfullCloudLoad || this.ForceSaveInCloud))
			{
				if (this.ShowCloudDebug)
				{
					UnityEngine.Debug.Log("提交最高分：" + this.Data.CurrentMultiHighScore);
				}
				MultiplayerScores.SubmitScore(this.Data.CurrentMultiHighScore, null);
				scoreSubmitted = true;
			}
			if (scoreSubmitted && this.Data.LastMultiHighScore != this.Data.CurrentMultiHighScore)
			{
				// For example, Last 7 and Current 10 give a diff of 3, and Last becomes 10.
				this.Data.MultiHighScoreDiff = this.Data.CurrentMultiHighScore - this.Data.LastMultiHighScore;
				this.Data.LastMultiHighScore = this.Data.CurrentMultiHighScore;
			}
		}
		if (this.ShowCloudDebug)
		{
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				"Cloud.IsSignedIn: ",
				Trollpants.CloudOnce.Cloud.IsSignedIn,
				", WasFirstSuccessfullCloudLoad: ",
				this.WasFirstSuccessfullCloudLoad,
				", ForceSaveInCloud: ",
				this.ForceSaveInCloud
			}));
		}
		if (Trollpants.CloudOnce.Cloud.IsSignedIn && (this.WasFirstSuccessfullCloudLoad || this.ForceSaveInCloud))
		{
			RuntimePlatform platform = Application.platform;
			if (platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.Android)
			{
				UnityEngine.Debug.Log("=== 保存至云端 ===");
				string progress = JsonUtility.ToJson(this.Data);
				progress = progress.Replace("|", "\\u007c").Replace('"', '|');
				if (this.ShowCloudDebug)
				{
					UnityEngine.Debug.Log("SERIALIZE: " + progress.Length);
				}
				CloudVariables.progress = progress;
				Trollpants.CloudOnce.Cloud.Storage.Save();
				if (this.ShowCloudDebug)
				{
					UnityEngine.Debug.Log("End Cloud.Storage.Save()");
				}
			}
		}
		// Replays unlocked standard achievements and incremental progress to Steam from the saved
		// list.
		if (!this.WasSendAchievementStates && this.SteamEnabled)
		{
			if (SteamManager.Initialized && AchieveThat.Get())
			{
				UnityEngine.Debug.Log("Send Steam Achievement States");
				this.WasSendAchievementStates = true;
				if (this.Data.Achievements != null)
				{
					for (int i = 0; i < this.Data.Achievements.Count; i++)
					{
						ATAchievements.Achievement achievement = this.Data.Achievements[i];
						if (achievement != null)
						{
							if (achievement.ID.Length > 0)
							{
								if (achievement.Type == ATAchievements.Achievement.TYPE.STANDARD)
								{
									if (achievement.State == ATAchievements.Achievement.STATE.UNLOCKED)
									{
										AchieveThat.Get().Achievements.Unlock(achievement.ID);
									}
								}
								else if (achievement.Type == ATAchievements.Achievement.TYPE.INCREMENTAL && achievement.CurrentSteps > 0)
								{
									// An incremental achievement with all steps done is unlocked
									// outright; zero-step entries are skipped.
									if (achievement.CurrentSteps >= achievement.TotalSteps)
									{
										AchieveThat.Get().Achievements.Unlock(achievement.ID);
									}
									else
									{
										AchieveThat.Get().Achievements.SetSteps(achievement.ID, achievement.CurrentSteps);
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Accepts either plain JSON or the Base64 file format, and tells them apart by looking for
	/// "keys" and "Gentelman2Stage" in the text. It returns null if parsing throws. If Base64
	/// decodes to text without those markers, it returns a new empty GameData, which has no
	/// gentleman entries from Initialize.
	/// </summary>
	public GameState.GameData GetGameDataFromString(string progressString)
	{
		if (this.StateLoadAndSaveLog)
		{
			UnityEngine.Debug.Log("GetGameStateFromString()");
		}
		GameState.GameData gameData = null;
		try
		{
			if (progressString.Contains("keys") && progressString.Contains("Gentelman2Stage"))
			{
				gameData = JsonUtility.FromJson<GameState.GameData>(progressString);
				if (gameData == null)
				{
					UnityEngine.Debug.LogError("No stream or reader !");
				}
			}
			else
			{
				// Spaces are turned back into '+' before Base64 decoding.
				progressString = progressString.Replace(" ", "+");
				byte[] bytes = Convert.FromBase64String(progressString);
				string jsonFromByteString = Encoding.UTF8.GetString(bytes);
				if (this.StateLoadAndSaveLog)
				{
					UnityEngine.Debug.Log("jsonFromByteString.Length: " + jsonFromByteString.Length);
				}
				if (jsonFromByteString.Contains("keys") && jsonFromByteString.Contains("Gentelman2Stage"))
				{
					gameData = JsonUtility.FromJson<GameState.GameData>(jsonFromByteString);
				}
				else
				{
					UnityEngine.Debug.LogError("Create New GameState because of read Byte file fail");
					gameData = new GameState.GameData();
				}
			}
		}
		catch (Exception)
		{
			gameData = null;
		}
		if (this.StateLoadAndSaveLog)
		{
			UnityEngine.Debug.Log("End GetGameStateFromString()");
		}
		return gameData;
	}

	public int GetCurrentStage(string gentelmanId)
	{
		return this.Data.Gentelman2Stage[gentelmanId];
	}

	/// <summary>
	/// Picks the save folder per platform. On Android it uses the parent of persistentDataPath plus
	/// "OhSir", so "/data/x/files" becomes "/data/x/OhSir". On iOS it uses MyDocuments plus
	/// "Documents", on Linux LocalApplicationData plus "OhSir", and elsewhere MyDocuments plus
	/// "OhSir".
	/// </summary>
	public string GetSaveDir()
	{
		string folderName = (Application.platform != RuntimePlatform.IPhonePlayer) ? "OhSir" : "Documents";
		if (Application.platform == RuntimePlatform.Android)
		{
			string path = Application.persistentDataPath;
			UnityEngine.Debug.LogError("Before GetSaveDir path = " + path);
			if (path == string.Empty)
			{
				UnityEngine.Debug.LogError("GetSaveDir return NO_PATH !");
				return string.Empty;
			}
			// Backslashes are normalized first so that LastIndexOf('/') finds the parent on any
			// separator style.
			path = path.Replace("\\", "/");
			UnityEngine.Debug.LogError("After GetSaveDir path = " + path);
			int lastSlash = path.LastIndexOf('/');
			if (lastSlash >= 0)
			{
				path = path.Substring(0, path.LastIndexOf('/'));
			}
			UnityEngine.Debug.LogError("Final GetSaveDir path = " + System.IO.Path.Combine(path, folderName));
			return System.IO.Path.Combine(path, folderName);
		}
		else
		{
			if (Application.platform == RuntimePlatform.LinuxPlayer)
			{
				return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), folderName);
			}
			return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), folderName);
		}
	}

	/// <summary>
	/// Unlocks every scene and gentleman whose _ToUnlock threshold is reached by the number of
	/// finished tournaments. The values 0 and -1 mean never unlocked this way. For example,
	/// _ToUnlock 3 unlocks once 3 gentlemen have finished.
	/// </summary>
	private void CheckUnlock(int gentelmenFinished)
	{
		for (int i = 0; i < Google2u.SceneList.Instance.Rows.Count; i++)
		{
			Google2u.SceneListRow sceneListRow = Google2u.SceneList.Instance.Rows[i];
			string sceneId = Google2u.SceneList.Instance.rowNames[i];
			if (sceneListRow._ToUnlock != 0 && sceneListRow._ToUnlock <= gentelmenFinished && sceneListRow._ToUnlock != -1 && !this.Data.ScenesUnlocked.Contains(sceneId))
			{
				this.UnlockScene(sceneId);
			}
		}
		for (int j = 0; j < Google2u.GentelmenList.Instance.Rows.Count; j++)
		{
			Google2u.GentelmenListRow gentelmenListRow = Google2u.GentelmenList.Instance.Rows[j];
			string gentelmanId = Google2u.GentelmenList.Instance.rowNames[j];
			if (gentelmenListRow._ToUnlock != 0 && gentelmenListRow._ToUnlock <= gentelmenFinished && gentelmenListRow._ToUnlock != -1 && !this.Data.GentelmanUnlocked.Contains(gentelmanId))
			{
				this.UnlockGentelman(gentelmanId);
			}
		}
	}

	/// <summary>
	/// The "LoWang" gentleman is unlocked by completing a tournament with no replays recorded.
	/// </summary>
	private void CheckLoWang(int replays)
	{
		if (replays == 0 && !this.Data.GentelmanUnlocked.Contains("LoWang"))
		{
			this.UnlockGentelman("LoWang");
		}
	}

	/// <summary>
	/// Unlocks each gentleman whose _MultiUnlock is at most the total of single, local multiplayer
	/// and online finished duels; negative values never unlock. For example, 4 + 2 + 1 = 7 duels
	/// unlock any row with _MultiUnlock up to 7.
	/// </summary>
	public void CheckMultiGenetlmanToUnlock()
	{
		for (int i = 0; i < Google2u.GentelmenList.Instance.Rows.Count; i++)
		{
			Google2u.GentelmenListRow gentelmenListRow = Google2u.GentelmenList.Instance.Rows[i];
			if (gentelmenListRow != null)
			{
				string gentelmanId = Google2u.GentelmenList.Instance.rowNames[i];
				if (gentelmanId != string.Empty && !this.Data.GentelmanUnlocked.Contains(gentelmanId) && gentelmenListRow._MultiUnlock >= 0 && GameState.Instance.Data.SingleFinishedDuelsCount + GameState.Instance.Data.LocalMultiFinishedDuelsCount + GameState.Instance.Data.OnlineMultiFinishedDuelsCount >= gentelmenListRow._MultiUnlock)
				{
					this.UnlockGentelman(gentelmanId);
				}
			}
		}
	}

	public bool IsGentelmanUnlocked(string gentelmanId)
	{
		return this.Data.GentelmanUnlocked.Contains(gentelmanId);
	}

	public bool IsSceneUnlocked(string sceneId)
	{
		return this.Data.ScenesUnlocked.Contains(sceneId);
	}

	public bool IsNewUnlock(string id)
	{
		return this.Data.NewUnlocks.Contains(id);
	}

	public bool HasFinishedTournament(string gentelmanId)
	{
		return this.Data.GentelmanFinished.Contains(gentelmanId);
	}

	/// <summary>
	/// Adds to the saved lists without checking for duplicates; callers check ScenesUnlocked first.
	/// Only the visible list is guarded here.
	/// </summary>
	public void UnlockScene(string sceneId)
	{
		this.Data.ScenesUnlocked.Add(sceneId);
		this.Data.NewUnlocks.Add(sceneId);
		GameSettings.IsSomeFreshNewUnlock = true;
		if (!this.VisibleScenes.Contains(sceneId))
		{
			this.VisibleScenes.Add(sceneId);
		}
	}

	/// <summary>
	/// Like UnlockScene, the saved lists are appended unchecked while VisibleGentelman is kept free
	/// of duplicates.
	/// </summary>
	public void UnlockGentelman(string gentelmanId)
	{
		this.Data.GentelmanUnlocked.Add(gentelmanId);
		this.Data.NewUnlocks.Add(gentelmanId);
		GameSettings.IsSomeFreshNewUnlock = true;
		if (!this.VisibleGentelman.Contains(gentelmanId))
		{
			this.VisibleGentelman.Add(gentelmanId);
		}
	}

	public void ResetNewUnlocks()
	{
		this.Data.NewUnlocks.Clear();
		GameSettings.IsSomeFreshNewUnlock = false;
	}

	public void ResetUnlocks()
	{
		this.Data.NewUnlocks.Clear();
		GameSettings.IsSomeFreshNewUnlock = false;
		this.Data.GentelmanUnlocked.Clear();
		this.Data.ScenesUnlocked.Clear();
	}

	/// <summary>
	/// Also clears the fresh-unlock flag when no new unlocks remain, so IsFreshNewContentUnlocked
	/// goes false too.
	/// </summary>
	public bool IsNewContentUnlocked()
	{
		if (this.Data.NewUnlocks.List.Count <= 0)
		{
			GameSettings.IsSomeFreshNewUnlock = false;
			return false;
		}
		return true;
	}

	public bool IsFreshNewContentUnlocked()
	{
		return this.IsNewContentUnlocked() && GameSettings.IsSomeFreshNewUnlock;
	}

	/// <summary>
	/// Makes up to 100 random draws from the gentlemen table. It returns the first one that is not
	/// gentelmanToAvoidId and is either freely available or unlocked by the player. If all draws
	/// fail it returns gentelmanToAvoidId itself.
	/// </summary>
	public string GetRandomUnlockedGentelman(string gentelmanToAvoidId)
	{
		for (int i = 0; i < 100; i++)
		{
			int index = UnityEngine.Random.Range(0, Google2u.GentelmenList.Instance.Rows.Count);
			string gentelmanId = Google2u.GentelmenList.Instance.rowNames[index];
			if (!(gentelmanId == gentelmanToAvoidId))
			{
				if (Google2u.GentelmenList.Instance.Rows[index]._Locked || Google2u.GentelmenList.Instance.Rows[index]._Hidden)
				{
					if (this.Data.GentelmanUnlocked.Contains(gentelmanId))
					{
						return gentelmanId;
					}
				}
				else
				{
					return gentelmanId;
				}
			}
		}
		return gentelmanToAvoidId;
	}

	public string GetAvailableScenesAsJson()
	{
		return JsonUtility.ToJson(this.AvailableScenes);
	}

	public StringList GetAvailableScenes()
	{
		return this.AvailableScenes;
	}

	/// <summary>
	/// Only stores the value; it reaches the mixer on the next RefreshAudioSettings and the disk on
	/// the next Save.
	/// </summary>
	public void SetAudioSetting(string mixer, float value)
	{
		this.Data.AudioSettings[mixer] = value;
	}

	public void RefreshAudioSettings()
	{
		// Each stored value goes through SoundManager.GetMixerValue before being set on the mixer
		// parameter of the same name.
		foreach (KeyValuePair<string, float> keyValuePair in this.Data.AudioSettings)
		{
			SoundManager.Instance.Mixer.SetFloat(keyValuePair.Key, SoundManager.Instance.GetMixerValue(keyValuePair.Key, keyValuePair.Value));
		}
	}

	[Serializable]
	public class GameData
	{
		public string MultiNickName = string.Empty;

		public int SingleFinishedDuelsCount;

		public int LocalMultiFinishedDuelsCount;

		public int OnlineMultiFinishedDuelsCount;

		public int MultiWinsCount;

		public int MultiLosesCount;

		public int MultiAbandonedCount;

		public int CurrentMultiHighScore;

		public int LastMultiHighScore;

		public int MultiHighScoreDiff;

		public int GlobalRankingPlace;

		public int LastGlobalRankingPlace;

		public bool WasFirstSignedIn;

		/// <summary>
		/// Reflects the last sign-in state; Save and OnApplicationQuit force it off while
		/// WasFirstSignedIn is false.
		/// </summary>
		public bool AutoSignToCloud = true;

		public bool TutorialPrompted;

		public string TwitchChannel = string.Empty;

		public string TwitchLogin = string.Empty;

		public string TwitchOAuth = string.Empty;

		public int TwitchDelay = 30;

		[SerializeField]
		public GameState.GameData.DictionaryString2Int Gentelman2Stage = new GameState.GameData.DictionaryString2Int();

		[SerializeField]
		public GameState.GameData.DictionaryString2List UsedGentelman = new GameState.GameData.DictionaryString2List();

		[SerializeField]
		public StringList GentelmanFinished = new StringList();

		[SerializeField]
		public StringList GentelmanUnlocked = new StringList();

		[SerializeField]
		public StringList ScenesUnlocked = new StringList();

		[SerializeField]
		public StringList NewUnlocks = new StringList();

		[SerializeField]
		public GameState.GameData.DictionaryString2Int GentelmanTournamentReplaysCount = new GameState.GameData.DictionaryString2Int();

		[SerializeField]
		public GameState.GameData.DictionaryString2Float GentelmanTournamentTime = new GameState.GameData.DictionaryString2Float();

		[SerializeField]
		public GameState.GameData.DictionaryString2Int GentelmanTournamentBestInsultScore = new GameState.GameData.DictionaryString2Int();

		[SerializeField]
		public List<ATAchievements.Achievement> Achievements = new List<ATAchievements.Achievement>();

		[SerializeField]
		public GameState.GameData.DictionaryString2Float AudioSettings = new GameState.GameData.DictionaryString2Float();

		[Serializable]
		public class DictionaryString2Int : SerializableDictionary<string, int>
		{
		}

		[Serializable]
		public class DictionaryString2Float : SerializableDictionary<string, float>
		{
		}

		[Serializable]
		public class DictionaryString2List : SerializableDictionary<string, StringList>
		{
		}

		/// <summary>
		/// Combines another copy of the progress into this one. Lists are united, per-key numbers
		/// keep the larger value, counters keep the maximum, and ranking places keep the better
		/// non-zero rank. It returns false if any matching achievement's own Merge reported false.
		/// </summary>
		public bool Merge(GameState.GameData newData)
		{
			UnityEngine.Debug.Log("Merge Data");
			bool allMerged = true;
			GameState.GameData.MergeDictionaryString2Int(this.Gentelman2Stage, newData.Gentelman2Stage);
			GameState.GameData.MergeDictionaryString2List(this.UsedGentelman, newData.UsedGentelman);
			GameState.GameData.MergeStringList(this.GentelmanFinished, newData.GentelmanFinished);
			GameState.GameData.MergeStringList(this.GentelmanUnlocked, newData.GentelmanUnlocked);
			GameState.GameData.MergeStringList(this.ScenesUnlocked, newData.ScenesUnlocked);
			GameState.GameData.MergeStringList(this.NewUnlocks, newData.NewUnlocks);
			GameState.GameData.MergeDictionaryString2Int(this.GentelmanTournamentReplaysCount, newData.GentelmanTournamentReplaysCount);
			GameState.GameData.MergeDictionaryString2Float(this.GentelmanTournamentTime, newData.GentelmanTournamentTime);
			GameState.GameData.MergeDictionaryString2Int(this.GentelmanTournamentBestInsultScore, newData.GentelmanTournamentBestInsultScore);
			GameState.GameData.MergeDictionaryString2Float(this.AudioSettings, newData.AudioSettings);
			if (this.Achievements == null)
			{
				this.Achievements = new List<ATAchievements.Achievement>();
			}
			if (newData.Achievements != null)
			{
				foreach (ATAchievements.Achievement achievement in newData.Achievements)
				{
					bool found = false;
					// Achievements are matched by non-empty ID. An incoming one with no match, or
					// with an empty ID, is appended as is.
					foreach (ATAchievements.Achievement existing in this.Achievements)
					{
						if (existing.ID.Length > 0 && existing.ID == achievement.ID)
						{
							if (!existing.Merge(achievement))
							{
								allMerged = false;
							}
							found = true;
							break;
						}
					}
					if (!found)
					{
						this.Achievements.Add(achievement);
					}
				}
			}
			// The local nickname is kept unless it is empty.
			if (this.MultiNickName.Length <= 0)
			{
				this.MultiNickName = newData.MultiNickName;
				UnityEngine.Debug.Log("MultiNickName: " + this.MultiNickName);
			}
			this.SingleFinishedDuelsCount = Mathf.Max(this.SingleFinishedDuelsCount, newData.SingleFinishedDuelsCount);
			this.LocalMultiFinishedDuelsCount = Mathf.Max(this.LocalMultiFinishedDuelsCount, newData.LocalMultiFinishedDuelsCount);
			this.OnlineMultiFinishedDuelsCount = Mathf.Max(this.OnlineMultiFinishedDuelsCount, newData.OnlineMultiFinishedDuelsCount);
			this.MultiWinsCount = Mathf.Max(this.MultiWinsCount, newData.MultiWinsCount);
			this.MultiLosesCount = Mathf.Max(this.MultiLosesCount, newData.MultiLosesCount);
			this.MultiAbandonedCount = Mathf.Max(this.MultiAbandonedCount, newData.MultiAbandonedCount);
			this.CurrentMultiHighScore = Mathf.Max(this.CurrentMultiHighScore, newData.CurrentMultiHighScore);
			this.LastMultiHighScore = Mathf.Max(this.LastMultiHighScore, newData.LastMultiHighScore);
			// A place of 0 means none. A smaller positive rank is better, so local 0 and cloud 12
			// gives 12, and local 8 and cloud 12 gives 8.
			if (newData.GlobalRankingPlace > 0)
			{
				if (this.GlobalRankingPlace == 0)
				{
					this.GlobalRankingPlace = newData.GlobalRankingPlace;
				}
				else
				{
					this.GlobalRankingPlace = Mathf.Min(this.GlobalRankingPlace, newData.GlobalRankingPlace);
				}
			}
			if (newData.LastGlobalRankingPlace > 0)
			{
				if (this.LastGlobalRankingPlace == 0)
				{
					this.LastGlobalRankingPlace = newData.LastGlobalRankingPlace;
				}
				else
				{
					this.LastGlobalRankingPlace = Mathf.Min(this.LastGlobalRankingPlace, newData.LastGlobalRankingPlace);
				}
			}
			return allMerged;
		}

		/// <summary>
		/// Adds each item of list that target lacks, leaving target's order and items in place. The
		/// loop is skipped when target.Equals reports the two lists equal.
		/// </summary>
		private static void MergeStringList(StringList target, StringList list)
		{
			if (target == null)
			{
				target = new StringList();
			}
			if (list != null)
			{
				if (!target.Equals(list))
				{
					foreach (string item in list.List)
					{
						if (!target.Contains(item))
						{
							target.Add(item);
						}
					}
				}
			}
		}

		/// <summary>
		/// Per-key union that keeps the larger value. For example, target {A:2} and incoming {A:3,
		/// B:1} give {A:3, B:1}.
		/// </summary>
		private static void MergeDictionaryString2Int(GameState.GameData.DictionaryString2Int target, GameState.GameData.DictionaryString2Int string2Int)
		{
			if (target == null)
			{
				target = new GameState.GameData.DictionaryString2Int();
			}
			if (string2Int != null)
			{
				if (!target.Equals(string2Int))
				{
					foreach (string key in string2Int.Keys)
					{
						if (!target.ContainsKey(key))
						{
							target.Add(key, string2Int[key]);
						}
						else if (string2Int[key] > target[key])
						{
							target[key] = string2Int[key];
						}
					}
				}
			}
		}

		/// <summary>
		/// Same rule for float values, so merged audio settings keep the higher value of each mixer
		/// key.
		/// </summary>
		private static void MergeDictionaryString2Float(GameState.GameData.DictionaryString2Float target, GameState.GameData.DictionaryString2Float string2Float)
		{
			if (target == null)
			{
				target = new GameState.GameData.DictionaryString2Float();
			}
			if (string2Float != null)
			{
				if (!target.Equals(string2Float))
				{
					foreach (string key in string2Float.Keys)
					{
						if (!target.ContainsKey(key))
						{
							target.Add(key, string2Float[key]);
						}
						else if (string2Float[key] > target[key])
						{
							target[key] = string2Float[key];
						}
					}
				}
			}
		}

		/// <summary>
		/// Keys missing from target take the incoming StringList object itself; shared keys get the
		/// incoming items that target lacks.
		/// </summary>
		private static void MergeDictionaryString2List(GameState.GameData.DictionaryString2List target, GameState.GameData.DictionaryString2List string2List)
		{
			if (target == null)
			{
				target = new GameState.GameData.DictionaryString2List();
			}
			if (string2List != null)
			{
				if (!target.Equals(string2List))
				{
					foreach (string key in string2List.Keys)
					{
						if (!target.ContainsKey(key))
						{
							target.Add(key, string2List[key]);
						}
						else
						{
							foreach (string item in string2List[key].List)
							{
								if (!target[key].Contains(item))
								{
									target[key].Add(item);
								}
							}
						}
					}
				}
			}
		}
	}
}
