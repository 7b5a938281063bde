// Stand-in for the Unity engine (not the engine itself): the player. It loads the first scene, runs
// frames of 1/60 s and, between frames, reads typed commands from standard input:
//   wait SECONDS              run frames for that long
//   send PATH METHOD [ARGPATH] SendMessage METHOD to the active object at PATH (a wired button's tap)
//   key NAME                  hold a key down for one frame (key Escape is Android's back)
//   quit                      quit (also at the end of input)
using System;

namespace UnityEngine
{
	public static class Player
	{
		internal static bool quit;

		public static int Main(string[] args)
		{
			Start(args.Length > 0 ? args[0] : "BootScene");
			string line;
			while (!quit && (line = Console.ReadLine()) != null) Command(line);
			if (!quit) Quit();
			return 0;
		}

		/// <summary>Clears every object and the clock, then loads the scene.</summary>
		public static void Start(string scene)
		{
			quit = false;
			Runtime.Reset();
			Application.LoadLevel(scene);
			Runtime.ProcessLoads();
		}

		public static void Step() { Runtime.Frame(); }

		public static void Wait(float seconds)
		{
			var frames = (int)Math.Round(seconds / Time.Step);
			for (var i = 0; i < frames && !quit; i++) Step();
		}

		public static void Quit()
		{
			Runtime.SendAll("OnApplicationQuit");
			quit = true;
		}

		public static void Command(string line)
		{
			var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return;
			switch (words[0])
			{
				case "wait":
					Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
					break;
				case "send":
					var target = GameObject.Find(words[1]);
					if (target == null)
					{
						Console.WriteLine("send: no active object at " + words[1]);
						break;
					}
					target.SendMessage(words[2], words.Length > 3 ? GameObject.Find(words[3]) : null);
					break;
				case "key":
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
					Step();
					break;
				case "quit":
					Quit();
					break;
				default:
					Console.WriteLine("unknown command: " + line);
					break;
			}
		}
	}
}
