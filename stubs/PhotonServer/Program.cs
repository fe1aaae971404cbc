// Stand-in for the Photon cloud that PUN classic connects to, written from the game's calls: a small
// relay on 127.0.0.1. Listens on PHOTON_RELAY_HOST (default 127.0.0.1) and the port given as the first
// argument or in PHOTON_RELAY_PORT (default 5055; 0 picks a free one, printed at start).
// One JSON object a line. Per game version: a lobby with the room list and the lobby-visible room
// properties; create/join by name, join random, refused when full or closed (random: also hidden);
// room and player custom properties; the master client; players joining and leaving (a dropped
// socket leaves); RPCs to the others or to the master; network instantiations forwarded and kept
// for players who join later until destroyed or their owner leaves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

static class Relay
{
	class Peer
	{
		public StreamWriter Writer;
		public string Version = "";
		public bool InLobby;
		public Room Room;
		public int Actor;
		public Dictionary<string, JsonNode[]> Props = new Dictionary<string, JsonNode[]>();
	}

	class Room
	{
		public string Name, Version;
		public bool Open, Visible;
		public int Max, NextActor, Master;
		public Dictionary<string, JsonNode[]> Props = new Dictionary<string, JsonNode[]>();
		public List<string> LobbyKeys = new List<string>();
		public List<Peer> Players = new List<Peer>();
		public List<JsonObject> Instantiated = new List<JsonObject>();
	}

	static readonly object Gate = new object();
	static readonly List<Peer> Peers = new List<Peer>();
	static readonly Dictionary<string, Room> Rooms = new Dictionary<string, Room>();

	static void Main(string[] args)
	{
		string host = Environment.GetEnvironmentVariable("PHOTON_RELAY_HOST");
		string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PHOTON_RELAY_PORT");
		TcpListener listener = new TcpListener(IPAddress.Parse(string.IsNullOrEmpty(host) ? "127.0.0.1" : host), string.IsNullOrEmpty(port) ? 5055 : int.Parse(port));
		listener.Start();
		Console.WriteLine("relay listening on " + listener.LocalEndpoint);
		while (true)
		{
			TcpClient tcp = listener.AcceptTcpClient();
			new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
		}
	}

	static void Serve(TcpClient tcp)
	{
		tcp.NoDelay = true;
		Peer peer = new Peer { Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) };
		lock (Gate)
		{
			Peers.Add(peer);
		}
		try
		{
			StreamReader reader = new StreamReader(tcp.GetStream(), new UTF8Encoding(false));
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (line.Length > 0)
				{
					JsonObject msg = JsonNode.Parse(line).AsObject();
					lock (Gate)
					{
						Handle(peer, msg);
					}
				}
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("peer dropped: " + e.Message);
		}
		lock (Gate)
		{
			Peers.Remove(peer);
			if (peer.Room != null)
			{
				Leave(peer);
			}
		}
		tcp.Close();
	}

	static void Handle(Peer peer, JsonObject msg)
	{
		Room room;
		string kind = (string)msg["k"];
		if (peer.Room != null && (kind == "create" || kind == "join" || kind == "joinRandom"))
		{
			Fail(peer, kind, -3, "Operation not allowed in the current state: already in a room");
			return;
		}
		switch (kind)
		{
			// The hello carries only the game version, and one socket serves lobby and rooms
			// alike; the Photon cloud also needs an application id and region, and moves the
			// client from a name server to a master server and then to a separate game server for
			// each room.
			case "hello":
				peer.Version = (string)msg["ver"] ?? "";
				Send(peer, new JsonObject { ["k"] = "welcome", ["time"] = Environment.TickCount });
				break;
			case "joinLobby":
				peer.InLobby = true;
				Send(peer, new JsonObject { ["k"] = "lobby" });
				SendRoomList(peer);
				break;
			case "leaveLobby":
				peer.InLobby = false;
				break;
			case "create":
				string name = (string)msg["name"] ?? Guid.NewGuid().ToString();
				if (Rooms.ContainsKey(Key(peer.Version, name)))
				{
					Fail(peer, "create", 32766, "A game with the specified id already exist.");
					break;
				}
				room = new Room { Name = name, Version = peer.Version, Open = (bool)msg["open"], Visible = (bool)msg["visible"], Max = (int)msg["max"] };
				Merge(room.Props, msg["props"]);
				foreach (JsonNode key in msg["lobbyKeys"].AsArray())
				{
					room.LobbyKeys.Add((string)key);
				}
				Rooms[Key(room.Version, name)] = room;
				Console.WriteLine("room created: " + name);
				Enter(peer, room, msg, true);
				break;
			case "join":
				Rooms.TryGetValue(Key(peer.Version, (string)msg["name"]), out room);
				if (room == null)
				{
					Fail(peer, "join", 32758, "Game does not exist");
				}
				else if (!room.Open)
				{
					Fail(peer, "join", 32764, "Game closed");
				}
				else if (room.Max > 0 && room.Players.Count >= room.Max)
				{
					Fail(peer, "join", 32765, "Game full");
				}
				else
				{
					Enter(peer, room, msg, false);
				}
				break;
			case "joinRandom":
				foreach (Room candidate in Rooms.Values)
				{
					if (candidate.Version == peer.Version && candidate.Open && candidate.Visible && (candidate.Max == 0 || candidate.Players.Count < candidate.Max))
					{
						Enter(peer, candidate, msg, false);
						return;
					}
				}
				Fail(peer, "joinRandom", 32760, "No match found");
				break;
			case "setRoom":
				if ((room = peer.Room) != null)
				{
					room.Open = (bool)msg["open"];
					room.Visible = (bool)msg["visible"];
					ToOthers(peer, new JsonObject { ["k"] = "roomState", ["open"] = room.Open, ["visible"] = room.Visible });
					LobbyChanged(room.Version);
				}
				break;
			case "setPlayer":
				Merge(peer.Props, msg["props"]);
				if (peer.Room != null)
				{
					ToOthers(peer, new JsonObject { ["k"] = "playerProps", ["id"] = peer.Actor, ["props"] = msg["props"].DeepClone() });
				}
				break;
			case "rpc":
				if ((room = peer.Room) != null)
				{
					msg["sender"] = peer.Actor;
					if ((string)msg["to"] == "master")
					{
						Send(room.Players.Find(p => p.Actor == room.Master), msg);
					}
					else
					{
						ToOthers(peer, msg);
					}
				}
				break;
			case "inst":
				if ((room = peer.Room) != null)
				{
					msg["actor"] = peer.Actor;
					room.Instantiated.Add(msg);
					ToOthers(peer, msg);
				}
				break;
			case "destroy":
				if ((room = peer.Room) != null)
				{
					HashSet<int> ids = new HashSet<int>();
					foreach (JsonNode id in msg["views"].AsArray())
					{
						ids.Add((int)id);
					}
					room.Instantiated.RemoveAll(inst => inst["views"].AsArray().Any(id => ids.Contains((int)id)));
					ToOthers(peer, msg);
				}
				break;
		}
	}

	static void Enter(Peer peer, Room room, JsonObject msg, bool created)
	{
		Merge(peer.Props, msg["player"]);
		peer.InLobby = false;
		peer.Room = room;
		peer.Actor = ++room.NextActor;
		room.Players.Add(peer);
		if (room.Master == 0)
		{
			room.Master = peer.Actor;
		}
		Console.WriteLine("player " + peer.Actor + " joined " + room.Name);
		JsonArray players = new JsonArray();
		foreach (Peer p in room.Players)
		{
			players.Add(new JsonObject { ["id"] = p.Actor, ["props"] = Table(p.Props, null) });
		}
		Send(peer, new JsonObject
		{
			["k"] = "joined", ["created"] = created, ["actor"] = peer.Actor, ["master"] = room.Master, ["players"] = players,
			["room"] = new JsonObject { ["name"] = room.Name, ["open"] = room.Open, ["visible"] = room.Visible, ["max"] = room.Max, ["props"] = Table(room.Props, null) }
		});
		foreach (JsonObject inst in room.Instantiated)
		{
			Send(peer, inst);
		}
		ToOthers(peer, new JsonObject { ["k"] = "playerJoined", ["id"] = peer.Actor, ["props"] = Table(peer.Props, null) });
		LobbyChanged(room.Version);
	}

	static void Leave(Peer peer)
	{
		Room room = peer.Room;
		room.Players.Remove(peer);
		peer.Room = null;
		room.Instantiated.RemoveAll(inst => (int)inst["actor"] == peer.Actor);
		Console.WriteLine("player " + peer.Actor + " left " + room.Name);
		if (room.Players.Count == 0)
		{
			Rooms.Remove(Key(room.Version, room.Name));
		}
		else
		{
			foreach (Peer p in room.Players)
			{
				Send(p, new JsonObject { ["k"] = "playerLeft", ["id"] = peer.Actor });
			}
			if (room.Master == peer.Actor)
			{
				room.Master = room.Players[0].Actor;
				foreach (Peer p in room.Players)
				{
					room.Master = Math.Min(room.Master, p.Actor);
				}
				foreach (Peer p in room.Players)
				{
					Send(p, new JsonObject { ["k"] = "master", ["id"] = room.Master });
				}
			}
		}
		LobbyChanged(room.Version);
	}

	static void LobbyChanged(string version)
	{
		foreach (Peer p in Peers)
		{
			if (p.InLobby && p.Version == version)
			{
				SendRoomList(p);
			}
		}
	}

	/// <summary>
	/// The whole list of the version's visible rooms is sent each time; Photon sends the full list
	/// once on joining the lobby and afterwards only the rooms that changed or were removed.
	/// </summary>
	static void SendRoomList(Peer peer)
	{
		JsonArray list = new JsonArray();
		foreach (Room room in Rooms.Values)
		{
			if (room.Version == peer.Version && room.Visible)
			{
				list.Add(new JsonObject
				{
					["name"] = room.Name, ["open"] = room.Open, ["visible"] = room.Visible, ["count"] = room.Players.Count, ["max"] = room.Max,
					["props"] = Table(room.Props, room.LobbyKeys)
				});
			}
		}
		Send(peer, new JsonObject { ["k"] = "rooms", ["list"] = list });
	}

	static void Fail(Peer peer, string op, int code, string text)
	{
		Send(peer, new JsonObject { ["k"] = "failed", ["op"] = op, ["code"] = code, ["msg"] = text });
	}

	static string Key(string version, string name)
	{
		return version + "\n" + name;
	}

	// Properties come as {"h":[[key, value], ...]} (tagged values, see stubs/Photon/PhotonLink.cs);
	// a null value removes the key.
	static void Merge(Dictionary<string, JsonNode[]> props, JsonNode table)
	{
		if (table == null)
		{
			return;
		}
		foreach (JsonNode pair in table["h"].AsArray())
		{
			string key = pair[0].ToJsonString();
			if (pair[1] == null)
			{
				props.Remove(key);
			}
			else
			{
				props[key] = new JsonNode[] { pair[0].DeepClone(), pair[1].DeepClone() };
			}
		}
	}

	static JsonObject Table(Dictionary<string, JsonNode[]> props, List<string> onlyKeys)
	{
		JsonArray pairs = new JsonArray();
		foreach (JsonNode[] pair in props.Values)
		{
			if (onlyKeys == null || (pair[0].GetValueKind() == JsonValueKind.String && onlyKeys.Contains((string)pair[0])))
			{
				pairs.Add(new JsonArray(pair[0].DeepClone(), pair[1].DeepClone()));
			}
		}
		return new JsonObject { ["h"] = pairs };
	}

	static void ToOthers(Peer peer, JsonObject msg)
	{
		foreach (Peer p in peer.Room.Players)
		{
			if (p != peer)
			{
				Send(p, msg);
			}
		}
	}

	static void Send(Peer peer, JsonObject msg)
	{
		if (peer == null)
		{
			return;
		}
		try
		{
			peer.Writer.Write(msg.ToJsonString() + "\n");
			peer.Writer.Flush();
		}
		catch (Exception)
		{
			// its reader notices the drop and makes it leave
		}
	}
}
