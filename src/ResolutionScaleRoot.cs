/*
 * Scales this object down in Awake on a few screen aspect ratios, when half the screen width minus
 * half the widget width is under FixHeight.
 */
using UnityEngine;

public class ResolutionScaleRoot : MonoBehaviour {
	
	public float FixHeight = 558;
	
	void Awake()
	{
		// Width over height times 100, rounded: 1024 by 768 gives 133, and 1920 by 1200 gives 160.
		float rate = Mathf.Round(   ((float)Screen.width) / ((((float)Screen.height))*1.0f) * 100  );
		
		Debug.Log("Screen.width="+Screen.width+" Screen.height = "+Screen.height+" screenRate="+rate);
		float min = rate;
		if(min == 160 || min == 125  || min == 150 || 
		   min == 133)
		{
			UIWidget widget = GetComponent<UIWidget>();
			if(min == 160)
			{
				widget.width = 160;
			}
			float halfScreenWidth = Screen.width/2.0f;
			float halfWidgetWidth = widget.width/2.0f;
			if((halfScreenWidth - halfWidgetWidth) < FixHeight)
			{
				float scale = (halfScreenWidth - halfWidgetWidth)/FixHeight;
				transform.localScale = new Vector3(scale,scale,scale);
			}
		}
	}
	
	void Start () {
		
	}
	
	void Update () {
		
	}
}
