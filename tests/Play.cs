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

		public static void Start(string scene = "Boot", bool skipTutorialBattle = false)
		{
			if (s_host == null) s_host = new Uri(GameServer.Start(0).Urls.First()).Authority;
			Game.Start();
			Player.Game.Log = s => { };
			Player.Game.SkipTutorialBattle = skipTutorialBattle;
			Player.Game.Setup(s_host);
			Player.Game.Start(scene);
		}

		// Runs the game in real time, as the Player does, until the condition holds.
		public static void Until(Func<bool> done, double seconds = 30)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				if (watch.Elapsed.TotalSeconds > seconds) throw new TimeoutException("the game did not get there in " + seconds + " s");
				Player.Game.Frame();
			}
		}

		public static string Scene()
		{
			return UnityEngine.Application.loadedLevelName;
		}
	}
}
