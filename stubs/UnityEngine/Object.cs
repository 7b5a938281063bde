// Stand-in for the Unity engine (not the engine itself): the object model that the game's scripts
// run on. Objects, components and their life cycle are kept in plain C#; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string mName = "";

		public string name
		{
			get { return mName; }
			set { mName = value; }
		}

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroyed at the end of the frame, as in Unity.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) Runtime.pendingDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Unity keeps only root objects and warns for a child, but here a child marks its
			// whole root hierarchy to be kept; a target that is neither a GameObject nor a
			// Component throws InvalidCastException, whereas Unity also accepts other objects.
			var go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject) return Runtime.Clone((GameObject)original);
			if (original is Component) return Runtime.Clone(((Component)original).gameObject).GetComponent(original.GetType());
			var copy = (Object)Activator.CreateInstance(original.GetType());
			Runtime.CopyFields(original, copy, null);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			// Only the components of active objects are searched, so asking for GameObject gives
			// an empty array here, while Unity returns the active GameObjects.
			return Runtime.objects.Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c))
				.ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public new string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				var mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && go.activeInHierarchy)
					Runtime.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			// A name with no matching method leaves m null and throws a NullReferenceException on
			// Invoke, where Unity logs that the coroutine couldn't be started.
			var m = Runtime.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? Runtime.FindMethod(GetType(), methodName, 0);
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			var c = StartCoroutine(routine);
			c.methodName = methodName;
			return c;
		}

		public void StopCoroutine(IEnumerator routine) { Runtime.StopCoroutines(c => c.owner == this && c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { Runtime.StopCoroutines(c => c == routine); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, keepOnLoad, isAsset;
		Transform mTransform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			mTransform = new Transform();
			mTransform.go = this;
			components.Add(mTransform);
			if (!asset) Runtime.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return mTransform; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get { return !isAsset && !destroyed && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			var before = activeInHierarchy;
			activeSelfFlag = value;
			if (before != activeInHierarchy) Runtime.ActivationChanged(this, !before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			var type = Runtime.FindType(className);
			return type == null ? null : AddComponent(type);
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			var mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy) Runtime.Awaken(mb);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Runtime.Hierarchy(this).Where(g => includeInactive || g.activeInHierarchy || g.isAsset)
				.SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Runtime.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>The first active object at the path, among all objects of the same names.</summary>
		public static GameObject Find(string name) { return Find(name, null); }

		/// <summary>As Find; a path part equal to wildcard matches any name (the player's "*"), and inactive objects match too if asked.</summary>
		internal static GameObject Find(string name, string wildcard, bool inactive = false)
		{
			// Leading and trailing slashes are trimmed, so "/A/B" is searched like "A/B" and its
			// first part may match an object at any depth, whereas in Unity a leading slash
			// requires a root object.
			var parts = name.Trim('/').Split('/');
			return Runtime.objects.ToArray().Where(g => g.name == parts[0] && (inactive || g.activeInHierarchy))
				.Select(g => Find(g, parts, 1, wildcard, inactive)).FirstOrDefault(g => g != null);
		}

		static GameObject Find(GameObject g, string[] parts, int i, string wildcard, bool inactive)
		{
			if (i == parts.Length) return g;
			return g.transform.children.Where(c => (c.go.name == parts[i] || parts[i] == wildcard) && (inactive || c.go.activeInHierarchy))
				.Select(c => Find(c.go, parts, i + 1, wildcard, inactive)).FirstOrDefault(x => x != null);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Transform mParent;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 lossyScale
		{
			get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
		}

		/// <summary>World position; rotations are not applied.</summary>
		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.position + Vector3.Scale(mParent.lossyScale, localPosition); }
			set { localPosition = mParent == null ? value : Vector3.Unscale(value - mParent.position, mParent.lossyScale); }
		}

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			var pos = position;
			var before = go.activeInHierarchy;
			if (mParent != null) mParent.children.Remove(this);
			mParent = p;
			if (p != null) p.children.Add(this);
			// Only the world position is restored, while Unity's SetParent with worldPositionStays
			// also keeps world rotation and scale; a child put under a parent of lossyScale 2
			// keeps its localScale and so looks twice as big here.
			if (worldPositionStays) position = pos;
			if (before != go.activeInHierarchy) Runtime.ActivationChanged(go, !before);
		}

		public Transform root { get { return mParent == null ? this : mParent.root; } }
		public int childCount { get { return children.Count; } }

		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.go.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// Only one required type is taken, unlike Unity's RequireComponent, which also has
		/// constructors for two and three types; AddComponent reads just this one.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
