/*
 * Holds the data-bound state of the roulette screen and handles its buttons. ViewPontaRouletteHUD
 * creates it in Awake and pushes the roulette mode, ticket count, label positions and lucky-time
 * text into its EZData properties. Setting RouletteMode re-selects the sprite names through
 * RefreshUI. Button handlers either call back into the view (start, result, hint box) or go
 * through UIManager and MsgManager to reach the select screen, the reward screen or the store. An
 * age prompt and a SET_OVER20 call may come before the store. sRoulettePrize carries one wheel
 * slot's parsed reward.
 */
using UnityEngine;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{	
    #region ContextPontaRouletteHUD 
    public class ContextPontaRouletteHUD : EZData.Context 
	{	
		#region Variables.
		
		/// <summary>
		/// View that created this context; hint-box, start and back-to-roulette requests are
		/// forwarded to it.
		/// </summary>
		ViewPontaRouletteHUD View;		
		/// <summary>
		/// Each EZData property backs a wrapper pair below: XxxProperty exposes the property object
		/// and Xxx reads or writes its value through GetValue and SetValue.
		/// </summary>
		readonly EZData.Property<UIAtlas> _privateHUDAtlasProperty = new EZData.Property<UIAtlas>();
		readonly EZData.Property<string> _privatePontaCardLargeProperty = new EZData.Property<string>();
		readonly EZData.Property<string> _privatePontaCardSmallProperty = new EZData.Property<string>();
		readonly EZData.Property<string> _privatePontaRouletteBackgroundProperty = new EZData.Property<string>();
		readonly EZData.Property<string> _privatePontaMiddleIconProperty = new EZData.Property<string>();
		readonly EZData.Property<string> _privatePontaMailProperty = new EZData.Property<string>();
		readonly EZData.Property<string> _privatePontaPointBGProperty = new EZData.Property<string>();
		readonly EZData.Property<string> _privatePontaIconGetItemProperty = new EZData.Property<string>();
		/// <summary>
		/// Ticket count for the current mode. RefreshUI zeroes it, the view's UpdateTickets sets
		/// the real count, and StartRoulette needs at least 5.
		/// </summary>
		readonly EZData.Property<int> _privateTotalTicketsProperty = new EZData.Property<int>();		
		readonly EZData.Property<Vector3> _privateTicketIconPositionProperty = new EZData.Property<Vector3>();
		readonly EZData.Property<Vector3> _privateLabelCostNumberPositionProperty = new EZData.Property<Vector3>();
		readonly EZData.Property<Vector3> _privateLabelStartPositionProperty = new EZData.Property<Vector3>();		
		/// <summary>
		/// The view writes both lucky-time fields every FixedUpdate: seconds left, and text such as
		/// "4:07" or "&gt;5:00".
		/// </summary>
		readonly EZData.Property<double> _privateLuckyTimeProperty = new EZData.Property<double>();
		readonly EZData.Property<string> _privateLeftLuckyTimeProperty = new EZData.Property<string>();	
		/// <summary>
		/// 1 for the normal roulette and 2 for the special one, as passed by the select screen;
		/// RefreshUI treats any value other than 2 as normal.
		/// </summary>
		readonly EZData.Property<int> _privateRouletteModeProperty = new EZData.Property<int>();
		
		#endregion
		
		#region Constructors.
		
		public ContextPontaRouletteHUD (ViewPontaRouletteHUD view)
		{
			View = view;
			// Atlas comes from the ui_atlas bundle; the as-cast yields null if the asset is not a
			// UIAtlas.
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
		
		public EZData.Property<string> PontaCardLargeProperty 
		{
			get { return _privatePontaCardLargeProperty; }
		}

		public string PontaCardLarge 
		{
			get 
			{
				return PontaCardLargeProperty.GetValue();
			} 
			set 
			{
				PontaCardLargeProperty.SetValue(value);
			}
		}
		
		public EZData.Property<string> PontaCardSmallProperty 
		{
			get { return _privatePontaCardSmallProperty; }
		}

		public string PontaCardSmall 
		{
			get 
			{
				return PontaCardSmallProperty.GetValue();
			} 
			set 
			{
				PontaCardSmallProperty.SetValue(value);
			}
		}
		
		public EZData.Property<string> PontaRouletteBackgroundProperty 
		{
			get { return _privatePontaRouletteBackgroundProperty; }
		}

		public string PontaRouletteBackground 
		{
			get 
			{
				return PontaRouletteBackgroundProperty.GetValue();
			} 
			set 
			{
				PontaRouletteBackgroundProperty.SetValue(value);
			}
		}
		
		public EZData.Property<string> PontaMiddleIconProperty 
		{
			get { return _privatePontaMiddleIconProperty; }
		}
		
		public string PontaMiddleIcon 
		{
			get 
			{
				return PontaMiddleIconProperty.GetValue();
			} 
			set 
			{
				PontaMiddleIconProperty.SetValue(value);
			}
		}
		
		public EZData.Property<string> PontaMailProperty 
		{
			get { return _privatePontaMailProperty; }
		}

		public string PontaMail 
		{
			get 
			{
				return PontaMailProperty.GetValue();
			} 
			set 
			{
				PontaMailProperty.SetValue(value);
			}
		}

		public EZData.Property<string> PontaPointBGProperty 
		{
			get { return _privatePontaPointBGProperty; }
		}

		public string PontaPointBG 
		{
			get 
			{
				return PontaPointBGProperty.GetValue();
			} 
			set 
			{
				PontaPointBGProperty.SetValue(value);
			}
		}
		
		public EZData.Property<string> PontaIconGetItemProperty 
		{
			get { return _privatePontaIconGetItemProperty; }
		}

		public string PontaIconGetItem 
		{
			get 
			{
				return PontaIconGetItemProperty.GetValue();
			} 
			set 
			{
				PontaIconGetItemProperty.SetValue(value);
			}
		}
		
		public EZData.Property<int> TotalTicketsProperty 
		{
			get { return _privateTotalTicketsProperty; }
		}

		public int TotalTickets 
		{
			get 
			{
				return TotalTicketsProperty.GetValue();
			} 
			set 
			{
				TotalTicketsProperty.SetValue(value);
			}
		}
		
		public EZData.Property<Vector3> TicketIconPositionProperty 
		{
			get { return _privateTicketIconPositionProperty; }
		}

		public Vector3 TicketIconPosition
		{
			get 
			{
				return TicketIconPositionProperty.GetValue();
			} 
			set 
			{
				TicketIconPositionProperty.SetValue(value);
			}
		}
		
		public EZData.Property<Vector3> LabelCostNumberPositionProperty 
		{
			get { return _privateLabelCostNumberPositionProperty; }
		}

		public Vector3 LabelCostNumberPosition
		{
			get 
			{
				return LabelCostNumberPositionProperty.GetValue();
			} 
			set 
			{
				LabelCostNumberPositionProperty.SetValue(value);
			}
		}
		
		public EZData.Property<Vector3> LabelStartPositionProperty 
		{
			get { return _privateLabelStartPositionProperty; }
		}

		public Vector3 LabelStartPosition
		{
			get 
			{
				return LabelStartPositionProperty.GetValue();
			} 
			set 
			{
				LabelStartPositionProperty.SetValue(value);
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
		
		public EZData.Property<int> RouletteModeProperty 
		{
			get { return _privateRouletteModeProperty; }
		}

		public int RouletteMode 
		{
			get 
			{
				return RouletteModeProperty.GetValue();
			} 
			set 
			{
				// The value is stored first because RefreshUI reads RouletteMode back to pick the
				// sprite set.
				RouletteModeProperty.SetValue(value);
				RefreshUI();
			}
		}

		#endregion
	
		#region Public Methods.

		/// <summary>
		/// Does nothing while MsgManager.Instance.NotMsgBox is false. Otherwise _NowUseUI is set to
		/// this HUD before the HUD is destroyed, then PontaSelectUI is shown with data {0}.
		/// </summary>
		public void BackRouletteSelectUIClick()
		{			
			Debug.Log("BackRouletteSelectUIClick");
			
			if(!MsgManager.Instance.NotMsgBox) return;
			
			if (UIManager.Instance._NowUseUI != EnumUI.PontaRouletteHUD) 
		  		UIManager.Instance._NowUseUI = EnumUI.PontaRouletteHUD;
			
			UIManager.Instance.DestroyUI(EnumUI.PontaRouletteHUD);
			UIManager.Instance.ShowUI(EnumUI.PontaSelectUI,false, new object[] { 0 });			
		}

		public void CloseMessageBox()
		{
			View.CloseMessageBox();
		}

		/// <summary>
		/// Store button on the hint box: closes the hint, marks this HUD as the current UI, then
		/// takes the same age-check path as DiamondStoreClick.
		/// </summary>
		public void OpenStore()
		{
			View.CloseMessageBox();

			if (UIManager.Instance._NowUseUI != EnumUI.PontaRouletteHUD) 
		  		UIManager.Instance._NowUseUI = EnumUI.PontaRouletteHUD;

			DiamondStoreClick();
		}

		/// <summary>
		/// When playerData.over20 is 0, an OK/Cancel box asks first. Its buttons lead to
		/// OverTwentyClick and UnderTwentyClick, and only the API success callback opens StoreHUD.
		/// Any other over20 value opens StoreHUD directly.
		/// </summary>
		public void DiamondStoreClick()
		{
			Debug.Log("DiamondStoreClick");

			if (DatabaseManager.playerData.over20 == 0) 
			{
				MsgManager.Instance.ShowMsgBox(new MsgBoxData 
				{ 
					Text = DataTableManager.GetString(5060), 
					Type = (int)MsgBoxData.TYPE.OKCANCEL, 
					DefineLabelText = Localization.Get("Store_6"),
					CancelLabelText = Localization.Get("Store_7"),
					ButtonDefine = OverTwentyClick, 
					ButtonCancel = UnderTwentyClick
				});
			} 
			else 
			{
				UIManager.Instance.ShowUI(EnumUI.StoreHUD, false, new object[] {0});
			}
		}

		/// <summary>
		/// Answer sent by CallSetOver20API: 2 from the OK button, 1 from the cancel button; it
		/// stays 0 until one is pressed.
		/// </summary>
		private int over20 = 0;
		private void OverTwentyClick()
		{
			Debug.Log("OverTwentyClick");

			over20 = 2;
			CallSetOver20API();
		}

		/// <summary>
		/// The cancel answer records 1 and shows a second message; the API call happens only when
		/// that message's OK is pressed.
		/// </summary>
		private void UnderTwentyClick()
		{
			Debug.Log("UnderTwentyClick");

			over20 = 1;
			MsgManager.Instance.ShowMsgBox(new MsgBoxData
			{ 
				Text = DataTableManager.GetString(5061),
				ButtonDefine = CallSetOver20API,
			});
		}

		/// <summary>
		/// Sends the user id and auth key from PlayerPrefs with the recorded over20 answer;
		/// SetOver20Succes runs on success.
		/// </summary>
		private void CallSetOver20API()
		{
			APIManager.Instance.Call(APIMethod.SET_OVER20, SetOver20Succes, PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID), PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY), over20);
		}

		/// <summary>
		/// The response body is not read; success only opens the store with data {0}.
		/// </summary>
		private void SetOver20Succes(JSONObject data)
		{
			UIManager.Instance.ShowUI(EnumUI.StoreHUD, false, new object[] {0});
		}
		
		public void BacktoRoulette()
		{
			View.BacktoRoulette();
		}
		
		/// <summary>
		/// Opens RewardHUD unless a message box is open.
		/// </summary>
		public void OnMailClick()
		{
			if(!MsgManager.Instance.NotMsgBox) return;
			
			UIManager.Instance.ShowUI(EnumUI.RewardHUD, false, new object[0]);
		}
		
		/// <summary>
		/// A spin needs 5 tickets: with 4, the view's hint box opens instead; with 5 or more, the
		/// view runs the spin.
		/// </summary>
		public void StartRoulette()
		{			
			if (TotalTickets < 5) 
			{
				View.ShowMessageBox();
				return;
			}
			
			View.StartRoulette();
		}
		
		/// <summary>
		/// Picks the special (mode 2) or normal sprite names, then resets the shared sprites and
		/// zeroes TotalTickets. UpdateTickets must run afterwards to show the real count, as the
		/// view's AdjustPositionBinding does.
		/// </summary>
		public void RefreshUI()
		{			
			if (RouletteMode == 2) 
			{
				PontaCardLarge = "ponta_icon_card_SP_L";
				PontaCardSmall = "ponta_icon_card_SP_S";	
				PontaRouletteBackground = "ponta_special";
				PontaMiddleIcon = "ponta_special_middle";
			}
			else 
			{
				PontaCardLarge = "ponta_icon_card_L";
				PontaCardSmall = "ponta_icon_card_S";	
				PontaRouletteBackground = "ponta_normal";
				PontaMiddleIcon = "ponta_normal_middle";					
			}
			
			TotalTickets = 0;
			PontaMail = "btn_mail_1";
			PontaPointBG = "ponta_getitem_bg";
			PontaIconGetItem = "ponta_icon_get_ietm";
		}
		
		#endregion
	}
    #endregion ContextPontaRouletteHUD 
    
    #region PontaRouletteData
 	/// <summary>
 	/// One wheel slot's reward, filled from a roulette table row by the view's SetPrizeDetial.
 	/// _prizeTableIndex is set only for reward types 4 and 6 and is 0 otherwise.
 	/// </summary>
 	public struct sRoulettePrize
	{
		public ushort 	_prizeRewardType;
		public ushort 	_prizeTableIndex;
		public ushort 	_prizeCount;
		public string 	_prizeName;
		public string 	_prizeIconName;
		
		/// <summary>
		/// Resets numbers to 0 and names to empty strings before a slot is refilled, so no field
		/// survives from the previous table.
		/// </summary>
		public void Clear()
		{
			_prizeRewardType = 0;
			_prizeTableIndex = 0;
			_prizeCount = 0;
			_prizeName = string.Empty;
			_prizeIconName = string.Empty;
		}
	}
	#endregion PontaRouletteData
}
