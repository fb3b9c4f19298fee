/*
 * A Unity component for the post screen: Awake creates and binds ContextPostHUD, Start fills its
 * post list, and SetViewData and OnActive only log.
 */
using UnityEngine;

namespace com.Lorvoro.PuzzleBattle
{
	public class ViewPostHUD : ViewBase 
	{
		public ContextPostHUD Context;


		//------事件------//

		// Use this for initialization
		protected override void Awake () 
		{
			base.Awake();
			Context = new ContextPostHUD(this);
			this.SetContext(Context);
		}

		// Use this for initialization
		protected override void Start () 
		{
			base.Start();
			if(Context != null)
			{
				this.Context.UpdateBackpack();
			}
		}
		
		public override void SetViewData(object[] _data)
		{
			Debug.Log("SetViewData");	
		}

		public override void OnActive(bool isActive)
		{
			Debug.Log("OnActive:" + isActive);	
		}
	}
}
