// Stand-in for the Unity engine (not the engine itself): the frame loop, coroutines, messages,
// Instantiate and the scene loads, with the one table of what each scene's root holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]

namespace UnityEngine
{
	internal static class Runtime
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
		internal static List<AsyncOperation> pendingOps = new List<AsyncOperation>();

		/// <summary>
		/// The scenes: a load makes a root GameObject named like the scene and adds these behaviours.
		/// Resources/Scenes/NAME.json may give a behaviour serialized values that no placeholder can,
		/// and under "children" the views the root holds besides.
		/// </summary>
		internal static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]> {
			{ "BootScene", new[] { "BootScene" } },
			{ "CommonUI", new[] { "UIRoot", "CommonUI" } },
			{ "SplashScene", new[] { "SplashScene" } },
			{ "GoogleAnalytics", new[] { "GoogleAnalyticsWrapper" } },
			{ "Adfurikun", new[] { "AdfurikunManagerCountTimer", "BootAdfurikunTask", "MovieRewardCallTask" } },
			{ "AdIntersitialScene", new[] { "AdInterstitialScene" } },
			{ "LocalPush", new[] { "LocalPushTask" } },
			{ "TitleScene", new[] { "TitleScene" } },
			{ "GameScene", new[] { "GameScene", "Productor" } },
			{ "ResultScene", new[] { "ResultBootScene" } },
			{ "CollectionScene", new[] { "CollectionScene" } },
			{ "SoundManager", new[] { "SoundResources", "SoundManager" } },
			{ "EmptyScene", new string[0] },
			{ "DebugBootMenuScene", new[] { "DebugBootMenuScene" } },
			{ "DebugLogWindow", new[] { "DebugLogWindow" } },
		};

		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		//---------------------------------------------------------------------
		// Messages
		//---------------------------------------------------------------------
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var m = t.GetMethods(Members).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
				if (m != null) return m;
			}
			return null;
		}

		internal static bool Invoke(Component c, MethodInfo m, object arg)
		{
			try
			{
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		/// <summary>Calls an engine message on a behaviour, if it declares one.</summary>
		internal static void Send(MonoBehaviour mb, string message, object arg = null, int argc = 0)
		{
			var m = FindMethod(mb.GetType(), message, argc);
			if (m != null) Invoke(mb, m, arg);
		}

		internal static bool SendMessage(GameObject g, string name, object value)
		{
			if (!g.activeInHierarchy) return false;
			var received = false;
			foreach (var c in g.components.OfType<MonoBehaviour>().ToArray())
			{
				if (c.destroyed) continue;
				var m = FindMethod(c.GetType(), name, 1) ?? FindMethod(c.GetType(), name, 0);
				if (m != null) received = Invoke(c, m, value);
			}
			return received;
		}

		/// <summary>A component class by its short name, as AddComponent(string) takes it.</summary>
		internal static Type FindType(string name)
		{
			return FindAnyType(name, typeof(Component));
		}

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		internal static Type FindAnyType(string name, Type baseType = null)
		{
			Type type;
			var key = name + "/" + baseType;
			if (!typeCache.TryGetValue(key, out type) || type == null)
				typeCache[key] = type = Search(name, baseType);
			return type;
		}

		static Type Search(string name, Type baseType)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.Where(t => t.Name == name && (baseType == null || baseType.IsAssignableFrom(t)))
				.OrderBy(t => t.Namespace == "UnityEngine" ? 0 : 1).FirstOrDefault();
		}

		//---------------------------------------------------------------------
		// Life cycle
		//---------------------------------------------------------------------
		internal static IEnumerable<GameObject> Hierarchy(GameObject g)
		{
			yield return g;
			foreach (var c in g.transform.children.ToArray())
				foreach (var x in Hierarchy(c.gameObject)) yield return x;
		}

		internal static void Awaken(MonoBehaviour mb)
		{
			mb.awoken = true;
			Send(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
		}

		internal static void ActivationChanged(GameObject g, bool active)
		{
			foreach (var x in Hierarchy(g).ToArray())
			{
				if (x.destroyed || (active && !x.activeInHierarchy)) continue;
				foreach (var mb in x.components.OfType<MonoBehaviour>().ToArray())
				{
					if (mb.destroyed) continue;
					if (active && !mb.awoken) Awaken(mb);
					else if (mb.awoken && mb.enabled) Send(mb, active ? "OnEnable" : "OnDisable");
				}
				if (!active) StopCoroutines(c => c.owner.gameObject == x);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			var g = obj as GameObject;
			if (g != null)
			{
				foreach (var x in Hierarchy(g).Reverse().ToArray())
				{
					foreach (var c in x.components.ToArray()) DestroyNow(c);
					x.destroyed = true;
					objects.Remove(x);
				}
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				return;
			}
			var mb = obj as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(c => c.owner == mb);
				if (mb.awoken)
				{
					if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
					Send(mb, "OnDestroy");
				}
			}
			obj.destroyed = true;
			var comp = obj as Component;
			if (comp != null && !(comp is Transform)) comp.gameObject.components.Remove(comp);
		}

		//---------------------------------------------------------------------
		// Coroutines
		//---------------------------------------------------------------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(Func<Coroutine, bool> match)
		{
			foreach (var c in coroutines.Where(match).ToArray())
			{
				c.done = true;
				coroutines.Remove(c);
			}
		}

		/// <summary>Runs a coroutine to its next yield and notes what it waits for.</summary>
		static void Step(Coroutine c)
		{
			while (true)
			{
				bool more;
				try
				{
					more = c.routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
				}
				if (!more || c.done)
				{
					c.done = true;
					coroutines.Remove(c);
					return;
				}
				var y = c.routine.Current;
				if (y is IEnumerator)
					y = StartCoroutine(c.owner, (IEnumerator)y);
				var w = y as WaitForSeconds;
				c.resumeAt = w != null ? Time.time + w.seconds : -1f;
				c.waiting = y;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			var y = c.waiting;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (y is WaitForSeconds) return Time.time >= c.resumeAt;
			if (y is Coroutine) return ((Coroutine)y).done;
			if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
			if (y is WWW) return ((WWW)y).isDone;
			return true;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done || c.started == Time.frameCount || !Ready(c, endOfFrame)) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) continue;
				Step(c);
			}
		}

		//---------------------------------------------------------------------
		// Frame loop
		//---------------------------------------------------------------------
		static IEnumerable<MonoBehaviour> Live()
		{
			return objects.ToArray().Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray())
				.Where(mb => !mb.destroyed && mb.enabled && mb.awoken);
		}

		internal static void Frame()
		{
			foreach (var mb in Live().Where(mb => !mb.started).ToArray())
			{
				if (mb.destroyed || mb.started) continue;
				mb.started = true;
				Send(mb, "Start");
			}
			// Here FixedUpdate runs exactly once per frame, and only while timeScale is above
			// zero, unlike Unity, which runs it on its own fixed timestep, zero or more times in a
			// frame.
			if (Time.timeScale > 0)
				foreach (var mb in Live().Where(mb => mb.started).ToArray()) Send(mb, "FixedUpdate");
			foreach (var mb in Live().Where(mb => mb.started).ToArray()) if (!mb.destroyed) Send(mb, "Update");
			ResumeCoroutines(false);
			foreach (var mb in Live().Where(mb => mb.started).ToArray()) if (!mb.destroyed) Send(mb, "LateUpdate");
			ResumeCoroutines(true);
			foreach (var o in pendingDestroy.ToArray()) DestroyNow(o);
			pendingDestroy.Clear();
			ProcessLoads();
			Input.EndFrame();
			Time.Advance();
		}

		internal static void ProcessLoads()
		{
			while (pendingLoads.Count > 0)
			{
				var load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				LoadScene(load.Key, load.Value);
			}
			// Every AsyncOperation queued so far is marked done at the end of the frame that loads
			// its scene, whereas Unity's asynchronous loads may take several frames.
			foreach (var op in pendingOps) op.isDone = true;
			pendingOps.Clear();
		}

		internal static void SendAll(string message, object arg = null, int argc = 0)
		{
			foreach (var mb in Live().ToArray()) Send(mb, message, arg, argc);
		}

		internal static void Reset()
		{
			foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
			objects.Clear();
			pendingDestroy.Clear();
			coroutines.Clear();
			pendingLoads.Clear();
			pendingOps.Clear();
			Time.Reset();
		}

		//---------------------------------------------------------------------
		// Scenes
		//---------------------------------------------------------------------
		internal static void LoadScene(string name, bool additive)
		{
			string[] behaviours;
			if (!Scenes.TryGetValue(name, out behaviours))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (var o in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) DestroyNow(o);
				foreach (var o in pendingDestroy.ToArray()) DestroyNow(o);
				pendingDestroy.Clear();
			}
			Console.WriteLine("[engine] scene " + name + (additive ? " loaded additively" : " loaded"));
			// A scene is built here as one root named after it, holding the behaviours the Scenes
			// table lists, plus what an optional JSON file gives, unlike Unity, which loads the
			// saved scene with all its objects.
			var root = new GameObject(name);
			root.activeSelfFlag = false;
			var data = System.IO.Path.Combine(Resources.Root, "Scenes/" + name + ".json");
			var values = System.IO.File.Exists(data) ? LitJson.JsonMapper.ToObject(System.IO.File.ReadAllText(data)) : null;
			if (values != null) JsonFields.BuildChildren(values, root.transform, false);
			foreach (var b in behaviours)
			{
				var c = root.AddComponent(b);
				if (values != null && values.Keys.Contains(b)) JsonFields.Fill(c, values[b], root);
				FillPlaceholders(c, root, 0);
			}
			root.SetActive(true);
		}

		static bool Serialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(object) && t.Namespace != "UnityEngine"; t = t.BaseType)
				foreach (var f in t.GetFields(Members)) if (Serialized(f)) yield return f;
		}

		/// <summary>
		/// Gives each serialized field that a scene would fill and that is null a blank placeholder.
		/// </summary>
		internal static void FillPlaceholders(object target, GameObject owner, int depth)
		{
			if (depth > 3) return;
			foreach (var f in SerializedFields(target.GetType()))
			{
				var ft = f.FieldType;
				if (f.GetValue(target) != null || ft.IsAbstract) continue;
				// A null ScriptableObject, GameObject or component field gets a new blank object
				// here (a child GameObject for the last two), where Unity leaves an unassigned
				// reference null.
				if (typeof(ScriptableObject).IsAssignableFrom(ft))
				{
					var so = ScriptableObject.CreateInstance(ft);
					so.name = f.Name;
					f.SetValue(target, so);
				}
				else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
				{
					var child = new GameObject(f.Name);
					child.transform.SetParent(owner.transform, false);
					if (ft == typeof(GameObject) || ft == typeof(Transform))
					{
						f.SetValue(target, ft == typeof(GameObject) ? (object)child : child.transform);
						continue;
					}
					var c = child.AddComponent(ft);
					f.SetValue(target, c);
					FillPlaceholders(c, child, depth + 1);
				}
				else if (ft.IsClass && !ft.IsArray && ft != typeof(string) && !ft.IsGenericType
					&& ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					var v = Activator.CreateInstance(ft);
					f.SetValue(target, v);
					FillPlaceholders(v, owner, depth + 1);
				}
			}
		}

		//---------------------------------------------------------------------
		// Instantiate
		//---------------------------------------------------------------------
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(original, null, map);
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			copy.name = original.name + "(Clone)";
			copy.activeSelfFlag = false;
			copy.SetActive(original.activeSelf);
			return copy;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name);
			g.activeSelfFlag = parent == null ? false : src.activeSelf;
			g.layer = src.layer;
			g.tag = src.tag;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localScale = src.transform.localScale;
			g.transform.localRotation = src.transform.localRotation;
			if (parent != null) g.transform.SetParent(parent, false);
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.go = g;
				g.components.Add(nc);
				map[c] = nc;
			}
			foreach (var child in src.transform.children) CloneTree(child.gameObject, g.transform, map);
			return g;
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			var engine = src.GetType().Namespace == "UnityEngine";
			for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour) || t == typeof(Behaviour)) continue;
				foreach (var f in t.GetFields(Members))
				{
					if (f.IsStatic || f.IsLiteral || !(engine || t.Namespace == "UnityEngine" || Serialized(f))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
			var b = src as Behaviour;
			if (b != null) ((Behaviour)dst).enabled = b.enabled;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			var o = v as Object;
			if (o != null)
			{
				Object mapped;
				return map != null && map.TryGetValue(o, out mapped) ? mapped : o;
			}
			var type = v.GetType();
			if (type.IsArray)
			{
				var a = (Array)v;
				var na = Array.CreateInstance(type.GetElementType(), a.Length);
				for (var i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var x in (IList)v) list.Add(CopyValue(x, map));
				return list;
			}
			if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				var copy = Activator.CreateInstance(type);
				CopyFields(v, copy, map);
				return copy;
			}
			return v;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object waiting;
		internal float resumeAt;
		internal int started = Time.frameCount;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
