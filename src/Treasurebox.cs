/*
 * Runs a reward box sequence. BoxAppear stores the award, resets both flags and plays the
 * scale-in. AppearTweenDone then waits 0.2 seconds to fire the box Animator's Open trigger, and
 * the award content appears 0.4 seconds after that. Only then does OnGainClick scale the box out,
 * after which Hide deactivates it and raises OnTreasureHide.
 */
using UnityEngine;

public class Treasurebox : MonoBehaviour {
	public UISprite _maskBackground;
	public GameObject _box;
	public TreasureContent _treasureGain;
	
	private bool bAppearTweenDone = false;
	private bool bTweenOpenBoxDone = false;

	public event System.Action OnTreasureHide;//报名箱子关闭事件
	
	public int AwardType{get;set;}
	public int AwardValue{get;set;}
	
	public void BoxAppear(int awardType,int awardValue)
	{
		bAppearTweenDone = false;
		bTweenOpenBoxDone = false;
		
		AwardType = awardType;
		AwardValue = awardValue;
		
		gameObject.SetActive(true);
		
		TweenScale tweenScale = GetComponent<TweenScale>();
		if(tweenScale != null)
		{
			tweenScale.ResetToBeginning();
			tweenScale.PlayForward();
		}
		
		if(_treasureGain != null)
		{
			_treasureGain.Hide();
		}
	}
	
	public void AppearTweenDone()
	{
		if(bAppearTweenDone == false)
		{
			bAppearTweenDone = true;
		}
		
		CancelInvoke("BoxOpen");
		Invoke("BoxOpen",0.2f);//0.2秒后才打开箱子
	}
	
	public void BoxScaleOut()
	{
		TweenScale tweenScale = GetComponent<TweenScale>();
		if(tweenScale != null)
		{
			tweenScale.AddOnFinished(Hide);
			// The 0.3 second duration stays on the tween, so the next BoxAppear scale-in also
			// takes 0.3 seconds.
			tweenScale.duration = 0.3f;
			tweenScale.PlayReverse();
		}
	}
	
	void Hide()
	{
		TweenScale tweenScale = GetComponent<TweenScale>();
		if(tweenScale != null)
		{
			tweenScale.RemoveOnFinished(new EventDelegate(Hide));
		}
		
		gameObject.SetActive(false);
		
		//箱子关闭时,发送事件
		if(OnTreasureHide != null)
		{
			OnTreasureHide();
		}
	}
	
	void BoxOpen()
	{
		if(_box != null)
		{
			Animator animator = _box.GetComponent<Animator>();
			if(animator != null)
			{
				animator.SetTrigger("Open");
			}
		}
		CancelInvoke("ShowTreasureGain");
		Invoke("ShowTreasureGain",0.4f);
	}
	
	void ShowTreasureGain()
	{
		if(_treasureGain != null)
		{
			_treasureGain.Show(AwardType,AwardValue);
		}
		bTweenOpenBoxDone = true;
	}
	
	public void OnGainClick()
	{
		// Clicks before both steps finish, about 0.6 seconds after AppearTweenDone, are ignored.
		if(bAppearTweenDone == true && bTweenOpenBoxDone == true)
		{
			Debug.Log("OnGainClick!");
			BoxScaleOut();
		}
	}
}
