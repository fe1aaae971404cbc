// Stand-in for PUN classic's PhotonNetwork, written from the game's calls. It talks to the relay in
// stubs/PhotonServer (PHOTON_RELAY_HOST, default 127.0.0.1; PHOTON_RELAY_PORT, default 5055): connect
// and join the lobby, room list, create/join/join random, properties, master client, RPCs and
// network instantiation. What arrives is handled on the main thread, once a frame, before Update
// (Engine.onFrame); callbacks are message methods found by name on all active MonoBehaviours,
// as PUN does (OnJoinedLobby, OnJoinedRoom, OnPhotonPlayerConnected(PhotonPlayer), ...).
// While connected, frames keep to the wall clock (PHOTON_CLOCK_RATE times faster, default 1).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json.Nodes;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
	public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;
	/// <summary>
	/// Nothing in this stub reads offlineMode; in PUN, setting it true makes the client act as
	/// connected and run rooms locally without any server.
	/// </summary>
	public static bool offlineMode;

	enum State { Disconnected, Connecting, OnMaster, Joining, Joined }

	static State state;
	static bool insideLobby;
	static PhotonLink link;
	static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
	static int serverTimeOffset;
	static readonly Hashtable localProperties = new Hashtable();
	static RoomInfo[] roomList = new RoomInfo[0];
	static Room currentRoom;
	static int localId = -1;
	static int masterId;
	static readonly Dictionary<int, PhotonPlayer> players = new Dictionary<int, PhotonPlayer>();
	static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
	static int lastViewNumber;

	static PhotonNetwork()
	{
		Engine.onFrame += DispatchIncomingCommands;
	}

	public static bool connected { get { return state >= State.OnMaster; } }
	public static bool isMasterClient { get { return currentRoom != null && masterId == localId; } }
	public static Room room { get { return currentRoom; } }
	public static TypedLobby lobby { get { return insideLobby ? TypedLobby.Default : null; } }
	public static int ServerTimestamp { get { return unchecked(Environment.TickCount + serverTimeOffset); } }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (state != State.Disconnected)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected. Current state: " + state);
			return false;
		}
		string host = Environment.GetEnvironmentVariable("PHOTON_RELAY_HOST");
		if (string.IsNullOrEmpty(host))
		{
			host = "127.0.0.1";
		}
		int port;
		if (!int.TryParse(Environment.GetEnvironmentVariable("PHOTON_RELAY_PORT"), out port))
		{
			port = 5055;
		}
		Log("connecting to the relay at " + host + ":" + port + ", game version " + gameVersion);
		state = State.Connecting;
		link = new PhotonLink(host, port, new JsonObject { ["k"] = "hello", ["ver"] = gameVersion }, inbox, Receive);
		return true;
	}

	public static void Disconnect()
	{
		if (state == State.Disconnected)
		{
			return;
		}
		Log("disconnecting");
		Drop();
		inbox.Enqueue(() => SendMonoMessage("OnDisconnectedFromPhoton"));
	}

	public static bool LeaveLobby()
	{
		if (!insideLobby || state != State.OnMaster)
		{
			return false;
		}
		insideLobby = false;
		roomList = new RoomInfo[0];
		link.Send(new JsonObject { ["k"] = "leaveLobby" });
		inbox.Enqueue(() => SendMonoMessage("OnLeftLobby"));
		return true;
	}

	public static RoomInfo[] GetRoomList()
	{
		return (RoomInfo[])roomList.Clone();
	}

	/// <summary>
	/// typedLobby is ignored here, and each room goes into the one lobby of its game version; in
	/// PUN it picks the lobby that lists the room.
	/// </summary>
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		RoomOptions options = roomOptions ?? new RoomOptions();
		JsonArray lobbyKeys = new JsonArray();
		foreach (string key in options.customRoomPropertiesForLobby ?? new string[0])
		{
			lobbyKeys.Add(key);
		}
		return Request(new JsonObject
		{
			["k"] = "create", ["name"] = roomName, ["open"] = options.isOpen, ["visible"] = options.isVisible, ["max"] = options.maxPlayers,
			["props"] = PhotonLink.Encode(options.customRoomProperties ?? new Hashtable()), ["lobbyKeys"] = lobbyKeys
		});
	}

	public static bool JoinRoom(string roomName)
	{
		if (string.IsNullOrEmpty(roomName))
		{
			Debug.LogError("JoinRoom failed. A roomname is required.");
			return false;
		}
		return Request(new JsonObject { ["k"] = "join", ["name"] = roomName });
	}

	public static bool JoinRandomRoom()
	{
		return Request(new JsonObject { ["k"] = "joinRandom" });
	}

	static bool Request(JsonObject operation)
	{
		if (state != State.OnMaster)
		{
			Debug.LogError((string)operation["k"] + " failed. The client is not ready for matchmaking. Current state: " + state);
			return false;
		}
		operation["player"] = PhotonLink.Encode(localProperties);
		state = State.Joining;
		link.Send(operation);
		return true;
	}

	public static void SetPlayerCustomProperties(Hashtable customProperties)
	{
		if (customProperties == null)
		{
			return;
		}
		foreach (var pair in customProperties)
		{
			if (pair.Value == null)
			{
				localProperties.Remove(pair.Key);
			}
			else
			{
				localProperties[pair.Key] = pair.Value;
			}
		}
		if (state == State.Joined)
		{
			link.Send(new JsonObject { ["k"] = "setPlayer", ["props"] = PhotonLink.Encode(customProperties) });
			SendMonoMessage("OnPhotonPlayerPropertiesChanged", (object)new object[] { players[localId], customProperties });
		}
	}

	internal static void SendRoomState()
	{
		if (state == State.Joined)
		{
			link.Send(new JsonObject { ["k"] = "setRoom", ["open"] = currentRoom.open, ["visible"] = currentRoom.visible });
		}
	}

	// Every command is written to the socket and flushed when it is made, so nothing waits here.
	public static void SendOutgoingCommands()
	{
	}

	/// <summary>
	/// group is ignored here, and no OnPhotonInstantiate message is sent to the new object; in PUN
	/// the group sets the interest group of the instantiation event, and OnPhotonInstantiate runs
	/// on the new object's scripts on every client.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		if (state != State.Joined)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current state: " + state);
			return null;
		}
		GameObject go = InstantiateLocally(prefabName, position, rotation);
		if (go == null)
		{
			return null;
		}
		JsonArray ids = new JsonArray();
		foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>())
		{
			view.viewID = localId * 1000 + ++lastViewNumber;
			views[view.viewID] = view;
			ids.Add(view.viewID);
		}
		link.Send(new JsonObject
		{
			["k"] = "inst", ["prefab"] = prefabName, ["views"] = ids,
			["pos"] = new JsonArray(position.x, position.y, position.z),
			["rot"] = new JsonArray(rotation.x, rotation.y, rotation.z, rotation.w)
		});
		return go;
	}

	static GameObject InstantiateLocally(string prefabName, Vector3 position, Quaternion rotation)
	{
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
			return null;
		}
		return UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
	}

	/// <summary>
	/// Any client may destroy any networked object here; PUN refuses and logs an error unless the
	/// caller owns the object's views or is the master client.
	/// </summary>
	public static void Destroy(GameObject targetGo)
	{
		if (targetGo == null)
		{
			return;
		}
		JsonArray ids = new JsonArray();
		foreach (PhotonView view in targetGo.GetComponentsInChildren<PhotonView>())
		{
			if (views.Remove(view.viewID))
			{
				ids.Add(view.viewID);
			}
		}
		if (state == State.Joined && ids.Count > 0)
		{
			link.Send(new JsonObject { ["k"] = "destroy", ["views"] = ids });
		}
		UnityEngine.Object.Destroy(targetGo);
	}

	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		bool runHere = target == PhotonTargets.All || (target == PhotonTargets.MasterClient && isMasterClient);
		if (state != State.Joined)
		{
			Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
		}
		else if (!(target == PhotonTargets.MasterClient && isMasterClient))
		{
			JsonArray args = new JsonArray();
			foreach (object parameter in parameters)
			{
				args.Add(PhotonLink.Encode(parameter));
			}
			link.Send(new JsonObject
			{
				["k"] = "rpc", ["view"] = view.viewID, ["name"] = methodName, ["args"] = args,
				["to"] = target == PhotonTargets.MasterClient ? "master" : "others"
			});
		}
		if (runHere)
		{
			ExecuteRpc(view, methodName, parameters);
		}
	}

	/// <summary>The pump: handles what the relay sent, on the main thread. Registered with Engine.onFrame.</summary>
	public static void DispatchIncomingCommands()
	{
		KeepToWallClock();
		for (int count = inbox.Count; count > 0; count--)
		{
			Action item;
			if (!inbox.TryDequeue(out item))
			{
				break;
			}
			try
			{
				item();
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}
	}

	static void Receive(PhotonLink from, JsonObject msg)
	{
		if (from != link)
		{
			return;
		}
		if (logLevel == PhotonLogLevel.Full)
		{
			Debug.Log("PUN received: " + msg.ToJsonString());
		}
		PhotonPlayer player;
		switch ((string)msg["k"])
		{
			case "_failed":
				Debug.LogError("Cannot connect to the relay: " + (string)msg["msg"]);
				Drop();
				SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
				break;
			case "_lost":
				Log("connection to the relay lost");
				Drop();
				SendMonoMessage("OnConnectionFail", Enum.Parse<DisconnectCause>((string)msg["cause"]));
				SendMonoMessage("OnDisconnectedFromPhoton");
				break;
			// The lobby is always joined right after the welcome, and OnConnectedToMaster is never
			// sent; in PUN that happens only with autoJoinLobby on, and with it off
			// OnConnectedToMaster is sent instead.
			case "welcome":
				serverTimeOffset = unchecked((int)msg["time"] - Environment.TickCount);
				state = State.OnMaster;
				link.Send(new JsonObject { ["k"] = "joinLobby" });
				break;
			case "lobby":
				insideLobby = true;
				SendMonoMessage("OnJoinedLobby");
				break;
			case "rooms":
				if (insideLobby)
				{
					List<RoomInfo> list = new List<RoomInfo>();
					foreach (JsonNode r in msg["list"].AsArray())
					{
						list.Add(new RoomInfo((string)r["name"], (bool)r["open"], (bool)r["visible"], (int)r["count"], (byte)(int)r["max"], (Hashtable)PhotonLink.Decode(r["props"])));
					}
					roomList = list.ToArray();
					SendMonoMessage("OnReceivedRoomListUpdate");
				}
				break;
			case "joined":
				JsonNode joinedRoom = msg["room"];
				Log("joined room " + (string)joinedRoom["name"]);
				state = State.Joined;
				insideLobby = false;
				roomList = new RoomInfo[0];
				localId = (int)msg["actor"];
				masterId = (int)msg["master"];
				lastViewNumber = 0;
				currentRoom = new Room((string)joinedRoom["name"], (bool)joinedRoom["open"], (bool)joinedRoom["visible"], (byte)(int)joinedRoom["max"], (Hashtable)PhotonLink.Decode(joinedRoom["props"]));
				players.Clear();
				foreach (JsonNode p in msg["players"].AsArray())
				{
					int id = (int)p["id"];
					players[id] = new PhotonPlayer(id, id == localId ? localProperties : (Hashtable)PhotonLink.Decode(p["props"]));
				}
				currentRoom.SetPlayerCount(players.Count);
				if ((bool)msg["created"])
				{
					SendMonoMessage("OnCreatedRoom");
				}
				SendMonoMessage("OnJoinedRoom");
				break;
			case "failed":
				state = State.OnMaster;
				string op = (string)msg["op"];
				object[] cause = { (short)(int)msg["code"], (string)msg["msg"] };
				Log(op + " failed: " + cause[1]);
				SendMonoMessage(op == "create" ? "OnPhotonCreateRoomFailed" : op == "join" ? "OnPhotonJoinRoomFailed" : "OnPhotonRandomJoinFailed", (object)cause);
				break;
			case "playerJoined":
				player = new PhotonPlayer((int)msg["id"], (Hashtable)PhotonLink.Decode(msg["props"]));
				players[player.ID] = player;
				currentRoom.SetPlayerCount(players.Count);
				SendMonoMessage("OnPhotonPlayerConnected", player);
				break;
			case "playerLeft":
				int leftId = (int)msg["id"];
				if (!players.TryGetValue(leftId, out player))
				{
					player = new PhotonPlayer(leftId, null);
				}
				players.Remove(leftId);
				currentRoom.SetPlayerCount(players.Count);
				foreach (PhotonView view in new List<PhotonView>(views.Values))
				{
					if (view.viewID / 1000 == leftId)
					{
						DestroyView(view.viewID);
					}
				}
				SendMonoMessage("OnPhotonPlayerDisconnected", player);
				break;
			case "master":
				masterId = (int)msg["id"];
				players.TryGetValue(masterId, out player);
				SendMonoMessage("OnMasterClientSwitched", player);
				break;
			case "roomState":
				currentRoom.SetState((bool)msg["open"], (bool)msg["visible"]);
				break;
			case "playerProps":
				if (players.TryGetValue((int)msg["id"], out player))
				{
					Hashtable changes = (Hashtable)PhotonLink.Decode(msg["props"]);
					foreach (var pair in changes)
					{
						// A key that arrives with a null value is kept here with null; PUN removes
						// keys set to null from a player's custom properties.
						player.customProperties[pair.Key] = pair.Value;
					}
					SendMonoMessage("OnPhotonPlayerPropertiesChanged", (object)new object[] { player, changes });
				}
				break;
			case "rpc":
				PhotonView target;
				if (views.TryGetValue((int)msg["view"], out target) && target != null)
				{
					JsonArray args = msg["args"].AsArray();
					object[] parameters = new object[args.Count];
					for (int i = 0; i < parameters.Length; i++)
					{
						parameters[i] = PhotonLink.Decode(args[i]);
					}
					ExecuteRpc(target, (string)msg["name"], parameters);
				}
				else
				{
					Debug.LogWarning("Received RPC \"" + (string)msg["name"] + "\" for viewID " + (int)msg["view"] + " but this PhotonView does not exist!");
				}
				break;
			case "inst":
				JsonArray pos = msg["pos"].AsArray();
				JsonArray rot = msg["rot"].AsArray();
				GameObject go = InstantiateLocally((string)msg["prefab"], new Vector3((float)pos[0], (float)pos[1], (float)pos[2]), new Quaternion((float)rot[0], (float)rot[1], (float)rot[2], (float)rot[3]));
				if (go != null)
				{
					JsonArray ids = msg["views"].AsArray();
					PhotonView[] goViews = go.GetComponentsInChildren<PhotonView>();
					for (int i = 0; i < goViews.Length && i < ids.Count; i++)
					{
						goViews[i].viewID = (int)ids[i];
						views[goViews[i].viewID] = goViews[i];
					}
				}
				break;
			case "destroy":
				foreach (JsonNode id in msg["views"].AsArray())
				{
					DestroyView((int)id);
				}
				break;
		}
	}

	// While a connection to the relay is open, game time keeps to the wall clock, as on a player's
	// machine, so that two games and the relay meet in the same time; offline, frames run freely.
	// PHOTON_CLOCK_RATE (default 1) runs it that many times faster; games that meet need the same.
	static System.Diagnostics.Stopwatch wallClock;
	static float wallClockStart;
	static double clockRate;

	static void KeepToWallClock()
	{
		if (link == null)
		{
			wallClock = null;
			return;
		}
		if (wallClock == null)
		{
			wallClock = System.Diagnostics.Stopwatch.StartNew();
			wallClockStart = Time.unscaledTime;
			if (!double.TryParse(Environment.GetEnvironmentVariable("PHOTON_CLOCK_RATE"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out clockRate) || clockRate <= 0)
			{
				clockRate = 1;
			}
		}
		double ahead = (Time.unscaledTime - wallClockStart) / clockRate - wallClock.Elapsed.TotalSeconds;
		if (ahead > 0)
		{
			System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
		}
	}

	static void DestroyView(int viewID)
	{
		PhotonView view;
		if (views.TryGetValue(viewID, out view))
		{
			views.Remove(viewID);
			if (view != null)
			{
				UnityEngine.Object.Destroy(view.gameObject);
			}
		}
	}

	// Closes the connection and leaves the room: what was network-instantiated is destroyed.
	static void Drop()
	{
		link.Close();
		link = null;
		state = State.Disconnected;
		insideLobby = false;
		roomList = new RoomInfo[0];
		currentRoom = null;
		players.Clear();
		localId = -1;
		masterId = 0;
		foreach (int viewID in new List<int>(views.Keys))
		{
			DestroyView(viewID);
		}
	}

	static void ExecuteRpc(PhotonView view, string methodName, object[] parameters)
	{
		bool found = false;
		foreach (MonoBehaviour behaviour in view.GetComponents<MonoBehaviour>())
		{
			MethodInfo method = FindMethod(behaviour.GetType(), methodName, parameters, true);
			if (method != null)
			{
				found = true;
				Call(behaviour, method, parameters);
			}
		}
		if (!found)
		{
			List<string> types = new List<string>();
			foreach (object parameter in parameters)
			{
				types.Add(parameter == null ? "null" : parameter.GetType().Name);
			}
			Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute that takes " + parameters.Length + " argument(s): " + string.Join(", ", types));
		}
	}

	// A PUN callback: every active MonoBehaviour with a method of that name gets it, with the
	// arguments if the method takes them, or without if it takes none.
	static void SendMonoMessage(string methodName, params object[] args)
	{
		foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (behaviour == null)
			{
				continue;
			}
			MethodInfo method = FindMethod(behaviour.GetType(), methodName, args, false);
			if (method != null)
			{
				Call(behaviour, method, args);
			}
		}
	}

	static MethodInfo FindMethod(Type type, string name, object[] args, bool rpc)
	{
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (method.Name == name && (rpc ? method.IsDefined(typeof(PunRPC), true) && Fits(method, args) : Fits(method, args) || method.GetParameters().Length == 0))
				{
					return method;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Argument counts must match exactly, so a [PunRPC] method whose last parameter is a
	/// PhotonMessageInfo is never found here, while PUN fills that parameter with the sender and
	/// timestamp.
	/// </summary>
	static bool Fits(MethodInfo method, object[] args)
	{
		ParameterInfo[] parameters = method.GetParameters();
		if (parameters.Length != args.Length)
		{
			return false;
		}
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == null ? parameters[i].ParameterType.IsValueType : !parameters[i].ParameterType.IsInstanceOfType(args[i]))
			{
				return false;
			}
		}
		return true;
	}

	static void Call(MonoBehaviour behaviour, MethodInfo method, object[] args)
	{
		try
		{
			method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogError(e.InnerException.ToString());
		}
	}

	static void Log(string text)
	{
		if (logLevel >= PhotonLogLevel.Informational)
		{
			Debug.Log("PUN: " + text);
		}
	}
}
