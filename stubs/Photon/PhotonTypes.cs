// Stand-in for PUN classic's small types (PhotonTargets, LobbyType, DisconnectCause, PhotonLogLevel,
// PhotonPlayer, RoomInfo, Room, RoomOptions), written from the game's calls. The state they hold is
// filled in by PhotonNetwork from what the relay (stubs/PhotonServer) sends.
using ExitGames.Client.Photon;

public enum PhotonTargets { All, Others, MasterClient }

public enum LobbyType : byte { Default = 0 }

public enum DisconnectCause { ExceptionOnConnect, DisconnectByServer, Exception }

public enum PhotonLogLevel { ErrorsOnly, Informational, Full }

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public Hashtable customProperties { get; internal set; }

	internal PhotonPlayer(int id, Hashtable properties)
	{
		ID = id;
		customProperties = properties ?? new Hashtable();
	}

	public override string ToString()
	{
		return "#" + ID.ToString("00");
	}
}

/// <summary>A room as the lobby lists it: only the properties named for the lobby.</summary>
public class RoomInfo
{
	protected string nameField;
	protected bool openField = true;
	protected bool visibleField = true;
	protected int playerCountField;
	protected byte maxPlayersField;
	protected Hashtable customPropertiesField = new Hashtable();

	internal RoomInfo(string name, bool open, bool visible, int playerCount, byte maxPlayers, Hashtable properties)
	{
		nameField = name;
		openField = open;
		visibleField = visible;
		playerCountField = playerCount;
		maxPlayersField = maxPlayers;
		customPropertiesField = properties ?? new Hashtable();
	}

	public string name { get { return nameField; } }
	public bool open { get { return openField; } }
	public bool visible { get { return visibleField; } }
	public int playerCount { get { return playerCountField; } }
	public Hashtable customProperties { get { return customPropertiesField; } }

	public override string ToString()
	{
		return "Room: '" + nameField + "' " + (visibleField ? "visible" : "hidden") + "," + (openField ? "open" : "closed") + " " + playerCountField + "/" + maxPlayersField;
	}
}

/// <summary>The room this client is in, with all its properties; open and visible are sent on when set.</summary>
public class Room : RoomInfo
{
	internal Room(string name, bool open, bool visible, byte maxPlayers, Hashtable properties)
		: base(name, open, visible, 0, maxPlayers, properties)
	{
	}

	internal void SetPlayerCount(int count) { playerCountField = count; }
	internal void SetState(bool open, bool visible) { openField = open; visibleField = visible; }

	public new bool open
	{
		get { return openField; }
		set { if (value != openField) { openField = value; PhotonNetwork.SendRoomState(); } }
	}

	public new bool visible
	{
		get { return visibleField; }
		set { if (value != visibleField) { visibleField = value; PhotonNetwork.SendRoomState(); } }
	}
}

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public byte maxPlayers;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}
