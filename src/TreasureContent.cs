/*
 * Shows one reward inside a box. Show activates the object, turns on the diamond, coin, hero or
 * item widget for the reward type and hides the others. It fills the value label or loads the hero
 * or item sprite from asset bundles, then replays the scale tween. Hide deactivates the whole
 * object, HideChilds deactivates its child widgets, and OnDestroy unloads the hero sprite.
 */
using UnityEngine;

public class TreasureContent : MonoBehaviour {
	public UI2DSprite _roleSprite;
	public UISprite _diamondSprite;
	public UISprite _coinSprite;
	public UI2DSprite _itemSprite;
	public UILabel _labelValue;
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void HideChilds()
	{
		UIWidget[] widgets = transform.GetComponentsInChildren<UIWidget>(true);
		
		// GetComponentsInChildren lists the object's own widget first when it has one. Starting at
		// 1 leaves that widget active and hides every other widget, inactive ones included.
		for (int i = 1; i < widgets.Length; i++) {
			NGUITools.SetActive(widgets[i].gameObject,false);
		}
	}
	
	//awardType 奖励类型 1钻石 2金币 3英雄 4物品
	public void Show(int showType,int value)
	{
		NGUITools.SetActive(gameObject,true);
		if(showType == 1)
		{
			if(_diamondSprite != null)
			{
				NGUITools.SetActive(_diamondSprite.gameObject,true);
			}
			if(_coinSprite != null)
			{
				NGUITools.SetActive(_coinSprite.gameObject,false);
			}
			if(_roleSprite != null)
			{
				NGUITools.SetActive(_roleSprite.gameObject,false);
			}
			if(_itemSprite != null)
			{
				NGUITools.SetActive(_itemSprite.gameObject,false);
			}
			
			if(_labelValue != null)
			{
				NGUITools.SetActive(_labelValue.gameObject,true);
				// Diamonds get an " x " prefix, so a value of 5 shows as " x 5", while coins below
				// show the bare number.
				_labelValue.text = string.Format(" x {0}",value);
			}
		}
		else if(showType == 2)
		{
			if(_diamondSprite != null)
			{
				NGUITools.SetActive(_diamondSprite.gameObject,false);
			}
			if(_coinSprite != null)
			{
				NGUITools.SetActive(_coinSprite.gameObject,true);
			}
			if(_roleSprite != null)
			{
				NGUITools.SetActive(_roleSprite.gameObject,false);
			}
			if(_itemSprite != null)
			{
				NGUITools.SetActive(_itemSprite.gameObject,false);
			}
			
			if(_labelValue != null)
			{
				NGUITools.SetActive(_labelValue.gameObject,true);
				_labelValue.text = string.Format("{0}",value);
			}
		}
		else if(showType == 3)
		{
			if(_diamondSprite != null)
			{
				NGUITools.SetActive(_diamondSprite.gameObject,false);
			}
			if(_coinSprite != null)
			{
				NGUITools.SetActive(_coinSprite.gameObject,false);
			}
			if(_roleSprite != null)
			{
				NGUITools.SetActive(_roleSprite.gameObject,true);
				PetData petData = DataTableManager.GetPetData((ushort)value);
				// Unknown IDs, and a row whose ID is 0, leave the previous hero sprite in place.
				if(petData != null && petData.ID != 0)
				{
					_roleSprite.sprite2D = LoadPet2DSprite(petData.PetTextureName);
				}
			}
			if(_itemSprite != null)
			{
				NGUITools.SetActive(_itemSprite.gameObject,false);
			}
			if(_labelValue != null)
			{
				// Heroes show no count.
				NGUITools.SetActive(_labelValue.gameObject,false);
			}
		}
		else if(showType == 4)
		{
			if(_diamondSprite != null)
			{
				NGUITools.SetActive(_diamondSprite.gameObject,false);
			}
			if(_coinSprite != null)
			{
				NGUITools.SetActive(_coinSprite.gameObject,false);
			}
			if(_roleSprite != null)
			{
				NGUITools.SetActive(_roleSprite.gameObject,false);
			}
			if(_itemSprite != null)
			{
				NGUITools.SetActive(_itemSprite.gameObject,true);
				ItemData itemData = DataTableManager.GetItemData((ushort)value);
				
				if(itemData != null)
				{
					_itemSprite.sprite2D = LoadItemSprite(itemData.ItemTextureName);
				}
			}
			if(_labelValue != null)
			{
				NGUITools.SetActive(_labelValue.gameObject,true);
				// Items always show " x 1", because value here is the item ID, not a count.
				_labelValue.text = string.Format(" x {0}",1);
			}
		}
		
		// A type outside 1 to 4 changes no widget and only replays this tween.
		TweenScale tweenScale = GetComponent<TweenScale>();
		if(tweenScale != null)
		{
			tweenScale.ResetToBeginning();
			tweenScale.PlayForward();
		}
	}
	
	Sprite LoadItemSprite(string itemName)
	{
		// Item sprites come from the item bundle. A missing sprite logs the name and returns null,
		// which clears the item icon.
		Sprite sprite = AssetBundleManager.Instance.GetAssetBundleMainAsset("item", itemName, typeof(Sprite)) as Sprite;
		
		if(sprite == null)
		{
			Debug.LogWarning(itemName);
		}
		return sprite;
	}
	
	public Sprite LoadPet2DSprite(string unitName)
	{
		Sprite sprite = AssetBundleManager.Instance.GetAssetBundleMainAsset("units_sprite", unitName, typeof(Sprite)) as Sprite;
		
		if(sprite == null)
		{
			Debug.LogWarning(unitName);
		}
		return sprite;
	}
	
	private void OnDestroy()
	{
		// Unloads the hero sprite and drops the reference, then releases unused assets and forces
		// a collection.
		if(_roleSprite != null && _roleSprite.sprite2D != null)
		{
			Resources.UnloadAsset(_roleSprite.sprite2D);
			_roleSprite.sprite2D = null;
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
	}
}
