using UnityEngine;

public class StageOpenEvent : MonoBehaviour 
{
	public ViewBase View;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/// <summary>
	/// Called by the animation when it finishes; forwards "StageOpenFinish" to the owning view.
	/// </summary>
	void OnFinish()
	{
		if(View != null)
		{
			View.SetViewData(new object[]{"StageOpenFinish"});
		}
	}
}
