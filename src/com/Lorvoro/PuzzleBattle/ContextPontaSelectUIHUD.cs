/*
 * Backs the screen that chooses between the normal and the special roulette. ViewPontaSelectUIHUD
 * creates it in Awake and keeps its lucky-time properties current each FixedUpdate. Its click
 * handlers open or close screens through UIManager.
 */
using UnityEngine;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{    
    #region ContextPontaSelectUIHUD
	public class ContextPontaSelectUIHUD : EZData.Context 
	{
		#region Variables.
		
		ViewPontaSelectUIHUD View;		
		readonly EZData.Property<UIAtlas> _privateHUDAtlasProperty = new EZData.Property<UIAtlas>();
		/// <summary>
		/// Seconds of lucky time left. The view sets it to 0 once the time runs out, while
		/// LeftLuckyTime keeps its last text.
		/// </summary>
		readonly EZData.Property<double> _privateLuckyTimeProperty = new EZData.Property<double>();
		readonly EZData.Property<string> _privateLeftLuckyTimeProperty = new EZData.Property<string>();	
		
		#endregion
		
		#region Constructors.
		
		public ContextPontaSelectUIHUD (ViewPontaSelectUIHUD view)
		{
			View = view;
			HUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "PontaRouletteHUDAtlas", typeof(UIAtlas)) as UIAtlas;
		}
		
		#endregion
			
		#region Properties.
		
		public EZData.Property<UIAtlas> HUDAtlasProperty 
		{
			get { return _privateHUDAtlasProperty; }
		}

		public UIAtlas HUDAtlas 
		{
			get 
			{
				return HUDAtlasProperty.GetValue();
			} 
			set 
			{
				HUDAtlasProperty.SetValue(value);
			}
		}

		public EZData.Property<double> LuckyTimeProperty 
		{
			get { return _privateLuckyTimeProperty; }
		}

		public double LuckyTime
		{
			get 
			{
				return LuckyTimeProperty.GetValue();
			} 
			set 
			{
				LuckyTimeProperty.SetValue(value);
			}
		}
		
		public EZData.Property<string> LeftLuckyTimeProperty 
		{
			get { return _privateLeftLuckyTimeProperty; }
		}

		public string LeftLuckyTime
		{
			get 
			{
				return LeftLuckyTimeProperty.GetValue();
			} 
			set 
			{
				LeftLuckyTimeProperty.SetValue(value);
			}
		}
		#endregion

		#region Public Methods.	
		/// <summary>
		/// Closes only when no message box is open and this screen is the current UI; otherwise it
		/// returns without touching _NowUseUI.
		/// </summary>
		public void CloseClick()
		{			
			Debug.Log("CloseClick");
			
			if(!MsgManager.Instance.NotMsgBox) return;
			
			if (UIManager.Instance._NowUseUI != EnumUI.PontaSelectUI) return;
			
			UIManager.Instance.DestroyUI(EnumUI.PontaSelectUI);			
		}
		
		/// <summary>
		/// The value in the data array becomes the roulette mode in
		/// ViewPontaRouletteHUD.SetViewData: 1 here for normal, 2 in SpecailChallengeClick for
		/// special.
		/// </summary>
		public void NormalChallengeClick()
		{			
			Debug.Log("PontaRouletteClick");
			
			UIManager.Instance.ShowUI(EnumUI.PontaRouletteHUD,false, new object[] { 1 });								
		}
		
		public void SpecailChallengeClick()
		{			
			Debug.Log("PontaRouletteClick");

			UIManager.Instance.ShowUI(EnumUI.PontaRouletteHUD,false, new object[] { 2 });								
		}	
		#endregion
	}
    #endregion ContextPontaSelectUIHUD
}
