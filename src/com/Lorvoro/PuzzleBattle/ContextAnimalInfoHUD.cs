/*
 * Backs the animal info popup. SetPetInfo fills its bindable properties from the player's pet
 * record, and the click handlers act on that pet. The sell, set-leader and one level-up path all
 * first send the party through SetUserParty. The shared success callback SetPartyAPISucces then
 * branches on ButtonMode, which the click handler set just before, so the mode has to stay
 * unchanged until the reply arrives. Selling makes a second API call after the party call
 * succeeds. The party snapshot is read once, in the constructor, and the code below never
 * refreshes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	public class ContextAnimalInfoHUD : Context
	{
		/// <summary>
		/// Indexed by the pet's PetKind in SetPetInfo, so PetKind must be 0 to 3; any other value
		/// throws an index error.
		/// </summary>
		public static readonly List<string> FruitIcon = new List<string>() { "cube_yellow" , "cube_blue" , "cube_red" , "cube_green"};

		/// <summary>
		/// 0 means sell, 1 means level-up and 2 means set leader; SetPartyAPISucces reads it to
		/// choose what follows a successful party call.
		/// </summary>
		private byte ButtonMode = 0;
		/// <summary>
		/// The user pet ID of the shown pet; SetPetInfo sets it only when the pet record is found.
		/// </summary>
		public int ID { get; set;}

		ViewAnimalInfoHUD View;
		/// <summary>
		/// The initializer is replaced in the constructor by the player's current party, which
		/// SetUserParty later resends.
		/// </summary>
		PartyData partyData = new PartyData();

		/// <summary>
		/// Runs from the view's Awake. The `as` cast leaves HUDAtlas null if the loaded asset is
		/// missing or is not a UIAtlas.
		/// </summary>
		public ContextAnimalInfoHUD(ViewAnimalInfoHUD view)
		{
			View = view;
			partyData = DatabaseManager.playerData.GetParty();
			Debug.Log(string.Format("M[{0}]1[{1}]2[{2}]3[{3}]4[{4}]",partyData.user_party_master_id,partyData.user_party_member_seat1,partyData.user_party_member_seat2,partyData.user_party_member_seat3,partyData.user_party_member_seat4));
			HUDAtlas = (AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "AnimalInfoHUDAtlas", typeof(UIAtlas))) as UIAtlas;
		}
		
		/// <summary>
		/// Each property below is a pair: the view binds to the Property object, and the plain
		/// accessor reads and writes through GetValue and SetValue, so assigning the accessor is
		/// how the popup gets a new value.
		/// </summary>
		private readonly Property<UIAtlas> _privateHUDAtlasProperty = new Property<UIAtlas>();
		public Property<UIAtlas> HUDAtlasProperty
		{
			get { return _privateHUDAtlasProperty;}
		}
		public UIAtlas HUDAtlas
		{
			get { return HUDAtlasProperty.GetValue(); }
			set { HUDAtlasProperty.SetValue(value); }
		}
		
		private readonly Property<int> _privatePetLevelProperty = new Property<int>();
		public Property<int> PetLevelProperty
		{
			get { return _privatePetLevelProperty;}
		}
		public int PetLevel
		{
			get { return PetLevelProperty.GetValue(); }
			set { PetLevelProperty.SetValue(value); }
		}
		
		private readonly Property<string> _privatePetNameProperty = new Property<string>();
		public Property<string> PetNameProperty
		{
			get { return _privatePetNameProperty;}
		}
		public string PetName
		{
			get { return PetNameProperty.GetValue(); }
			set { PetNameProperty.SetValue(value); }
		}
		
		private readonly Property<string> _privatePetTextureNameProperty = new Property<string>();
		public Property<string> PetTextureNameProperty
		{
			get { return _privatePetTextureNameProperty;}
		}
		public string PetTextureName
		{
			get { return PetTextureNameProperty.GetValue(); }
			set { PetTextureNameProperty.SetValue(value); }
		}
		
		private readonly Property<string> _privatePetInfoProperty = new Property<string>();
		public Property<string> PetInfoProperty
		{
			get { return _privatePetInfoProperty;}
		}
		public string PetInfo
		{
			get { return PetInfoProperty.GetValue(); }
			set { PetInfoProperty.SetValue(value); }
		}
		
		private readonly Property<string> _privatePetKindNameProperty = new Property<string>();
		public Property<string> PetKindNameProperty
		{
			get { return _privatePetKindNameProperty;}
		}
		public string PetKindName
		{
			get { return PetKindNameProperty.GetValue(); }
			set { PetKindNameProperty.SetValue(value); }
		}
		
		private readonly Property<int> _privatePetRareProperty = new Property<int>();
		public Property<int> PetRareProperty
		{
			get { return _privatePetRareProperty;}
		}
		public int PetRare
		{
			get { return PetRareProperty.GetValue(); }
			set { PetRareProperty.SetValue(value); }
		}
		
		private readonly Property<int> _privatePetHPProperty = new Property<int>();
		public Property<int> PetHPProperty
		{
			get { return _privatePetHPProperty;}
		}
		public int PetHP
		{
			get { return PetHPProperty.GetValue(); }
			set { PetHPProperty.SetValue(value); }
		}

		private readonly Property<int> _privatePetATKProperty = new Property<int>();
		public Property<int> PetATKProperty
		{
			get { return _privatePetATKProperty;}
		}
		public int PetATK
		{
			get { return PetATKProperty.GetValue(); }
			set { PetATKProperty.SetValue(value); }
		}
		
		/// <summary>
		/// Computed by GameFormula.PetExpRatioValue from rarity, current experience and
		/// enhancement; PetExp holds the matching text from GetPetExpString.
		/// </summary>
		private readonly Property<float> _privatePetExpRatioProperty = new Property<float>();
		public Property<float> PetExpRatioProperty
		{
			get { return _privatePetExpRatioProperty;}
		}
		public float PetExpRatio
		{
			get { return PetExpRatioProperty.GetValue(); }
			set { PetExpRatioProperty.SetValue(value); }
		}
		
		private readonly Property<string> _privatePetExpProperty = new Property<string>();
		public Property<string> PetExpProperty
		{
			get { return _privatePetExpProperty;}
		}
		public string PetExp
		{
			get { return PetExpProperty.GetValue(); }
			set { PetExpProperty.SetValue(value); }
		}
		
		private readonly Property<string> _privatePetSkillNameProperty = new Property<string>();
		public Property<string> PetSkillNameProperty
		{
			get { return _privatePetSkillNameProperty;}
		}
		public string PetSkillName
		{
			get { return PetSkillNameProperty.GetValue(); }
			set { PetSkillNameProperty.SetValue(value); }
		}
		
		private readonly Property<string> _privatePetSkillInfoProperty = new Property<string>();
		public Property<string> PetSkillInfoProperty
		{
			get { return _privatePetSkillInfoProperty;}
		}
		public string PetSkillInfo
		{
			get { return PetSkillInfoProperty.GetValue(); }
			set { PetSkillInfoProperty.SetValue(value); }
		}
		
		private readonly Property<string> _privatePetAbilityNameProperty = new Property<string>();
		public Property<string> PetAbilityNameProperty
		{
			get { return _privatePetAbilityNameProperty;}
		}
		public string PetAbilityName
		{
			get { return PetAbilityNameProperty.GetValue(); }
			set { PetAbilityNameProperty.SetValue(value); }
		}
		
		private readonly Property<string> _privatePetAbilityInfoProperty = new Property<string>();
		public Property<string> PetAbilityInfoProperty
		{
			get { return _privatePetAbilityInfoProperty;}
		}
		public string PetAbilityInfo
		{
			get { return PetAbilityInfoProperty.GetValue(); }
			set { PetAbilityInfoProperty.SetValue(value); }
		}
		
		private readonly Property<string> _privatePetFruitIconProperty = new Property<string>();
		public Property<string> PetFruitIconProperty
		{
			get { return _privatePetFruitIconProperty;}
		}
		public string PetFruitIcon
		{
			get { return PetFruitIconProperty.GetValue(); }
			set { PetFruitIconProperty.SetValue(value); }
		}
		
		private readonly Property<int> _privatePetCasthowProperty = new Property<int>();
		public Property<int> PetCasthowProperty
		{
			get { return _privatePetCasthowProperty;}
		}
		public int PetCasthow
		{
			get { return PetCasthowProperty.GetValue(); }
			set { PetCasthowProperty.SetValue(value); }
		}
		
		/// <summary>
		/// Set by the view from the caller's data, with values 0 to 3; it picks the button layout
		/// and, when 0, routes LevelUpClick to the party HUD.
		/// </summary>
		private readonly Property<int> _privateButtonFlagProperty = new Property<int>();
		public Property<int> ButtonFlagProperty
		{
			get { return _privateButtonFlagProperty;}
		}
		public int ButtonFlag
		{
			get { return ButtonFlagProperty.GetValue(); }
			set { ButtonFlagProperty.SetValue(value); }
		}
		
		private readonly Property<int> _privatePetEnhancedProperty = new Property<int>();
		public Property<int> PetEnhancedProperty
		{
			get { return _privatePetEnhancedProperty;}
		}
		public int PetEnhanced
		{
			get { return PetEnhancedProperty.GetValue(); }
			set { PetEnhancedProperty.SetValue(value); }
		}
		
		private readonly Property<bool> _privatePetInPartyProperty = new Property<bool>();
		public Property<bool> PetInPartyProperty
		{
			get { return _privatePetInPartyProperty;}
		}
		public bool PetInParty
		{
			get { return PetInPartyProperty.GetValue(); }
			set { PetInPartyProperty.SetValue(value); }
		}
		
		private readonly Property<bool> _privatePetIsLeaderProperty = new Property<bool>();
		public Property<bool> PetIsLeaderProperty
		{
			get { return _privatePetIsLeaderProperty;}
		}
		public bool PetIsLeader
		{
			get { return PetIsLeaderProperty.GetValue(); }
			set { PetIsLeaderProperty.SetValue(value); }
		}

		/// <summary>
		/// The click is ignored while a message box, web view or Ponta message is showing (each Not
		/// flag is false), or when this HUD is not the active UI; only then is the popup destroyed.
		/// </summary>
		public void CloseClick()
		{
			Debug.Log("CloseClick");
			if (MsgManager.Instance.NotMsgBox==false)
			{
				return;
			}
			if (MsgManager.Instance.NotWebView == false)
			{
				return;
			}
			if (MsgManager.Instance.NotPontaMsg == false)
			{
				return;
			}
			if(UIManager.Instance._NowUseUI!=EnumUI.AnimalInfoHUD)
			{
				return;
			}

			UIManager.Instance.DestroyUI(EnumUI.AnimalInfoHUD);
		}

		/// <summary>
		/// A pet in the party cannot be sold, so only a notice is shown. Otherwise an OK/Cancel box
		/// shows the price from GameFormula.PetSellValue(rarity, level) and is given SetUserParty
		/// as its button callback. With mode 0, that callback leads to Sell.
		/// </summary>
		public void SellClick()
		{
			Debug.Log("SellClick");

			ButtonMode = 0;
			if(PetInParty)
			{
				MsgManager.Instance.ShowMsgBox(new MsgBoxData() {Text = Localization.Get("AnimalInfo_8")});
			}
			else
			{
				MsgManager.Instance.ShowMsgBox(new MsgBoxData(){Text = Localization.Get("AnimalInfo_6"),Type=(int)MsgBoxData.TYPE.OKCANCEL,ButtonDefine = SetUserParty , ShowItem = true , ItemTitle =  Localization.Get("AnimalInfo_7") , ItemIcon = "icon_coin" , ItemText = GameFormula.PetSellValue(PetRare,PetLevel).ToString()});
			}
		}

		/// <summary>
		/// There are three paths. With ButtonFlag 0 the request goes to the party HUD as "LEVELUP"
		/// with the ID. When _DestroyUI is PrimaryHUD, the popup closes and the level-up HUD opens
		/// directly with third argument 1. Otherwise the party is saved first, and the callback
		/// opens the level-up HUD with argument 0.
		/// </summary>
		public void LevelUpClick()
		{
			Debug.Log("LevelUpClick");
			ButtonMode = 1;
			if (ButtonFlag==0)
			{
				UIManager.Instance.SetViewData(EnumUI.PartyHUD, new object[]{"LEVELUP",ID});
			}
			else if (UIManager.Instance._DestroyUI==EnumUI.PrimaryHUD)
			{
				UIManager.Instance.DestroyUI(EnumUI.AnimalInfoHUD);
				UIManager.Instance.ShowUI(EnumUI.PetLevelUpHUD, true, new object[]{"OpenHUD",ID,1});
			}
			else
			{
				SetUserParty();
			}
		}

		/// <summary>
		/// Asks for confirmation; mode 2 makes SetUserParty send this pet as the leader.
		/// </summary>
		public void SetLeaderClick()
		{
			Debug.Log("SetLeaderClick");
			ButtonMode = 2;
			MsgManager.Instance.ShowMsgBox(new MsgBoxData(){Text = DataTableManager.GetString(5054),Type=(int)MsgBoxData.TYPE.OKCANCEL,ButtonDefine = SetUserParty});
		}

		/// <summary>
		/// The leader is this pet in mode 2, and the current party master in every other mode. The
		/// four seats are sent exactly as stored, so only the leader can change.
		/// </summary>
		void SetUserParty()
		{
			int _leaderID = (ButtonMode == 2) ? ID : partyData.user_party_master_id ;

			JSONObject partyObj = new JSONObject(JSONObject.Type.OBJECT);	
			for(int i = 1 ; i < 5 ; i++)
			{
				// Reads user_party_member_seat1 through user_party_member_seat4 by name through
				// Utility.GetPropValue; the int cast throws if a value is not a boxed int.
				int _seat =  (int)Utility.GetPropValue(partyData, "user_party_member_seat" + i);
				partyObj.AddField("user_party_member_seat" + i, _seat);
			}
			
			// Arguments are the stored user ID, the auth key, the party number, the leader ID and
			// the seat object serialized by Utility.ToApostrophesJSON.
			APIManager.Instance.Call(APIMethod.SET_USER_PARTY_MEMBER_SEAT, SetPartyAPISucces, new object[] { PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID), PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY),partyData.user_party_no,_leaderID ,Utility.ToApostrophesJSON(partyObj, 0)} );
		}
		void SetPartyAPISucces(JSONObject data)
		{
			switch (ButtonMode)
			{
			case 0:
				Sell();
				break;
			case 1:
				UIManager.Instance.DestroyUI(EnumUI.AnimalInfoHUD);
				UIManager.Instance.ShowUI(EnumUI.PetLevelUpHUD, true, new object[]{"OpenHUD",ID,0});
				break;
			case 2:
				// Sends "LEADER" with the ID to the UI recorded as _DestroyUI, then shows the
				// success message.
				UIManager.Instance.SetViewData(UIManager.Instance._DestroyUI, new object[]{"LEADER",ID});
				MsgManager.Instance.ShowMsgBox(new MsgBoxData(){Text = DataTableManager.GetString(5056)});
				PetIsLeader = true;
				// PetIsLeader was just set, so only the button reference is tested. This repeats
				// the view's ButtonFlag 2 layout: level-up moves to the lower slot and set-leader
				// is hidden.
				if(View.LevelUpButton != null && PetIsLeader)
				{
					View.LevelUpButton.localPosition = new Vector3(0.0f,-305.0f,1.0f);
					if(View.SetLeaderButton != null)
					{
						NGUITools.SetActive(View.SetLeaderButton.gameObject, false);
					}
				}
				break;
			}
		}

		/// <summary>
		/// Called only after the party call succeeds in mode 0.
		/// </summary>
		void Sell()
		{
			Debug.Log("Sell");
			APIManager.Instance.Call(APIMethod.SELL_USER_PET, SellAPISucces, new object[] { PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID), PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY) ,ID} );
		}
		/// <summary>
		/// Closes the popup, then sends "REMOVE" with the ID to the UI recorded as _DestroyUI.
		/// </summary>
		void SellAPISucces(JSONObject data)
		{
			UIManager.Instance.DestroyUI(EnumUI.AnimalInfoHUD);
			UIManager.Instance.SetViewData(UIManager.Instance._DestroyUI, new object[]{"REMOVE",ID});
		}

		/// <summary>
		/// PetInParty is set even when no pet is found; every other field is written only for a
		/// found pet, so earlier values stay otherwise. Skill fields, the fruit icon and PetCasthow
		/// are left unchanged when the skill lookup returns null. An AbilityID of 0 shows string
		/// 2153 with empty info, and an ability ID with no data leaves both ability fields
		/// unchanged.
		/// </summary>
		public void SetPetInfo(int UserPetID , bool InParty)
		{
			Pet _thisPet =  DatabaseManager.playerData.GetPet(UserPetID);
			PetInParty = InParty;
			if (_thisPet!=null)
			{
				ID = _thisPet.UserPetID;
				PetName = _thisPet.PetName;
				PetTextureName = _thisPet.PetTextureName;
				PetRare = _thisPet.Rare;
				PetInfo = _thisPet.PetInfo;
				PetKindName = _thisPet.PetKindName;
				PetLevel = _thisPet.Level;
				PetExpRatio = GameFormula.PetExpRatioValue(_thisPet.Rare,(int)_thisPet.CurrentEXP,_thisPet.UserPetEnhanced);
				PetExp = GameFormula.GetPetExpString(_thisPet.Rare,(int)_thisPet.CurrentEXP,_thisPet.UserPetEnhanced);
				PetHP = _thisPet.PetHP;
				PetATK = _thisPet.AttackPower;
				PetEnhanced = _thisPet.UserPetEnhanced;
				Skill _skillData = DataTableManager.GetSkillData(_thisPet.SkillID);
				if (_skillData!=null)
				{
					PetSkillName = DataTableManager.GetString(_skillData.SkillName);
					PetSkillInfo = DataTableManager.GetString(_skillData.SkillInfo);
					PetFruitIcon = FruitIcon[_thisPet.PetKind];
					PetCasthow = _skillData.casthow;
				}
				if (_thisPet.AbilityID==0)
				{
					PetAbilityName = DataTableManager.GetString(2153);
					PetAbilityInfo = string.Empty;
				}
				else
				{
					Skill _abilityData = DataTableManager.GetSkillData(_thisPet.AbilityID);
					if (_abilityData!=null)
					{
						PetAbilityName = DataTableManager.GetString(_abilityData.SkillName);
						PetAbilityInfo = DataTableManager.GetString(_abilityData.SkillInfo);
					}
				}
			}
		}
	}
}
