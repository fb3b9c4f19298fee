/*
 * Shows the roulette result panel in one of two layouts: a points total, or an item or pet icon
 * with a count. The shared again and end buttons move to the offsets configured for the chosen
 * layout. SetActive only toggles the panel object.
 */
using UnityEngine;

namespace com.Lorvoro.PuzzleBattle
{
	public class RouletteResultZone : MonoBehaviour 
	{
		// ponta
		public GameObject _specailPontaResultRoot;
		public UILabel _specailPontaResultLabel;
		public Vector2 _specailAgainButtonDx;
		public Vector2 _specailEndButtonDx;

		// item || pet
		public GameObject _normalResultRoot;
		public UILabel _normalItemResultLabel;
		public UI2DSprite _normalItemorPetSprite;
		public UIButton _buttonAgain;
		public UIButton _buttonEnd;
		public Vector2 _normalAgainButtonDx;
		public Vector2 _normalEndButtonDx;


		public void SetResultPrize(sRoulettePrize roulettePrize, int _rouletteMode)
		{
			// If any reference is missing, nothing is shown or changed.
			if( _specailPontaResultRoot == null || _specailPontaResultLabel == null ||
			    _normalResultRoot == null || _normalItemResultLabel == null || _normalItemorPetSprite == null ||
			    _buttonAgain == null || _buttonEnd == null)
			{
				return;
			}

			SetActive(true);
            
			// Mode 2 or reward type 5 always gets the points layout. A count of 12000 formats as
			// "12,000P", with the group separator from the current culture.
			if(_rouletteMode == 2 || roulettePrize._prizeRewardType == 5)	// ponta
			{
				NGUITools.SetActive(_specailPontaResultRoot.gameObject, true);
				NGUITools.SetActive(_normalResultRoot.gameObject, false);

				_specailPontaResultLabel.text = string.Format("{0:N0}P" ,roulettePrize._prizeCount);

				_buttonAgain.transform.localPosition = new Vector3(_specailAgainButtonDx.x, _specailAgainButtonDx.y, 0.0f);
				_buttonEnd.transform.localPosition = new Vector3(_specailEndButtonDx.x, _specailEndButtonDx.y, 0.0f);			
			}
			else if(_rouletteMode == 1)
			{
				NGUITools.SetActive(_normalResultRoot.gameObject, true);
				NGUITools.SetActive(_specailPontaResultRoot.gameObject, false);

				if(roulettePrize._prizeRewardType == 6)	// pet
				{
					_normalItemorPetSprite.sprite2D =  ( AssetBundleManager.Instance.GetAssetBundleMainAsset("units_sprite", roulettePrize._prizeIconName, typeof(Sprite)) ) as Sprite;
				}
				else	// 일반 아이템
				{
					_normalItemorPetSprite.sprite2D =  ( AssetBundleManager.Instance.GetAssetBundleMainAsset("item", roulettePrize._prizeIconName, typeof(Sprite)) ) as Sprite;
				}
				
				_normalItemResultLabel.text =  string.Format("x{0}" , roulettePrize._prizeCount);

				_buttonAgain.transform.localPosition = new Vector3(_normalAgainButtonDx.x, _normalAgainButtonDx.y, 0.0f);
				_buttonEnd.transform.localPosition = new Vector3(_normalEndButtonDx.x, _normalEndButtonDx.y, 0.0f);
			}
		}

	
		public void SetActive(bool bActive)
		{
			NGUITools.SetActive(this.gameObject, bActive);
		}
	}
}
