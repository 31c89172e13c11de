using System;
using System.Diagnostics;
using System.Linq;

namespace Tests
{
	// A game run as the Player starts it (its scenes, system prefab and popups), against the game server stand-in,
	// which runs in this process for the whole test run. Each Start is a fresh install: new prefs, a new user.
	static class Play
	{
		static string s_host;

		// The game server stand-in's "address:port".
		public static string Host { get { return s_host; } }

		public static void Start(string scene = "Boot", bool skipTutorialBattle = false)
		{
			if (s_host == null) s_host = new Uri(GameServer.Start(0).Urls.First()).Authority;
			EndApp();
			Game.Start();
			Player.Game.Log = s => { };
			Player.Game.SkipTutorialBattle = skipTutorialBattle;
			Player.Game.Setup(s_host);
			Player.Game.Start(scene);
		}

		// The app started again on the same install: its prefs and save data are kept (the same user logs in).
		public static void Restart()
		{
			string dir = UnityEngine.EngineHost.PersistentDataPath;
			EndApp();
			UnityEngine.EngineHost.Reset();
			UnityEngine.EngineHost.PersistentDataPath = dir;
			Game.DropTasks();
			Player.Game.Setup(s_host);
			Player.Game.Start("Boot");
		}

		// The app of the test before ends as its process would: its multi-battle socket closes (the server's room lets the
		// player go), and the game's static worlds are gone: the battle it may have cut off mid-way (a next battle's
		// BCR_TPS_Manager.Initialize would keep it, and BCR_TPS_Manager.Instance would show that old battle) and the
		// out-game database of the last user (BCF_OutGame_Database.Initialize keeps it too).
		static void EndApp()
		{
			if (OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>.Instance != null) OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>.Instance.Close();
			BCR_TPS_Manager.s_instance = null;
			BCR_TPS_NetworkManager.Exit();
			typeof(BCF_OutGame_Database).GetField("s_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		}

		// Runs the game in real time, as the Player does, until the condition holds.
		public static void Until(Func<bool> done, double seconds = 30)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				if (watch.Elapsed.TotalSeconds > seconds) throw new TimeoutException("the game did not get there in " + seconds + " s; the screen:\n" + Player.Game.Screen());
				Player.Game.Frame();
			}
		}

		public static string Scene()
		{
			return UnityEngine.Application.loadedLevelName;
		}

		// A fresh install, past the tutorial battle: logs in as a new user, registers the name in the greeting talk,
		// declines the tutorial, closes the news and returns once Top2 is idle (the home checks done).
		// tutorial: returns at the tutorial question instead.
		public static void Top2(string name, bool tutorial = false)
		{
			Start("Boot", true);
			Press("BCR_OutGame_Title.OnButtonStart", Shown<BCR_Popup_UserPolicy>, 60);
			Press("BCR_Popup_UserPolicy.OnButtonWindowUserPolicyOK", () => Scene() == "Top2", 60);
			Until(() => !OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsSceneChange(), 60);
			Press("BCF_OutGame_Top2.OnButtonTalkNext", Shown<BCR_Popup_UserSignup>);
			Until(() => Player.Game.Input("0 " + name).StartsWith("typed"));
			Press("BCR_Popup_UserSignup.OnInputSubmit", () => BCR_UserData.Instance.Status().IsRegistName());
			Until(Shown<BCR_Popup_WindowS>);
			Press("BCR_Popup_UserSignup.OnWindowSignup", () => !Shown<BCR_Popup_WindowS>());
			Until(() => BCR_PopupManager.Instance.IsOpen() && OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetCurrentSceneId() == BCR_SceneManager.SCENE_ID.TOP_TUTORIAL);
			if (tutorial) return;
			Press("BCF_OutGame_Top2.NoTutorial", () => OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.IsTutorialOpen());
			Until(() => { Player.Game.Touch(); return !OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.IsTutorialOpen(); });
			Until(() => Shown<BCR_Popup_Information>() || Idle());
			Press("BCR_Popup_Information.OnClosePopup", () => !Shown<BCR_Popup_Information>());
			Until(Idle);
		}

		// Top2 waits for the player: its own state (private) is Idle, no scene change, no popup, the status bar takes input.
		public static bool Idle()
		{
			UnityEngine.Object top = UnityEngine.Object.FindObjectOfType(typeof(BCF_OutGame_Top2));
			return top != null && typeof(BCF_OutGame_Top2).GetField("m_state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(top).ToString() == "Idle"
				&& !OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsSceneChange() && BCR_PopupManager.Instance.IsClose() && BCF_OutGame_StatusBar.Input();
		}

		public static bool Shown<T>() where T : UnityEngine.Component
		{
			return UnityEngine.Object.FindObjectOfType(typeof(T)) != null;
		}

		// Taps Class.Method (again each second, as a person tries again) until the condition holds.
		public static void Press(string spec, Func<bool> done, double seconds = 30)
		{
			var watch = Stopwatch.StartNew();
			double next = 0;
			Until(() =>
			{
				if (done()) return true;
				if (watch.Elapsed.TotalSeconds >= next) { Player.Game.Tap(spec); next = watch.Elapsed.TotalSeconds + 1; }
				return false;
			}, seconds);
		}
	}
}
