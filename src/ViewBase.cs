/*
 * Base view on an NGUI root context. Awake rewinds the first child TweenScale and Start plays it,
 * while SetViewData and OnActive are empty hooks for subclasses.
 */
using UnityEngine;
using EZData;

public class ViewBase : NguiRootContext
{
	
	TweenScale tweenScale = null;
	
	
	protected virtual void Awake(){
		
		tweenScale = GetComponentInChildren<TweenScale>();
		
		if(tweenScale != null){
			tweenScale.ResetToBeginning();
		}
		
	}
	
	protected virtual void Start(){
		
		if(tweenScale != null){
			tweenScale.Play();
		}
	}
	
	public virtual void SetViewData(object[] _data){
		
		
	}
	

	public virtual void OnActive(bool isActive){
		
	}
	
}
