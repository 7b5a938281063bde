// Stand-in for the NGUI UI library, written for this project: the widgets as plain state; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>The UIRoot on this object or its nearest parent that has one, or null.</summary>
	public UIRoot root
	{
		get { return GetComponentInParent<UIRoot>(); }
	}

	/// <summary>Anchors all four sides to the target. Widgets have no size here, so nothing is stretched.</summary>
	public void SetAnchor(GameObject go)
	{
	}
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
}

public class UIBasicSprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
	public string spriteName = "";
}

public class UITexture : UIBasicSprite
{
}

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	public string text = "";
	public Overflow overflowMethod;
}

public class UIPanel : UIRect
{
	public int depth;
	public int sortingOrder;
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		Flexible,
		Constrained,
		ConstrainedOnMobiles,
	}

	public Scaling scalingStyle;
	// This game's portrait layout (CommonUI.MANUAL_WIDTH x MANUAL_HEIGHT).
	public int manualWidth = 720;
	public int manualHeight = 1280;
}
