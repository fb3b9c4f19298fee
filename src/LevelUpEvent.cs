/*
 * OnFinish sends "LevelUpFinish" to View.SetViewData when View is assigned.
 */
using UnityEngine;

public class LevelUpEvent : MonoBehaviour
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
			View.SetViewData(new object[]{"LevelUpFinish"});
		}
		
	}
}
