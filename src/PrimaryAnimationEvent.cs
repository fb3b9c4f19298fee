using UnityEngine;

public class PrimaryAnimationEvent : MonoBehaviour 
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
	/// Called by the animation when it finishes; forwards "AnimFinish" so the owning view can
	/// react.
	/// </summary>
	void OnFinish()
	{
		if(View != null)
		{
			View.SetViewData(new object[]{"AnimFinish"});
		}
	}

}
