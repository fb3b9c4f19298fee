/*
 * The main menu view. Awake logs the "main" screen for analytics, makes the main camera clear only
 * depth, creates and binds ContextPrimaryHUD, starts the friend and invite refreshes, and turns on
 * the cash-panel displays. OnDestroy turns some of those displays off again. Start fills the
 * experience text and the party list from playerData. SetViewData accepts "LEADER" to move the
 * leader mark and "ViewExpData" to toggle the experience panel.
 */
using UnityEngine;

namespace com.Lorvoro.PuzzleBattle
{
	public class ViewPrimaryHUD : ViewBase 
	{
		public ContextPrimaryHUD Context;

		//------臨時資料------//

		PartyData partyData = new PartyData();

		//------事件------//

		// Use this for initialization
		void Awake () 
		{
			//set GA Log screen name
			GameOperator.GAv3.LogScreen("main");
			Debug.Log("GA Screen:main");

			Camera mainCamera = GameObject.Find("Main Camera").camera;
			if(mainCamera != null)
			{
				// Clearing only depth keeps the color already in the buffer, so whatever was drawn
				// before stays visible under this camera's output.
				mainCamera.clearFlags = CameraClearFlags.Depth;
			}

			Context = new ContextPrimaryHUD(this);
			this.SetContext(Context);
			if(Context != null)
			{
				Context.GetUserFriendList();
				Context.GetUserInviteList();
			}

			// Six cash-panel flags are switched on. OnDestroy turns three of them back off plus
			// ShowBuffTips; energy, coin and diamond stay on.
			UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewEnergy", true } );
			UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewCoin", true } );
			UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewDiamond", true } );
			UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewPonta", true } );
			UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewBuff", true } );
			UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewBuffTips", true } );
		}

		void OnDestroy()
		{
			UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewPonta", false } );
			UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewBuff", false } );
			UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewBuffTips", false } );
			UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ShowBuffTips", false } );
		}
		// Use this for initialization
		void Start () 
		{
			if(Context != null)
			{
				LVData LV  = DataTableManager.GetLVData(DatabaseManager.playerData.Level);
				LVData NLV = GameFormula.GetUserRequireEXPValue(DatabaseManager.playerData.user_experience);

				// Experience is shown relative to the current level. For example, with LV.Player
				// 100, NLV.Player 250 and 180 experience, the text reads "EXP : 80/150" and "Next
				// Level : 70".
				string expString = string.Format("EXP : {0}/{1}", 
					DatabaseManager.playerData.user_experience - LV.Player, 
					NLV.Player - LV.Player);

				string nextLV = string.Empty;
				// When the next-level lookup returns the player's own level, the player is treated
				// as max level and "MAX" is shown.
				if(DatabaseManager.playerData.Level == NLV.lv)
				{
					nextLV = "MAX";
				}
				else
				{
					nextLV = string.Format("Next Level : {0}", 
					NLV.Player - DatabaseManager.playerData.user_experience);
				}
				
				Context.ExpData = expString + "\n" + nextLV;

				this.UpdateUsePartyData();
			}
		}
		
		public override void SetViewData(object[] _data)
		{
			Debug.Log("SetViewData:" + _data.ToString());

			string SetValue = _data[0].ToString();

			if(this.Context != null)
			{
				switch(SetValue)
			    {
			        case "LEADER":
			            // _data[1] must be a boxed int. Every party entry is re-flagged, and only
			            // the entry whose ID matches becomes leader.
			            int petID = (int)_data[1];
						for(int i = 0; i < Context.Backpack.Count; i++)
						{
							PetItem I = Context.Backpack.GetItem(i);
							I.PetIsLeader = (I.ID == petID) ? true : false;
						}
			        	break;

					case "ViewExpData":
						Context.ViewExpData = (bool)_data[1];
						break;
			    }
			}
		}

		//-------------------------抓取背包內容------------------------

		void UpdateUsePartyData()
		{
			if(Context != null)
			{
				Context.Backpack.Clear();
				
				partyData = DatabaseManager.playerData.GetParty();
			
				if(partyData != null)
				{	
					// Seats 1 to 4 are read by reflection from the properties
					// user_party_member_seat1 to user_party_member_seat4. Seats whose pet ID gives
					// no pet are skipped, so the list can have fewer than four entries.
					for(int i = 1; i < 5; i++)
					{
						int petID = (int)Utility.GetPropValue(partyData, "user_party_member_seat" + i);
						Pet pet = DatabaseManager.playerData.GetPet(petID);
						if(pet != null)
						{
							PetItem I = new PetItem();
							I.ID = pet.UserPetID;
							I.PetLV = pet.Level;
							I.PetMaxLV = pet.MaxLevel;
							I.PetAtk = pet.AttackPower;
							I.PetHP = pet.PetHP;
							I.PetRare = pet.Rare;
							I.PetTextureName = pet.PetTextureName;
							I.PetKindName = pet.PetKindName;
							// The leader is the member whose ID equals the party's
							// user_party_master_id.
							I.PetIsLeader = (I.ID == partyData.user_party_master_id) ? true : false;
							I._OnClick += this.PetClick;
							Context.Backpack.Add(I);
						}					
					}
				}
			}
		}

		void PetClick(PetItem item)
		{
			// Opens the pet info screen with the pet ID, its in-party flag, the constant 2 and its
			// leader flag.
			UIManager.Instance.ShowUI(EnumUI.AnimalInfoHUD, false, new object[] { item.ID, item.PetInParty, 2 , item.PetIsLeader} );
		}
	}
}
