// Stand-in for the Unity engine: assets (Resources, asset bundles, text, textures, materials, meshes, fonts).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	// Resources.Load answers what the host registered for the path (EngineHost.RegisterResource),
	// or a blank object of the asked type (missing art).
	public static class Resources
	{
		public static Object Load(string path) { return EngineHost.LoadResource(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance) { return EngineHost.LoadResource(path, systemTypeInstance); }
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }
		/// <summary>
		/// Nothing is freed here; the operation only reports done once the next frame begins,
		/// whereas Unity unloads the assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }
		/// <summary>
		/// An empty body: the asset stays loaded and usable, unlike Unity, which unloads it from
		/// memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
	}

	public class TextAsset : Object
	{
		internal string m_text = "";
		internal byte[] m_bytes;
		public TextAsset() { }
		internal TextAsset(string name, byte[] bytes) { m_name = name; m_bytes = bytes; m_text = Encoding.UTF8.GetString(bytes); }
		public string text { get { return m_text; } }
		public byte[] bytes { get { return m_bytes ?? Encoding.UTF8.GetBytes(m_text); } }
		public override string ToString() { return m_text; }
	}

	// An asset bundle file is UTF-8 JSON: { "assets": { "<name>": <fields of the asset> | "<text>" | null, ... },
	// "scenes": [ "<scene name>", ... ] }. A scene of a bundle loads through Application.LoadLevel* as any other.
	public sealed class AssetBundle : Object
	{
		Dictionary<string, object> m_assets = new Dictionary<string, object>();
		internal AssetBundle() { }
		internal static AssetBundle FromBytes(byte[] data, string name)
		{
			AssetBundle b = new AssetBundle();
			b.m_name = name;
			Dictionary<string, object> root = Json.Parse(Encoding.UTF8.GetString(data)) as Dictionary<string, object>;
			object assets;
			if (root != null && root.TryGetValue("assets", out assets) && assets is Dictionary<string, object>) b.m_assets = (Dictionary<string, object>)assets;
			return b;
		}
		public bool Contains(string name) { return m_assets.ContainsKey(name); }
		Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();
		// The same asset loads as the same object, as Unity's.
		public Object LoadAsset(string name, Type type)
		{
			Object o;
			if (m_loaded.TryGetValue(name + "|" + type.FullName, out o) && o != null) return o;
			object json;
			m_assets.TryGetValue(name, out json);
			Func<string, Type, Object> outer = Serializer.s_resolve;
			Serializer.s_resolve = LoadAsset;
			Engine.s_assetScope++;
			try { o = Serializer.FromJson(json, type, name); }
			finally { Engine.s_assetScope--; Serializer.s_resolve = outer; }
			return m_loaded[name + "|" + type.FullName] = o;
		}
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }
		public AssetBundleRequest LoadAsync(string name, Type type) { return LoadAssetAsync(name, type); }
		/// <summary>
		/// The argument is ignored and only the bundle is marked destroyed, so assets already
		/// loaded from it stay alive; Unity's Unload(true) destroys those assets as well.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { m_destroyed = true; }
	}

	public class Texture : Object
	{
		internal int m_width = 2, m_height = 2;
		public int width { get { return m_width; } set { m_width = value; } }
		public int height { get { return m_height; } set { m_height = value; } }
	}

	public class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height) { m_width = width; m_height = height; }
	}

	public class RenderTexture : Texture
	{
		internal RenderTexture() { }
		public Vector2 texelSize { get { return new Vector2(1f / m_width, 1f / m_height); } }
	}

	public sealed class Shader : Object
	{
		internal static List<string> s_ids = new List<string>();
		internal Shader() { }
		/// <summary>
		/// Ids here are positions in one shared list, 0 for the first name asked, 1 for the next,
		/// and Material turns them back into names by that position; Unity's ids are opaque numbers
		/// with no such order.
		/// </summary>
		public static int PropertyToID(string name)
		{
			int i = s_ids.IndexOf(name);
			if (i < 0) { s_ids.Add(name); i = s_ids.Count - 1; }
			return i;
		}
		/// <summary>
		/// An empty body: no global value is kept and no material reads it back, unlike Unity,
		/// which sets the property for every shader.
		/// </summary>
		public static void SetGlobalColor(string propertyName, Color color) { }
	}

	// A material keeps the properties written to it and reads them back.
	public class Material : Object
	{
		Dictionary<string, object> m_props = new Dictionary<string, object>();
		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { m_name = source.m_name; shader = source.shader; m_props = new Dictionary<string, object>(source.m_props); renderQueue = source.renderQueue; }
		internal override void OnCloned() { m_props = new Dictionary<string, object>(m_props); }
		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { m_props["_MainTex"] = value; } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { m_props["_MainTex_Offset"] = value; } }
		public bool HasProperty(string name) { return m_props.ContainsKey(name); }
		public void SetVector(string name, Vector4 v) { m_props[name] = v; }
		public void SetFloat(string name, float v) { m_props[name] = v; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetColor(string name, Color c) { m_props[name] = c; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		static string N(int id) { return Shader.s_ids[id]; }
		public bool HasProperty(int id) { return HasProperty(N(id)); }
		public void SetVector(int id, Vector4 v) { SetVector(N(id), v); }
		public void SetFloat(int id, float v) { SetFloat(N(id), v); }
		public float GetFloat(int id) { return GetFloat(N(id)); }
		public Color GetColor(int id) { return GetColor(N(id)); }
		T Get<T>(string name, T def) { object v; return m_props.TryGetValue(name, out v) && v is T ? (T)v : def; }
	}

	public struct BoneWeight
	{
		public int boneIndex0 { get; set; }
		public int boneIndex1 { get; set; }
		public int boneIndex2 { get; set; }
		public int boneIndex3 { get; set; }
		public float weight0 { get; set; }
		public float weight1 { get; set; }
		public float weight2 { get; set; }
		public float weight3 { get; set; }
	}

	public sealed class Mesh : Object
	{
		public Mesh() { }
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
		public Bounds bounds { get; set; }
		public int vertexCount { get { return vertices.Length; } }
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		public void MarkDynamic() { }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public sealed class Font : Object
	{
		internal Font() { }
		/// <summary>
		/// An empty body, unlike Unity, which adds the requested glyphs to the font texture.
		/// </summary>
		public void RequestCharactersInTexture(string characters, int size) { }
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip() { }
		public float length { get; internal set; }
		public int samples { get; internal set; }
		public int channels { get; internal set; } = 1;
	}
}
