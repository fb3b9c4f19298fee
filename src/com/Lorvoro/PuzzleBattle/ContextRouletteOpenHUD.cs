/*
 * Backs a short banner overlay for a roulette opening or level-up. It holds the atlas, the sprite
 * name to show and an AnimFinish gate. ViewRouletteOpenHUD sets the sprite, adds the caller's
 * finish callback and later sets AnimFinish through its "AnimFinish" command. Clicks before that
 * are ignored; a click after it destroys the overlay and then runs the callbacks.
 */
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	public class ContextRouletteOpenHUD : Context
	{
		public bool AnimFinish = false;

		/// <summary>
		/// Handlers are added with += by the view's SetViewData, one for each "RouletteOpen" or
		/// "RouletteLevelUp" command received.
		/// </summary>
		public event System.Action _OnFinish;

		ViewRouletteOpenHUD View;

		//------初始化------//

		public ContextRouletteOpenHUD(ViewRouletteOpenHUD view)
			: base()
		{
			this.View = view;

			HUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "RouletteOpenHUDAtlas", typeof(UIAtlas)) as UIAtlas;
		}

		//------資料更新區 - 接收------//

		//------資料更新區 - 上傳------//

		//------固定資料------//

		//------動態變數------//

		private readonly Property<UIAtlas> _privateHUDAtlasProperty = new Property<UIAtlas>();
		public Property<UIAtlas> HUDAtlasProperty
		{
			get { return this._privateHUDAtlasProperty; }
		}
		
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

		private readonly Property<string> _privateAnimSpriteProperty = new Property<string>();
		public Property<string> AnimSpriteProperty
		{
			get { return this._privateAnimSpriteProperty; }
		}
		
		public string AnimSprite
		{
			get
			{
				return this.AnimSpriteProperty.GetValue();
			}
			set
			{
				this.AnimSpriteProperty.SetValue(value);
			}
		}

		//------事件------//
		
		public void OnClick()
		{
			if(AnimFinish == false)
			{
				return;
			}

			// The destroy request is made before the handlers run, so the callbacks run after the
			// overlay has been asked to close.
			UIManager.Instance.DestroyUI(EnumUI.RouletteOpenHUD);

			if(_OnFinish != null)
				_OnFinish();
		}
	}
}
