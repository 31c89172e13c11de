// Stand-in for the Unity engine: the Java bridge on Android. No Java here: the few calls the scripts
// make (the activity's package name, the default locale) are answered from the host's settings.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal string m_class;
		internal SystemLanguage m_locale;
		internal AndroidJavaObject(string className) { m_class = className; }

		internal static string s_packageName = "com.example.game";

		public T Call<T>(string methodName, params object[] args) { return (T)Answer(methodName, typeof(T)); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Answer(methodName, typeof(T)); }
		public T GetStatic<T>(string fieldName) { return (T)Answer(fieldName, typeof(T)); }
		public void Dispose() { }

		static AndroidJavaObject Locale(SystemLanguage l) { AndroidJavaObject o = new AndroidJavaObject("java.util.Locale"); o.m_locale = l; return o; }
		static string Tag(SystemLanguage l)
		{
			switch (l)
			{
				case SystemLanguage.Japanese: return "ja_JP";
				case SystemLanguage.Korean: return "ko_KR";
				case SystemLanguage.ChineseSimplified: return "zh_CN";
				case SystemLanguage.ChineseTraditional: return "zh_TW";
				default: return "en_US";
			}
		}

		object Answer(string name, Type t)
		{
			string cls = m_class.Replace('/', '.');
			switch (name)
			{
				case "currentActivity": return new AndroidJavaObject("android.app.Activity");
				case "getApplicationContext": return new AndroidJavaObject("android.content.Context");
				case "getPackageName": return s_packageName;
				case "getDefault": return Locale(Application.systemLanguage);
				case "US": return Locale(SystemLanguage.English);
				case "getDisplayLanguage": return m_locale.ToString();
				case "toString": return cls == "java.util.Locale" ? Tag(m_locale) : cls;
				case "getLanguage": return Tag(m_locale).Substring(0, 2);
				case "getCountry": return Tag(m_locale).Substring(3);
			}
			// Any other name is logged and gives the asked type's default (null for a reference
			// type), where Unity would call into Java and throw an AndroidJavaException for a
			// member Java does not have.
			Debug.LogWarning("AndroidJavaObject: no answer for " + cls + "." + name);
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
