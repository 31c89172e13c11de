// Stand-in for the Unity engine: the host's side of it (what Unity's player and editor do), for the
// Player program and the tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		static Dictionary<string, Func<Object>> s_resources = new Dictionary<string, Func<Object>>();
		static Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		// How deep the blank placeholders of serialized references go (see Fill).
		public static int PlaceholderDepth = 3;
		// Raised after each scene load, with the scene's name.
		public static event Action<string> SceneLoaded;
		internal static void RaiseSceneLoaded(string name) { if (SceneLoaded != null) SceneLoaded(name); }

		public static RuntimePlatform Platform { get { return Application.s_platform; } set { Application.s_platform = value; } }
		public static SystemLanguage Language { get { return Application.s_language; } set { Application.s_language = value; } }
		public static string PersistentDataPath { get { return Application.persistentDataPath; } set { Application.s_persistentDataPath = value; PlayerPrefs.Forget(); } }
		// What the Android application context answers to getPackageName.
		public static string PackageName { get { return AndroidJavaObject.s_packageName; } set { AndroidJavaObject.s_packageName = value; } }
		// Where WWW (and the web view) fetches a URL that starts with a mapped prefix (an address the code names, pointed at this machine).
		public static readonly Dictionary<string, string> UrlMap = new Dictionary<string, string>();
		public static string MapUrl(string url)
		{
			foreach (KeyValuePair<string, string> m in UrlMap) if (url.StartsWith(m.Key)) return m.Value + url.Substring(m.Key.Length);
			return url;
		}
		public static string LastOpenedUrl { get { return Application.s_lastUrl; } }
		// The movie Handheld.PlayFullScreenMovie was last asked to play.
		public static string LastMovie { get { return Handheld.s_movie; } }
		public static bool QuitRequested { get { return Application.s_quit; } }

		// A scene is what its builder makes; Application.LoadLevel* of a name never registered loads an empty scene.
		public static void RegisterScene(string name, Action builder) { Engine.s_scenes[name] = builder; Engine.SceneIndex(name); }
		// Loads the scene now (a non-additive load), as the player does with its first scene.
		public static void LoadScene(string name) { Engine.LoadNow(name, false); }
		// What Resources.Load(path) returns; the builder runs once, and the GameObjects it makes are assets (prefabs).
		public static void RegisterResource(string path, Func<Object> builder) { s_resources[path] = builder; s_loaded.Remove(path); }

		internal static Object LoadResource(string path, Type type)
		{
			Object o;
			if (!s_loaded.TryGetValue(path, out o) || o == null)
			{
				Func<Object> builder;
				Engine.s_assetScope++;
				try
				{
					o = s_resources.TryGetValue(path, out builder) ? builder()
						: Serializer.Blank(type == typeof(Object) || typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type, path.Substring(path.LastIndexOf('/') + 1));
				}
				finally { Engine.s_assetScope--; }
				s_loaded[path] = o;
			}
			if (o == null || type.IsInstanceOfType(o)) return o;
			GameObject go = o as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type) ?? (s_resources.ContainsKey(path) ? null : go.AddComponentQuiet(type));
			return s_resources.ContainsKey(path) ? null : Serializer.Blank(type, o.name);
		}

		// A GameObject in the scene with a T, its serialized references filled with blank placeholders;
		// setup (if any) runs before Awake, as a scene's saved values are there before Awake.
		public static T Create<T>(string name) where T : Component { return Create<T>(name, null); }
		public static T Create<T>(string name, Action<T> setup) where T : Component
		{
			return (T)Create(typeof(T), name, setup == null ? (Action<Component>)null : c => setup((T)c));
		}
		public static Component Create(Type type, string name, Action<Component> setup)
		{
			GameObject go = new GameObject(name);
			go.m_activeSelf = false;
			Component c = go.AddComponentQuiet(type);
			Fill(go);
			if (setup != null) setup(c);
			go.SetActive(true);
			return c;
		}
		// The same as an asset (a prefab: not in the scene, never updated; Instantiate makes live copies).
		public static T Prefab<T>(string name) where T : Component { return (T)Prefab(typeof(T), name); }
		public static Component Prefab(Type type, string name)
		{
			Engine.s_assetScope++;
			try
			{
				Component c = new GameObject(name).AddComponentQuiet(type);
				Fill(c.gameObject);
				if (Made != null) Made(c);
				return c;
			}
			finally { Engine.s_assetScope--; }
		}
		// What the host puts in a serialized reference field instead of a blank
		// placeholder, as a scene or prefab would have set it in the inspector; null = a blank placeholder.
		public static Func<System.Reflection.FieldInfo, Object> FieldValue;
		// The host's number of elements for an empty serialized array or list (the layout of a prefab or scene; 0: none).
		public static Func<System.Reflection.FieldInfo, int> ListSize;
		// How many blank groups the host's layout puts between an owner and a reference field's object (0: right below it).
		public static Func<System.Reflection.FieldInfo, int> GroupDepth;
		// Runs on each component of the host's art (a placeholder, a blank component a placeholder answers with, a
		// component of Prefab): what the prefab would hold beyond blank fields, as the editor set it up.
		public static Action<Component> Made;
		// A blank prefab: an empty asset GameObject.
		public static GameObject Placeholder(string name) { return (GameObject)Serializer.Blank(typeof(GameObject), name); }

		// Fills the null serialized references (public or [SerializeField] fields of a GameObject, Component or
		// ScriptableObject type, and engine asset types) of the object's scripts with blank placeholders, to
		// PlaceholderDepth levels: a GameObject placed under the owner (or an asset, for a field named "...prefab..."),
		// with the field's component, filled likewise. Arrays and lists stay empty.
		public static void Fill(Object target)
		{
			Serializer.s_placeholderBudget = 3000;
			GameObject go = target as GameObject;
			if (go == null) { Serializer.FillPlaceholders(target, target is Component ? ((Component)target).gameObject : null, 0); return; }
			foreach (Component c in go.m_components.ToArray()) if (!(c is Transform)) Serializer.FillPlaceholders(c, go, 0);
		}

		// An asset of the type from its JSON (the asset bundle format's asset entry), as Unity deserializes it.
		public static Object FromJson(string json, Type type) { return FromJson(json, type, null); }
		// resolve (if given) loads the asset a string names in a ScriptableObject-typed field (an asset reference).
		public static Object FromJson(string json, Type type, Func<string, Type, Object> resolve)
		{
			Func<string, Type, Object> outer = Serializer.s_resolve;
			Serializer.s_resolve = resolve ?? outer;
			try { return Serializer.FromJson(Json.Parse(json), type, type.Name); }
			finally { Serializer.s_resolve = outer; }
		}
		// Fills the object's serialized fields from a JSON object.
		public static void FromJsonOverwrite(string json, object target) { Serializer.Populate(target, (Dictionary<string, object>)Json.Parse(json)); }

		// Runs one frame of the player loop, deltaTime seconds long.
		public static void Tick(float deltaTime) { Engine.Tick(deltaTime); }
		// The next GUI.Button / GUILayout.Button drawn with this text (the nth of them in a frame, from 0) returns true (once).
		public static void PressButton(string text, int n = 0) { GUI.s_pressed.Add(new KeyValuePair<string, int>(text, n)); }
		// The next GUI text field drawn right after the label `label` returns `text` (once), as typing into it does.
		public static void TypeText(string label, string text) { GUI.s_typed.Add(new KeyValuePair<string, string>(label, text)); }
		// The texts the IMGUI drew in the last frame: labels, boxes and fields as they are, buttons as "[text]".
		public static string[] GuiTexts { get { return GUI.s_lastTexts.ToArray(); } }
		// The mouse (button 0) as the next frames read it; a tap is down for one frame, then up.
		public static void SetMouse(float x, float y, bool down) { Input.s_hostMouse = new Vector3(x, y, 0); Input.s_hostDown = down; }
		public static void Pause(bool paused) { Engine.SendAll("OnApplicationPause", paused); }
		public static void Focus(bool focus) { Engine.SendAll("OnApplicationFocus", focus); }
		public static void Quit() { Engine.SendAll("OnApplicationQuit", null); PlayerPrefs.Save(); }

		// For tests: destroys everything and forgets registrations, time, presses and the prefs in memory.
		public static void Reset()
		{
			Engine.Clear();
			Time.Reset();
			s_resources.Clear(); s_loaded.Clear();
			GUI.s_pressed.Clear(); GUI.s_typed.Clear(); GUI.s_lastTexts.Clear();
			PlayerPrefs.Forget();
			Input.Reset();
			Application.s_quit = false; Application.s_lastUrl = null; Handheld.s_movie = null;
			SceneLoaded = null; FieldValue = null; ListSize = null; GroupDepth = null; Made = null; UrlMap.Clear();
		}
	}
}
