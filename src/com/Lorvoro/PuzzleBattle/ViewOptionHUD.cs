/*
 * Unity view for the options screen. Awake creates a ContextOptionHUD and binds it. SetViewData
 * maps the incoming flag string to a localized title and a HUDFlag value from 0 to 3.
 */
using UnityEngine;

namespace com.Lorvoro.PuzzleBattle
{
	public class ViewOptionHUD : ViewBase 
	{
		public ContextOptionHUD Context;
		public UIInput input;
		
		protected override void Awake()
		{
			// Call the base implmentation of the method
			base.Awake();
			// Create Context object.
			Context = new ContextOptionHUD(this);
			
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

			// _data must hold at least one element. An unknown flag falls to the default case and
			// leaves the title and HUDFlag as they were.
			string Flag = _data[0].ToString();

			if(Context != null)
			{
				switch (Flag) {

					case "UserInfo":
						Context.ViewTitle = Localization.Get("Menu_2");
						Context.HUDFlag = 0;
						break;
					case "Inherit":
						Context.ViewTitle = Localization.Get("Menu_4");
						Context.HUDFlag = 1;
						break;
					case "FAQ":
						Context.ViewTitle = Localization.Get("Menu_5");
						Context.HUDFlag = 2;
						break;
					case "DiamondInfo":
						Context.ViewTitle = Localization.Get("Menu_3");
						Context.HUDFlag = 3;
						break;
				default:
					break;
				}
			}
		}
		
		public override void OnActive(bool isActive) 
		{
			Debug.Log ("OnActive:" + isActive);
		}
	}
}
