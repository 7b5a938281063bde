/*
 * Shows a fill bar for Current out of Max, drawing to the sprite when one is assigned and
 * otherwise to the texture.
 */
using UnityEngine;

public class Gauge : MonoBehaviour
{
	[SerializeField] public UISprite BarSprite;
	[SerializeField] public UITexture BarTexture;
	[SerializeField] public UISprite BarBackSprite;
	[SerializeField] public UILabel Label;

	private float mCurrent;
	public float Max {
		get { return mMax; }
		set { mMax = value; }
	}
	public float Current {
		get { return mCurrent; }
		set {
			mCurrent = value;
			if (null != BarSprite)
			{
				// Fill is recomputed only when Current is set, so set Max first, as SetValue does;
				// a Max of zero gives infinity or NaN.
				BarSprite.fillAmount = mCurrent / mMax;
			}
			else if (null != BarTexture)
			{
				BarTexture.fillAmount = mCurrent / mMax;
			}
		}
	}

	public void SetValue(float current, float max)
	{
		Max = max;
		Current = current;
	}

	private float mMax;

	private bool mVisible = true;
	public bool Visible {
		get { return mVisible; }
		set {
			gameObject.SetActive(value);
			mVisible = value;
		}
	}
}
