using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// The engine's host part for a test: a fresh engine and prefs folder, the "Boot" scene loaded (a normal
	// boot: no debug asset setup), and the system managers the game's code asks for.
	static class Game
	{
		public static string Start()
		{
			EngineHost.Reset();
			string dir = Path.Combine(Path.GetTempPath(), "bcr-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			EngineHost.PersistentDataPath = dir;
			EngineHost.RegisterScene("Boot", () => { });
			EngineHost.LoadScene("Boot");
			DropTasks();
			return dir;
		}

		// The tasks of the app before are dropped as its process ends. .NET's HttpWebRequest.Abort throws while a request
		// stream is being opened (Mono's does not); a second call finds the request aborted and goes on.
		public static void DropTasks()
		{
			try { OBMEREX.Network.NetworkTaskManager.DeleteAllTask(); }
			catch (NullReferenceException) { OBMEREX.Network.NetworkTaskManager.DeleteAllTask(); }
		}

		public static void Managers()
		{
			EngineHost.Create<BCR_MainSystem>("BCR_MainSystem");
			EngineHost.Create<BCR_AssetManager>("BCR_AssetManager");
			EngineHost.Create<BCR_ParamManager>("BCR_ParamManager");
			EngineHost.Create<BCR_ParamMessageManager>("BCR_ParamMessageManager");
			EngineHost.Create<BCR_UserData>("BCR_UserData");
			EngineHost.Create<BCR_Indicator>("BCR_Indicator");
			EngineHost.Create<OBMEREX_NetworkManager>("OBMEREX_NetworkManager");
			EngineHost.Create<BCR_LoginManager>("BCR_LoginManager",
				c => EngineHost.FromJsonOverwrite("{\"HOST_LIST\":[\"127.0.0.1:5443\",\"127.0.0.1:5443\",\"127.0.0.1:5443\",\"127.0.0.1:5443\"]}", c));
		}

		// Loads the shipped master data the way the game does: the asset manager reads a catalogue and the
		// "Param" bundle (both written here as the game server builds them) from a file:// folder, then
		// BCR_ParamManager.StartParamLoad hands the tables to the managers.
		public static void LoadParams(string dir)
		{
			string src = Path.Combine(Root(), "src", "Bundles", "Param");
			string assets = Path.Combine(dir, "assets");
			Directory.CreateDirectory(assets);
			var info = new OBMEREX_AssetManagementInfo();
			info.bundleTable["Param"] = new OBMEREX_AssetManagementInfo.BundleInfo { version = 1, requiredBundleName = "", tag = "START" };
			var json = new System.Text.StringBuilder("{\"assets\":{");
			foreach (string f in Directory.GetFiles(src, "*.json").OrderBy(x => x, StringComparer.Ordinal))
			{
				string name = Path.GetFileNameWithoutExtension(f);
				info.assetTable[name] = new OBMEREX_AssetManagementInfo.AssetInfo { bundleName = "Param", path = "Assets/Bundles/Param/" + name };
				json.Append(json[json.Length - 1] == '{' ? "" : ",").Append('"').Append(name).Append("\":").Append(File.ReadAllText(f));
			}
			File.WriteAllText(Path.Combine(assets, "Param.bundle"), json.Append("},\"scenes\":[]}").ToString());
			info.Write(Path.Combine(assets, OBMEREX_AssetManager.ManagementInfoFileName + ".bytes"));

			OBMEREX_AssetManager manager = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance;
			manager.Setup("file://" + assets + "/");
			Run(() => manager.IsReady());
			bool loaded = false;
			OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.StartParamLoad(() => loaded = true);
			Run(() => loaded);
		}

		// Runs frames (real time passes too, for the file and network reads) until the condition holds.
		public static void Run(Func<bool> done)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				if (watch.Elapsed.TotalSeconds > 10) throw new TimeoutException("the game did not get there in 10 s");
				EngineHost.Tick(0.01f);
				System.Threading.Thread.Sleep(5);
			}
		}

		static string Root([System.Runtime.CompilerServices.CallerFilePath] string file = "")
		{
			return Path.GetDirectoryName(Path.GetDirectoryName(file));
		}
	}
}
