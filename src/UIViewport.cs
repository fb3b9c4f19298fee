using UnityEngine;

/// <summary>
/// This script should be attached to the camera that has a viewport's rectangle you wish to adjust.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Camera that will be used as the basis for the viewport.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Allow to control viewPort size;
	/// </summary>
	public Transform topLeft;

	public Transform bottomRight;

	// Cached for speed.
	Camera mCam;
	
	/// <summary>
	/// The size will properly be adjusted to make one world unit take exactly one screen pixel. For any other size, you should make the game objects larger or smaller accordingly. For example, to make them twice as large, make the camera's size half as large instead.
	/// </summary>

	public float fullSize = 1f;

	void Start ()
	{
		mCam = camera;
		// Falls back to the main camera when no source camera is assigned.
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{	
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// The rect is in normalized viewport space with its origin at the bottom left. That is
			// why y comes from the bottom-right marker. For example, on 1280x800 with tl at
			// (320,600) and br at (960,200), the rect is (0.25,0.25,0.5,0.5).
			Rect rect = new Rect(
				tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			
			// The orthographic size follows the height fraction, so 0.5 gives half of fullSize.
			float ratio = fullSize * rect.height;
			
			// Values are assigned only when they change.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != ratio) mCam.orthographicSize = ratio;
		}
	}
}
