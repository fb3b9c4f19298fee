/*
 * Each frame, scales this object horizontally by the screen aspect divided by the
 * FixedWidth:FixedHeight aspect.
 */
using UnityEngine;

public class AutoFitWidthSize : MonoBehaviour {
	
	public int FixedWidth = 1280;
	public int FixedHeight = 800;
	
	private float WidthSize = 1f;
	void Awake()
	{
	}
	void Update () 
	{
		// For example, a 1920x1080 screen with 1280x800 gives 1.778 * 0.625 ≈ 1.111.
		float _WidthSize = ((float)Screen.width / (float)Screen.height) * ((float)FixedHeight / (float)FixedWidth);
		
		if(WidthSize != _WidthSize)
		{
			WidthSize = _WidthSize;
			this.transform.localScale = new Vector3(_WidthSize,1,1);
		}
	}
}
