// Stand-in for the game's server: the asset catalogue (AssetManagement.bytes) and the bundles, built at start
// from src/Bundles/<bundle>/ (<asset>.json a file, scenes.txt a scene a line, tag.txt the install tag).
using System.Text;
using System.Text.Json.Nodes;

/// <summary>
/// Hashes every file's relative path and bytes (FNV-1a, in ordinal order) into an odd positive
/// Version. It then writes each folder's JSON assets and scenes into a count-prefixed binary
/// catalogue and one JSON bundle per folder.
/// </summary>
class Assets
{
	public readonly int Version;
	public readonly byte[] Catalogue;
	public readonly Dictionary<string, byte[]> Bundles = new Dictionary<string, byte[]>();
	public readonly Dictionary<string, JsonNode> Files = new Dictionary<string, JsonNode>();

	public Assets(string dir)
	{
		var folders = Directory.Exists(dir) ? Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.Ordinal).ToList() : new List<string>();
		uint hash = 2166136261;
		foreach (var f in folders.SelectMany(d => Directory.GetFiles(d).OrderBy(x => x, StringComparer.Ordinal)))
			foreach (byte b in Encoding.UTF8.GetBytes(Path.GetRelativePath(dir, f)).Concat(File.ReadAllBytes(f)))
				hash = (hash ^ b) * 16777619;
		Version = (int)(hash & 0x7fffffff) | 1;

		var bundles = new MemoryStream(); var assets = new MemoryStream(); var scenes = new MemoryStream();
		var wb = new BinaryWriter(bundles); var wa = new BinaryWriter(assets); var ws = new BinaryWriter(scenes);
		int na = 0, ns = 0;
		foreach (var d in folders)
		{
			string name = Path.GetFileName(d);
			var json = new JsonObject(); var list = new JsonArray();
			foreach (var f in Directory.GetFiles(d, "*.json").OrderBy(x => x, StringComparer.Ordinal))
			{
				string asset = Path.GetFileNameWithoutExtension(f);
				var node = JsonNode.Parse(File.ReadAllText(f));
				Files[asset] = node;
				json[asset] = node?.DeepClone();
				wa.Write(asset); wa.Write(name); wa.Write("Assets/Bundles/" + name + "/" + asset); na++;
			}
			foreach (var s in Lines(Path.Combine(d, "scenes.txt")))
			{
				list.Add(s);
				ws.Write(s); ws.Write(name); ws.Write("Assets/Bundles/" + name + "/" + s + ".unity"); ns++;
			}
			string tag = Lines(Path.Combine(d, "tag.txt")).FirstOrDefault() ?? "ALL";
			wb.Write(name); wb.Write(Version); wb.Write(""); wb.Write(tag);
			Bundles[name] = Encoding.UTF8.GetBytes(new JsonObject { ["assets"] = json, ["scenes"] = list }.ToJsonString());
		}
		var all = new MemoryStream(); var w = new BinaryWriter(all);
		w.Write(folders.Count); w.Write(bundles.ToArray());
		w.Write(na); w.Write(assets.ToArray());
		w.Write(ns); w.Write(scenes.ToArray());
		Catalogue = all.ToArray();
	}

	static IEnumerable<string> Lines(string path)
	{
		return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0) : Enumerable.Empty<string>();
	}
}
