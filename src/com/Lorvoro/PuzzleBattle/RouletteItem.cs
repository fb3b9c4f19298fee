/*
 * A roulette slot that shows its prize and turns fully opaque while a collider tagged
 * HighLightRoulette overlaps it, falling back to half alpha otherwise. The highlight works as a
 * handshake: OnTriggerStay sets _TriggerLightOn on each physics step with overlap, and FixedUpdate
 * clears it. When FixedUpdate finds the flag already clear while lit, no overlap has been reported
 * since the last step, so the slot greys out. SetPrizeData picks the icon and label form, and the
 * two Initialize methods place them.
 */
using UnityEngine;

namespace com.Lorvoro.PuzzleBattle
{
	public class RouletteItem : MonoBehaviour 
	{
		UIWidget[] _widgets;
		bool _blight;
		bool _TriggerLightOn;

		public UI2DSprite _prizeIcon;	// gift icon
		public UILabel _prizeLabel;		// gift count
		public UILabel _prizeLabelP;	// gift count p

		void Awake()
		{
			// Collected once and including inactive children; widgets added later are not
			// recolored.
			_widgets =GetComponentsInChildren<UIWidget>(true);
			GreyWidget();
		}

		/// <summary>
		/// Entering only lights a dimmed slot; an already lit slot keeps its flags.
		/// </summary>
		void OnTriggerEnter(Collider collider)
		{
			if(collider.CompareTag("HighLightRoulette"))
			{
				if(_blight == false)
				{
					HighLightWidget();
				}
			}
		}

		void OnTriggerStay(Collider collider)
		{
			if(collider.CompareTag("HighLightRoulette"))
			{
				_TriggerLightOn = true;
			}
		}

		void FixedUpdate()
		{
			if(_blight == true)
			{
				if(_TriggerLightOn == true)
				{
					_TriggerLightOn = false;
				}
				else
				{
					GreyWidget();
				}
			}
		}

		void GreyWidget()
		{
			foreach(UIWidget widget in _widgets)
			{
				// Only alpha changes; the widget's own RGB is kept.
				widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, 0.5f);
			}

			_blight = false;
			_TriggerLightOn = false;
		}

		void HighLightWidget()
		{
			foreach(UIWidget widget in _widgets)
			{
				widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, 1.0f);
			}

			_blight = true;
			_TriggerLightOn = true;
		}

		/// <summary>
		/// Reward type 6 loads the icon from the "units_sprite" bundle, and any other type from
		/// "item". Type 5 points prizes show the bare count with the P label, except
		/// "ponta_jackpot", which shows only the icon. Other types show "x" and the count, for
		/// example count 3 becomes "x3", with the P label hidden.
		/// </summary>
		public void SetPrizeData(sRoulettePrize roulettePrize, int rouletteMode)
		{
			if(roulettePrize._prizeRewardType == 6)
			{
				_prizeIcon.sprite2D =  ( AssetBundleManager.Instance.GetAssetBundleMainAsset("units_sprite", roulettePrize._prizeIconName, typeof(Sprite)) ) as Sprite;
			}
			else
			{
				_prizeIcon.sprite2D =  ( AssetBundleManager.Instance.GetAssetBundleMainAsset("item", roulettePrize._prizeIconName, typeof(Sprite)) ) as Sprite;
			}

			if(roulettePrize._prizeRewardType == 5)		// 상품이 pontta p인 겨우...
			{
				if(roulettePrize._prizeIconName.CompareTo("ponta_jackpot") == 0)
				{
					NGUITools.SetActive(_prizeIcon.gameObject, true);
					NGUITools.SetActive(_prizeLabel.gameObject, false);
				}
				else
				{
					if(rouletteMode == 1)	// rouletteMode = 1 : 카드(pass)모드, rouletteMode = 2 : ponta 쿠폰모드 
					{
						NGUITools.SetActive(_prizeIcon.gameObject, true);
					}
					else
					{
						NGUITools.SetActive(_prizeIcon.gameObject, false);
					}

					_prizeLabel.text = string.Format("{0}",roulettePrize._prizeCount);
					NGUITools.SetActive(_prizeLabel.gameObject, true);
				}

				NGUITools.SetActive(_prizeLabelP.gameObject, true);		//p
			}
			else
			{
				_prizeLabel.text = string.Format("x{0}",roulettePrize._prizeCount);
				NGUITools.SetActive(_prizeIcon.gameObject, true);
				NGUITools.SetActive(_prizeLabel.gameObject, true);
				NGUITools.SetActive(_prizeLabelP.gameObject, false);	// p
			}
		}

		public void SetIconInitialize(Vector2 iconPos, Vector2 IconSize)
		{
			_prizeIcon.transform.localPosition = new Vector3(iconPos.x, iconPos.y, 0.0f);
			_prizeIcon.width = (int)IconSize.x;
			_prizeIcon.height = (int)IconSize.y;
		}

		public void SetLabelInitialize(Vector2 labelPos, int fontSize, Color labelColor, Vector2 pPos)
		{
			_prizeLabel.transform.localPosition = new Vector3(labelPos.x,labelPos.y, 0.0f);
			_prizeLabel.fontSize = fontSize;
			_prizeLabel.color = labelColor;

			// The P label's x is half the prize label's width at call time plus pPos.x, and pPos.y
			// is added to its current y, so each further call shifts it down or up again.
			_prizeLabelP.transform.localPosition = new Vector3( (_prizeLabel.width / 2.0f) + pPos.x , _prizeLabelP.transform.localPosition.y + pPos.y, 0.0f);
			_prizeLabelP.color = labelColor;
		}
	}
}
