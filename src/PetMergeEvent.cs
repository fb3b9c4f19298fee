/*
 * OnFinish sends "PetMergeFinish" to View.SetViewData when View is assigned.
 */
using UnityEngine;

public class PetMergeEvent : MonoBehaviour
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
			View.SetViewData(new object[]{"PetMergeFinish"});
		}
		
	}
}
