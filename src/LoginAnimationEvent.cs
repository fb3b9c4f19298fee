/*
 * OnFinish sends "AnimFinish" to View.SetViewData when View is assigned.
 */
using UnityEngine;

public class LoginAnimationEvent : MonoBehaviour
{	
	public ViewBase View;
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	private void OnFinish()
	{	
		if(View != null){
			View.SetViewData(new object[]{"AnimFinish"});
		}
		
	}
}
