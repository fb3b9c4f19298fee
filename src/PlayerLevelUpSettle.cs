/*
 * Shows a level-up panel. ShowLevelUp fills in the level and, for reward type 1, the diamond
 * amount from the level table. It replays the scale and rotation tweens and activates the level-up
 * animation object 0.15 seconds later. Hide shrinks and fades the panel, then deactivates it once
 * the scale duration has passed.
 */
using UnityEngine;

public class PlayerLevelUpSettle : MonoBehaviour {
	public GameObject _levelUpAnimationGO;
	public UILabel _labelLevel;
	public UILabel _labelDiamondValue;

	/// <summary>
	/// Set by the first Hide, which stores the tween's own from and to values before overwriting
	/// them with the shrink values.
	/// </summary>
	private bool _scaleSaved = false;
	private Vector3 _scaleFrom;
	private Vector3 _scaleTo;

	void Awake()
	{
		NGUITools.SetActive(gameObject,false);
	}
	
	public void ShowLevelUp(int lv)
	{
		LVData data = DataTableManager.GetLVData((ushort)lv);
		
		int type = -1;
		int value = -1;
		if(data != null)
		{
			type = (int)data.Type;
			value = (int)data.Value;
		}
		
		// Levels with no table row are ignored, and the panel stays as it was.
		if(type == -1 || value == -1)
		{
			return;
		}
		
		NGUITools.SetActive(gameObject,true);
		if(_labelLevel != null)
		{
			_labelLevel.text = string.Format("{0}",lv);
		}
		
		// Other reward types leave the diamond label with its previous text.
		if(type == 1 && _labelDiamondValue != null)
		{
			_labelDiamondValue.text = string.Format("+{0}",value);
		}
		
		TweenScale tweenScale = GetComponent<TweenScale>();
		if(tweenScale  != null)
		{
			if(_scaleSaved)
			{
				tweenScale.from = _scaleFrom;
				tweenScale.to = _scaleTo;
			}
			tweenScale.ResetToBeginning();
			tweenScale.PlayForward();
		}

		TweenAlpha showAlpha = GetComponent<TweenAlpha>();
		if(showAlpha != null)
		{
			showAlpha.from = 1.0f;
			showAlpha.to = 1.0f;
			showAlpha.ResetToBeginning();
		}

		TweenRotation tweenRotation = GetComponent<TweenRotation>();
		if(tweenRotation  != null)
		{
			tweenRotation.ResetToBeginning();
			tweenRotation.PlayForward();
		}
		// Cancelling first means only the latest call's timer remains.
		CancelInvoke("ShowLevelUpAnimation");
		Invoke("ShowLevelUpAnimation",0.15f);
	}
	
	void ShowLevelUpAnimation()
	{
		if(_levelUpAnimationGO != null)
		{
			NGUITools.SetActive(_levelUpAnimationGO,true);
		}
	}
	
	/// <summary>
	/// Changes the scale tween to shrink from one to zero and fade out, then deactivates once the
	/// scale duration has passed. A later ShowLevelUp restores the original scale values and full alpha.
	/// </summary>
	public void Hide() {
		TweenScale tweenScale = GetComponent<TweenScale>();
		if(tweenScale  != null)
		{
			if(!_scaleSaved)
			{
				_scaleFrom = tweenScale.from;
				_scaleTo = tweenScale.to;
				_scaleSaved = true;
			}
			tweenScale.from = Vector3.one;
			tweenScale.to = Vector3.zero;
			tweenScale.ResetToBeginning();
			tweenScale.PlayForward();
		}

		TweenAlpha tweenAlpha = GetComponent<TweenAlpha>();
		if(tweenAlpha != null)
		{
			tweenAlpha.from = 1.0f;
			tweenAlpha.to = 0.0f;
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayForward();
		}

		CancelInvoke("HideWhenFinish");
		// Without a scale tween, the deactivation is scheduled with a zero delay.
		Invoke("HideWhenFinish",tweenScale != null ? tweenScale.duration : 0f);
	}
	
	void HideWhenFinish()
	{
		NGUITools.SetActive(gameObject,false);
	}
}
