/*
 * Switches an NGUI HUD object between an option panel and an exit panel. Awake hides the exit
 * panel, Start moves the object to the HUD layer, and each enable resets to the option view.
 * ShowExit also replays the scale tween from its start.
 */
using UnityEngine;

public class LeaveBattle : MonoBehaviour
{
	public UIWidget _containerExit = null;
	public UIWidget _containerOption = null;

	private void Awake()
	{
		// Unity runs Awake, then OnEnable, then Start, so ShowOption is applied before Start first
		// runs.
		if (_containerExit) {NGUITools.SetActive(_containerExit.gameObject, false);}
	}
	
	private void Start()
	{
		NGUITools.SetLayer (this.gameObject, LayerSetting.HUDManger );
	}
	
	public void ShowOption()
	{
		if (_containerOption) NGUITools.SetActive(_containerOption.gameObject, true);
		if (_containerExit) NGUITools.SetActive(_containerExit.gameObject, false);
	}
	
	public void ShowExit()
	{
		if (_containerOption) NGUITools.SetActive(_containerOption.gameObject, false);
		if (_containerExit) NGUITools.SetActive(_containerExit.gameObject, true);

		TweenScale tw = GetComponent<TweenScale>();
		if( tw != null )
		{
			tw.ResetToBeginning();
			tw.PlayForward();
		}
	}
	
	void OnEnable()
	{
		// Re-enabling the object always returns it to the option view, even if exit was showing
		// when it was disabled.
		ShowOption();
	}
}
