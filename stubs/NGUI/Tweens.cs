// Stand-in for the NGUI UI library, written for this project: tweens that advance by real time each frame.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style;
	public float duration = 1f;
	float mFactor, mDirection = 1f;

	/// <summary>How far the tween has gone, 0 at from and 1 at to.</summary>
	public float tweenFactor
	{
		get { return mFactor; }
	}

	/// <summary>Plays toward the end from the current factor.</summary>
	public void PlayForward()
	{
		mDirection = 1f;
		enabled = true;
	}

	protected abstract void Sample(float factor);

	// Real time, as NGUI ignores Time.timeScale by default. Once stops at the end, Loop wraps,
	// PingPong turns back at either end.
	void Update()
	{
		mFactor += mDirection * (duration > 0f ? Time.unscaledDeltaTime / duration : 1f);
		if (style == Style.Loop)
		{
			mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}
		Sample(Mathf.Clamp01(mFactor));
		if (style == Style.Once && (mFactor >= 1f || mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			enabled = false;
		}
	}

	/// <summary>The tweener on go (added if missing), restarted: style Once, factor 0, enabled.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		var tween = go.GetComponent<T>();
		if (tween == null) tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.style = Style.Once;
		tween.mFactor = 0f;
		tween.mDirection = 1f;
		tween.enabled = true;
		return tween;
	}

	/// <summary>Once from and to are set: a tween without duration shows its end at once and stops.</summary>
	protected void EndIfInstant()
	{
		if (duration > 0f) return;
		Sample(1f);
		enabled = false;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		var tween = Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		tween.EndIfInstant();
		return tween;
	}
}

/// <summary>Tweens the color of the UIWidget on the same object; without one it only keeps its state.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Sample(float factor)
	{
		var widget = GetComponent<UIWidget>();
		if (widget != null) widget.color = Color.Lerp(from, to, factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		var tween = Begin<TweenColor>(go, duration);
		var widget = go.GetComponent<UIWidget>();
		if (widget != null) tween.from = widget.color;
		tween.to = color;
		tween.EndIfInstant();
		return tween;
	}
}
