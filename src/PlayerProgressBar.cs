/*
 * Animates a progress bar through a queue of segments. Callers enqueue from-to tweens with
 * AddProgressTween, then PlayGrowUpTween starts the first one. The finish callback registered in
 * Awake starts each next segment until the queue is empty. A full bar resets to empty before a
 * segment starts. An optional thumb moves along the bar, and its sprite animation stops on frame 0
 * when the queue runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public struct sProgressTweenValue
{
	/// <summary>
	/// Chaining to this() assigns every field before the property setters run.
	/// </summary>
	public sProgressTweenValue(float from,float to,float duration,float startDelay) : this()
	{
		_from = from;
		_to = to;
		_duration = duration;
		_startDelay = startDelay;
	}
	
	public float _from{private set;get;}
	public float _to{private set;get;}
	public float _duration{private set;get;}
	public float _startDelay{private set;get;}
}

[RequireComponent(typeof(UIProgressBar))]
[RequireComponent(typeof(TweenProgressBar))]
public class PlayerProgressBar : MonoBehaviour {
	public Transform _specialThumb;
	
	private UIProgressBar _progressbar;
	private TweenProgressBar _tweenProgressbar;
	
	private Vector3 _specialThumbZeroPosition = Vector3.zero;
	private float _turtleRunWidth = 500.0f;
	
	private Queue<sProgressTweenValue> _progress;
	void Awake()
	{
		_progressbar = GetComponent<UIProgressBar>();
		
		_tweenProgressbar = GetComponent<TweenProgressBar>();
		
		if(_specialThumb != null)
		{
			_specialThumbZeroPosition = _specialThumb.transform.localPosition;
		}
		
		_progress = new Queue<sProgressTweenValue>();
		
		_tweenProgressbar.AddOnFinished(OnProgressDone);
	}
	
	public void AddProgressTween(float from,float to,float duration,float startDelay)
	{
		_progress.Enqueue(new sProgressTweenValue(from,to,duration,startDelay));
	}
	
	public void PlayGrowUpTween()
	{
		if(_progress.Count > 0)
		{
			// A bar at 1 or more wraps to 0 first, so a segment that follows a completed one
			// starts from an empty bar.
			if(value >= 1.0f)
			{
				value = 0.0f;
			}
			
			sProgressTweenValue progressValue = _progress.Dequeue();
			
			if(_tweenProgressbar != null)
			{
				_tweenProgressbar.delay = progressValue._startDelay;
				_tweenProgressbar.from = progressValue._from;
				_tweenProgressbar.to = progressValue._to;
				
				_tweenProgressbar.ResetToBeginning();
				_tweenProgressbar.PlayForward();
			}
		}
		
		IncreaseAndModifySpecialThumb();
	}
	
	void OnProgressDone()
	{
		if(_progress.Count > 0)
		{
			PlayGrowUpTween();
		}
		else if(_specialThumb != null)
		{
			UI2DSpriteAnimation ua = HelpTools.GetComponentInChildren<UI2DSpriteAnimation>(_specialThumb, true);
			if(ua != null)
			{
				UI2DSprite uas = ua.GetComponent<UI2DSprite>();
				if(uas)
				{
					uas.sprite2D = ua.frames[0];
				}
				ua.enabled =false;
			}
		}
	}
	
	public void IncreaseAndModifySpecialThumb()
	{
		if(_specialThumb != null)
		{
			Vector3 pos = _specialThumb.transform.localPosition;
			// The thumb sits _turtleRunWidth times the bar value to the right of its starting x,
			// so a value of 0.5 puts it 250 units along.
			pos.x = _specialThumbZeroPosition.x + _turtleRunWidth * _progressbar.value;
			_specialThumb.transform.localPosition = pos;
		}
	}
	
	public float value
	{
		get
		{
			return _progressbar.value;
		}
		set
		{
			_progressbar.value = value;
		}
	}
}
