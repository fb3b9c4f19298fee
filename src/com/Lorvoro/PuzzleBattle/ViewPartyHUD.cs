/*
 * Runs the party screen. Awake builds a ContextPartyHUD, loads the saved party into its stage
 * seats and resets the element filter. Pet list items then send click and drag events back to this
 * view. A finished drag moves a bag pet into the seat for its element, updating both collections
 * and the local partyData copy. Nothing reaches the server until SetUserParty posts the seats; the
 * reply opens either the level-up screen or the main screen. Other screens send commands through
 * SetViewData.
 */
using UnityEngine;
using System.Collections.Generic;
using Lorvoro;

namespace com.Lorvoro.PuzzleBattle
{
	public class ViewPartyHUD : ViewBase
	{
		/// <summary>
		/// Context
		/// </summary>
		public ContextPartyHUD Context;
		
		/// <summary>
		/// Set by the LEVELUP command so that SetPartyAPISucces opens the level-up screen instead
		/// of the main one; cleared after every reply.
		/// </summary>
		private bool GotoLevelUp;
		
		/// <summary>
		/// User pet ID that came with LEVELUP, passed on to the level-up screen once the party is
		/// saved.
		/// </summary>
		private int LevelUpUserPetID;
		
		/// <summary>
		/// Element filter saved when a drag starts and put back when it ends, because the drag
		/// switches NowKind to the dragged pet's element.
		/// </summary>
		private int DragDropKind;
		
		/// <summary>
		/// Local copy of the party. Drags change its seat and leader fields by property name
		/// through reflection, and it supplies user_party_no and the party fields for server and
		/// local saves.
		/// </summary>
		private PartyData partyData = new PartyData();
		
		/// <summary>
		/// Pets now listed, already filtered by NowKind and sorted by petSortType.
		/// </summary>
		public List<Pet> PetList = new List<Pet>();
		
		/// <summary>
		/// Awake
		/// </summary>
		void Awake()
		{
			GameOperator.GAv3.LogScreen("team_main");
            
            Debug.Log("GA Screen:team_main");
			// Init Top
            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[2] {"ViewEnergy",false});
			
			Context = new ContextPartyHUD(this);
			SetContext(Context);

			UpdatePartyData();
			
			// -1 selects all elements, the same value the UPDATE command checks for.
			Context.NowKind = -1;
		}
		
		public override void SetViewData(object[] _data)
		{
			Debug.Log("SetViewData");
			
			if (Context != null)
			{
				// The command is always in _data[0]. REMOVE, LEVELUP and LEADER read a boxed int
				// user pet ID from _data[1]; an unknown command changes nothing.
				string type = _data[0].ToString();
				
				if (type == "REMOVE")
				{
					int UserPetID = (int)_data[1];
					
					Context.RemovePetItem(UserPetID);
					
					// Reloads the party after the removal so that later leader checks compare
					// against current data.
					partyData = DatabaseManager.playerData.GetParty();
				}
				
				if (type == "UPDATE")
				{
					if (Context != null)
					{
						if (Context.NowKind == -1)
						{
							PetList = DatabaseManager.playerData.GetPetList();
						}
						else
						{
							PetList = DatabaseManager.playerData.GetPetList(Context.NowKind);
						}

						PetSortCompare.Sort(PetList, Context.petSortType);
						
						UpdatePetData(PetList);
					}
				}

				if (type == "LEVELUP")
				{	
					GotoLevelUp = true;
					
					LevelUpUserPetID = (int)_data[1];

					// The party is saved on the server first; the level-up screen opens only from
					// the success callback.
					SetUserParty();
				}

				if (type == "LEADER")
				{
					int UserPetID = (int)_data[1];
					
					partyData = DatabaseManager.playerData.GetParty();
					
					for (int i = 0; i < Context.StageBackpack.Count; i++)
					{
						PartyStageItem item = Context.StageBackpack.GetItem(i);
						
						// Only items whose ID matches get the leader flag; every other seat and
						// bag item has it cleared.
						item.PetIsLeader = item.ID == UserPetID ? true : false;
					}
					
					for (int i = 0; i < Context.PetBackpack.Count; i++)
					{
						PartyPetItem item = Context.PetBackpack.GetItem(i);
						
						item.PetIsLeader = item.ID == UserPetID ? true : false;
					}
				}
			}
		}

		public override void OnActive(bool isActive)
		{
			base.OnActive(isActive);
		
			if (isActive)
			{
			}
		}
		
		private void UpdatePartyData()
		{
			Context.PetBackpack.Clear();
			
			partyData = DatabaseManager.playerData.GetParty();
			
			if (partyData != null)
			{
				// Seats are numbered 1 to 4 and read by property name; seat i holds element i-1,
				// so seat 1 is element 0.
				for (int i = 1; i <= 4; i++)
				{
					int id = (int)Utility.GetPropValue(partyData, "user_party_member_seat" + i);
					
					Pet item = DatabaseManager.playerData.GetPet(id);
					
					// An empty or unknown seat ID yields no pet, so StageBackpack can end up with
					// fewer than four seats.
					if (item != null)
					{
						PartyStageItem pet = new PartyStageItem();
						
						pet.HUDAtlas = Context.HUDAtlas;
						pet.ID = item.UserPetID;
						pet.PetLV = item.Level;
						pet.PetRare = item.Rare;
						pet.PetName = item.PetName;
						pet.PetKind = i-1;
						pet.PetTextureName = item.PetTextureName;
						pet.PetBookName = SpriteNameConst.ElementsPartyBook[i-1];
						pet.PetInParty = true;
						pet.PetIsLeader = pet.ID == partyData.user_party_master_id ? true : false;
						
						pet._OnClick += StageClick;
						pet.PetIsSelect = false;
						Context.StageBackpack.Add(pet);
					}
				}
			}
		}
		
		public void UpdatePetData(List<Pet> list)
		{
			Context.PetBackpack.Clear();
			
			for (int i = 0; i < list.Count; i++)
			{
				PartyPetItem pet = new PartyPetItem();
				
				pet.HUDAtlas = Context.HUDAtlas;
				pet.ID = list[i].UserPetID;
				pet.PetName = list[i].PetName;
				pet.PetLV = list[i].Level;
				pet.PetRare = list[i].Rare;
				pet.PetKind = list[i].PetKind;
				pet.PetATK = list[i].AttackPower;
				pet.PetTextureName = list[i].PetTextureName;
				
				pet.PetInParty = DatabaseManager.playerData.PetIsInParty(list[i].UserPetID);
				pet.PetIsLeader = pet.ID == partyData.user_party_master_id ? true : false;
				
				// Rarity above 3 uses the high-rarity frames. For example, rare 4 takes
				// ElementsFrameHigh and rare 3 takes the low set.
				if (pet.PetRare > 3)
				{
					pet.PetFrame = SpriteNameConst.ElementsFrameHigh[pet.PetKind];
					pet.PetFrameBG = SpriteNameConst.ElementsFrameHighBack[pet.PetKind];
					pet.PetBG = "ui_party_highrare";
				}
				else
				{
					pet.PetFrame = SpriteNameConst.ElementsFrameLow[pet.PetKind];
					pet.PetFrameBG = SpriteNameConst.ElementsFrameLowBack[pet.PetKind];
					pet.PetBG = "ui_party_lowstar";
				}
				
				pet._OnClick += PetClick;
				pet._DragDropStart += PetDragDropStart;
				pet._DragDropEnd += PetDragDropEnd;
				pet._DragDropTrigged += PetDragDropTrigged;
				Context.PetBackpack.Add(pet);
			}
		}
		
		/// <summary>
		/// Stage Click
		/// </summary>
		public void StageClick(PartyStageItem item)
		{
		    Debug.Log("StageClick");
			
			if (Context != null)
			{
			}
			
			SetPartyData();
			UIManager.Instance.ShowUI(EnumUI.AnimalInfoHUD, false, new object[4] {item.ID, item.PetInParty, 2,item.PetIsLeader});
		}
		
		/// <summary>
		/// Pet Click
		/// </summary>
		public void PetClick(PartyPetItem item)
		{
		    Debug.Log("PetClick");
			
			if (Context != null)
			{	
				SetPartyData();
				if (item.PetInParty)
				{
					UIManager.Instance.ShowUI(EnumUI.AnimalInfoHUD, false, new object[4] {item.ID, item.PetInParty, 2,item.PetIsLeader});
				}
				else
				{
					UIManager.Instance.ShowUI(EnumUI.AnimalInfoHUD, false, new object[4] {item.ID, item.PetInParty, 0,item.PetIsLeader});
				}
			}
		}
		
		/// <summary>
		/// Pet DragDropStart
		/// </summary>
		public void PetDragDropStart(PartyPetItem item)
		{
			DragDropKind = Context.NowKind;
			
			if (Context != null)
			{
				Context.InDragDrop = true;
				Context.ViewContainer = true;
				
				// Filters the list to the dragged pet's element while the drag lasts;
				// PetDragDropEnd restores the value kept in DragDropKind.
				Context.NowKind = item.PetKind;
				Context.DragDropPetSprite = item.PetTextureName;
			}
		}
		
		/// <summary>
		/// Pet DragDropEnd
		/// </summary>
		public void PetDragDropEnd(PartyPetItem item)
		{
			if (Context != null)
			{
				Context.InDragDrop = false;
				Context.ViewContainer = false;
				Context.NowKind = DragDropKind;
			}
		}
		
		/// <summary>
		/// Pet DragDropTrigged
		/// </summary>
		public void PetDragDropTrigged(PartyPetItem item)
		{
			if (Context != null)
			{
				PartyStageItem seat = null;
				
				// Finds the seat for the pet's element. If more than one seat matches, the last
				// one found is used.
				for (int i = 0; i < Context.StageBackpack.Count; i++)
				{
					if (Context.StageBackpack.GetItem(i).PetKind == item.PetKind)
					{
						seat = Context.StageBackpack.GetItem(i);
					}
				}
				
				// No seat exists for that element yet, so an empty one is added for the dragged
				// pet to take.
				if (seat == null)
				{
					seat = new PartyStageItem();
					seat.HUDAtlas = Context.HUDAtlas;
					seat.PetKind = item.PetKind;
					seat.PetInParty = true;
					seat.PetIsLeader = false;
					seat._OnClick += StageClick;
					seat.PetIsSelect = false;
					Context.StageBackpack.Add(seat);
				}
				
				//delete in party pointer
                for (int i = 0; i < Context.PetBackpack.Count; i++)
				{
					PartyPetItem petItem = Context.PetBackpack.GetItem(i);
					
					//Party aniaml set outparty
					if (petItem.ID == seat.ID)
					{
						petItem.PetInParty = false;
						petItem.PetIsLeader = false;
					}
					
					//Bag aniaml set inparty
                    if (petItem.ID == item.ID)
					{
						petItem.PetInParty = true;
						// The incoming pet takes over the seat's leader flag. If it is leader, its
						// ID also becomes partyData's master id.
						petItem.PetIsLeader = seat.PetIsLeader;
						
						if (petItem.PetIsLeader)
						{
							Utility.SetPropValue(partyData, "user_party_master_id", petItem.ID);
						}
					}
				}
				
				//Party aniaml change 
				seat.ID = item.ID;
				seat.PetLV = item.PetLV;
				seat.PetRare = item.PetRare;
				seat.PetName = item.PetName;
				seat.PetTextureName = item.PetTextureName;
				seat.PetBookName = SpriteNameConst.ElementsPartyBook[item.PetKind];
				item.PetInParty = true;
				
				// The seat number is element + 1; for example, element 2 writes
				// user_party_member_seat3.
				Utility.SetPropValue(partyData, "user_party_member_seat" + (item.PetKind + 1), seat.ID);
			}
		}
		
		/// <summary>
		/// Set User Party
		/// </summary>
		public void SetUserParty()
		{
		    if (Context != null)
			{
				int leaderPetID = 0;
				
				JSONObject param = new JSONObject(JSONObject.Type.OBJECT);
                for (int i = 0; i < Context.StageBackpack.Count; i++)
				{
					PartyStageItem item = Context.StageBackpack.GetItem(i);

					if (item.PetIsLeader)
					{
						// It stays 0 if no seat is marked leader.
						leaderPetID = item.ID;
					}
					
					// Seat numbers here come from the pet's element, as in SetPartyData.
					param.AddField("user_party_member_seat" + (item.PetKind + 1), item.ID.ToString());
				}
				
				APIManager.Instance.Call(APIMethod.SET_USER_PARTY_MEMBER_SEAT,
				                         SetPartyAPISucces,
				                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
				                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY),
				                         partyData.user_party_no,
				                         leaderPetID,
				                         Utility.ToApostrophesJSON(param));
			}
		}
		
		private void SetPartyAPISucces(JSONObject data)
		{
			if (GotoLevelUp)
			{
				// Closes the pet info screen before opening the level-up screen with the pet ID
				// stored by LEVELUP.
				UIManager.Instance.DestroyUI(EnumUI.AnimalInfoHUD);
				UIManager.Instance.ShowUI(EnumUI.PetLevelUpHUD, true, new object[2] {"OpenHUD", LevelUpUserPetID});
			}
			else
			{
				UIManager.Instance.ShowUI(EnumUI.PrimaryHUD, true);
			}
			
			GotoLevelUp = false;
		}
		
		private void SetPartyData()
		{
            Debug.Log("SetPartyData");
			
			if (Context != null)
			{
				JSONObject partyJson = new JSONObject(JSONObject.Type.OBJECT);
							
				partyJson.AddField("user_party_id", partyData.user_party_id.ToString());
				partyJson.AddField("user_party_no", partyData.user_party_no.ToString());
				partyJson.AddField("user_party_type", partyData.user_party_type.ToString());
				
				// Copies each seat into partyData and into the JSON, and the leader's ID also
				// becomes the master id. If no seat is leader, the master id field is left out.
				for (int i = 0; i < Context.StageBackpack.Count; i++)
				{
					PartyStageItem item = Context.StageBackpack.GetItem(i);
					
					if (item.PetIsLeader)
					{
						partyData.user_party_master_id = item.ID;
						
						partyJson.AddField("user_party_master_id", item.ID.ToString());
					}

					Utility.SetPropValue(partyData, "user_party_member_seat" + (item.PetKind + 1), item.ID);
					
                    partyJson.AddField("user_party_member_seat" + (item.PetKind + 1), item.ID.ToString());
				}
				
				// Saves to local player data only; this method makes no server call.
				DatabaseManager.playerData.AddParty(partyJson);
			}
		}
	}
}
