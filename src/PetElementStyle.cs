/*
 * Styles a pet's element frame. Assigning PetID looks the pet up and sets the background,
 * foreground and level badge sprite names from its kind and rarity, then resizes and moves the
 * frame for low or high rarity. Unknown IDs leave the sprites unchanged.
 */
using UnityEngine;

public class PetElementStyle : MonoBehaviour {

	public UISprite _background;
	public UISprite _foreground;
	public UISprite _lvlBackground;
	
	private ushort _petID;
	public ushort PetID
	{
		set
		{
			// Setting the ID restyles at once, even when the value is unchanged.
			_petID = value;
			SetPetStyle();
		}
		get
		{
			return _petID;
		}
	}
	
	void SetPetStyle()
	{
		PetData petData = DataTableManager.GetPetData(_petID);
		if(petData != null)
		{
			_background.spriteName = GetPetElementBackgroundNameByPetRare(petData.PetKind,petData.PetRare);
			_foreground.spriteName = GetPetElementForegroundNameByPetRare(petData.PetKind,petData.PetRare);
			_lvlBackground.spriteName = GetPetLevelBackgroundNameByPetRare(petData.PetKind);
			ModifyOffset(petData.PetRare);
		}
	}
	
	void ModifyOffset(byte petRare)
	{
		// At rarity 3 or less, background and foreground sit 4 units down and the foreground is
		// 132 square. Above 3 the foreground grows to 142 and shifts 2 left, and the background
		// moves 1 right.
		if(petRare <= 3)
		{
			if(_background != null)
			{
				_background.transform.localPosition = new Vector3(0,-4,0);
			}
			
			if(_foreground != null)
			{
				_foreground.width = 132;
				_foreground.height = 132;
				_foreground.transform.localPosition = new Vector3(0,-4,0);
			}

		}
		else
		{
			if(_background != null)
			{
				_background.transform.localPosition = new Vector3(1.0f,0,0);
			}
			
			if(_foreground != null)
			{
				_foreground.width = 142;
				_foreground.height = 142;
				_foreground.transform.localPosition = new Vector3(-2.0f,0,0);
			}
		}
	}
	
	string GetPetElementBackgroundNameByPetRare(byte petKind,byte petRare)
	{
		string elementName = string.Empty;
		// Kinds 0 to 3 give yellow, blue, red and green, and other kinds give an empty colour.
		// Kind 3 at rarity 2 yields ui_charactor_low_green_b, and at rarity 4
		// ui_charactor_green_b.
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
	
	string GetPetElementForegroundNameByPetRare(byte petKind,byte petRare)
	{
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
	
	/// <summary>
	/// Depends only on kind, so kind 0 gives ui_charge_yellow.
	/// </summary>
	string GetPetLevelBackgroundNameByPetRare(byte petKind)
	{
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
}
