/*
 * Shows the roulette choice screen and feeds its context. Awake creates ContextPontaSelectUIHUD,
 * and FixedUpdate copies lucky time into it each step with the same "m:ss" or ">5:00" text as the
 * roulette view. Start fills the point range labels.
 */
using UnityEngine;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{
	#region ViewPontaSelectUIHUD
	public class ViewPontaSelectUIHUD : ViewBase 
	{
		#region Variables.
		
		//View
		public ContextPontaSelectUIHUD 	Context;
		public UILabel MinPontaPointText;
		public UILabel MaxPontaPointText;
		
		#endregion
		
		protected override void Awake()
		{			
			base.Awake();
			
			Context = new ContextPontaSelectUIHUD(this);
			SetContext(Context);
		}
		
		void FixedUpdate()
		{			
			if (DatabaseManager.playerData.user_luckytime.TotalSeconds > 0) 
			{
				Context.LuckyTime = DatabaseManager.playerData.user_luckytime.TotalSeconds;

				if(DatabaseManager.playerData.user_luckytime.Hours <= 0 && DatabaseManager.playerData.user_luckytime.Minutes <= 5)
				{
					Context.LeftLuckyTime = string.Format("{0}:{1:D2}", DatabaseManager.playerData.user_luckytime.Minutes, DatabaseManager.playerData.user_luckytime.Seconds);	
				} 
				else 
				{
					Context.LeftLuckyTime = ">5:00";	
				}
			} 
			else 
			{
				// Unlike the roulette view, nothing reloads here; LuckyTime drops to 0 and
				// LeftLuckyTime keeps its last text.
				Context.LuckyTime = 0;
			}
		}

		protected override void Start()
		{
			base.Start();
        	
        	MinPontaPointText.text = string.Format(Localization.Get("PontaRLK_4"), int.Parse(Localization.Get("PontaRLK_5")));
        	MaxPontaPointText.text = string.Format(Localization.Get("PontaRLK_7"), int.Parse(Localization.Get("PontaRLK_8")));
        }
		
        /// <summary>
        /// Data from ShowUI is not read, so the {0} sent by the roulette back button has no effect.
        /// </summary>
        public override void SetViewData(object[] _data)
        {
			Debug.Log("SetViewData");			
		}
		
		public override void OnActive(bool isActive)
		{
			Debug.Log("OnActive:" + isActive);
		}
		
	}
	#endregion ViewPontaSelectUIHUD 
}
