// Stand-in for the Unity engine: PlayerPrefs, kept in Application.persistentDataPath/playerprefs.txt
// (one "type<TAB>key<TAB>value" a line, with \t, \n and \\ escaped) and written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
		internal static void Forget() { s_prefs = null; }

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (s_prefs != null) return s_prefs;
				s_prefs = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return s_prefs;
				foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					string key = Unescape(p[1]), v = Unescape(p[2]);
					if (p[0] == "i") s_prefs[key] = int.Parse(v, CultureInfo.InvariantCulture);
					else if (p[0] == "f") s_prefs[key] = float.Parse(v, CultureInfo.InvariantCulture);
					else s_prefs[key] = v;
				}
				return s_prefs;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		public static void Save()
		{
			if (s_prefs == null) return;
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> p in s_prefs)
			{
				string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				b.Append(type).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, b.ToString(), new UTF8Encoding(false));
		}

		static void Set(string key, object value) { Prefs[key] = value; Save(); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static string GetString(string key) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		public static int GetInt(string key) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : 0; }
	}
}
