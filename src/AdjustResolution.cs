/*
 * Scales this object's x position once at start by the current screen aspect ratio over the fixed
 * FixWidth:FixHeight aspect ratio.
 */
using UnityEngine;

public class AdjustResolution : MonoBehaviour {

	public float FixWidth = 1280.0f;
	public float FixHeight = 800.0f;

	// Use this for initialization
	void Start () 
	{
		AdjustPosition ();
	}

	void AdjustPosition()
	{
		float FixedRatio = ( FixWidth / FixHeight * 100);
		float CurRatio = Mathf.Round ( (float)Screen.width / ((float)Screen.height * 1.0f)  * 100 ) ; 

		// For example, 1920x1080 gives round(177.78) = 178, and 178 / 160 = 1.1125.
		float Ratio = CurRatio / FixedRatio;

		Vector3	trans = transform.position;
		trans.x *= Ratio;

		transform.position = trans;
	}
}
