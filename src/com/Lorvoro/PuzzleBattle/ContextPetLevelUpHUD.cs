using UnityEngine;
using System.Collections.Generic;
using Lorvoro;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	/// <summary>
	/// Binding context for the level-up screen. PetA is the pet being raised, PetB the pet used up
	/// as material, and the Property fields drive NGUI bindings.
	/// </summary>
	public class ContextPetLevelUpHUD : Context
	{
		/// <summary>
		/// 背景的 Property
		/// </summary>
		private readonly Property<Texture2D> _privateBackgroundProperty = new Property<Texture2D>();
		
		/// <summary>
		/// HUDAtlas 的 Property
		/// </summary>
		private readonly Property<UIAtlas> _privateHUDAtlasProperty = new Property<UIAtlas>();
		
		/// <summary>
		/// 排序文字 Property
		/// </summary>
		private readonly Property<string> _privateSortTextProperty = new Property<string>();
		
		/// <summary>
		/// 背包的 Collection
		/// </summary>
		private readonly Collection<PartyPetItem> _privatePetBackpack = new Collection<PartyPetItem>(true);
		
		/// <summary>
		/// 需求金額的 Property
		/// </summary>
		private readonly Property<int> _privateNeedCoinProperty = new Property<int>();
		
		/// <summary>
		/// 大 Frame 種類的 Property
		/// </summary>
		private readonly Property<int> _privateNowKindProperty = new Property<int>(-1);
		
		
		/// <summary>
		/// 圖片 Property
		/// </summary>
		private readonly Property<string> _privateSortIconProperty = new Property<string>();

		/// <summary>
		/// 是否可以升級的 Property
		/// </summary>
		private readonly Property<bool> _privateViewNeedCoinProperty = new Property<bool>();
		
		/// <summary>
		/// 進化文字的 Property
		/// </summary>
		private readonly Property<string> _privateButtonLevelUpTextProperty = new Property<string>();
		
		/// <summary>
		/// 等級的 Property
		/// </summary>
		private readonly Property<int> _privateNowLevelProperty = new Property<int>();
		
		/// <summary>
		/// 最大等級的 Property
		/// </summary>
		private readonly Property<int> _privateMaxLevelProperty = new Property<int>();
		
		/// <summary>
		/// 經驗百分比的 Property
		/// </summary>
		private readonly Property<string> _privateNowExpRatioProperty = new Property<string>();

		/// <summary>
		/// 下個等級的 Property
		/// </summary>
		private readonly Property<int> _privateNextLevelProperty = new Property<int>();
		
		/// <summary>
		/// 經驗百分比的 Property
		/// </summary>
		private readonly Property<string> _privateNextExpRatioProperty = new Property<string>();
		
		/// <summary>
		/// Now HP 的 Property
		/// </summary>
		private readonly Property<int> _privateNowHPProperty = new Property<int>();
		
		/// <summary>
		/// Next HP 的 Property
		/// </summary>
		private readonly Property<int> _privateNextHPProperty = new Property<int>();
		
		/// <summary>
		/// Now ATK 的 Property
		/// </summary>
		private readonly Property<int> _privateNowATKProperty = new Property<int>();
		
		/// <summary>
		/// Next ATK 的 Property
		/// </summary>
		private readonly Property<int> _privateNextATKProperty = new Property<int>();
		
		/// <summary>
		/// 右邊詳細情報視窗顯示的 Property
		/// </summary>
		private readonly Property<bool> _privateViewDetailsProperty = new Property<bool>();

		/// <summary>
		/// 經驗百分比 SliderBar 的 Property
		/// </summary>
		private readonly Property<float> _privateExpRatioProperty = new Property<float>();

		/// <summary>
		/// 升級新增的 Property
		/// </summary>
		private readonly Property<bool> _privateViewNextHPATKProperty = new Property<bool>();
		
		/// <summary>
		/// 按鈕位置的 Property
		/// </summary>
		private readonly Property<Vector3> _privateButtonPositionProperty = new Property<Vector3>();
		
		/// <summary>
		/// 拖曳的 Property
		/// </summary>
		private readonly Property<string> _privateDragDropPetSpriteProperty = new Property<string>();
		
		/// <summary>
		/// 拖曳時背景半透明的 Property
		/// </summary>
		private readonly Property<bool> _privateViewContainerProperty = new Property<bool>();
		
		/// <summary>
		/// 已用容量
		/// </summary>
		private readonly Property<int> _privateUsePetNumberProperty = new Property<int>();
		
		/// <summary>
		/// 最大容量
		/// </summary>
		private readonly Property<int> _privateMaxPetNumberProperty = new Property<int>();
        
		/// <summary>
		/// 被進化的生物
		/// </summary>
		public LevelUpItem PetA = new LevelUpItem();
		
		/// <summary>
		/// 幫助進化的生物
		/// </summary>
		public LevelUpItem PetB = new LevelUpItem();
		
		/// <summary>
		/// 動畫結束時經驗百分比
		/// </summary>
		public float EndExpRatio = 0;
		
		/// <summary>
		/// 動畫啟動
		/// </summary>
		public bool StartSliderEXP = false;
		
		/// <summary>
		/// 大成功的倍數
		/// </summary>
		public int great_success = 0;
		
		/// <summary>
		/// 動畫是否完成
		/// </summary>
		public bool IsSkip = false;
		
		/// <summary>
		/// 合成動畫是否執行中
		/// </summary>
		public bool RunPetMerge = false;
		
		/// <summary>
		/// 視圖
		/// </summary>
		private ViewPetLevelUpHUD View;
		
		/// <summary>
		/// 0 returns to the party screen on back; any other value returns to the main screen.
		/// </summary>
		public int HUDFlag = 0;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ContextPetLevelUpHUD"/> class.
		/// </summary>
		public ContextPetLevelUpHUD(ViewPetLevelUpHUD view)
		{
			View = view;
			
			Background = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_bg", "ui_party_bg", typeof(Texture2D)) as Texture2D;		
			HUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "PartyHUDAtlas", typeof(UIAtlas)) as UIAtlas;    
			
			petSortType = PetSortTpye.ByRare;
			
			// Bag capacity is the base slots plus the bought slots.
			MaxPetNumber = DatabaseManager.playerData.user_pet_bag + DatabaseManager.playerData.user_pet_bag_buy;
			
			UsePetNumber =  DatabaseManager.playerData.PetList.Count;
		}
		
		/// <summary>
		/// 背景的 getter 和 setter。
		/// </summary>
		/// <value>背景 <see cref="Texture2D"/> 實例.</value>
		public Property<Texture2D> BackgroundProperty
		{
			get
			{ 
				return _privateBackgroundProperty;
			}
		}
		
		/// <summary>
		/// 背景的 getter 和 setter。
		/// </summary>
		/// <value>背景 <see cref="Texture2D"/> 實例.</value>
		public Texture2D Background
		{
			get
			{ 
				return BackgroundProperty.GetValue();
			}
			
			set
			{
				BackgroundProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// HUDAtlas 的 getter 和 setter。
		/// </summary>
		/// <value>HUDAtlas <see cref="UIAtlas"/> 實例.</value>
		public Property<UIAtlas> HUDAtlasProperty
		{
			get
			{ 
				return _privateHUDAtlasProperty;
			}
		}
		
		/// <summary>
		/// HUDAtlas 的 getter 和 setter。
		/// </summary>
		/// <value>HUDAtlas <see cref="UIAtlas"/> 實例.</value>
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
		
		/// <summary>
		/// 背包的 getter。
		/// </summary>
		/// <value>背包 <see cref="Collection<Item>"/> 實例里.</value>
		public Collection<PartyPetItem> PetBackpack
		{
			get
			{
				return _privatePetBackpack;
			}
		}

		/// <summary>
		/// 排序文字的 getter 和 setter。
		/// </summary>
		/// <value>排序文字 <see cref="string"/> 實例.</value>
		public Property<string> SortTextProperty
		{
			get
			{ 
				return _privateSortTextProperty;
			}
		}
		
		/// <summary>
		/// 排序文字 的 getter 和 setter。
		/// </summary>
		/// <value>排序 <see cref="string"/> 實例.</value>
		public string SortText
		{
			get
			{ 
				return SortTextProperty.GetValue();
			}
			
			set
			{
				SortTextProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// 需求金額的 getter 和 setter。
		/// </summary>
		/// <value>需求金額 <see cref="int"/> 實例.</value>
		public Property<int> NeedCoinProperty
		{
			get
			{ 
				return _privateNeedCoinProperty;
			}
		}

		/// <summary>
		/// 需求金額的 getter 和 setter。
		/// </summary>
		/// <value>需求金額 <see cref="int"/> 實例.</value>
		public int NeedCoin
		{
			get
			{ 
				return NeedCoinProperty.GetValue();
			}
			
			set
			{
				NeedCoinProperty.SetValue(value);
			}
		}

		/// <summary>
		/// 大 Frame 種類的 getter 和 setter。
		/// </summary>
		/// <value>大 Frame 種類<see cref="int"/> 實例.</value>
		public Property<int> NowKindProperty
		{
			get
			{ 
				return _privateNowKindProperty;
			}
		}

		/// <summary>
		/// 種類的 getter 和 setter。
		/// </summary>
		/// <value>種類<see cref="int"/> 實例.</value>
		public int NowKind
		{
			get
			{ 
				return NowKindProperty.GetValue();
			}
			
			set
			{
				NowKindProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// 圖片的 getter 和 setter。
		/// </summary>
		/// <value>圖片 <see cref="string"/> 實例.</value>
		public Property<string> SortIconProperty
		{
			get
			{ 
				return _privateSortIconProperty;
			}
		}

		/// <summary>
		/// 圖片的 getter 和 setter。
		/// </summary>
		/// <value>圖片 <see cref="string"/> 實例.</value>
		public string SortIcon
		{
			get
			{ 
				return SortIconProperty.GetValue();
			}
			
			set
			{
				SortIconProperty.SetValue(value);
			}
		}

		/// <summary>
		/// 是否可以升級的 getter 和 setter。
		/// </summary>
		/// <value>是否可以升級值 <see cref="bool"/> 實例.</value>
		public Property<bool> ViewNeedCoinProperty
		{
			get
			{ 
				return _privateViewNeedCoinProperty;
			}
		}

		/// <summary>
		/// 是否可以升級的 getter 和 setter。
		/// </summary>
		/// <value>是否可以升級值 <see cref="bool"/> 實例.</value>
		public bool ViewNeedCoin
		{
			get
			{ 
				return ViewNeedCoinProperty.GetValue();
			}
			
			set
			{
				ViewNeedCoinProperty.SetValue(value);
				
				// Changing the flag also moves the button and changes its sprite, so set this only
				// after the view's button exists; before that only the bound value changes.
				if (View != null && View.ButtonLevelUp != null)
				{
					if (value)
					{
						ButtonPosition = new Vector3(0, -37, 0);
						View.ButtonLevelUp.normalSprite = "ui_btn_92X160_green";
					}
                    else
					{
						ButtonPosition = new Vector3(0, -20, 0);
						View.ButtonLevelUp.normalSprite = "ui_btn_92X160_disable";
					}
				}
			}
		}

		/// <summary>
		/// 進化文字的 getter 和 setter。
		/// </summary>
		/// <value>進化文字 <see cref="string"/> 實例.</value>
		public Property<string> ButtonLevelUpTextProperty
		{
			get
			{ 
				return _privateButtonLevelUpTextProperty;
			}
		}

		/// <summary>
		/// 進化文字的 getter 和 setter。
		/// </summary>
		/// <value>進化文字 <see cref="string"/> 實例.</value>
		public string ButtonLevelUpText
		{
			get
			{ 
				return ButtonLevelUpTextProperty.GetValue();
			}
			
			set
			{
				ButtonLevelUpTextProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// 等級的 getter 和 setter。
		/// </summary>
		/// <value>等級 <see cref="int"/> 實例.</value>
		public Property<int> NowLevelProperty
		{
			get
			{ 
				return _privateNowLevelProperty;
			}
		}

		/// <summary>
		/// 等級的 getter 和 setter。
		/// </summary>
		/// <value>等級 <see cref="int"/> 實例.</value>
		public int NowLevel
		{
			get
			{ 
				return NowLevelProperty.GetValue();
			}
			
			set
			{
				NowLevelProperty.SetValue(value);
			}
		}

		/// <summary>
		/// 最大等級的 getter 和 setter。
		/// </summary>
		/// <value>最大等級 <see cref="int"/> 實例.</value>
		public Property<int> MaxLevelProperty
		{
			get
			{ 
				return _privateMaxLevelProperty;
			}
		}
		
		/// <summary>
		/// 最大等級的 getter 和 setter。
		/// </summary>
		/// <value>最大等級 <see cref="int"/> 實例.</value>
		public int MaxLevel
		{
			get
			{ 
				return MaxLevelProperty.GetValue();
			}
			
			set
			{
				MaxLevelProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// 經驗百分比的 getter 和 setter。
		/// </summary>
		/// <value>經驗百分比 <see cref="string"/> 實例.</value>
		public Property<string> NowExpRatioProperty
		{
			get
			{
				return _privateNowExpRatioProperty;
			}
		}

		/// <summary>
		/// 經驗百分比的 getter 和 setter。
		/// </summary>
		/// <value>經驗百分比 <see cref="string"/> 實例.</value>
		public string NowExpRatio
		{
			get
			{ 
				return NowExpRatioProperty.GetValue();
			}
			
			set
			{
				NowExpRatioProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// 下個等級的 getter 和 setter。
		/// </summary>
		/// <value>下個等級 <see cref="int"/> 實例.</value>
		public Property<int> NextLevelProperty
		{
			get
			{
				return _privateNextLevelProperty;
			}
		}

		/// <summary>
		/// 下個等級的 getter 和 setter。
		/// </summary>
		/// <value>下個等級 <see cref="int"/> 實例.</value>
		public int NextLevel
		{
			get
			{ 
				return NextLevelProperty.GetValue();
			}
			
			set
			{
				NextLevelProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// 經驗百分比的 getter 和 setter。
		/// </summary>
		/// <value>經驗百分比 <see cref="string"/> 實例.</value>
		public Property<string> NextExpRatioProperty
		{
			get
			{ 
				return _privateNextExpRatioProperty;
			}
		}

		/// <summary>
		/// 經驗百分比的 getter 和 setter。
		/// </summary>
		/// <value>經驗百分比 <see cref="string"/> 實例.</value>
		public string NextExpRatio
		{
			get
			{ 
				return NextExpRatioProperty.GetValue();
			}
			
			set
			{
				NextExpRatioProperty.SetValue(value);
			}
		}

		/// <summary>
		/// Now HP 的 getter 和 setter。
		/// </summary>
		/// <value>Now HP <see cref="int"/> 實例.</value>
		public Property<int> NowHPProperty
		{
			get
			{
				return _privateNowHPProperty;
			}
		}
		
		/// <summary>
		/// Now HP 的 getter 和 setter。
		/// </summary>
		/// <value>Now HP <see cref="int"/> 實例.</value>
		public int NowHP
		{
			get
			{ 
				return NowHPProperty.GetValue();
			}
			
			set
			{
				NowHPProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// Next HP 的 getter 和 setter。
		/// </summary>
		/// <value>Next HP <see cref="int"/> 實例.</value>
		public Property<int> NextHPProperty
		{
			get
			{ 
				return _privateNextHPProperty;
			}
		}
		
		/// <summary>
		/// Next HP 的 getter 和 setter。
		/// </summary>
		/// <value>Next HP <see cref="int"/> 實例.</value>
		public int NextHP
		{
			get
			{ 
				return NextHPProperty.GetValue();
			}
			
			set
			{
				NextHPProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// Now ATK 的 getter 和 setter。
		/// </summary>
		/// <value>Now ATK <see cref="int"/> 實例.</value>
		public Property<int> NowATKProperty
		{
			get
			{ 
				return _privateNowATKProperty;
			}
		}
		
		/// <summary>
		/// Now ATK 的 getter 和 setter。
		/// </summary>
		/// <value>Now ATK <see cref="int"/> 實例.</value>
		public int NowATK
		{
			get
			{ 
				return NowATKProperty.GetValue();
			}
			
			set
			{
				NowATKProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// Next ATK 的 getter 和 setter。
		/// </summary>
		/// <value>Next ATK <see cref="int"/> 實例.</value>
		public Property<int> NextATKProperty
		{
			get
			{ 
				return _privateNextATKProperty;
			}
		}

		/// <summary>
		/// Next ATK 的 getter 和 setter。
		/// </summary>
		/// <value>Next ATK <see cref="int"/> 實例.</value>
		public int NextATK
		{
			get
			{ 
				return NextATKProperty.GetValue();
			}
			
			set
			{
				NextATKProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// 右邊詳細情報視窗顯示的 getter 和 setter。
		/// </summary>
		/// <value>右邊詳細情報視窗顯示值 <see cref="bool"/> 實例.</value>
		public Property<bool> ViewDetailsProperty
		{
			get
			{ 
				return _privateViewDetailsProperty;
			}
		}
		
		/// <summary>
		/// 右邊詳細情報視窗顯示的 getter 和 setter。
		/// </summary>
		/// <value>右邊詳細情報視窗顯示值 <see cref="bool"/> 實例.</value>
		public bool ViewDetails
		{
			get
			{ 
				return ViewDetailsProperty.GetValue();
			}
			
			set
			{
				ViewDetailsProperty.SetValue(value);
			}
		}

		/// <summary>
		/// 經驗百分比的 getter 和 setter。
		/// </summary>
		/// <value>經驗百分比<see cref="float"/> 實例.</value>
		public Property<float> ExpRatioProperty
		{
			get
			{ 
				return _privateExpRatioProperty;
			}
		}
		
		/// <summary>
		/// 經驗百分比的 getter 和 setter。
		/// </summary>
		/// <value>經驗百分比 <see cref="float"/> 實例.</value>
		public float ExpRatio
		{
			get
			{ 
				return ExpRatioProperty.GetValue();
			}
			
			set
			{
				ExpRatioProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// 升級新增的 getter 和 setter。
		/// </summary>
		/// <value>升級新增 <see cref="bool"/> 實例.</value>
		public Property<bool> ViewNextHPATKProperty
		{
			get
			{ 
				return _privateViewNextHPATKProperty;
			}
		}
		
		/// <summary>
		/// 升級新增的 getter 和 setter。
		/// </summary>
		/// <value>升級新增 <see cref="bool"/> 實例.</value>
		public bool ViewNextHPATK
		{
			get
			{ 
				return ViewNextHPATKProperty.GetValue();
			}
			
			set
			{
				ViewNextHPATKProperty.SetValue(value);
			}
		}

		/// <summary>
		/// Button位置的 getter 和 setter。
		/// </summary>
		/// <value>Button位置<see cref="Vector3"/> 實例.</value>
		public Property<Vector3> ButtonPositionProperty
		{
			get
			{ 
				return _privateButtonPositionProperty;
			}
		}
		
		/// <summary>
		/// Button位置的 getter 和 setter。
		/// </summary>
		/// <value>Button位置 <see cref="Vector3"/> 實例.</value>
		public Vector3 ButtonPosition
		{
			get
			{ 
				return ButtonPositionProperty.GetValue();
			}
			
			set
			{
				ButtonPositionProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// 拖曳時的 getter 和 setter。
		/// </summary>
		/// <value>拖曳時<see cref="string"/> 實例.</value>
		public Property<string> DragDropPetSpriteProperty
		{
			get
			{ 
				return _privateDragDropPetSpriteProperty;
			}
		}
		
		/// <summary>
		/// 拖曳時的 getter 和 setter。
		/// </summary>
		/// <value>拖曳時 <see cref="string"/> 實例.</value>
		public string DragDropPetSprite
		{
			get
			{ 
				return DragDropPetSpriteProperty.GetValue();
			}
			
			set
			{
				DragDropPetSpriteProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// 拖曳時背景半透明的 getter 和 setter。
		/// </summary>
		/// <value>拖曳時背景半透明 <see cref="bool"/> 實例.</value>
		public Property<bool> ViewContainerProperty
		{
			get
			{ 
				return _privateViewContainerProperty;
			}
		}
		
		/// <summary>
		/// 拖曳時背景半透明的 getter 和 setter。
		/// </summary>
		/// <value>拖曳時背景半透明 <see cref="bool"/> 實例.</value>
		public bool ViewContainer
		{
			get
			{ 
				return ViewContainerProperty.GetValue();
			}
			
			set
			{
				ViewContainerProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// 已用容量的 getter 和 setter。
		/// </summary>
		/// <value>已用容量 <see cref="int"/> 實例.</value>
		public Property<int> UsePetNumberProperty
		{
			get
			{ 
				return _privateUsePetNumberProperty;
			}
		}
		
		/// <summary>
		/// 已用容量的 getter 和 setter。
		/// </summary>
		/// <value>已用容量 <see cref="int"/> 實例.</value>
		public int UsePetNumber
		{
			get
			{ 
				return UsePetNumberProperty.GetValue();
			}
			
			set
			{
				UsePetNumberProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// 最大容量的 getter 和 setter。
		/// </summary>
		/// <value>最大容量 <see cref="int"/> 實例.</value>
		public Property<int> MaxPetNumberProperty
		{
			get
			{ 
				return _privateMaxPetNumberProperty;
			}
		}
		
		/// <summary>
		/// 最大容量的 getter 和 setter。
		/// </summary>
		/// <value>最大容量 <see cref="int"/> 實例.</value>
		public int MaxPetNumber
		{
			get
			{ 
				return MaxPetNumberProperty.GetValue();
			}
			
			set
			{
				MaxPetNumberProperty.SetValue(value);
			}
		}
		
		/// <summary>
		/// 目前的排序種類
		/// </summary>
		private PetSortTpye _petSortType;
		
		public PetSortTpye petSortType
		{
			get
			{
				return _petSortType;
			}
			
			set
			{				
				_petSortType = value;
				SortText = Localization.Get("PetSort_" + (int)value);
				SortIcon = SpriteNameConst.SortIcon[(int)petSortType];
			}
		}
		
		/// <summary>
		/// Return Click
		/// </summary>
		public void ReturnClick()
		{
			Debug.Log("ReturnClick");
			
            // Back is ignored while a message box, a web view or another popup is open, or when
            // this screen is not the active UI, so a single tap never closes two layers.
            if (MsgManager.Instance.NotMsgBox == false)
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
			
			if (UIManager.Instance._NowUseUI != EnumUI.PetLevelUpHUD)
			{
				return;
			}
			
			if (HUDFlag == 0)
			{
				// The UPDATE message makes the party screen reload its pet list, so pets used up
				// in a merge disappear from it.
				UIManager.Instance.ShowUI(EnumUI.PartyHUD, true, new object[1]{"UPDATE"});
			}
			else
			{
				UIManager.Instance.ShowUI(EnumUI.PrimaryHUD, true);
			}
		}
		
		/// <summary>
		/// 全部 Button Click
		/// </summary>
	    public void AllClick()
		{				
			if (NowKind == -1)
			{
				return;
			}
			
			NowKind = -1;
			
            if (View != null)
			{
				View.PetList = DatabaseManager.playerData.GetPetList();
				
				PetSortCompare.Sort(View.PetList, petSortType);
				
				View.UpdatePetData(View.PetList);
			}
		}
		
		/// <summary>
		/// 土 Button Click
		/// </summary>
	    public void GroundClick()
		{
			if (NowKind == 0)
			{
				return;
			}
			
			NowKind = 0;
			
            if (View != null)
			{
				View.PetList = DatabaseManager.playerData.GetPetList(0);
				
				PetSortCompare.Sort(View.PetList, petSortType);
				
				View.UpdatePetData(View.PetList);
			}
		}

		/// <summary>
		/// 水 Button Click
		/// </summary>
	    public void WaterClick()
		{
			if (NowKind == 1)
			{
				return;
			}
			
			NowKind = 1;
			
            if (View != null)
			{
				View.PetList = DatabaseManager.playerData.GetPetList(1);
				
				PetSortCompare.Sort(View.PetList, petSortType);
				
				View.UpdatePetData(View.PetList);
			}
		}

		/// <summary>
		/// 火 Button Click
		/// </summary>
	    public void FireClick()
		{
			if (NowKind == 2)
			{
				return;
			}
			
			NowKind = 2;
			
            if (View != null)
			{
				View.PetList = DatabaseManager.playerData.GetPetList(2);
				
				PetSortCompare.Sort(View.PetList, petSortType);
				
				View.UpdatePetData(View.PetList);
			}
		}

		/// <summary>
		/// 風 Button Click
		/// </summary>
	    public void WindClick()
		{
			if (NowKind == 3)
			{
				return;
			}
			
			NowKind = 3;
			
            if (View != null)
			{
				View.PetList = DatabaseManager.playerData.GetPetList(3);
				
				PetSortCompare.Sort(View.PetList, petSortType);
				
				View.UpdatePetData(View.PetList);
			}
		}
		
		/// <summary>
		/// Sort Button Click
		/// </summary>
	    public void SortClick()
		{
			Debug.Log("SortClick");
			
			if (View != null)
			{				
				// Steps through the sort types and goes back to 0 after ByTime, which must stay
				// the last value.
				petSortType = (petSortType == PetSortTpye.ByTime) ? PetSortTpye.ByRare : petSortType + 1;
				
				if (NowKind == -1)
				{
					View.PetList = DatabaseManager.playerData.GetPetList();
				}
				else
				{
					View.PetList = DatabaseManager.playerData.GetPetList(NowKind);
				}
				
				PetSortCompare.Sort(View.PetList, petSortType);
				
				View.UpdatePetData(View.PetList);
			}
		}
		
		/// <summary>
		/// 進化 Button Click
		/// </summary>
	    public void LevelUpClick()
		{
			Debug.Log("LevelUpClick");
			
			// A cost of 0 means no prediction has been made yet, usually because no material pet
			// has been chosen.
			if (NeedCoin == 0)
			{
				return;
			}
			
			if	(PetB.ID == 0)
			{
				return;
			}
			
			// If the player cannot pay, the shop prompt opens instead of the request, and nothing
			// is sent to the server.
			if (NeedCoin > DatabaseManager.Instance.UserCash.coin)
			{
				MsgManager.Instance.ShowMsgBox(new MsgBoxData() 
				                                {
					Text = DataTableManager.GetString(5002),
					Type = (int)MsgBoxData.TYPE.OKCANCEL,
					ButtonDefine = ShowShop,
					DefineLabelText = Localization.Get("Common_2")
				});				
			}
			else
			{
				APIManager.Instance.Call(APIMethod.STRENGTHEN_PET,
				                         LevelUpAPISucces,
				                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID), 
				                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY),
				                         PetA.ID,
				                         PetB.ID);
			}
		}
		
		private void ShowShop()
		{
			Debug.Log("ShowShop");
			
			UIManager.Instance.ShowUI(EnumUI.StoreHUD, false, new object[1] {1});
		}
		
		private void LevelUpAPISucces(JSONObject data)
		{
			// Read from player data that the API layer has already updated; the material pet is
			// gone by this point.
			UsePetNumber = DatabaseManager.playerData.user_pet_bag_used;

			// Mode 2 reloads PetA after the merge and sets the end point of the experience
			// animation.
			SetLevelUpItem(PetA.ID, 2);

			//伸び
			great_success = APIMethod.JSONReturnInt(data.GetField("great_success"));

			if (View != null)
			{
				if (NowKind == -1)
				{
					View.PetList = DatabaseManager.playerData.GetPetList();
				}
				else
				{
					View.PetList = DatabaseManager.playerData.GetPetList(NowKind);
				}

				PetSortCompare.Sort(View.PetList, petSortType);

				View.UpdatePetData(View.PetList);				
				
				View.ButtonLevelUpIsEnable(0);
				
				if (View.PetMerge != null)
				{
					View.PetMerge.SetTrigger("PetMerge");
					// While the merge animation runs, SkipClick does nothing.
					RunPetMerge = true;
				}

                ViewDetails = true;		
				
				IsSkip = false;

	            // Hides the coin and diamond panels while the results are shown; the second
	            // SkipClick shows them again.
	            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[2] {"ViewCoin", false});
	            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[2] {"ViewDiamond",false});
			}
		}
		
		/// <summary>
		/// 後端發來的資料庫
		/// A need send "0"
		/// B need send "1"
		/// PetA after level up send "2"
		/// </summary>
		public void SetLevelUpItem(int ID, int PetAB)
		{							
			// pet can be null for an unknown ID. Modes 0 and 2 then throw when they read pet.Level
			// or pet.MaxLevel, so only pass IDs of pets the player owns.
			Pet pet = DatabaseManager.playerData.GetPet(ID);
			
			LevelUpItem team;
			
			if (PetAB == 0 || PetAB == 2)
			{
				team = PetA;
			}
			else
			{
				team = PetB;
			}
			
			if (pet != null)
			{
				team.HUDAtlas = HUDAtlas;
				team.ID = ID;
				team.PetLV = pet.Level;
				team.PetKind = pet.PetKind;
				team.PetKindName = SpriteNameConst.Elements[pet.PetKind];
				team.PetTextureName = pet.PetTextureName;
				team.PetRare = pet.Rare;
				team.UserPetEnhanced = pet.UserPetEnhanced;
				team.PetCurrentEXP = (int)pet.CurrentEXP;
				team.PetID = pet.PetID;
			}
					
			if (PetAB == 0)
			{			
				NowLevel = pet.Level;
				
                MaxLevel = pet.MaxLevel;
				
				// Shown as a whole percent; for example a ratio of 0.456 becomes "46%".
				float currentExpRatio = GameFormula.PetExpRatioValue(PetA.PetRare, PetA.PetCurrentEXP, PetA.UserPetEnhanced);

				NowExpRatio = (Mathf.RoundToInt(currentExpRatio * 100)) + "%";
				
				NowHP = pet.PetHP;
				
				NowATK = pet.AttackPower;
			}
			else if (PetAB == 1)
			{
				//MasterData prediction
				int forcastCurrentEXP = PetA.PetCurrentEXP + GameFormula.GetPetFertilizerEXPValue(PetB.PetRare, PetB.PetCurrentEXP, PetA.PetKind == PetB.PetKind);
				
				int addVipUse = 0;
				
				// Merging a copy of the same pet adds one enhancement, up to 4, which raises the
				// level cap used in the prediction. The experience ratio below still uses the
				// enhancement level from before the merge.
				if (PetA.UserPetEnhanced < 4 && PetA.PetID == PetB.PetID)
				{
					addVipUse = 1;
				}
				
				LVData forcastLVData = GameFormula.GetPetBasicEXPValue(PetA.PetRare, forcastCurrentEXP, PetA.UserPetEnhanced + addVipUse);

				NextLevel = forcastLVData.lv;

				float expRatio = GameFormula.PetExpRatioValue(PetA.PetRare, forcastCurrentEXP, PetA.UserPetEnhanced);
				
				NextExpRatio = (Mathf.RoundToInt(expRatio * 100)) + "%";
				
				// The cost depends only on the rarity and level of both pets, not on their
				// experience.
				NeedCoin = GameFormula.GetPetLevelUpNeedCoinValue(PetA.PetRare, PetA.PetLV, PetB.PetRare, PetB.PetLV);
			}
			else
			{
				MaxLevel = pet.MaxLevel;

                float currentExpRatio = GameFormula.PetExpRatioValue(PetA.PetRare, PetA.PetCurrentEXP, PetA.UserPetEnhanced);

				NowExpRatio = (Mathf.RoundToInt(currentExpRatio * 100)) + "%";
				
				// The experience bar animation stops at this ratio; SkipClick jumps straight to
				// it.
				EndExpRatio = currentExpRatio;
			}
		}
		
		/// <summary>
		/// Pass 0 to set the current HP and ATK, any other value to set the next ones. Both use
		/// NowLevel, so set NowLevel to the level wanted first. Each stat is the formula value
		/// times the pet's base value, rounded up; for example 1.25 × 81 = 101.25, shown as 102.
		/// </summary>
		public void SetNextHPATK(int x)
		{
			 PetData petData = DataTableManager.GetPetData((ushort)PetA.PetID);
			
			float f = DataTableManager.GetFormulaValue(petData.HPFormula, NowLevel);
			float baseValue = petData.HpInt;
			
			if (x == 0)
			{
				NowHP = Mathf.CeilToInt(f * baseValue);
			}
			else
			{
				NextHP = Mathf.CeilToInt(f * baseValue);
			}
			
			f = DataTableManager.GetFormulaValue(petData.AtkFormula, NowLevel);
			baseValue = petData.AtkInt;
			
			if (x == 0)
			{
				NowATK = Mathf.CeilToInt(f * baseValue);
			}
			else
			{
				NextATK = Mathf.CeilToInt(f * baseValue);
			}
		}
		
	    public void SkipClick()
		{
			Debug.Log("SkipClick");
			
			// The first tap after a merge jumps the animation to its end. The second tap closes
			// the details panel and shows the coin and diamond panels again.
			if (RunPetMerge)
			{
				return;
			}
			
			if (IsSkip)
			{
				ViewDetails = false;
				
				UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[2] {"ViewCoin", true});
				UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[2] {"ViewDiamond", true});
			}
			else
			{
				NowLevel = PetA.PetLV;
                ExpRatio = EndExpRatio;
				SetNextHPATK(0);
				StartSliderEXP = false;
				ViewNextHPATK = false;
			
				IsSkip = true;
			}
			
			if (View != null)
			{
				if (View.CompostSucsess != null)
				{
					NGUITools.SetActive(View.CompostSucsess, false);
				}
				
                if (View.CompostSucsessGreat != null)
				{
					NGUITools.SetActive(View.CompostSucsessGreat, false);
				}
				
                if (View.CompostLevelUp != null)
				{
					NGUITools.SetActive(View.CompostLevelUp, false);
				}
			}
		}

		/// <summary>
		/// 刪除Item
		/// </summary>
		public void RemovePetItem(int UserPetID)
		{
			Debug.Log("RemovePetItem");
			
			//刪除目前list中的item
			for (int i = 0; i < PetBackpack.Count; i++)
			{
				PartyPetItem item = PetBackpack.GetItem(i);
				
				if (item.ID == UserPetID)
				{
					PetBackpack.Remove(i);
					break;
				}
			}
			
			// Capacity and usage are read again from player data after the removal.
			MaxPetNumber = DatabaseManager.playerData.user_pet_bag + DatabaseManager.playerData.user_pet_bag_buy;
			
			UsePetNumber =  DatabaseManager.playerData.PetList.Count;
		}
	}
}
