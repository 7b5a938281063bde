// Stand-in for the Unity engine (not the engine itself): the player. It loads the first scene (or
// the one its argument names; --development starts it as a development build), runs
// frames of 1/60 s and, between frames, reads typed commands from standard input (a word with
// spaces stands in double quotes):
//   (a path part "*" matches any name, the first active match counts)
//   wait SECONDS              run frames for that long
//   send PATH METHOD [ARG]    SendMessage METHOD to the active object at PATH (a wired button's tap);
//                             ARG is the object at that path, or that component of it where the
//                             method takes one, or else the word itself (OnPress true)
//   key NAME                  hold a key down for one frame (key Escape is Android's back)
//   pause true|false          the app goes to the background and back (OnApplicationPause)
//   show PATH                 each active object under PATH, indented, with its text or sprite
//   quit                      quit (also at the end of input)
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Player
	{
		internal static bool quit;

		public static int Main(string[] args)
		{
			Debug.isDebugBuild = args.Contains("--development");
			var scenes = args.Where(a => a != "--development").ToArray();
			Start(scenes.Length > 0 ? scenes[0] : "BootScene");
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

		/// <summary>The object at the path, its component that the method takes, or the word as the parameter's type.</summary>
		static object Argument(GameObject target, string method, string word)
		{
			var type = target.GetComponents<MonoBehaviour>().Select(c => Runtime.FindMethod(c.GetType(), method, 1))
				.Where(m => m != null).Select(m => m.GetParameters()[0].ParameterType).FirstOrDefault() ?? typeof(object);
			var found = GameObject.Find(word, "*") ?? GameObject.Find(word, "*", true);
			if (typeof(Component).IsAssignableFrom(type)) return found == null ? null : found.GetComponent(type);
			if (found != null && type.IsAssignableFrom(typeof(GameObject))) return found;
			if (type == typeof(GameObject)) return null;
			return type == typeof(object) ? word : Convert.ChangeType(word, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		static void Show(GameObject g, string indent)
		{
			var label = g.GetComponent<UILabel>();
			var sprite = g.GetComponent<UISprite>();
			Console.WriteLine(indent + g.name + (label != null ? " \"" + label.text.Replace("\n", "\\n") + "\"" : "")
				+ (sprite != null ? " [" + sprite.spriteName + "]" : ""));
			foreach (var c in g.transform.children.ToArray())
				if (c.gameObject.activeSelf) Show(c.gameObject, indent + "  ");
		}

		public static void Command(string line)
		{
			var words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Cast<Match>().Select(m => m.Value.Trim('"')).ToArray();
			if (words.Length == 0) return;
			switch (words[0])
			{
				case "wait":
					Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
					break;
				case "send":
					var target = GameObject.Find(words[1], "*");
					if (target == null)
					{
						Console.WriteLine("send: no active object at " + words[1]);
						break;
					}
					var arg = words.Length > 3 ? Argument(target, words[2], words[3]) : null;
					if (words.Length > 3 && arg == null) Console.WriteLine("send: no object at " + words[3]);
					else target.SendMessage(words[2], arg);
					break;
				case "pause":
					Runtime.SendAll("OnApplicationPause", bool.Parse(words[1]), 1);
					break;
				case "show":
					var shown = GameObject.Find(words[1], "*");
					if (shown == null) Console.WriteLine("show: no active object at " + words[1]);
					else Show(shown, "");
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
