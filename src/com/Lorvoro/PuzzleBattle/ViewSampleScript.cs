/*
 * Minimal view: Awake creates an empty ContextSampleScript and sets it as the view's context, and
 * the ViewBase overrides only log.
 */
using UnityEngine;

namespace com.Lorvoro.PuzzleBattle
{
	public class ViewSampleScript : ViewBase{	
		public ContextSampleScript Context;

		public ViewSampleScript():base()
		{
			
		}

		#region UNITY_FUNCTIONS
		void Awake()
		{
			Context = new ContextSampleScript ();
			SetContext (Context);
		}
		#endregion

		#region VIEW_BASE
		
		public override void SetViewData(object[] _data){
			Debug.Log ("SetViewData");
		}
		public override void OnActive(bool isActive){
			Debug.Log("OnActive:"+isActive);
		}
		
		#endregion
	}
}
