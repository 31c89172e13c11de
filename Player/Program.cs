// The Player: starts the game as the engine would and runs it in real time, reading commands from stdin, one a line:
// wait SECONDS | tap Class.Method | click TEXT [N] | touch [Class.field[i] [SECONDS [DX DY]]] | input N TEXT | slide N VALUE | type LABEL TEXT | screen | quit.
// Usage: dotnet run --project Player -- [Boot | DebugSceneBehaviour] [--host 127.0.0.1:5443] [--data DIR] [--skip-tutorial-battle]
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Player
{
	static class Program
	{
		static int Main(string[] args)
		{
			string scene = "Boot", host = "127.0.0.1:5443";
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--host" && i + 1 < args.Length) host = args[++i];
				else if (args[i] == "--data" && i + 1 < args.Length) EngineHost.PersistentDataPath = args[++i];
				else if (args[i] == "--skip-tutorial-battle") Game.SkipTutorialBattle = true;
				else scene = args[i];
			}
			BlockingCollection<string> commands = new BlockingCollection<string>();
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null) commands.Add(line);
				commands.Add("quit");
			});
			reader.IsBackground = true;
			reader.Start();

			Game.Setup(host);
			Game.Start(scene);
			double waitUntil = 0;
			while (true)
			{
				string line;
				while (Game.Clock >= waitUntil && commands.TryTake(out line))
				{
					string[] c = line.Trim().Split(new[] { ' ' }, 2);
					string arg = c.Length > 1 ? c[1].Trim() : "";
					switch (c[0])
					{
						case "": break;
						case "wait": waitUntil = Game.Clock + double.Parse(arg, CultureInfo.InvariantCulture); break;
						case "tap": Console.WriteLine(Game.Tap(arg)); break;
						case "click": Game.Click(arg); break;
						case "touch":
							if (arg == "") { Game.Touch(); break; }
							string[] t = (arg + " 0 0 0").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
							Console.WriteLine(Game.Touch(t[0], float.Parse(t[1], CultureInfo.InvariantCulture), float.Parse(t[2], CultureInfo.InvariantCulture), float.Parse(t[3], CultureInfo.InvariantCulture)));
							break;
						case "input": Console.WriteLine(Game.Input(arg)); break;
						case "slide": Console.WriteLine(Game.Slide(arg)); break;
						case "type": { string[] a = arg.Split(new[] { ' ' }, 2); Game.Type(a[0], a.Length > 1 ? a[1] : ""); } break;
						case "screen": Console.WriteLine(Game.Screen()); break;
						case "quit": EngineHost.Quit(); return 0;
						default: Console.WriteLine("commands: wait SECONDS | tap Class.Method | click TEXT [N] | touch [Class.field[i] [SECONDS [DX DY]]] | input N TEXT | slide N VALUE | type LABEL TEXT | screen | quit"); break;
					}
				}
				Game.Frame();
			}
		}
	}
}
