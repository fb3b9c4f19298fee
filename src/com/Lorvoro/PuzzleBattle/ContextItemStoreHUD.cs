/*
 * Builds the item shop rows from the store table and runs a purchase: a row click checks the stack
 * limit, stores the commodity and asks for confirmation, and OK sends the buy request. UserCash
 * mirrors currency totals from player data and is reread after each successful purchase.
 */
using UnityEngine;
using EZData;
using System;
using System.Collections.Generic;

namespace com.Lorvoro.PuzzleBattle
{
	public class ContextItemStoreHUD : Context
	{
		private int commodity_id;
		private ViewItemStoreHUD View;
		private readonly Collection<ItemStoreItem> _privateBackpack = new Collection<ItemStoreItem>(true);
		public ContextUserCash UserCash = new ContextUserCash();
		
		public ContextItemStoreHUD(ViewItemStoreHUD view)
		{
			View = view;
			UserCash.coin = DatabaseManager.playerData.user_coin;
			// Diamonds shown are paid plus free combined.
			UserCash.diamond = DatabaseManager.playerData.user_diamond + DatabaseManager.playerData.user_diamond_free;
		}
		
		public Collection<ItemStoreItem> Backpack
		{
			get { return _privateBackpack; }
		}
		
		/// <summary>
		/// Acts only with no message box open and this shop current; closing destroys the shop UI
		/// rather than switching screens.
		/// </summary>
		public void CloseClick()
		{
			Debug.Log("CloseClick");
			if(MsgManager.Instance.NotMsgBox == false)
				return;
			if(UIManager.Instance._NowUseUI != EnumUI.ItemStoreHUD)
				return;
			UIManager.Instance.DestroyUI(EnumUI.ItemStoreHUD);
		}
		
		public void UpdateBackpack()
		{
			Backpack.Clear();
			foreach( KeyValuePair<ushort, StoreData> kvp in DataTableManager.Instance._storeData )
			{
				// Only commodity type 3 is listed, and commodity 1 is skipped.
				if (kvp.Value.commodity_type != 3)
					continue;

				if(kvp.Value.commodity_id == 1)
					continue;

				ItemStoreItem item = new ItemStoreItem();
				item.ID = kvp.Value.commodity_id;
				item.CommodityName = DataTableManager.GetString(kvp.Value.commodity_goods_name);
				item.CommodityDesc = DataTableManager.GetString(kvp.Value.commodity_goods_Info);
				// The goods field holds "itemID,count": "12,5" gives ItemID 12 and 5 per purchase.
				// The parses throw on malformed text, and the count stays unset when the item
				// table has no entry.
				string[] CommodityNumber = kvp.Value.commodity_goods_num.Split(',');
				item.ItemID = ushort.Parse(CommodityNumber[0]);
				ItemData ItemData = DataTableManager.GetItemData(ushort.Parse(CommodityNumber[0]));
				if(ItemData != null)
				{
					item.CommodityIcon = ItemData.ItemTextureName;
					item.CommodityNumber = int.Parse(CommodityNumber[1]);
				}
				item.CommoditySellType = kvp.Value.commodity_sell_type;
				// Sell type 1 uses the crystal icon, anything else the coin icon.
				item.CommoditySellIcon = kvp.Value.commodity_sell_type == 1 ? "icon_cystal" : "icon_coin";
				item.CommoditySellPrice = kvp.Value.commodity_sell_price;
				item.CommodityIsHot = true;
				item.CommodityIsNew = true;
				item._OnClick += StoreClick;
				Backpack.Add(item);
			}
		}

		public void StoreClick(ItemStoreItem item)
		{
			Item data = DatabaseManager.playerData.GetItem(item.ItemID);
			if(data != null)
			{
				// Owned stacks are capped at 999: owning 996 and buying a pack of 5 gives 1001, so
				// message 5053 shows and nothing is bought. Unowned items skip the check.
				if(data.user_item_num + item.CommodityNumber > 999)
				{
					MsgManager.Instance.ShowMsgBox(new MsgBoxData{ Text = DataTableManager.GetString(5053) });
					return;
				}
			}
			commodity_id = item.ID;
			// Confirmation text differs by currency and is filled with price, count and name.
			int msg_number = item.CommoditySellType == 1 ? 5035 : 5059;
			MsgManager.Instance.ShowMsgBox(new MsgBoxData{ Text = string.Format(DataTableManager.GetString((ushort)msg_number), item.CommoditySellPrice, item.CommodityNumber, item.CommodityName) , Type = (int)MsgBoxData.TYPE.OKCANCEL, ButtonDefine = BuyDefine});
		}

		private void BuyDefine()
		{
			Debug.Log("BuyDefine");
			APIManager.Instance.Call(APIMethod.COMMODITY_STORE_BUY, StoreAPISucces, 
			                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
			                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY),
			                         commodity_id );
		}
		
		private void StoreAPISucces(JSONObject data)
		{
			// Energy is refreshed here too, though the constructor sets only coin and diamond.
			UserCash.energy = DatabaseManager.playerData.user_energy;
			UserCash.coin = DatabaseManager.playerData.user_coin;
			UserCash.diamond = DatabaseManager.playerData.user_diamond + DatabaseManager.playerData.user_diamond_free;
		}
	}
}
