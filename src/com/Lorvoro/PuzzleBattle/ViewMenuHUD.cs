using UnityEngine;

namespace com.Lorvoro.PuzzleBattle
{
	public class ViewMenuHUD : ViewBase 
	{
		public ContextMenuHUD Context;

		/// <summary>
		/// The context is created and passed to SetContext in Awake, so bindings exist before Start
		/// runs. Building it also loads the menu's atlas and font.
		/// </summary>
		protected override void Awake()
		{
			// Call the base implmentation of the method
			base.Awake();
			// Create Context object.
			Context = new ContextMenuHUD(this);
			
			// Assign Context to Model
			SetContext(Context);
		}

		protected override void Start()
		{
			// Call the base implmentation of the method
			base.Start();
		}

		public override void SetViewData(object[] _data)
		{
			Debug.Log ("SetViewData");
		}

		public override void OnActive(bool isActive) 
		{
			Debug.Log ("OnActive:" + isActive);
		}
	}
}
