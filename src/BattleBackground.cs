/*
 * Stretches this object to the screen; with the 1280x800 defaults, a 1920x1080 screen gives a
 * scale of 1.5 by 1.35.
 */
using UnityEngine;

public class BattleBackground : MonoBehaviour 
{
	private UIStretch _stretch;

	public float FixWidth = 1280.0f;

	public float FixHeight = 800.0f;

	
	private void Awake()
	{
		Vector3 localScale = this.transform.localScale;
		localScale.x = Screen.width / FixWidth;
		localScale.y = Screen.height / FixHeight;
		this.transform.localScale = localScale;
	}
}
