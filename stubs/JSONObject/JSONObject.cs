// Stand-in for the JSONObject plug-in's class, written from the game's calls; the parsing is
// System.Text.Json's. An object keeps its field names in `keys` and their values, in the same
// order, in `list`; an array its items in `list`; a string is in `str`, a number in `i`.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSONObject
{
	public List<JSONObject> list;
	public List<string> keys;
	public string str;
	public long i;

	public JSONObject(string str) : this(JsonNode.Parse(str))
	{
	}

	// maxDepth, storeExcessLevels and strict tune the plug-in's own parser; the whole text is read here.
	public JSONObject(string str, int maxDepth, bool storeExcessLevels, bool strict) : this(str)
	{
	}

	private JSONObject(JsonNode node)
	{
		switch (node?.GetValueKind())
		{
		case JsonValueKind.Object:
			list = new List<JSONObject>();
			keys = new List<string>();
			foreach (KeyValuePair<string, JsonNode> field in node.AsObject())
			{
				keys.Add(field.Key);
				list.Add(new JSONObject(field.Value));
			}
			break;
		case JsonValueKind.Array:
			list = new List<JSONObject>();
			foreach (JsonNode item in node.AsArray())
			{
				list.Add(new JSONObject(item));
			}
			break;
		case JsonValueKind.String:
			str = node.GetValue<string>();
			break;
		case JsonValueKind.Number:
			long whole;
			i = node.AsValue().TryGetValue(out whole) ? whole : (long)node.GetValue<double>();
			break;
		}
	}

	public JSONObject GetField(string name)
	{
		int index = keys == null ? -1 : keys.IndexOf(name);
		return index < 0 ? null : list[index];
	}

	public bool HasField(string name)
	{
		return keys != null && keys.Contains(name);
	}
}
