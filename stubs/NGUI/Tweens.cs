// Stand-in for the NGUI plug-in: the tweens (UITweener, TweenPosition, TweenScale, TweenAlpha, TweenColor, TweenRotation) and UIPlayTween.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While enabled, a tween moves its factor from 0 to 1 (or back, played in reverse) over
/// duration seconds, after delay seconds, applying the value of each step. At the end it
/// disables itself and runs onFinished with UITweener.current set to it.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public static UITweener current;

    public float delay;
    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mFactor;
    private float mDirection = 1f;
    private bool mStarted;
    private float mStartTime;

    void Update()
    {
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = Time.time + delay;
        }
        if (Time.time < mStartTime)
        {
            return;
        }
        mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mDirection;
        if ((mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            UITweener before = current;
            current = this;
            EventDelegate.Execute(onFinished);
            current = before;
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    public void Play()
    {
        Play(true);
    }

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    /// <summary>
    /// Back to the start value, with the delay to wait again.
    /// </summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = 0f;
        Sample(mFactor, false);
    }

    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    public void AddOnFinished(EventDelegate.Callback callback)
    {
        EventDelegate.Add(onFinished, callback);
    }

    public void AddOnFinished(EventDelegate del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public void RemoveOnFinished(EventDelegate del)
    {
        onFinished.Remove(del);
    }

    public void SetOnFinished(EventDelegate.Callback callback)
    {
        EventDelegate.Set(onFinished, callback);
    }

    /// <summary>
    /// Applies the value at the factor (0 is from, 1 is to).
    /// </summary>
    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Vector3.Lerp(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Vector3.Lerp(from, to, factor);
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value
    {
        get { return transform.localRotation; }
        set { transform.localRotation = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Quaternion.Euler(Vector3.Lerp(from, to, factor));
    }
}

/// <summary>
/// Tweens the alpha of the widget on its object (held by the tween when there is none).
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private float mAlpha = 1f;

    public float value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            return widget != null ? widget.alpha : mAlpha;
        }
        set
        {
            mAlpha = value;
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.alpha = value;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}

/// <summary>
/// Tweens the color of the widget on its object (held by the tween when there is none).
/// </summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    private Color mColor = Color.white;

    public Color value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            return widget != null ? widget.color : mColor;
        }
        set
        {
            mColor = value;
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.color = value;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Color.Lerp(from, to, factor);
    }
}

/// <summary>
/// Plays the tweens of the target (the tweenGroup ones, of its children too with
/// includeChildren). When they have all finished it disables the target if disableWhenFinished
/// names that direction, then runs onFinished.
/// </summary>
public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup;
    public bool includeChildren;
    public bool resetOnPlay;
    public AnimationOrTween.DisableCondition disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private readonly List<UITweener> mPlaying = new List<UITweener>();
    private EventDelegate mOnTweenFinished;
    private bool mForward;

    public void Play(bool forward)
    {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        if (mOnTweenFinished == null)
        {
            mOnTweenFinished = new EventDelegate(OnTweenFinished);
        }
        mForward = forward;
        UITweener[] tweens = includeChildren ? target.GetComponentsInChildren<UITweener>(true)
            : target.GetComponents<UITweener>();
        foreach (UITweener tween in tweens)
        {
            if (tween.tweenGroup != tweenGroup)
            {
                continue;
            }
            if (resetOnPlay)
            {
                tween.ResetToBeginning();
            }
            tween.Play(forward);
            tween.AddOnFinished(mOnTweenFinished);
            if (!mPlaying.Contains(tween))
            {
                mPlaying.Add(tween);
            }
        }
    }

    private void OnTweenFinished()
    {
        UITweener tween = UITweener.current;
        tween.RemoveOnFinished(mOnTweenFinished);
        mPlaying.Remove(tween);
        if (mPlaying.Count > 0)
        {
            return;
        }
        int direction = mForward ? (int)AnimationOrTween.Direction.Forward : (int)AnimationOrTween.Direction.Reverse;
        if ((int)disableWhenFinished == direction)
        {
            NGUITools.SetActive(tweenTarget != null ? tweenTarget : gameObject, false);
        }
        EventDelegate.Execute(onFinished);
    }
}
