// Stand-in for the NGUI UI library, written for this project: the UI building helpers and UICamera.
using UnityEngine;

public static class NGUITools
{
	/// <summary>A copy of prefab under parent, with its local transform reset and the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)Object.Instantiate(prefab);
		Attach(parent, go);
		return go;
	}

	/// <summary>A new child object, named after T, carrying a T.</summary>
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		Attach(parent, go);
		return go.AddComponent<T>();
	}

	/// <summary>A new child widget drawn above every widget already under go.</summary>
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		var depth = 0;
		foreach (var w in go.GetComponentsInChildren<UIWidget>(true))
			depth = Mathf.Max(depth, w.depth + 1);
		var widget = AddChild<T>(go);
		widget.depth = depth;
		return widget;
	}

	/// <summary>The BoxCollider that makes go's widget catch touches (no widget size to fit here).</summary>
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		var box = go.GetComponent<BoxCollider>();
		return box != null ? box : go.AddComponent<BoxCollider>();
	}

	/// <summary>Sets the layer of go and of all its descendants.</summary>
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		SetChildLayer(go.transform, layer);
	}

	/// <summary>Sets the layer of t's descendants; t itself is left as it is.</summary>
	public static void SetChildLayer(Transform t, int layer)
	{
		foreach (Transform child in t)
		{
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		var t = go.transform;
		t.SetParent(parent.transform, false);
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}
}

public class UICamera : MonoBehaviour
{
	/// <summary>The first active Camera, or null.</summary>
	public static Camera mainCamera
	{
		get { return FindObjectOfType<Camera>(); }
	}
}
