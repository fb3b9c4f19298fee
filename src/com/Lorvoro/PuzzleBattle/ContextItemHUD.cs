/*
 * Lists the player's items for one of three tabs (1 battle, 2 general, 3 ticket) by walking the
 * item table, and lets a row's use button send a use request after confirmation. ItemType selects
 * the tab and every refill clears and rebuilds Backpack, while UpdateItem adjusts single rows when
 * counts change elsewhere.
 */
using UnityEngine;
using EZData;
using System.Collections.Generic;
using System;

namespace com.Lorvoro.PuzzleBattle
{
	public class ContextItemHUD : Context
	{
		/// <summary>
		/// Owned item instance picked by UseClick and sent by UseItemDefine.
		/// </summary>
		private int user_item_id;
		private ViewItemHUD View;
		private readonly Property<Texture2D> _privateBackgroundProperty = new Property<Texture2D>();
		private readonly Collection<ItemItem> _privateBackpack = new Collection<ItemItem>(true);
		/// <summary>
		/// Starts on tab 2, general items.
		/// </summary>
		private readonly Property<int> _privateItemTypeProperty = new Property<int>(2);
		
		public ContextItemHUD(ViewItemHUD view)
		{
			View = view;
			Background = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_bg", "ui_friend_bg_01", typeof(Texture2D)) as Texture2D;
		}
		
		public Property<Texture2D> BackgroundProperty
		{
			get { return _privateBackgroundProperty; }
		}
		
		public Texture2D Background
		{
			get { return BackgroundProperty.GetValue(); }
			set { BackgroundProperty.SetValue(value); }
		}
		
		public Collection<ItemItem> Backpack
		{
			get { return _privateBackpack; }
		}
		
		public Property<int> ItemTypeProperty
		{
			get { return _privateItemTypeProperty; }
		}
		
		public int ItemType
		{
			get { return _privateItemTypeProperty.GetValue(); }
			set { _privateItemTypeProperty.SetValue(value); }
		}
		
		public void ReturnClick()
		{
			Debug.Log("ReturnClick");
			if(MsgManager.Instance.NotMsgBox == false)
				return;
			if(UIManager.Instance._NowUseUI != EnumUI.ItemHUD)
				return;
			UIManager.Instance.ShowUI(EnumUI.PrimaryHUD, true);
		}
		
		public void BattleItemClick()
		{
			ItemType = 1;
			UpdateBackpack();
		}

		public void GeneralItemClick()
		{
			ItemType = 2;
			UpdateBackpack();
		}

		public void TicketItemClick()
		{
			ItemType = 3;
			UpdateBackpack();
		}
		
		/// <summary>
		/// Rows come from the item table filtered by ItemType; owned count and instance ID come
		/// from player data and default to 0 when the item isn't owned.
		/// </summary>
		public void UpdateBackpack()
		{
			Backpack.Clear();
			foreach( KeyValuePair<ushort, ItemData> kvp in DataTableManager.Instance._itemDatas )
			{
				if(kvp.Value.ItemType != ItemType)
					continue;
				ItemItem item = new ItemItem();
				Item data = DatabaseManager.playerData.GetItem(kvp.Value.ID);
				item.ID = data == null ? 0 : data.user_item_id;
				item.ItemID = kvp.Value.ID;
				item.ItemName = DataTableManager.GetString(kvp.Value.ItemName);
				item.ItemDesc = DataTableManager.GetString(kvp.Value.ItemInfo);
				item.ItemIcon = kvp.Value.ItemTextureName;
				item.ItemNumber = data == null ? 0 : data.user_item_num;
				item.ItemType = ItemType;
				item._OnUseClick += UseClick;
				// Battle items are listed even when not owned (count 0); general and ticket items
				// only when owned. Any other ItemType adds no rows.
				switch(ItemType)
				{
				case 1:
					Backpack.Add(item);
					break;
				case 2:
					if(data != null)
						Backpack.Add(item);
					break;
				case 3:
					if(data != null)
						Backpack.Add(item);
					break;
				}
			}
		}

		private void UseClick(ItemItem item)
		{
			Debug.Log("UseClick:" + item.ID);
			user_item_id = item.ID;
			MsgManager.Instance.ShowMsgBox(new MsgBoxData{ Text = string.Format(DataTableManager.GetString(5043), item.ItemName) , Type = (int)MsgBoxData.TYPE.OKCANCEL, ButtonDefine = UseItemDefine});
		}		

		private void UseItemDefine()
		{
			APIManager.Instance.Call(APIMethod.USE_USER_ITEM, APISucces, 
			                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
			                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY),
			                         user_item_id );
		}

		/// <summary>
		/// After a use succeeds, the tab is rebuilt from player data.
		/// </summary>
		private void APISucces(JSONObject data)
		{
			UpdateBackpack();
		}

		/// <summary>
		/// Updates the first row whose ItemID matches: a count of 0 removes the row, otherwise its
		/// count is replaced. An ID not on the current tab is ignored.
		/// </summary>
		public void UpdateItem(int item_id, int user_item_num)
		{
			Debug.Log("UpdateItem");

			for(int i = 0; i < Backpack.Count; i++)
			{
				ItemItem data = Backpack.GetItem(i);
				if(data.ItemID == item_id)
				{
					if(user_item_num == 0)
						Backpack.Remove(i);
					else
						data.ItemNumber = user_item_num;
					break;
				}
			}
		}
	}
}
