// Stand-in for PUN classic's network peer, written from the game's calls: one TCP connection to the
// relay (stubs/PhotonServer), one JSON object a line. A background thread connects and reads; what it
// reads is queued and handled on the main thread by PhotonNetwork.DispatchIncomingCommands.
// Values (RPC arguments, properties) travel with type tags so the other side gets the same types.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using ExitGames.Client.Photon;

internal sealed class PhotonLink
{
	readonly string host;
	readonly int port;
	readonly JsonObject hello;
	readonly ConcurrentQueue<Action> inbox;
	readonly Action<PhotonLink, JsonObject> receive;
	readonly object writeLock = new object();
	TcpClient tcp;
	StreamWriter writer;
	volatile bool closed;

	public PhotonLink(string host, int port, JsonObject hello, ConcurrentQueue<Action> inbox, Action<PhotonLink, JsonObject> receive)
	{
		this.host = host;
		this.port = port;
		this.hello = hello;
		this.inbox = inbox;
		this.receive = receive;
		new Thread(Run) { IsBackground = true, Name = "PhotonLink" }.Start();
	}

	void Run()
	{
		try
		{
			tcp = new TcpClient { NoDelay = true };
			tcp.Connect(host, port);
			lock (writeLock)
			{
				if (closed)
				{
					tcp.Close();
					return;
				}
				writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false));
			}
		}
		catch (Exception e)
		{
			Post(new JsonObject { ["k"] = "_failed", ["msg"] = e.Message });
			return;
		}
		Send(hello);
		string cause = "DisconnectByServer";
		try
		{
			StreamReader reader = new StreamReader(tcp.GetStream(), new UTF8Encoding(false));
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (line.Length > 0)
				{
					Post(JsonNode.Parse(line).AsObject());
				}
			}
		}
		catch (Exception)
		{
			cause = "Exception";
		}
		Post(new JsonObject { ["k"] = "_lost", ["cause"] = cause });
	}

	void Post(JsonObject msg)
	{
		if (!closed)
		{
			inbox.Enqueue(() => receive(this, msg));
		}
	}

	public void Send(JsonObject msg)
	{
		lock (writeLock)
		{
			if (writer == null || closed)
			{
				return;
			}
			try
			{
				writer.Write(msg.ToJsonString());
				writer.Write('\n');
				writer.Flush();
			}
			catch (Exception)
			{
				// the reader thread reports the lost connection
			}
		}
	}

	public void Close()
	{
		closed = true;
		lock (writeLock)
		{
			try { tcp?.Close(); } catch (Exception) { }
		}
	}

	// ---- values with type tags ----

	static readonly string[] Tags = { "i", "f", "d", "l", "s", "b", "str", "bool", "h", "o" };
	static readonly Type[] TagTypes = { typeof(int), typeof(float), typeof(double), typeof(long), typeof(short), typeof(byte), typeof(string), typeof(bool), typeof(Hashtable), typeof(object) };

	static string TagOf(Type t)
	{
		int i = Array.IndexOf(TagTypes, t);
		return i >= 0 ? Tags[i] : "o";
	}

	public static JsonNode Encode(object value)
	{
		switch (value)
		{
			case null: return null;
			case string s: return JsonValue.Create(s);
			case bool b: return JsonValue.Create(b);
			case int v: return new JsonObject { ["i"] = v };
			case float v: return new JsonObject { ["f"] = v };
			case double v: return new JsonObject { ["d"] = v };
			case long v: return new JsonObject { ["l"] = v };
			case short v: return new JsonObject { ["s"] = v };
			case byte v: return new JsonObject { ["b"] = v };
			case Hashtable h:
			{
				JsonArray pairs = new JsonArray();
				foreach (var pair in h)
				{
					pairs.Add(new JsonArray(Encode(pair.Key), Encode(pair.Value)));
				}
				return new JsonObject { ["h"] = pairs };
			}
			case Array a:
			{
				JsonArray items = new JsonArray();
				foreach (object item in a)
				{
					items.Add(Encode(item));
				}
				return new JsonObject { ["a"] = TagOf(a.GetType().GetElementType()), ["v"] = items };
			}
		}
		// Any type outside these cases throws, including Vector3 and Quaternion, which PUN classic
		// sends as registered custom types.
		throw new ArgumentException("Photon stand-in cannot send a value of type " + value.GetType());
	}

	public static object Decode(JsonNode node)
	{
		if (node == null)
		{
			return null;
		}
		if (node is JsonValue v)
		{
			return v.GetValueKind() == System.Text.Json.JsonValueKind.String ? (object)v.GetValue<string>() : v.GetValue<bool>();
		}
		JsonObject o = node.AsObject();
		if (o["h"] is JsonArray pairs)
		{
			Hashtable h = new Hashtable();
			foreach (JsonNode pair in pairs)
			{
				h[Decode(pair[0])] = Decode(pair[1]);
			}
			return h;
		}
		if (o["a"] != null)
		{
			JsonArray items = o["v"].AsArray();
			Array a = Array.CreateInstance(TagTypes[Array.IndexOf(Tags, (string)o["a"])], items.Count);
			for (int i = 0; i < items.Count; i++)
			{
				a.SetValue(Decode(items[i]), i);
			}
			return a;
		}
		foreach (var tagged in o)
		{
			switch (tagged.Key)
			{
				case "i": return tagged.Value.GetValue<int>();
				case "f": return tagged.Value.GetValue<float>();
				case "d": return tagged.Value.GetValue<double>();
				case "l": return tagged.Value.GetValue<long>();
				case "s": return tagged.Value.GetValue<short>();
				case "b": return tagged.Value.GetValue<byte>();
			}
		}
		throw new ArgumentException("Photon stand-in received an unknown value: " + node.ToJsonString());
	}
}
