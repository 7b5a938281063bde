// Stand-in for the Unity engine (not the engine itself): application, time, input, screen, logging,
// resources and the WWW request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English = 10, Japanese = 22, Unknown = 42 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback logCallbacks, registeredCallback;

		public static event LogCallback logMessageReceived
		{
			add { logCallbacks += value; }
			remove { logCallbacks -= value; }
		}

		/// <summary>The one legacy handler, called beside those of logMessageReceived.</summary>
		public static void RegisterLogCallback(LogCallback handler) { registeredCallback = handler; }

		public static int targetFrameRate { get; set; }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		/// <summary>NotReachable: these machines have no internet. Tests that serve HTTP locally set it.</summary>
		public static NetworkReachability internetReachability { get; set; }

		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }

		static string Folder(string name)
		{
			var path = Path.Combine(Environment.CurrentDirectory, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL " + url); }

		public static void Quit() { Player.quit = true; }

		public static void LoadLevel(string name) { Runtime.pendingLoads.Add(new KeyValuePair<string, bool>(name, false)); }
		public static void LoadLevelAdditive(string name) { Runtime.pendingLoads.Add(new KeyValuePair<string, bool>(name, true)); }
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return Operation(); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { LoadLevelAdditive(name); return Operation(); }

		static AsyncOperation Operation()
		{
			var op = new AsyncOperation();
			Runtime.pendingOps.Add(op);
			return op;
		}
	}

	public static class Time
	{
		public const float Step = 1f / 60f;
		static float mTimeScale = 1f;
		static double mTime;

		public static float time { get { return (float)mTime; } }
		public static float deltaTime { get { return Step * mTimeScale; } }
		public static float unscaledDeltaTime { get { return Step; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get { return mTimeScale; } set { mTimeScale = value; } }

		internal static void Advance()
		{
			frameCount++;
			mTime += mTimeScale / 60.0;
		}

		internal static void Reset()
		{
			mTime = 0;
			frameCount = 0;
			mTimeScale = 1f;
		}
	}

	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public static class Debug
	{
		/// <summary>False unless the player starts as a development build (--development).</summary>
		public static bool isDebugBuild { get; internal set; }

		static void Write(LogType type, string prefix, object message)
		{
			var text = message == null ? "Null" : message.ToString();
			Console.WriteLine(prefix + text);
			if (Application.logCallbacks == null && Application.registeredCallback == null) return;
			// The caller's frames, as Unity gives them: the engine's and the runtime's own left out.
			var trace = string.Join("\n", new System.Diagnostics.StackTrace(2).GetFrames().Select(f => f.GetMethod())
				.Where(m => m.DeclaringType != null && m.DeclaringType.Namespace != "UnityEngine" && !(m.DeclaringType.Namespace ?? "").StartsWith("System"))
				.Select(m => m.DeclaringType.Name + ":" + m.Name + "()"));
			if (Application.logCallbacks != null) Application.logCallbacks(text, trace, type);
			if (Application.registeredCallback != null) Application.registeredCallback(text, trace, type);
		}

		public static void Log(object message) { Write(LogType.Log, "", message); }
		public static void LogWarning(object message) { Write(LogType.Warning, "Warning: ", message); }
		public static void LogError(object message) { Write(LogType.Error, "Error: ", message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, "Exception: ", exception); }
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Quaternion attitude { get { return Quaternion.identity; } }
		public Vector3 gravity { get { return new Vector3(0, -1, 0); } }
		public Vector3 rotationRate { get { return Vector3.zero; } }
		public Vector3 userAcceleration { get { return Vector3.zero; } }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly Gyroscope mGyro = new Gyroscope();

		/// <summary>Holds a key down for the coming frame (the player's key command).</summary>
		internal static void PressKey(KeyCode key) { keysDown.Add(key); }
		internal static void EndFrame() { keysDown.Clear(); }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index"); }
		public static Vector3 acceleration { get { return new Vector3(0, -1, 0); } }
		public static Gyroscope gyro { get { return mGyro; } }
	}

	public static class SystemInfo
	{
		public static bool supportsGyroscope { get { return false; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}

	public class TextAsset : Object
	{
		internal string mText;
		public string text { get { return mText; } }
	}

	public class AssetBundle : Object
	{
		public Object Load(string name) { return Resources.Load(name); }
		public Object Load(string name, Type type) { return Resources.Load(name); }
	}

	public static class Resources
	{
		internal static string Root
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"); }
		}

		/// <summary>
		/// Reads Resources/path.txt as a TextAsset, Resources/path.json as the ScriptableObject it
		/// names with "$type" or else as a prefab (JsonFields.Build), and gives a blank GameObject
		/// for anything else (missing art).
		/// </summary>
		public static Object Load(string path)
		{
			var file = Path.Combine(Root, path);
			if (File.Exists(file + ".txt"))
				return new TextAsset { name = Path.GetFileName(path), mText = File.ReadAllText(file + ".txt") };
			if (File.Exists(file + ".json"))
			{
				var json = LitJson.JsonMapper.ToObject(File.ReadAllText(file + ".json"));
				if (!json.Keys.Contains("$type")) return JsonFields.Build(json, Path.GetFileName(path), null, true);
				var type = Runtime.FindAnyType((string)json["$type"]);
				var asset = (Object)Activator.CreateInstance(type);
				asset.name = Path.GetFileName(path);
				JsonFields.Fill(asset, json);
				return asset;
			}
			return new GameObject(Path.GetFileName(path), true);
		}


		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	/// <summary>A real HTTP request, made on a worker thread; yield it to wait for the answer.</summary>
	public class WWW : IDisposable
	{
		volatile bool mDone;
		byte[] mBytes = new byte[0];

		public string error { get; private set; }
		public bool isDone { get { return mDone; } }
		public byte[] bytes { get { return mBytes; } }
		public string text { get { return Encoding.UTF8.GetString(mBytes); } }

		public WWW(string url)
		{
			new Thread(() => Request(url)) { IsBackground = true }.Start();
		}

		void Request(string url)
		{
			try
			{
				var req = (HttpWebRequest)WebRequest.Create(url);
				req.Timeout = 30000;
				using (var res = req.GetResponse())
				using (var s = res.GetResponseStream())
				using (var ms = new MemoryStream())
				{
					s.CopyTo(ms);
					mBytes = ms.ToArray();
				}
			}
			catch (WebException e)
			{
				var res = e.Response as HttpWebResponse;
				error = res != null ? (int)res.StatusCode + " " + res.StatusDescription : e.Message;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			mDone = true;
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

		public void Dispose() { }
	}

	/// <summary>
	/// Fills an asset's or a scene behaviour's fields by name from a JSON object; a name given for
	/// an asset field (an AudioClip, say) makes a blank asset of that name (missing art). A JSON
	/// object given for a GameObject or component field is a view: an object built by Build under
	/// the behaviour's object.
	/// A view: {"name": ..., "active": false, "prefab": true, "children": [views], "TYPE": {fields},
	/// ...}; each other key names a component to add, with its field values. A prefab view is built
	/// as an asset, outside the scene. A string given for such a field is the path of an object
	/// built before it under the scene's root ("" for the root itself).
	/// </summary>
	internal static class JsonFields
	{
		static readonly string[] NodeKeys = { "name", "active", "prefab", "children" };

		internal static GameObject Build(LitJson.JsonData node, string name, Transform parent, bool asset)
		{
			var g = new GameObject(node.Keys.Contains("name") ? (string)node["name"] : name, asset);
			if (node.Keys.Contains("active")) g.activeSelfFlag = (bool)node["active"];
			if (parent != null) g.transform.SetParent(parent, false);
			foreach (var key in node.Keys)
			{
				if (Array.IndexOf(NodeKeys, key) >= 0) continue;
				var c = g.AddComponent(Runtime.FindType(key));
				Fill(c, node[key], g);
			}
			BuildChildren(node, g.transform, asset);
			return g;
		}

		/// <summary>The views under the node's "children", built under parent.</summary>
		internal static void BuildChildren(LitJson.JsonData node, Transform parent, bool asset)
		{
			if (node.Keys.Contains("children"))
				for (var i = 0; i < node["children"].Count; i++) Build(node["children"][i], "GameObject", parent, asset);
		}

		internal static void Fill(object target, LitJson.JsonData json, GameObject owner = null)
		{
			foreach (var key in json.Keys)
			{
				var f = target.GetType().GetField(key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) f.SetValue(target, Convert(json[key], f.FieldType, key, owner));
			}
		}

		static object Convert(LitJson.JsonData v, Type type, string name, GameObject owner)
		{
			if (v == null) return null;
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				var elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = Enumerable.Range(0, v.Count).Select(i => Convert(v[i], elem, name + i, owner)).ToArray();
				var a = Array.CreateInstance(elem, items.Length);
				items.CopyTo(a, 0);
				return type.IsArray ? a : Activator.CreateInstance(type, a);
			}
			if (type == typeof(string)) return v.IsString ? (string)v : v.ToJson();
			if (owner != null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				var prefab = v.IsObject && v.Keys.Contains("prefab");
				var root = owner.transform.root;
				var g = v.IsString ? ((string)v == "" ? root : root.Find((string)v)).gameObject
					: Build(v, name, prefab ? null : owner.transform, prefab || owner.isAsset);
				if (type == typeof(GameObject)) return g;
				return g.GetComponent(type) ?? g.AddComponent(type);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				var asset = (Object)Activator.CreateInstance(type, true);
				asset.name = (string)v;
				return asset;
			}
			if (v.IsObject)
			{
				var o = Activator.CreateInstance(type);
				Fill(o, v, owner);
				return o;
			}
			return System.Convert.ChangeType(v.ToString(), type, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
