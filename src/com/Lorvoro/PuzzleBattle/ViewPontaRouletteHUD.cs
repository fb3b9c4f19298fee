/*
 * Drives the roulette screen: it loads the eight prize slots for the chosen mode, lays them out,
 * sends a spin request and animates the wheel to the slot the server returns. SetViewData receives
 * the mode and stores it in the context, which refreshes the sprites. It then loads prizes from
 * the table keyed by mainType and subType, positions the items and refreshes the ticket count. A
 * spin disables the buttons. onSendRouletteSuccess maps the returned reward ID to a 1-based slot,
 * sets the matching Run animator bool, and uses Invoke to schedule button re-enable, the point
 * popup and the result panel. FixedUpdate tracks lucky time and reloads prizes when it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{
	#region ViewPontaRouletteHUD 
	public class ViewPontaRouletteHUD : ViewBase 
	{
		#region Variables.
		
		//View
		public ContextPontaRouletteHUD 	Context;		
		public UILabel 					MinPontaPointText;
		public UILabel 					MaxPontaPointText;
		
		public GameObject					RouletteRoot;
		public RouletteStartButtonZone 		StartRunRoot;
		public RouletteResultZone 			ResultRoot;

		//Button
		public UIButton 		_StartButton;
		public UIButton 		_BackButton;
		public GameObject 		_LuckyTimeRoot;

		private bool   _inLuckyTime;	
		/// <summary>
		/// 1-based slot of the last spin; the next spin clears the Run bool named from it. Starts
		/// at 1, so the first spin clears Run1.
		/// </summary>
		private int		_preIndex = 1;

		private int _rouletteMode;
		private Animator 								_animator;
		/// <summary>
		/// Eight slots in wheel order: _prizeDatas[i] is parsed from _rouletteDatas[i] and shown by
		/// _prizeItems[i].
		/// </summary>
		private PontaRouletteData[]	_rouletteDatas;		
		private sRoulettePrize[] 					_prizeDatas;		
		public RouletteItem[] 			_prizeItems;
		
		/// <summary>
		/// Normal-wheel layout. The Ponta values apply to reward type 5 slots and the Item values
		/// to other types; each position array needs an entry per slot.
		/// </summary>
		public int NormalTicketID;
		public Vector2 SpriteTicketIconL;
		public Vector2 LabelCostNumber;
		public Vector2 LabelStart;
		public Vector2 PontaIconSize;
		public int PontaLabelFontSize;
		public Vector2 PontaLabelFontSpacing;
		public Color PontaLabelColor;
		public Vector2[] PontaIconPosition;
		public Vector2[] PontaLabelPosition;
		public Vector2 LabelPdx;
		public Vector2 ItemIconSize;
		public int ItemLabelFontSize;
		public Color ItemLabelColor;
		public Vector2[] ItemIconPosition;
		public Vector2[] ItemLabelPosition;
		
		/// <summary>
		/// Special-wheel layout; every slot uses the sp Ponta values whatever its reward type.
		/// </summary>
		public int SpecailTicketID;
		public Vector2 spSpriteTicketIconL;
		public Vector2 spLabelCostNumber;
		public Vector2 spLabelStart;				
		public Vector2 spPontaIconSize;
		public int spPontaLabelFontSize;
		public Vector2 spPontaLabelFontSpacing;
		public Color spPontaLabelColor;
		public Vector2[] spPontaIconPosition;
		public Vector2[] spPontaLabelPosition;		
		public Vector2 spLabelPdx;
		
		public PontaRouletteHintBox _pontaRouletteHintBox;

		#endregion

		protected override void Awake()
		{			
			base.Awake();
			
			Context = new ContextPontaRouletteHUD(this);
			SetContext(Context);
			if (RouletteRoot != null) 
			{
				_animator = RouletteRoot.GetComponent<Animator>();
			}
			
			_rouletteDatas = new PontaRouletteData[8]; 	
			_prizeDatas = new sRoulettePrize[8];
			
			StartRunRoot.SetActive(true);
			ResultRoot.SetActive(false);

			// Remembered so FixedUpdate and BacktoRoulette can notice when lucky time starts or
			// ends.
			_inLuckyTime = DatabaseManager.playerData.user_luckytime.TotalSeconds > 0 ? true : false;
			NGUITools.SetActive(_LuckyTimeRoot.gameObject, _inLuckyTime);
			_pontaRouletteHintBox.Hide();
		}

		/// <summary>
		/// Text examples: 4 min 7 s left gives "4:07"; 5 min 59 s still passes Minutes &lt;= 5 and
		/// gives "5:59"; 6 min, or any time with a whole hour, gives "&gt;5:00". Once time reaches
		/// zero, the flag makes the prize reload happen only once.
		/// </summary>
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
				if(_inLuckyTime)
				{
					_inLuckyTime = false;
					NGUITools.SetActive(_LuckyTimeRoot.gameObject, false);
					LoadRoulettePrizes();
				}
			}
		}

		protected override void Start()
		{
			base.Start();
        	
        	// The localized strings PontaRLK_5 and PontaRLK_8 must parse as integers, or int.Parse
        	// throws in Start.
        	MinPontaPointText.text = string.Format(Localization.Get("PontaRLK_4"), int.Parse(Localization.Get("PontaRLK_5")));
        	MaxPontaPointText.text = string.Format(Localization.Get("PontaRLK_7"), int.Parse(Localization.Get("PontaRLK_8")));
        }

        /// <summary>
        /// _data[0] must be a boxed int mode. Setting RouletteMode runs RefreshUI, which zeroes
        /// TotalTickets. LoadRoulettePrizes must fill _prizeDatas before AdjustPositionBinding
        /// reads their reward types and calls UpdateTickets to restore the count.
        /// </summary>
        public override void SetViewData(object[] _data)
        {
			Debug.Log("SetViewData");

			_rouletteMode = (int)_data[0];
			
			if(Context != null)
			{
				Context.RouletteMode = _rouletteMode;
				LoadRoulettePrizes();
				AdjustPositionBinding();
			}
		}
		
		private void AdjustPositionBinding()
		{
			if (_rouletteMode == 2) 
			{
				Context.TicketIconPosition = new Vector3(spSpriteTicketIconL.x, spSpriteTicketIconL.y, 0);
				Context.LabelCostNumberPosition = new Vector3(spLabelCostNumber.x, spLabelCostNumber.y, 0);
				Context.LabelStartPosition = new Vector3(spLabelStart.x, spLabelStart.y, 0);
			} 
			else 
			{
				Context.TicketIconPosition = new Vector3(SpriteTicketIconL.x, SpriteTicketIconL.y, 0);
				Context.LabelCostNumberPosition = new Vector3(LabelCostNumber.x, LabelCostNumber.y, 0);
				Context.LabelStartPosition = new Vector3(LabelStart.x, LabelStart.y, 0);				
			}
			
			UpdateTickets();
			
			// The loop covers 8 slots, so _prizeItems and the chosen position arrays need at least
			// 8 entries.
			for (int i = 0; i < _prizeDatas.Length; i++) 
			{
				if (_rouletteMode == 2) 
				{
					_prizeItems[i].SetIconInitialize(spPontaIconPosition[i], spPontaIconSize);
					_prizeItems[i].SetLabelInitialize(spPontaLabelPosition[i], spPontaLabelFontSize, spPontaLabelColor, spLabelPdx);
				} 
				else if (_prizeDatas[i]._prizeRewardType == 5) 
				{
					_prizeItems[i].SetIconInitialize(PontaIconPosition[i], PontaIconSize);
					_prizeItems[i].SetLabelInitialize(PontaLabelPosition[i], PontaLabelFontSize, PontaLabelColor, LabelPdx);
				} 
				else 
				{
					_prizeItems[i].SetIconInitialize(ItemIconPosition[i], ItemIconSize);
					_prizeItems[i].SetLabelInitialize(ItemLabelPosition[i], ItemLabelFontSize, ItemLabelColor, LabelPdx);
				}
			}
		}

		private ushort mainType;
		private ushort subType;
		
		/// <summary>
		/// Chooses the table keys, which SendRoulette later sends unchanged, so the spin request
		/// matches the displayed wheel. In special mode the PlayerPrefs values are overridden to
		/// 4/0 when ponta_roulette_special_first is 1; otherwise mainType becomes 2 during lucky
		/// time and the stored sub is kept.
		/// </summary>
		private void LoadRoulettePrizes()
		{
			mainType = 0;
			subType = 0;
			
			if (_rouletteMode == 2) 
			{
				mainType = (ushort)PlayerPrefs.GetInt(PlayerPrefsMethod.PONTA_ROULETTE_SPECIAL_MAIN);
				subType = (ushort)PlayerPrefs.GetInt(PlayerPrefsMethod.PONTA_ROULETTE_SPECIAL_SUB);

				if(DatabaseManager.playerData.ponta_roulette_special_first == 1)
				{
					mainType = 4;
					subType = 0;
				}
				else if(_inLuckyTime)
				{
					mainType = 2;
				}
			} 
			else 
			{
				mainType = (ushort)PlayerPrefs.GetInt(PlayerPrefsMethod.PONTA_ROULETTE_NORMAL_MAIN);
				subType = (ushort)PlayerPrefs.GetInt(PlayerPrefsMethod.PONTA_ROULETTE_NORMAL_SUB);
			}

			_rouletteDatas = DataTableManager.GetPontaRouletteData(mainType, subType);

			// Without an eighth row nothing is parsed, the previous prize data stays, and
			// StartRoulette also refuses to spin.
			if (_rouletteDatas[7] == null) 
			{
				return;
			}

			SetPrizeDetial();			
			LoadPrizeData();
		}
		
		/// <summary>
		/// RewardDetial is comma-separated: for types 4 and 6, "12,3" gives table index 12 and
		/// count 3; for other types, "500" gives count 500. Parts must be valid ushort numbers or
		/// ushort.Parse throws, and at most 8 rows fit _prizeDatas.
		/// </summary>
		private void SetPrizeDetial()
		{
			for (int i = 0; i < _rouletteDatas.Length; i++) 
			{
				_prizeDatas[i].Clear();
				_prizeDatas[i]._prizeRewardType = _rouletteDatas[i].RewardType;

				string[] rewardDetailParts = _rouletteDatas[i].RewardDetial.Split(",".ToCharArray());
				
				if (_rouletteDatas[i].RewardType == 4 || _rouletteDatas[i].RewardType == 6) 
				{
					_prizeDatas[i]._prizeTableIndex = ushort.Parse(rewardDetailParts[0]);
					_prizeDatas[i]._prizeCount = ushort.Parse(rewardDetailParts[1]);
				} 
				else 
				{
					_prizeDatas[i]._prizeTableIndex = 0;
					_prizeDatas[i]._prizeCount = ushort.Parse(rewardDetailParts[0]);
				}
				
				_prizeDatas[i]._prizeIconName = _rouletteDatas[i].RewardPname;
				_prizeDatas[i]._prizeName = _rouletteDatas[i].RewardName;
			}
		}
		
		private void LoadPrizeData()
		{
			// Items missing from the inspector array are skipped instead of being dereferenced.
			for (int i = 0; i < _prizeDatas.Length; ++i)
			{
				if (i < _prizeItems.Length && _prizeItems[i] != null) 
				{
					_prizeItems[i].SetPrizeData(_prizeDatas[i], _rouletteMode);
				}
			}
		}	
		
		/// <summary>
		/// Returns early on a missing animator, an out-of-range previous slot or an incomplete
		/// table. The 10-second ResetButtons coroutine re-enables the buttons if no success
		/// response arrives; it is restarted here and stopped by onSendRouletteSuccess.
		/// </summary>
		public void StartRoulette()
		{
			if (_animator == null || _preIndex < 1 || _preIndex > 8 || _rouletteDatas[7] == null) 
			{
				return;
			}
			
			SendRoulette();	
			DisableButtons();
			
			StopCoroutine("ResetButtons");
			StartCoroutine("ResetButtons");
		}

		private void UpdateTickets()
		{
			if (_rouletteMode == 2) 
			{
				Item Item = DatabaseManager.playerData.GetItem(SpecailTicketID);

				// The last tickets spent leave no item record: none left.
				Context.TotalTickets = Item != null ? Item.user_item_num : 0;
			} 
			else 
			{
				Item Item = DatabaseManager.playerData.GetItem(NormalTicketID);

				// The last tickets spent leave no item record: none left.
				Context.TotalTickets = Item != null ? Item.user_item_num : 0;
			}
		}
		
		private void DisableButtons()
		{
			if (_StartButton != null) 
			{
				_StartButton.isEnabled = false;
			}
			
			if (_BackButton != null) 
			{
				_BackButton.isEnabled = false;
			}
		}
		
		private void EnableButtons()
		{
			if (_StartButton != null) 
			{
				_StartButton.isEnabled = true;
			}
			
			if (_BackButton != null) 
			{
				_BackButton.isEnabled = true;
			}
		}
		
		private IEnumerator ResetButtons()
		{
			yield return new WaitForSeconds(10f);
			EnableButtons();
		}
		
		//---------------------------------------server

		private bool _gainPoint;
		private int _currentIndex;
		
		public void SendRoulette()
		{			
			APIManager.Instance.Call(APIMethod.PONTA_ROULETTE, onSendRouletteSuccess, PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID), PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY), mainType.ToString(), subType.ToString());
		}

		public void onSendRouletteSuccess(JSONObject data)
		{
			StopCoroutine("ResetButtons");

			// A reward ID missing from the table logs, re-enables the buttons and skips the spin.
			ushort returnPontaRewardID = (ushort)APIMethod.JSONReturnInt(data.GetField("ponta_reward"));
			PontaRouletteData pontaData = DataTableManager.GetPontaRouletteDataFromID(returnPontaRewardID);

			if (pontaData == null) 
			{
				Debug.Log("Result Not Found!!! ponta_reward id =" + returnPontaRewardID);
				EnableButtons();
				return;
			}			
			
			UpdateTickets();

			// Reward type 5 schedules the point popup below.
			if (pontaData.RewardType == 5) _gainPoint = true;

			// Slot numbers are 1-based to match the animator bools Run1 to Run8: a match at row 2
			// gives _currentIndex 3 and the bool "Run3".
			for (int i = 0; i < _rouletteDatas.Length; i++) 
			{
				if (_rouletteDatas[i].ID == returnPontaRewardID) 
				{
					_currentIndex = i + 1;
					break;
				}
			}
			
			string animateTarget = string.Format("Run{0}", _preIndex);
			_animator.SetBool(animateTarget, false);
			
			animateTarget = string.Format("Run{0}", _currentIndex);

			if (_rouletteMode == 2) 
			{
				_animator.SetBool(animateTarget, true);
				_animator.SetTrigger("StartRun");
			} 
			else 
			{
				_animator.SetBool(animateTarget, true);
				_animator.SetTrigger("StartRun");
			}
			
			_preIndex = _currentIndex;

			// Timings after the response: point popup and buttons at 7.5 s, result panel at 7.8 s.
			if (_gainPoint) 
			{
				Invoke("PontaRewardPoint", 7.5f);
			}
			
			Invoke("EnableButtons", 7.5f);
			Invoke("SwitchResoult", 7.8f);
		}

		/// <summary>
		/// Shows nothing when user_add_ponta is 0. With 1500 the text is "1,500P" under a culture
		/// using comma separators, and either button calls AddPontaPoint.
		/// </summary>
		private void PontaRewardPoint()
		{
			if(DatabaseManager.playerData.user_add_ponta > 0)
			{				
				MsgManager.Instance.ShowPontaMsg(new PontaMsgData
				{ 
					Text = string.Format("{0:N0}P", DatabaseManager.playerData.user_add_ponta),
					ButtonDefine = DatabaseManager.Instance.AddPontaPoint,
					ButtonClose = DatabaseManager.Instance.AddPontaPoint,
				});
			}
		}

		public override void OnActive(bool isActive)
		{
			Debug.Log("OnActive:" + isActive);
		}

		/// <summary>
		/// Converts the 1-based slot back to a _prizeDatas index.
		/// </summary>
		private void SwitchResoult()
		{
			if(_currentIndex > 0 && _currentIndex <= 8)
			{
				StartRunRoot.SetActive(false);
				ResultRoot.SetResultPrize(_prizeDatas[_currentIndex - 1], _rouletteMode);
			}
		}

		/// <summary>
		/// Resets the panels and triggers End. Prizes reload when lucky time changed during the
		/// spin, or when mainType is 3 or more.
		/// </summary>
		public void BacktoRoulette()
		{
			StartRunRoot.SetActive(true);
			ResultRoot.SetActive(false);
			_animator.SetTrigger("End");


			bool lukcyTimeBool = DatabaseManager.playerData.user_luckytime.TotalSeconds > 0 ? true : false;
			NGUITools.SetActive(_LuckyTimeRoot.gameObject, lukcyTimeBool);
			bool checkLuckyTime = false;
			
			if(lukcyTimeBool != _inLuckyTime)
			{
				_inLuckyTime = lukcyTimeBool;
				checkLuckyTime = true;
			}

			if(mainType >= 3)
			{
				checkLuckyTime = true;
			}

			if(checkLuckyTime) LoadRoulettePrizes();
		}

		/// <summary>
		/// Modes other than 1 and 2 show no hint.
		/// </summary>
		public void ShowMessageBox()
		{
			if(_pontaRouletteHintBox == null) return;

			if(_rouletteMode == 1) 
				_pontaRouletteHintBox.ShowNormalHint();
			else if(_rouletteMode == 2) 
				_pontaRouletteHintBox.ShowSpecailHint();
		}

		public void CloseMessageBox()
		{
			if(_pontaRouletteHintBox == null) return;

			_pontaRouletteHintBox.Hide();
		}
	}
	#endregion ViewPontaRouletteHUD 
}
