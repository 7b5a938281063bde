using UnityEngine;

/// <summary>
/// This script can be used to make sure that the specified area of the screen always fits into the screen,
/// no matter what its aspect ratio is. So if you have, for example, a game that's designed for an iPhone,
/// and you also want it to look good at 4:3 or 16:9 aspect ratios, you can use this script to attach two
/// anchors, and it will ensure that the area between them will fit into the screen at all times.
/// </summary>

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Falls back to Camera.main in Start when this is left unassigned.
	/// </summary>
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;
	
	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
            Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Normalized viewport with a bottom-left origin, so it starts at bottomRight's y. On a
			// 1000x500 screen, tl (100,450) and br (900,50) give (0.1, 0.1, 0.8, 0.8).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			// The view keeps the framed area's scale. With fullSize 1 and height 0.8, size is 0.8.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
