// Stand-in for the game's server: reads the master tables that ship in the bundles (asset List_<Table>, {"list":[rows]})
// for the prices, rewards and first equipment; a table or field that is not there gives the fallback.
using System.Text.Json.Nodes;

static class Master
{
	public static Assets Data;

	public static List<JsonObject> Rows(string table)
	{
		JsonNode node;
		if (Data == null || !Data.Files.TryGetValue("List_" + table, out node) || node?["list"] is not JsonArray list)
			return new List<JsonObject>();
		return list.OfType<JsonObject>().ToList();
	}

	public static JsonObject Row(string table, int id)
	{
		return Rows(table).FirstOrDefault(r => Int(r, "id") == id);
	}

	public static int Int(JsonNode row, string key, int fallback = 0) { return Num(row?[key], fallback); }

	public static float Float(JsonNode row, string key, float fallback)
	{
		var v = row?[key] as JsonValue;
		double d;
		return v != null && v.TryGetValue(out d) ? (float)d : fallback;
	}

	static int Num(JsonNode node, int fallback)
	{
		var v = node as JsonValue;
		int i; double d;
		return v == null ? fallback : v.TryGetValue(out i) ? i : v.TryGetValue(out d) ? (int)d : fallback;
	}

	public static List<int> Ints(JsonNode row, string key)
	{
		return row?[key] is JsonArray a ? a.Select(v => Num(v, 0)).ToList() : new List<int>();
	}

	// A row of List_ConstValue (ids of BCR_Define_ConstValue).
	public static int Const(int id, int fallback)
	{
		return Int(Row("ConstValue", id), "value", fallback);
	}

	public static List<int> Ids(string table, params int[] fallback)
	{
		var ids = Rows(table).Select(r => Int(r, "id")).ToList();
		return ids.Count > 0 ? ids : fallback.ToList();
	}
}
