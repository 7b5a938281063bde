// Stand-in for the NGUI UI library, written for this project: buttons, lists and inputs as plain state.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string pressedSprite = "";
	[SerializeField] string mNormalSprite = "";

	/// <summary>The button's UISprite shows it; no press is tracked here, so setting it shows it at once.</summary>
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			var sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	public bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	// Reached by SendMessage("OnClick"), as NGUI's UICamera sends it on a tap (the player's `send` does too).
	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>On a tap, sends functionName to target with the tapped object as argument.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		EventDelegate.Execute(onClick);
	}
}

public class UIPopupList : UIWidgetContainer
{
	/// <summary>The list whose onChange is running.</summary>
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<object> itemData = new List<object>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelectedItem = "";

	/// <summary>The selected item; a new value fires onChange.</summary>
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			var previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}

	/// <summary>The itemData entry of the selected item, or null.</summary>
	public object data
	{
		get
		{
			var i = items.IndexOf(mSelectedItem);
			return i >= 0 && i < itemData.Count ? itemData[i] : null;
		}
	}

	// A tap on one of the open list's items, reached by SendMessage (the player's `send`).
	void OnItemClick(string item)
	{
		if (items.Contains(item)) value = item;
	}

	// A value set before Start is kept; otherwise the first item is selected.
	void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem) && items.Count > 0) value = items[0];
	}
}

public class UIGrid : UIWidgetContainer
{
	public float cellWidth = 200f;

	/// <summary>Lays the active children out in one row, in child order, cellWidth apart.</summary>
	public void Reposition()
	{
		var x = 0f;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(x, 0f, child.localPosition.z);
			x += cellWidth;
		}
	}
}

public class UIInput : MonoBehaviour
{
	public string value = "";
}
