// Stand-in for the Unity engine: Application, Time, Debug, Screen, SystemInfo, Handheld.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		internal static RuntimePlatform s_platform = RuntimePlatform.Android;
		internal static SystemLanguage s_language = SystemLanguage.Japanese;
		internal static string s_persistentDataPath;
		internal static string s_lastUrl;
		internal static bool s_quit;

		public static RuntimePlatform platform { get { return s_platform; } }
		internal static SystemLanguage systemLanguage { get { return s_language; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; }
		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
				{
					string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
					s_persistentDataPath = Path.Combine(string.IsNullOrEmpty(home) ? Path.GetTempPath() : home, ".game-player");
				}
				Directory.CreateDirectory(s_persistentDataPath);
				return s_persistentDataPath;
			}
		}
		internal static string temporaryCachePath { get { string p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; } }

		public static string loadedLevelName { get { return Engine.s_loadedLevelName; } }
		public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestLoad(name, true); }

		// No browser here: the address is kept for the host (EngineHost.LastOpenedUrl) and logged.
		public static void OpenURL(string url) { s_lastUrl = url; Console.Error.WriteLine("[OpenURL] " + url); }
		/// <summary>
		/// Quit only sets a flag for the host, where Unity closes the player.
		/// </summary>
		public static void Quit() { s_quit = true; }
	}

	public static class Time
	{
		internal static float s_time, s_delta, s_unscaledDelta, s_unscaledTime, s_fixedTime;
		internal static int s_frame;
		internal static bool s_inFixed;
		static float s_timeScale = 1f, s_fixedDelta = 0.02f;

		internal static void BeginFrame(float dt)
		{
			s_frame++;
			s_unscaledDelta = dt;
			s_delta = dt * s_timeScale;
			s_time += s_delta;
			s_unscaledTime += dt;
		}
		internal static void Reset()
		{
			s_time = s_delta = s_unscaledDelta = s_unscaledTime = s_fixedTime = 0f;
			s_frame = 0; s_inFixed = false; s_timeScale = 1f; s_fixedDelta = 0.02f;
		}

		public static float time { get { return s_inFixed ? s_fixedTime : s_time; } }
		public static float deltaTime { get { return s_inFixed ? s_fixedDelta : s_delta; } }
		public static float unscaledDeltaTime { get { return s_unscaledDelta; } }
		// Real time as the host runs it: the sum of the frames' unscaled times.
		public static float realtimeSinceStartup { get { return s_unscaledTime; } }
		public static int frameCount { get { return s_frame; } }
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = Math.Max(0f, value); } }
		public static float fixedDeltaTime { get { return s_fixedDelta; } set { s_fixedDelta = Math.Max(0.0001f, value); } }
	}

	public static class Debug
	{
		/// <summary>
		/// Always false here; Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		// An exception thrown again at the same place (e.g. every frame in an Update) is printed the first time only.
		static readonly System.Collections.Generic.HashSet<string> s_thrown = new System.Collections.Generic.HashSet<string>();
		public static void LogException(Exception e) { lock (s_thrown) if (!s_thrown.Add(e.ToString())) return; Write(LogType.Exception, e); }
		static void Write(LogType type, object message)
		{
			Console.Error.WriteLine("[" + type + "] " + (message == null ? "Null" : message.ToString()));
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		internal static int s_width = 1280, s_height = 720;
		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		/// <summary>
		/// A fixed value; Unity reports the screen's own density, or 0 where it is unknown.
		/// </summary>
		public static float dpi { get { return 320f; } }
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }
		/// <summary>
		/// The refresh rate is always 60 here, and SetResolution ignores the preferred rate it is
		/// given.
		/// </summary>
		public static Resolution currentResolution { get { Resolution r = new Resolution(); r.width = s_width; r.height = s_height; r.refreshRate = 60; return r; } }
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			s_width = width; s_height = height; fullScreen = fullscreen;
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Fixed strings chosen only by the platform, where Unity reports the device's real system
		/// and model.
		/// </summary>
		public static string operatingSystem { get { return Application.s_platform == RuntimePlatform.IPhonePlayer ? "iPhone OS 9.0" : "Android OS 6.0 / API-23"; } }
		public static string deviceModel { get { return "Player"; } }
	}

	public enum FullScreenMovieControlMode { CancelOnInput = 2 }
	public enum AndroidActivityIndicatorStyle { Small = 2 }

	// No video or spinner here: a movie ends at once (nothing is fetched); the last one asked for is kept for the host.
	public static class Handheld
	{
		internal static string s_movie;
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { s_movie = path; return true; }
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}
}
