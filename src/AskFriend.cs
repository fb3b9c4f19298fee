/*
 * Shows a popup card for a friend. ShowAskFriend activates the object, plays its scale tween
 * forward and writes the friend's name and level. It then looks up the friend's pet and styles the
 * pet icon, element frame and level badge from the pet's kind and rarity. BoxScaleOut plays the
 * same tween in reverse, and Hide deactivates the object when that ends. On destroy the loaded pet
 * sprite is unloaded.
 */
using UnityEngine;

public class AskFriend : MonoBehaviour {
	public string _petSpriteName { get; set; }
	public UILabel _friendLv;
	public UILabel _friendName;
	
	public UILabel _petLv;
	public UI2DSprite _petSpriteIcon;
	public UISprite _petSpriteLevelBackground;
	public UISprite _petSpriteBackground;
	public UISprite _petSpriteForeground;
	
	/// <summary>
	/// Stays false until the first show with all pet widgets assigned, so the three fields below
	/// hold the widgets' starting layout, before any rarity change resized them.
	/// </summary>
	private bool _petFrameDefaultsSaved;
	private int _petForegroundWidth;
	private int _petForegroundHeight;
	private Vector3 _petBackgroundPosition;
	
	public void Hide()
	{
		TweenScale tweenScale = GetComponent<TweenScale>();
		if(tweenScale != null)
		{
			if(tweenScale.onFinished.Count > 0)
			{
				// Removes the callback BoxScaleOut registered, so repeated scale-outs don't stack
				// several Hide calls on the same tween.
				tweenScale.RemoveOnFinished(new EventDelegate(Hide));
			}
		}

		gameObject.SetActive(false);
	}
	
	public void BoxScaleOut()
	{
		TweenScale tweenScale = GetComponent<TweenScale>();
		if(tweenScale != null)
		{
			// Hide runs when the reverse play ends. The 0.3 second duration stays on the tween, so
			// later forward plays in ShowAskFriend also take 0.3 seconds.
			tweenScale.AddOnFinished(Hide);
			tweenScale.duration = 0.3f;
			tweenScale.PlayReverse();
		}
	}
	public void ShowAskFriend(Friend battleFriend)
	{
		NGUITools.SetActive(gameObject,true);
		TweenScale tweenScale = GetComponent<TweenScale>();
		if(tweenScale  != null)
		{
			tweenScale.ResetToBeginning();
			tweenScale.PlayForward();
		}
		
		if(_friendName != null)
		{
			_friendName.text = string.Format("{0}",battleFriend.FriendName);
		}
		
		if(_friendLv != null)
		{
			_friendLv.text = string.Format("{0}",battleFriend.FriendLevel);
		}
		
		// With no pet data the method stops here, and the pet widgets keep whatever the previous
		// call set.
		PetData petData = DataTableManager.GetPetData((ushort)battleFriend.PetID);
		if(petData == null)
			return;
		
		// All five pet widgets must be assigned; if any is missing, none of them is updated.
		if( _petLv != null &&
		    _petSpriteIcon != null && 
		    _petSpriteBackground != null && 
		    _petSpriteForeground != null &&
		    _petSpriteLevelBackground != null)
		{
			
			_petLv.text = string.Format("{0}",battleFriend.PetLevel);
			_petSpriteIcon.sprite2D = LoadPet2DSprite(petData.PetTextureName);
			_petSpriteBackground.spriteName = GetPetElementBackgroundNameByPetRare(petData.PetKind,petData.PetRare);
			_petSpriteForeground.spriteName = GetPetElementForegroundNameByPetRare(petData.PetKind,petData.PetRare);
			_petSpriteLevelBackground.spriteName = GetPetLevelBackgroundNameByPetRare(petData.PetKind);
			// Rarity above 3 uses the larger frame, 142 by 142 with the background nudged 1 unit
			// right. Lower rarity restores the frame size and position the widgets started with.
			if(!_petFrameDefaultsSaved)
			{
				_petForegroundWidth = _petSpriteForeground.width;
				_petForegroundHeight = _petSpriteForeground.height;
				_petBackgroundPosition = _petSpriteBackground.transform.localPosition;
				_petFrameDefaultsSaved = true;
			}
			if(petData.PetRare > 3)
			{
				_petSpriteForeground.width = 142;
				_petSpriteForeground.height = 142;
				_petSpriteBackground.transform.localPosition = new Vector3(1.0f,0f,0f);
			}
			else
			{
				_petSpriteForeground.width = _petForegroundWidth;
				_petSpriteForeground.height = _petForegroundHeight;
				_petSpriteBackground.transform.localPosition = _petBackgroundPosition;
			}
		}
	}
	
	public Sprite LoadPet2DSprite(string unitName)
	{
		// Looks the sprite up by name in the units_sprite bundle. A missing sprite logs the name
		// and returns null, which clears the icon.
		Sprite sprite = AssetBundleManager.Instance.GetAssetBundleMainAsset("units_sprite", unitName, typeof(Sprite)) as Sprite;
		
		if(sprite == null)
		{
			Debug.LogWarning(unitName);
		}
		return sprite;
	}
	
	public string GetPetElementBackgroundNameByPetRare(byte petKind,byte petRare)
	{
		// Kinds 0 to 3 map to yellow, blue, red and green, and any other kind leaves the colour
		// empty. Rarity 3 or less adds the low prefix, so kind 2 at rarity 5 gives
		// ui_charactor_red_b and kind 1 at rarity 2 gives ui_charactor_low_blue_b.
		string elementName = string.Empty;
		string levelName = (petRare <= 3 ) ? "_low_" : "_";
		
		if(petKind == 0)
		{
			elementName = "yellow";
		}
		else if(petKind == 1)
		{
			elementName = "blue";
		}
		else if(petKind == 2)
		{
			elementName = "red";
		}
		else if(petKind == 3)
		{
			elementName = "green";
		}
		
		return string.Format("ui_charactor{0}{1}_b",levelName,elementName);
	}
	
	public string GetPetElementForegroundNameByPetRare(byte petKind,byte petRare)
	{
		// Same mapping as the background name, but the result ends in _a instead of _b.
		string elementName = string.Empty;
		string levelName = (petRare <= 3 ) ? "_low_" : "_";
		
		if(petKind == 0)
		{
			elementName = "yellow";
		}
		else if(petKind == 1)
		{
			elementName = "blue";
		}
		else if(petKind == 2)
		{
			elementName = "red";
		}
		else if(petKind == 3)
		{
			elementName = "green";
		}
		
		return string.Format("ui_charactor{0}{1}_a",levelName,elementName);
	}
	
	private string GetPetLevelBackgroundNameByPetRare(byte petKind)
	{
		// Depends only on kind, so kind 3 gives ui_charge_green at any rarity.
		string elementName = string.Empty;
		
		if(petKind == 0)
		{
			elementName = "yellow";
		}
		else if(petKind == 1)
		{
			elementName = "blue";
		}
		else if(petKind == 2)
		{
			elementName = "red";
		}
		else if(petKind == 3)
		{
			elementName = "green";
		}
		
		return string.Format("ui_charge_{0}",elementName);
	}
	
	
	private void OnDestroy()
	{
		// Unloads the shown pet sprite and drops the reference, then releases unused assets and
		// forces a collection.
		if(_petSpriteIcon != null && _petSpriteIcon.sprite2D != null)
		{
			Resources.UnloadAsset(_petSpriteIcon.sprite2D);
			_petSpriteIcon.sprite2D = null;
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
	}
}
