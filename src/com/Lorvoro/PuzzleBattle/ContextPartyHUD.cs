/*
 * Holds the bindable state of the party screen and drives its pet list. The constructor loads the
 * background and atlas from asset bundles, sets the default sort and fills the pet-bag counters
 * from DatabaseManager.playerData. Each element button sets NowKind (-1 for all, 0 to 3 for a
 * kind), fetches the matching list from playerData, sorts it with the current petSortType and
 * pushes it to the view. SortClick advances the sort order and repeats the same fetch, sort and
 * update. ReturnClick hands over to the view's SetUserParty once no popup is open.
 */
using UnityEngine;
using EZData;
using System.Collections.Generic;

namespace com.Lorvoro.PuzzleBattle
{
	public class ContextPartyHUD : Context  
	{
		/// <summary>
		/// Backing field for petSortType. It is written through the property so that SortText and
		/// SortIcon stay in step with it.
		/// </summary>
		private PetSortTpye _petSortType;
		
		private ViewPartyHUD View;
		
		private readonly Property<Texture2D> _privateBackgroundProperty = new Property<Texture2D>();

		private readonly Property<UIAtlas> _privateHUDAtlasProperty = new Property<UIAtlas>();

		public bool InDragDrop = false;

		private readonly Collection<PartyPetItem> _privatePetBackpack = new Collection<PartyPetItem>(true);

		private readonly Collection<PartyStageItem> _privateStageBackpack = new Collection<PartyStageItem>(true);

		/// <summary>
		/// The selected filter: -1 means all pets, and 0 to 3 are the kind passed to GetPetList.
		/// SortClick also treats 4 as a case that keeps the current View.PetList.
		/// </summary>
		private readonly Property<int> _privateNowKindProperty = new Property<int>();

		private readonly Property<string> _privateSortTextProperty = new Property<string>();

		private readonly Property<string> _privateSortIconProperty = new Property<string>();

		private readonly Property<string> _privateDragDropPetSpriteProperty = new Property<string>();

		
		private readonly Property<bool> _privateViewContainerProperty = new Property<bool>();

		
		private readonly Property<int> _privateUsePetNumberProperty = new Property<int>();
		
		private readonly Property<int> _privateMaxPetNumberProperty = new Property<int>();
		/// <summary>
		/// Modelä¸­Backgroundçš„Property
		/// </summary>
		public Property<Texture2D> BackgroundProperty
		{
			get
			{
				return this._privateBackgroundProperty;
			}
		}
		/// <summary>
		/// Backgroundçš„Data
		/// </summary>
		public Texture2D Background
		{
			get
			{
				return this.BackgroundProperty.GetValue();
			}
			set
			{
				this.BackgroundProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Modelä¸­HUDAtlasçš„Property
		/// </summary>
		public Property<UIAtlas> HUDAtlasProperty
		{
			get
			{
				return this._privateHUDAtlasProperty;
			}
		}
		/// <summary>
		/// HUDAtlasçš„Data
		/// </summary>
		public UIAtlas HUDAtlas
		{
			get
			{
				return this.HUDAtlasProperty.GetValue();
			}
			set
			{
				this.HUDAtlasProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Modelä¸­PetBackpackçš„Collection
		/// </summary>
		public Collection<PartyPetItem> PetBackpack
		{
			get
			{
				return this._privatePetBackpack;
			}
		}
		/// <summary>
		/// Modelä¸­StageBackpackçš„Collection
		/// </summary>
		public Collection<PartyStageItem> StageBackpack
		{
			get
			{
				return this._privateStageBackpack;
			}
		}
		/// <summary>
		/// Modelä¸­NowKindçš„Property
		/// </summary>
		public Property<int> NowKindProperty
		{
			get
			{
				return this._privateNowKindProperty;
			}
		}
		/// <summary>
		/// NowKindçš„Data
		/// </summary>
		public int NowKind
		{
			get
			{
				return this.NowKindProperty.GetValue();
			}
			set
			{
				this.NowKindProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Modelä¸­SortTextçš„Property
		/// </summary>
		public Property<string> SortTextProperty
		{
			get
			{
				return this._privateSortTextProperty;
			}
		}
		/// <summary>
		/// SortTextçš„Data
		/// </summary>
		public string SortText
		{
			get
			{
				return this.SortTextProperty.GetValue();
			}
			set
			{
				this.SortTextProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Modelä¸­SortIconçš„Property
		/// </summary>
		public Property<string> SortIconProperty
		{
			get
			{
				return this._privateSortIconProperty;
			}
		}
		/// <summary>
		/// SortIconçš„Data
		/// </summary>
		public string SortIcon
		{
			get
			{
				return this.SortIconProperty.GetValue();
			}
			set
			{
				this.SortIconProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Modelä¸­DragDropPetSpriteçš„Property
		/// </summary>
		public Property<string> DragDropPetSpriteProperty
		{
			get
			{
				return this._privateDragDropPetSpriteProperty;
			}
		}
		/// <summary>
		/// DragDropPetSpriteçš„Data
		/// </summary>
		public string DragDropPetSprite
		{
			get
			{
				return this.DragDropPetSpriteProperty.GetValue();
			}
			set
			{
				this.DragDropPetSpriteProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Modelä¸­ViewContainerçš„Property
		/// </summary>
		public Property<bool> ViewContainerProperty
		{
			get
			{
				return this._privateViewContainerProperty;
			}
		}
		/// <summary>
		/// ViewContainerçš„Data
		/// </summary>
		public bool ViewContainer
		{
			get
			{
				return this.ViewContainerProperty.GetValue();
			}
			set
			{
				this.ViewContainerProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// Modelä¸­UsePetNumberçš„Property
		/// </summary>
		public Property<int> UsePetNumberProperty
		{
			get
			{
				return this._privateUsePetNumberProperty;
			}
		}
		/// <summary>
		/// UsePetNumberçš„Data
		/// </summary>
		public int UsePetNumber
		{
			get
			{
				return this.UsePetNumberProperty.GetValue();
			}
			set
			{
				this.UsePetNumberProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// Modelä¸­MaxPetNumberçš„Property
		/// </summary>
		public Property<int> MaxPetNumberProperty
		{
			get
			{
				return this._privateMaxPetNumberProperty;
			}
		}
		/// <summary>
		/// MaxPetNumberçš„Data
		/// </summary>
		public int MaxPetNumber
		{
			get
			{
				return this.MaxPetNumberProperty.GetValue();
			}
			set
			{
				this.MaxPetNumberProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// æŽ’åºå±žæ€§
		/// </summary>
		public PetSortTpye petSortType
		{
			get
			{
				return this._petSortType;
			}
			set
			{
				this._petSortType = value;
				// The label and icon come from the enum's integer value. For example, a value of 2
				// reads localization key PetSort_2 and SpriteNameConst.SortIcon[2], so the icon
				// array needs an entry for every sort value.
				SortText = Localization.Get("PetSort_" + (int)value);
				SortIcon = SpriteNameConst.SortIcon[(int)petSortType];
			}
		}
		
		/// <summary>
		/// Constructorå»ºæ§‹å­ï¼Œä¹Ÿå°±æ˜¯ç›®å‰ScriptéŠæˆ²ç‰©ä»¶çš„åˆå§‹åŒ–æº–å‚™ï¼Œç›®å‰èª¿æ•´Dataçš„åˆå§‹å€¼
		/// </summary>
		public ContextPartyHUD(ViewPartyHUD view)
		{
			View = view;

			Background = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_bg", "ui_party_bg", typeof(Texture2D)) as Texture2D;
			HUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "PartyHUDAtlas", typeof(UIAtlas)) as UIAtlas;

			// Set through the property so that SortText and SortIcon are filled at construction.
			petSortType = PetSortTpye.ByRare;
			// Capacity is the base bag plus purchased slots; for example, 50 base and 10 bought
			// give 60.
			MaxPetNumber = DatabaseManager.playerData.user_pet_bag + DatabaseManager.playerData.user_pet_bag_buy;
			// Usage here comes from user_pet_bag_used, while RemovePetItem later recomputes it
			// from PetList.Count.
			UsePetNumber = DatabaseManager.playerData.user_pet_bag_used;
		}

		public void ReturnClick()
		{
			Debug.Log("ReturnClick");
			// Uses the same popup and current-UI guards as the menu close. The party is committed
			// through the view only when every guard passes.
			if(!MsgManager.Instance.NotMsgBox)
			{
				return;
			}

			if(!MsgManager.Instance.NotWebView)
			{
				return;
			}
			
			if(!MsgManager.Instance.NotPontaMsg)
			{
				return;
			}
			
			if(UIManager.Instance._NowUseUI != EnumUI.PartyHUD)
			{
				return;
			}

			if(View != null)
			{
				View.SetUserParty();
			}
		}

		public void AllClick()
		{
			// Pressing the active filter again does nothing, which avoids a refetch and resort.
			if(NowKind == -1)
			{
				return;
			}
			
			NowKind = -1;
			
			if(View != null)
			{
				// The list is replaced with a fresh fetch, sorted with the current sort type, and
				// handed to the view to redraw.
				View.PetList = DatabaseManager.playerData.GetPetList();
				PetSortCompare.Sort(View.PetList, petSortType);
				View.UpdatePetData(View.PetList);
			}
		}

		public void GroundClick()
		{
			// Same pattern as AllClick with kind 0. Water, Fire and Wind use 1, 2 and 3.
			if(NowKind == 0)
			{
				return;
			}
			
			NowKind = 0;
			
			if(View != null)
			{
				View.PetList = DatabaseManager.playerData.GetPetList(0);
				PetSortCompare.Sort(View.PetList, petSortType);
				View.UpdatePetData(View.PetList);
			}
		}
		public void WaterClick()
		{
			if(NowKind == 1)
			{
				return;
			}
			
			NowKind = 1;
			
			if(View != null)
			{
				View.PetList = DatabaseManager.playerData.GetPetList(1);
				PetSortCompare.Sort(View.PetList, petSortType);
				View.UpdatePetData(View.PetList);
			}
		}

		public void FireClick()
		{
			if(NowKind == 2)
			{
				return;
			}
			
			NowKind = 2;
			
			if(View != null)
			{
				View.PetList = DatabaseManager.playerData.GetPetList(2);
				PetSortCompare.Sort(View.PetList, petSortType);
				View.UpdatePetData(View.PetList);
			}
		}
		public void WindClick()
		{
			if(NowKind == 3)
			{
				return;
			}
			
			NowKind = 3;
			
			if(View != null)
			{
				View.PetList = DatabaseManager.playerData.GetPetList(3);
				PetSortCompare.Sort(View.PetList, petSortType);
				View.UpdatePetData(View.PetList);
			}
		}
		
		public void SortClick()
		{
			// With no view, nothing happens, not even the change of sort type.
			if(View != null)
			{
				// Moves forward one step per press and wraps from ByTime back to ByRare. The
				// setter then refreshes the label and icon.
				if(petSortType == PetSortTpye.ByTime)
				{
					petSortType = PetSortTpye.ByRare;
				}
				else
				{
					petSortType = petSortType + 1;
				}
				
				// Refetches the data for the active filter. For NowKind 4 no fetch happens, and
				// the current View.PetList is just sorted again.
				if(NowKind == -1)
				{
					View.PetList = DatabaseManager.playerData.GetPetList();
				}
				else if(NowKind != 4)
				{
					View.PetList = DatabaseManager.playerData.GetPetList(NowKind);
				}
				
				PetSortCompare.Sort(View.PetList, petSortType);
				View.UpdatePetData(View.PetList);
			}
		}

		public void RemovePetItem(int UserPetID)
		{
			Debug.Log("RemovePetItem");
			// A linear scan by pet ID that removes at most one entry. The break matters because
			// Remove shifts later items down. An ID that is not found leaves the collection
			// untouched.
			for(int i=0;i<PetBackpack.Count;i++)
			{
				PartyPetItem data = PetBackpack.GetItem(i);
				if(data.ID == UserPetID)
				{
					PetBackpack.Remove(i);
					break;
				}
			}
			
			// The counters are recomputed whether or not anything was removed.
			MaxPetNumber = DatabaseManager.playerData.user_pet_bag + DatabaseManager.playerData.user_pet_bag_buy;
			UsePetNumber = DatabaseManager.playerData.PetList.Count;
		}
	}
}
