/*
 * Drives two-player online matchmaking on Photon and loads the match scene once a room holds two
 * players. A public entry point stores the target scene and mode, then connects; lobby, room-list
 * and room callbacks carry on in whichever mode is stored. Update polls for a free public room,
 * falls back to creating one, watches for the second player, and counts down a delayed retry. Most
 * connect, join and create failures that occur while the joining panel exists update its label and
 * schedule a retry of the stored mode. Failures on a private room instead report a result and may
 * press a menu button after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OSNetController: MonoBehaviour {
	
	/// <summary>
	/// The matchmaking flow being run. OnJoinedLobby, OnJoinedRoom, Update and
	/// TryRepeatLastOperation branch on it, and NONE means no request is active.
	/// </summary>
	enum NETMODE {
		CREATE_PRIVATE_ROOM,
		CREATE_PUBLIC_ROOM,
		JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM,
		JOIN_OR_CREATE_PRIVATE_ROOM,
		NONE
	};
	
	/// <summary>
	/// Outcome of TryJoinFreeRoom. ROOM_FULL, ROOM_CLOSED and INCOMPATIBLE_VERSION are only
	/// returned when a password is given.
	/// </summary>
	public enum JoinFreeRoomResult {
		SUCCESS,
		ROOM_NOT_EXIST,
		ROOM_FULL,
		ROOM_CLOSED,
		INCOMPATIBLE_VERSION,
		UNKNOWN_FAIL,
	};

	/// <summary>
	/// Set once a room list has arrived and cleared on disconnect. It controls how fast the public
	/// search clock runs and whether a private join must wait for the list.
	/// </summary>
	bool IsRoomList = false;
	/// <summary>
	/// Records that a private join-or-create reached the lobby before any room list, so
	/// OnReceivedRoomListUpdate runs it instead.
	/// </summary>
	bool ShouldJoinOrCreatePrivateRoom = false; 
	NETMODE CurrentMode = NETMODE.NONE;
	NETMODE LastMode = NETMODE.NONE;
	string PrivatePassword;

	string NextSceneName;
	bool WaitForOpponent;

	/// <summary>
	/// Set to 0 by CreatePublicRoom and to -1 when waiting ends, on retry and on Disconnect.
	/// </summary>
	float TimeSinceCreatePublicRoom = -1;
	float TimeToRepeatLastMode;

	/// <summary>
	/// Seconds left before TryRepeatLastOperation runs. Above 0 it takes priority in Update, and
	/// each entry point sets it to 0 to cancel a pending retry.
	/// </summary>
	float TimeToRepeatLastOperation;
	int LastReconnectLeanTweanId = -1;
	/// <summary>
	/// Id of the delayed menu action from OnJoinPrivateRoomFailed. ConnectToPhoton cancels it so an
	/// older failure cannot press the button during a new attempt.
	/// </summary>
	int OnPhotonJoinRoomFailedPrivateLeanTweenID = -1;

	/// <summary>
	/// Lowest MatchVer a room may advertise and still be joined. It is recomputed on every connect
	/// from the local character and scene.
	/// </summary>
	float RequiredMinimumMatchVer = 1.0f;

	/// <summary>
	/// Lobby rooms sorted oldest first, so TryJoinFreeRoom tries the longest-waiting room before
	/// the others.
	/// </summary>
	List<RoomInfo> AvailableRooms = new List<RoomInfo>();
	/// <summary>
	/// Public search clock. -1 means idle, 0 or more means searching, and -2 means the search gave
	/// up and switched to creating a public room.
	/// </summary>
	float TimeSinceLastJoinRandomOrCustomRoom = -1;
	/// <summary>
	/// Used both as the public search limit and as the retry delay.
	/// </summary>
	float DefaultTimeToRepeatLastOperation = 3.0f;

	private static OSNetController Instance = null;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// The retry countdown runs on unscaled time, so a paused or slowed timeScale does not
		// stall it.
		if (TimeToRepeatLastOperation > 0) {
			TimeToRepeatLastOperation -= Time.unscaledDeltaTime;
			if (TimeToRepeatLastOperation <= 0) {
				TimeToRepeatLastOperation = 0;
				TryRepeatLastOperation();
			}
		} else if (WaitForOpponent) {
			// wait for opponent
			if (PhotonNetwork.room.playerCount == 2) {
				switch (CurrentMode) {
				case NETMODE.CREATE_PRIVATE_ROOM:
				case NETMODE.CREATE_PUBLIC_ROOM:
				case NETMODE.JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM:
				case NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM:
					GoToNextScene();
					break;
				}
			}

			// Keeps the public search clock idle while a room is held.
			TimeSinceLastJoinRandomOrCustomRoom = -1;

		} else if (! Application.isLoadingLevel) {
			if (CurrentMode == NETMODE.JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM) {
				if (TimeSinceLastJoinRandomOrCustomRoom >= 0) {
					if (! IsRoomList) {
						// Until a room list arrives the clock runs at a tenth of the speed, so the
						// 3.0 limit takes 30 real seconds instead of 3. This gives the list time
						// to arrive before the search gives up.
						TimeSinceLastJoinRandomOrCustomRoom += Time.unscaledDeltaTime * 0.1f;
					} else {
						TimeSinceLastJoinRandomOrCustomRoom += Time.unscaledDeltaTime;
					}
					bool shouldWaitForDefaultTimeToRepeatLastOperation = false;
					// Each frame inside the limit retries the join against a fresh room list. A
					// sent join request sets the clock to -1, so OnJoinedRoom or a failure
					// callback takes over.
					if (TimeSinceLastJoinRandomOrCustomRoom <= DefaultTimeToRepeatLastOperation && TryJoinFreeRoom() == OSNetController.JoinFreeRoomResult.SUCCESS) {
						shouldWaitForDefaultTimeToRepeatLastOperation = true;
						TimeSinceLastJoinRandomOrCustomRoom = -1;
					}

					// waited 3 sec but still cannot join a free room
					// so create a public room instead
					if (! shouldWaitForDefaultTimeToRepeatLastOperation && TimeSinceLastJoinRandomOrCustomRoom >= DefaultTimeToRepeatLastOperation) {
						// -2 marks the fallback, so OnDisconnectedFromPhoton does not show the
						// disconnected label for the deliberate disconnect below.
						TimeSinceLastJoinRandomOrCustomRoom = -2;
						PhotonNetwork.LeaveLobby();
						PhotonNetwork.Disconnect();
						Debug.Log("CreatePublicRoom " + NextSceneName);
						LastMode = CurrentMode;
						CreatePublicRoom(NextSceneName);
					}
				}
			}
		} else {
			TimeSinceLastJoinRandomOrCustomRoom = -1;
		}
	}

	/// <summary>
	/// Walks MatchVerDiffDesc in order and adds up the characters and scenes each entry introduces.
	/// The first entry whose running sets contain both the local character and scene gives the
	/// required version. For example, if entry 0 adds character A and scene S1, and entry 1 with
	/// "1.2" adds scene S2, then A on S2 requires 1.2. If no entry matches, the value stays at 1.0.
	/// </summary>
	void UpdateRequiredMinimumMatchVer() {
		RequiredMinimumMatchVer = 1.0f;
		List<string> AllowedCharacters = new List<string>();
		List<string> AllowedScenes = new List<string>();
		foreach (GameSettings.MatchVerDesc ver in GameSettings.Instance.MatchVerDiffDesc) {
			foreach (string newCharacter in ver.NewCharacters) {
				if (! AllowedCharacters.Contains(newCharacter)) {
					AllowedCharacters.Add(newCharacter);
				}
			}
			foreach (string newScene in ver.NewScenes) {
				if (! AllowedScenes.Contains(newScene)) {
					AllowedScenes.Add(newScene);
				}
			}
			if (AllowedCharacters.Contains(GameSettings.Instance.NetMyGentelmanId) && AllowedScenes.Contains(GameSettings.Instance.NetMySceneId)) {
				// Parsing with the invariant culture reads "1.2" the same on comma-decimal
				// locales. The value is never allowed below 1.0.
				RequiredMinimumMatchVer = Mathf.Max(1.0f, float.Parse(ver.ForMatchVer, CultureInfo.InvariantCulture));
				break;
			}
		}
		Debug.Log("UpdateRequiredMinimumMatchVer: " + RequiredMinimumMatchVer);
	}
	
	/// <summary>
	/// Rebuilds AvailableRooms from the current lobby list and sorts it by the CreationTime room
	/// property, oldest first.
	/// </summary>
	void UpdateAvailableRooms() {
		AvailableRooms.Clear();
		RoomInfo[] RoomInfos = PhotonNetwork.GetRoomList();
		if (RoomInfos != null && RoomInfos.Length > 0) {
			AvailableRooms.AddRange(RoomInfos);
			AvailableRooms.Sort ((RoomInfo a, RoomInfo b) => {
				string aTimeStr = (string)a.customProperties["CreationTime"];
				string bTimeStr = (string)b.customProperties["CreationTime"];
				// Rooms lacking a timestamp compare as equal, so they keep no defined place in the
				// order.
				if (!string.IsNullOrEmpty(aTimeStr) && !string.IsNullOrEmpty(bTimeStr)) {
					int aTime = int.Parse(aTimeStr);
					int bTime = int.Parse(bTimeStr);
					return aTime.CompareTo(bTime);
				}
				return 0;
			});
		}
	}
	
	/// <summary>
	/// With no password, it sends a join for the first visible, password-free, open room with under
	/// two players that has a valid scene, a valid character and a MatchVer at or above
	/// RequiredMinimumMatchVer. With a password, it looks only at the room whose name equals the
	/// password. SUCCESS means JoinRoom accepted the request; the join itself is confirmed by
	/// OnJoinedRoom or a failure callback.
	/// </summary>
	public JoinFreeRoomResult TryJoinFreeRoom(string password = "") {
		UpdateAvailableRooms();
		Debug.Log ("TryJoinRandomRoom pass: " + password + " - available rooms count:" + (AvailableRooms != null ? AvailableRooms.Count : 0));

		bool roomFoundByPassword = false;

		if (AvailableRooms != null && AvailableRooms.Count > 0) {
			foreach (RoomInfo room in AvailableRooms) {
				string roomPass = (string)room.customProperties["Password"];
				
				// Private rooms are named by their password. If the room's stored Password
				// property is missing or different, the loop stops with roomFoundByPassword set,
				// and the method ends in UNKNOWN_FAIL.
				if (password.Length > 0 && room.name == password) {
					roomFoundByPassword = true;
					if (string.IsNullOrEmpty(roomPass) || roomPass != password) {
						break;
					}
				}
				if (((room.visible && password.Length <= 0 && string.IsNullOrEmpty(roomPass)) || roomFoundByPassword)) {
					
					if (room.playerCount < 2 && room.open) {
						bool proposedSceneValid = false;
						bool proposedCharacterValid = false;
						bool isMatchVersionCompatible = false;
						string proposedSceneId = (string)room.customProperties["ProposedScene"];
						// The scene and character ids must exist in the local data tables. A room
						// proposing content this client lacks is skipped, or reported as
						// INCOMPATIBLE_VERSION when a password was given.
						if (!string.IsNullOrEmpty(proposedSceneId) && Google2u.SceneList.Instance.GetRow(proposedSceneId) != null) {
							proposedSceneValid = true;
						}
						if (proposedSceneValid) {
							string proposedCharacterId = (string)room.customProperties["ProposedCharacter"];
							if (!string.IsNullOrEmpty(proposedCharacterId) && Google2u.GentelmenList.Instance.GetRow(proposedCharacterId) != null) {
								proposedCharacterValid = true;
							}
						}
						if (proposedSceneValid && proposedCharacterValid) {
							string matchVer = (string)room.customProperties["MatchVer"];
							if (!string.IsNullOrEmpty(matchVer) && float.Parse(matchVer, CultureInfo.InvariantCulture) >= RequiredMinimumMatchVer) {
								isMatchVersionCompatible = true;
							}
						}
						
						if (proposedSceneValid && proposedCharacterValid && isMatchVersionCompatible) {
							Debug.Log ("TryJoinRandomRoom " + room.name);
							if (PhotonNetwork.JoinRoom(room.name)) {
								Debug.Log ("TryJoinRandomRoom " + room.name + " SUCCESS");
								return JoinFreeRoomResult.SUCCESS;
							}
						} else if (password.Length > 0) {
							return JoinFreeRoomResult.INCOMPATIBLE_VERSION;
						}
					} else if (password.Length > 0) {
						if (room.playerCount >= 2) {
							return JoinFreeRoomResult.ROOM_FULL;
						} else if (!room.open) {
							return JoinFreeRoomResult.ROOM_CLOSED;
						}
					}
				}
				// Only one room can match a password, so the search ends after it whether or not
				// the join was sent.
				if (roomFoundByPassword) {
					break;
				}
			}
		} else {
			// An empty list returns ROOM_NOT_EXIST, even for a public search.
			return JoinFreeRoomResult.ROOM_NOT_EXIST;
		}

		// A public search that finds nothing suitable returns UNKNOWN_FAIL. A found private room
		// whose join request was refused also ends here.
		if (password.Length > 0 && !roomFoundByPassword) {
			return JoinFreeRoomResult.ROOM_NOT_EXIST;
		} else {
			return JoinFreeRoomResult.UNKNOWN_FAIL;
		}
	}

	/// <summary>
	/// Clears the waiting flag and clocks before loading, so Update does not trigger the load again
	/// on later frames.
	/// </summary>
	void GoToNextScene() {
		Debug.Log("GoToNextScene()");
		WaitForOpponent = false;
		TimeSinceCreatePublicRoom = -1;
		TimeSinceLastJoinRandomOrCustomRoom = -1;
		SceneManager.LoadScene(NextSceneName);
	}

	/// <summary>
	/// Does nothing when no mode is active, for example after Disconnect. Otherwise it drops the
	/// connection and arms the retry countdown. The stored mode, scene and password are kept for
	/// TryRepeatLastOperation.
	/// </summary>
	public void PrepareRepeatLastOperation() {
		Debug.Log("PrepareRepeatLastOperation()");
	// repeat last request after disconnect
		if (CurrentMode != NETMODE.NONE) {
			if (PhotonNetwork.lobby != null) {
				PhotonNetwork.LeaveLobby();
			}
			if (PhotonNetwork.connected) {
				PhotonNetwork.Disconnect();
			}
			WaitForOpponent = false;
			TimeSinceCreatePublicRoom = -1;
			TimeSinceLastJoinRandomOrCustomRoom = -1;
			TimeToRepeatLastOperation = DefaultTimeToRepeatLastOperation;
		}
	}

	/// <summary>
	/// Calls the entry point for the stored mode again with the stored scene and password. Each
	/// entry point cancels the countdown and reconnects.
	/// </summary>
	public void TryRepeatLastOperation() {
		Debug.Log("TryRepeatLastOperation()");
		switch (CurrentMode) {
		case NETMODE.CREATE_PRIVATE_ROOM:
			CreatePrivateRoom(NextSceneName, PrivatePassword);
			break;
		case NETMODE.CREATE_PUBLIC_ROOM:
			CreatePublicRoom(NextSceneName);
			break;
		case NETMODE.JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM:
			JoinOrCreateCustomPublicRoom(NextSceneName);
			break;
		case NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM:
			JoinOrCreatePrivateRoom(NextSceneName, PrivatePassword);
			break;
		}
	}

	public void PhotonJoinRandomRoomWrapper () {
		Debug.LogError("PhotonJoinRandomRoomWrapper()");
		PhotonNetwork.JoinRandomRoom();
	}

	/// <summary>
	/// Only stores the request and connects. The search starts in OnJoinedLobby, which starts the
	/// clock that Update polls.
	/// </summary>
	public void JoinOrCreateCustomPublicRoom(string sceneName) {
		Debug.Log("JoinOrCreateCustomPublicRoom: " + sceneName);
		if (MultiJoiningButtonPanel.Get()) {
			MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/JOINING_TO_GAME"));
		}
		TimeToRepeatLastOperation = 0;
		NextSceneName = sceneName;
		CurrentMode = NETMODE.JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM;
		ConnectToPhoton();
	}

	public void CreatePrivateRoom(string sceneName, string password) {
		Debug.Log("CreatePrivateRoom");
		TimeToRepeatLastOperation = 0;
		NextSceneName = sceneName;
		PrivatePassword = password;
		CurrentMode = NETMODE.CREATE_PRIVATE_ROOM;
		ConnectToPhoton();
	}

	public void JoinOrCreatePrivateRoom(string sceneName, string password) {
		Debug.Log("JoinOrCreatePrivateRoom");
		TimeToRepeatLastOperation = 0;
		NextSceneName = sceneName;
		PrivatePassword = password;
		CurrentMode = NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM;
		ConnectToPhoton();
	}

	/// <summary>
	/// Switches to hosting: cancels the stored reconnect tween and picks a random value between 5
	/// and 15 seconds. The room is created in OnJoinedLobby.
	/// </summary>
	public void CreatePublicRoom(string sceneName) {
		Debug.Log("CreatePublicRoom");

		TimeToRepeatLastOperation = 0;
		TimeSinceCreatePublicRoom = 0.0f;
		if (LastReconnectLeanTweanId >= 0) {
			LeanTween.cancel(LastReconnectLeanTweanId);
			LastReconnectLeanTweanId = -1;
		}
		TimeToRepeatLastMode = 5.0f + UnityEngine.Random.Range(0.0f, 10.0f);
		NextSceneName = sceneName;
		CurrentMode = NETMODE.CREATE_PUBLIC_ROOM;
		ConnectToPhoton();
	}
	
	/// <summary>
	/// Connects only when offline or in offline mode. The local player's properties use the same
	/// keys as room properties, so a host can read them in OnPhotonPlayerConnected.
	/// </summary>
	void ConnectToPhoton() {
		if (OnPhotonJoinRoomFailedPrivateLeanTweenID >= 0) {
			LeanTween.cancel(OnPhotonJoinRoomFailedPrivateLeanTweenID);
		}

		UpdateRequiredMinimumMatchVer();

		if (! PhotonNetwork.connected || PhotonNetwork.offlineMode) {
			PhotonNetwork.offlineMode = false;

			PhotonNetwork.ConnectUsingSettings(GameSettings.Instance.PhotonMultiVer);
			ExitGames.Client.Photon.Hashtable customProps = new ExitGames.Client.Photon.Hashtable();
			customProps.Add("ProposedCharacter", GameSettings.Instance.NetMyGentelmanId);
			customProps.Add("ProposedScene", GameSettings.Instance.NetMySceneId);
			customProps.Add("Platform", Application.platform.ToString());
			customProps.Add("MatchVer", GameSettings.Instance.CurrentMatchVer);
			PhotonNetwork.SetPlayerCustomProperties(customProps);
		}
	}

	/// <summary>
	/// Runs on the room holder when another player enters and copies that player's choices into
	/// GameSettings. A key the player did not send leaves the earlier value unchanged.
	/// </summary>
	void OnPhotonPlayerConnected(PhotonPlayer player) {
		Debug.Log("OnPhotonPlayerConnected player: " + player);
		if (player != null) {
			Debug.Log("- player.ID: " + player.ID);
			Debug.Log("- player.customProperties.Count: " + player.customProperties.Count);

			if (player.customProperties.Count > 0) {
				if (player.customProperties["ProposedCharacter"] != null) {
					GameSettings.Instance.NetOpponentGentelmanId = (string)player.customProperties["ProposedCharacter"];
					Debug.Log("Photon Opponent - ProposedCharacter: " + GameSettings.Instance.NetOpponentGentelmanId);
				}
				if (player.customProperties["ProposedScene"] != null) {
					GameSettings.Instance.NetOpponentSceneId = (string)player.customProperties["ProposedScene"];
					Debug.Log("Photon Opponent - ProposedScene: " + GameSettings.Instance.NetOpponentSceneId);
				}
				if (player.customProperties["Platform"] != null) {
					GameSettings.Instance.NetOpponentPlatform = (string)player.customProperties["Platform"];
					Debug.Log("Photon Opponent - Platform: " + GameSettings.Instance.NetOpponentPlatform);
				}
				if (player.customProperties["MatchVer"] != null) {
					GameSettings.Instance.NetOpponentMatchVer = (string)player.customProperties["MatchVer"];
					Debug.Log("Photon Opponent - MatchVer: " + GameSettings.Instance.NetOpponentMatchVer);
				}
			}
		}
	}

	/// <summary>
	/// Only reports the opponent leaving when this client is still connected. It is ignored if the
	/// game controller is missing or already in a disconnected or abandoned state.
	/// </summary>
	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
		Debug.LogError("OnPhotonPlayerDisconnected: " + otherPlayer);
		Debug.LogError("PhotonNetwork.connected: " + PhotonNetwork.connected);
		if (otherPlayer != null && PhotonNetwork.connected) {
			Debug.LogError("otherPlayer.customProperties.Count: " + otherPlayer.customProperties.Count);
			{
				if (GameBaseController.Instance && !GameBaseController.Instance.IsDisconnected() && !GameBaseController.Instance.IsAbandoned() && !GameBaseController.Instance.IsOpponentAbandoned()) {
					Debug.LogError("OnPhotonPlayerDisconnected call OnOpponentAbandoned");
					// The argument is true only when a game is running and a scene controller
					// exists.
					GameBaseController.Instance.OnOpponentAbandoned(GameBaseController.Instance.IsDuringGame() && SceneController.Instance);
				}
			}
		}
	}

	public void OnMultiMessageCancel() {
		Disconnect();
	}

	/// <summary>
	/// Continues the stored request once the lobby is reached. A public room is created with a null
	/// name, so the server assigns one; a private room is named by its password.
	/// </summary>
	void OnJoinedLobby() {
		Debug.Log("OnJoinedLobby with CurrentMode: " + CurrentMode);
		switch (CurrentMode) {
		case NETMODE.CREATE_PUBLIC_ROOM:
			RoomOptions publicRoomOptions = PrepareRoomOptions();
			PhotonNetwork.CreateRoom(null, publicRoomOptions, null);
			break;
		case NETMODE.JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM:
			// Starts the public search clock only from idle. This leaves -2 in place after a
			// fallback to hosting.
			if (TimeSinceLastJoinRandomOrCustomRoom == -1) {
				Debug.Log("JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM JoinRandomRoom: " + NextSceneName);
				TimeSinceLastJoinRandomOrCustomRoom = 0;
			}
			break;
		case NETMODE.CREATE_PRIVATE_ROOM:
			RoomOptions privateRoomOptions = PrepareRoomOptions(false);
			PhotonNetwork.CreateRoom(PrivatePassword, privateRoomOptions, null);
			break;
		case NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM:
			// A private join needs the room list. Without it the work is deferred to
			// OnReceivedRoomListUpdate.
			if (IsRoomList) {
				OnJoinOrCreatePrivateRoom();
			} else {
				ShouldJoinOrCreatePrivateRoom = true;
			}
			break;
		}
	}

	/// <summary>
	/// Does nothing for an empty password. A listed room that is open and has a free slot is joined
	/// through TryJoinFreeRoom, which adds the password and version checks. A name missing from the
	/// list is created. A listed room that is full or closed is reported as ROOM_CLOSED.
	/// </summary>
	public void OnJoinOrCreatePrivateRoom() {
		ShouldJoinOrCreatePrivateRoom = false;
		if (PrivatePassword.Length > 0) {
			bool roomExist = false;
			bool roomCanBeJoined = false;
			UpdateAvailableRooms();
			if (AvailableRooms != null && AvailableRooms.Count > 0) {
				foreach (RoomInfo room in AvailableRooms) {
					if (room.name == PrivatePassword) {
						roomExist = true;
						if (room.playerCount < 2 && room.open) {
							roomCanBeJoined = true;
						}
						break;
					}
				}
			}

			if (roomExist && roomCanBeJoined) {
				JoinFreeRoomResult joinResult = TryJoinFreeRoom(PrivatePassword);
				if (joinResult != JoinFreeRoomResult.SUCCESS) {
					Debug.LogError("TryJoinFreeRoom Fail: " + joinResult);
					OnJoinPrivateRoomFailed(joinResult);
				}
			} else if (!roomExist) {
				RoomOptions privateRoomOptions = PrepareRoomOptions(false);
				// If the server rejects the name later, the rejection arrives through
				// OnPhotonCreateRoomFailed. Only a create request refused at the call is reported
				// here.
				if (!PhotonNetwork.CreateRoom(PrivatePassword, privateRoomOptions, null)) {
					OnJoinPrivateRoomFailed(JoinFreeRoomResult.ROOM_CLOSED);
				}
			} else if (roomExist && !roomCanBeJoined) {
				OnJoinPrivateRoomFailed(JoinFreeRoomResult.ROOM_CLOSED);
			}
		}
	}

	void OnPhotonRandomJoinFailed() {
		Debug.LogError("OnPhotonRandomJoinFailed");
		// The label update and the retry both depend on the joining panel existing.
		if (MultiJoiningButtonPanel.Get()) {
			MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/JOIN_RANDOM_ROOM_FAILED") + " " + I2.Loc.ScriptLocalization.Get("OnlineMulti/RECONNECTING"));
			PrepareRepeatLastOperation();
		}
	}

	/// <summary>
	/// Ignored outside the private modes. Every result except INCOMPATIBLE_VERSION shows the
	/// password-taken text. After 3 seconds, if the panel is still on JOINONLINE for a private game
	/// and a private mode is still active, it moves the hands to button 3 and clicks it.
	/// </summary>
	void OnJoinPrivateRoomFailed(JoinFreeRoomResult joinResult) {
		Debug.LogError("OnJoinPrivateRoomFailed: " + joinResult);
		if (CurrentMode == NETMODE.CREATE_PRIVATE_ROOM || CurrentMode == NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM) {
			if (MultiJoiningButtonPanel.Get()) {
				if (joinResult == JoinFreeRoomResult.INCOMPATIBLE_VERSION) {
					MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/JOIN_PRIVATE_ROOM_FAILED_INCOMPATIBLE_VERSION"));
				} else {
					MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/PASSWORD_TAKEN"));
				}

				OnPhotonJoinRoomFailedPrivateLeanTweenID = LeanTween.delayedCall(3.0f, delegate {
					if (MultiJoiningButtonPanel.Get() && MultiJoiningButtonPanel.Get().GetState() == MultiJoiningButtonPanel.MenuState.JOINONLINE &&
						GameSettings.Instance.OnlineMultiPlayerGameType == GameSettings.EOnlineMultiPlayerGameType.PRIVATE) {
						if (CurrentMode == NETMODE.CREATE_PRIVATE_ROOM || CurrentMode == NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM) {
							// The hands move instantly when hidden and over 0.1 s when shown, to
							// 10 units below button 3.
							LeanTween.moveLocalY(MultiJoiningButtonPanel.Get().Hands.gameObject, MultiJoiningButtonPanel.Get().Buttons[3].gameObject.transform.localPosition.y - 10.0f, MultiJoiningButtonPanel.Get().Hands.IsShowed ? 0.1f : 0.0f);
							MultiJoiningButtonPanel.Get().OnClick(3);
						}
					}
				}).id;
			}
		}
	}

	/// <summary>
	/// cause[0] holds the error code and cause[1] the message. In the private modes the listed
	/// codes are reported as ROOM_CLOSED. Any other failure retries the stored mode if the panel
	/// exists.
	/// </summary>
	void OnPhotonJoinRoomFailed(object[] cause) {
		Debug.LogError("OnPhotonJoinRoomFailed. " + cause[1]);
		bool alreadyReportFailed = false;
		if (CurrentMode == NETMODE.CREATE_PRIVATE_ROOM || CurrentMode == NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM) {
			if (cause[0].GetType() == typeof(short)) {
				// 32765 - Game full
				// 32764 - Game is closed
				if ((short)cause[0] == 32765 || (short)cause[0] == 32764) {
					alreadyReportFailed = true;
					OnJoinPrivateRoomFailed(JoinFreeRoomResult.ROOM_CLOSED);
				}
			}
		}

		if (!alreadyReportFailed && MultiJoiningButtonPanel.Get()) {
			MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/JOIN_ROOM_FAILED") + " " + I2.Loc.ScriptLocalization.Get("OnlineMulti/RECONNECTING"));
			PrepareRepeatLastOperation();
		}
	}

	/// <summary>
	/// Matches OnPhotonJoinRoomFailed, but it also accepts the code for a taken name, and it does
	/// nothing at all without the panel.
	/// </summary>
	void OnPhotonCreateRoomFailed(object[] cause) {
		Debug.LogError("OnPhotonCreateRoomFailed");
		if (MultiJoiningButtonPanel.Get()) {
			bool alreadyReportFailed = false;
			if (CurrentMode == NETMODE.CREATE_PRIVATE_ROOM || CurrentMode == NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM) {
				if (cause[0].GetType() == typeof(short)) {
					// 32766 - Game already exists
					// 32765 - Game full
					// 32764 - Game is closed
					if ((short)cause[0] == 32766 || (short)cause[0] == 32765 || (short)cause[0] == 32764) {
						alreadyReportFailed = true;
						OnJoinPrivateRoomFailed(JoinFreeRoomResult.ROOM_CLOSED);
					}
				}
			}
			if (!alreadyReportFailed) {
				MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/CREATE_ROOM_FAILED") + " " + I2.Loc.ScriptLocalization.Get("OnlineMulti/RECONNECTING"));
				PrepareRepeatLastOperation();
			}
		}
	}
	
	void OnConnectionFail(DisconnectCause cause) {
		Debug.LogError("OnConnectionFail casue: " + cause);
		if (MultiJoiningButtonPanel.Get()) {
			MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/CONNECTION_FAILED") + " " + I2.Loc.ScriptLocalization.Get("OnlineMulti/RECONNECTING"));
			PrepareRepeatLastOperation();
		}
	}
	
	void OnFailedToConnectToPhoton() {
		Debug.LogError("OnFailedToConnectToPhoton");
		if (MultiJoiningButtonPanel.Get()) {
			MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/CONNECTION_FAILED") + " " + I2.Loc.ScriptLocalization.Get("OnlineMulti/RECONNECTING"));
			PrepareRepeatLastOperation();
		}
	}
	
	/// <summary>
	/// Clears IsRoomList, so a reconnect must wait for a new list. During a live game the local
	/// side is marked abandoned, unless the opponent already left.
	/// </summary>
	void OnDisconnectedFromPhoton() {
		Debug.LogError("OnDisconnectedFromPhoton");
		IsRoomList = false;
		if (SceneController.Instance && GameBaseController.Instance && !GameBaseController.Instance.IsDisconnected() && !GameBaseController.Instance.IsAbandoned() && GameBaseController.Instance.IsDuringGame()) {
			if (!GameBaseController.Instance.IsOpponentAbandoned()) {
				GameBaseController.Instance.OnAbandoned(true);
			}
		} else if (MultiJoiningButtonPanel.Get() && !MultiJoiningButtonPanel.Get().IsBack() && MultiJoiningButtonPanel.Get().GetState() != MultiJoiningButtonPanel.MenuState.MULTIPRIVATE && MultiJoiningButtonPanel.Get().GetState() != MultiJoiningButtonPanel.MenuState.JOININGSTARTED && TimeToRepeatLastOperation <= 0 && TimeSinceLastJoinRandomOrCustomRoom != -2 && CurrentMode != NETMODE.NONE) {
			MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/DISCONNECTED"));
		}
	}

	/// <summary>
	/// Can be called more than once; the label changes only on the first call. The flag set here
	/// makes Update poll for the second player.
	/// </summary>
	void BeginWaitForOpponent() {
		if (!WaitForOpponent) {
			Debug.Log("BeginWaitForOpponent()");
			WaitForOpponent = true;
			if (MultiJoiningButtonPanel.Get()) {
				MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/WAITING_FOR_OPPONENT"));
			}
		}
	}

	/// <summary>
	/// Builds settings for a two-player room. The Password key is added only for private rooms, and
	/// CreationTime supplies the sort order for UpdateAvailableRooms.
	/// </summary>
	RoomOptions PrepareRoomOptions(bool isPublic=true) {
		RoomOptions options = new RoomOptions();
		options.isVisible = true;
		options.isOpen = true;
		options.maxPlayers = 2;
		
		options.customRoomProperties = new ExitGames.Client.Photon.Hashtable();
		if (! isPublic) {
			options.customRoomProperties.Add("Password", PrivatePassword);
		}
		options.customRoomProperties.Add("ProposedCharacter", GameSettings.Instance.NetMyGentelmanId);
		options.customRoomProperties.Add("ProposedScene", GameSettings.Instance.NetMySceneId);
		options.customRoomProperties.Add("Grammar", GameSettings.Instance.NewGrammar ? "new" : "old");
		options.customRoomProperties.Add("Platform", Application.platform.ToString());
		options.customRoomProperties.Add("MatchVer", GameSettings.Instance.CurrentMatchVer);
		options.customRoomProperties.Add("CreationTime", PhotonNetwork.ServerTimestamp.ToString());
		options.customRoomProperties.Add("NextSceneName", NextSceneName);
		
		if (options.isVisible) {
			// Only these keys appear in lobby listings. Grammar and NextSceneName can be read only
			// after joining, which PrepareJoinAndGoToNextScene does.
			options.customRoomPropertiesForLobby = new string[] { "Password", "ProposedCharacter", "ProposedScene", "Platform", "MatchVer", "CreationTime" };
		}
		return options;
	}

	/// <summary>
	/// Used by the joining side when it completes a room. Closing and hiding the room keeps a third
	/// player out and removes it from lobby lists. The joiner then adopts the host's choices,
	/// grammar and scene.
	/// </summary>
	void PrepareJoinAndGoToNextScene() {
		Debug.Log("PrepareJoinAndGoToNextScene()");
		PhotonNetwork.room.open = false;
		PhotonNetwork.room.visible = false;
		GameSettings.Instance.NetOpponentGentelmanId = (string)PhotonNetwork.room.customProperties["ProposedCharacter"];
		GameSettings.Instance.NetOpponentSceneId = (string)PhotonNetwork.room.customProperties["ProposedScene"];
		GameSettings.Instance.NetOpponentPlatform = (string)PhotonNetwork.room.customProperties["Platform"];
		GameSettings.Instance.NetOpponentMatchVer = (string)PhotonNetwork.room.customProperties["MatchVer"];
		// The room must carry Grammar, which PrepareRoomOptions always sets.
		GameSettings.Instance.NewGrammar = ((string)PhotonNetwork.room.customProperties["Grammar"]).Equals("new");
		NextSceneName = (string)PhotonNetwork.room.customProperties["NextSceneName"];
		GoToNextScene();
	}

	/// <summary>
	/// Marks the list as received, which also moves the public search clock to full speed. It runs
	/// a deferred private join only if that mode is still active, the client is connected and no
	/// full room is held.
	/// </summary>
	void OnReceivedRoomListUpdate() {
		Debug.LogError("OnReceivedRoomListUpdate");
		IsRoomList = true;
		if (ShouldJoinOrCreatePrivateRoom) {
			ShouldJoinOrCreatePrivateRoom = false;
			if (CurrentMode == NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM && PhotonNetwork.connected) {
				if (PhotonNetwork.room == null || PhotonNetwork.room.playerCount < 2) {
					OnJoinOrCreatePrivateRoom();
				}
			}
		}
	}
	
	void OnJoinedRoom() {
		Debug.Log("OnJoinedRoom with CurrentMode: " + CurrentMode);
		switch (CurrentMode) {
		case NETMODE.CREATE_PUBLIC_ROOM:
			BeginWaitForOpponent();
			break;
		case NETMODE.CREATE_PRIVATE_ROOM:
			BeginWaitForOpponent();
			break;
		case NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM:
		// join existing room
			if (PhotonNetwork.room.playerCount == 2) {
				// opponent joined -> go to next scene
				PrepareJoinAndGoToNextScene();
			} else {
				// otherwise wait for it
				BeginWaitForOpponent();
			}
			break;
		case NETMODE.JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM:
		// join existing room
			Debug.Log("PhotonNetwork.room.playerCount " + PhotonNetwork.room.playerCount);
			if (PhotonNetwork.room.playerCount == 2) {
				// opponent joined -> go to next scene
				PrepareJoinAndGoToNextScene();
			} else {
				// otherwise wait for it
				BeginWaitForOpponent();
			}
			break;
		}
		// Stops the public search in every mode, since a room is now held.
		TimeSinceLastJoinRandomOrCustomRoom = -1;
	}

	public static bool IsConnectedInRoomAndTwoPlayers() {
		return PhotonNetwork.connected && PhotonNetwork.room != null && PhotonNetwork.room.playerCount >= 2;
	}

	/// <summary>
	/// Ends all matchmaking. Setting the mode to NONE makes PrepareRepeatLastOperation a no-op and
	/// suppresses the disconnected label.
	/// </summary>
	public void Disconnect() {
		Debug.Log("OSNetController Disconnect");
		PhotonNetwork.Disconnect();
		TimeToRepeatLastOperation = 0;
		CurrentMode = NETMODE.NONE;
	LastMode = NETMODE.NONE;
		TimeSinceCreatePublicRoom = -1;
		if (LastReconnectLeanTweanId >= 0) {
			LeanTween.cancel(LastReconnectLeanTweanId);
			LastReconnectLeanTweanId = -1;
		}
		WaitForOpponent = false;
		TimeSinceLastJoinRandomOrCustomRoom = -1;
		IsRoomList = false;
		ShouldJoinOrCreatePrivateRoom = false; 
	}

	/// <summary>
	/// Drops the connection and waiting state but keeps the stored mode, scene and password, so
	/// TryRepeatLastOperation can resume the same request.
	/// </summary>
	public void DisconnectWithoutClearMode() {
		PhotonNetwork.Disconnect();
		WaitForOpponent = false;
		TimeSinceLastJoinRandomOrCustomRoom = -1;
	}
	
	/// <summary>
	/// Lazily finds the object named "OSMAINNET", or creates it from the Resources prefab of the
	/// same name. The result is kept across scene loads and its component is cached for later
	/// calls.
	/// </summary>
	public static OSNetController Get() {
		if (Instance == null) {
			GameObject findInstance = GameObject.Find("OSMAINNET");
			// If none found, spawn a network instance
			if (! findInstance) {
				findInstance = Instantiate(Resources.Load("OSMAINNET"), Vector3.zero, Quaternion.identity) as GameObject;
				findInstance.name = "OSMAINNET";
				DontDestroyOnLoad(findInstance);
			}
			if (findInstance) {
				Instance = findInstance.GetComponent<OSNetController> ();
			}
			DontDestroyOnLoad(Instance);
		} 
		
		return Instance;
		
	}

}
