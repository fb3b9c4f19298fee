/*
 * Plays one floating number. Show moves the object to a world position, activates it, and runs
 * either its UIPlayTween, which disables the object after the forward play, or a one-second
 * coroutine that does the same. Disabling runs the registered callback, which lets an owner such
 * as the HUD pool take the object back.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class NumberDisplayEffect : MonoBehaviour
{
    [SerializeField]
    protected NumberUI _numberUI;
    public NumberUI NumberUI
    {
        get
        {
            return _numberUI;
        }
    }
    [SerializeField]
    protected TweenNumberUI _tweenNumberUI;
    public TweenNumberUI TweenNumber
    {
        get
        {
            return _tweenNumberUI;
        }
    }
    [SerializeField]
    protected UIPlayTween _playTween;
    public UIPlayTween PlayTween
    {
        get
        {
            return _playTween;
        }
    }

    /// <summary>
    /// Fills empty serialized fields from children, and forces the tween to disable the object
    /// after playing forward, which ends each showing.
    /// </summary>
    void Awake()
    {
        if (_numberUI == null)
        {
            _numberUI = HelpTools.GetComponentInChildren<NumberUI>(this, true);
        }
        if (_playTween == null)
        {
            _playTween = HelpTools.GetComponentInChildren<UIPlayTween>(this, true);
        }
        if (_playTween != null)
        {
            _playTween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterForward;
        }
        if (_tweenNumberUI == null)
        {
            _tweenNumberUI = HelpTools.GetComponentInChildren<TweenNumberUI>(this, true);
        }
    }

    System.Action<NumberDisplayEffect> OnDisableAction;
    /// <summary>
    /// The callback runs before coroutines stop, so a pending DisableSelf cannot fire on a reused
    /// object.
    /// </summary>
    void OnDisable()
    {
        if (OnDisableAction != null)
        {
            OnDisableAction(this);
        }
        StopAllCoroutines();
    }

    public void Show(int value)
    {
        Show(value, gameObject.transform.position);
    }
    public void Show(int value, Vector3 worldPosition)
    {
        transform.position = worldPosition;
        // Activation must come before StartCoroutine, which Unity refuses on inactive objects.
        gameObject.SetActive(true);
        if (PlayTween != null)
        {
            PlayTween.Play(true);
        }
        else
        {
            StartCoroutine(DisableSelf());
        }
        // A TweenNumberUI animates toward the value; NumberUI is set directly only when no tween
        // exists.
        if (TweenNumber != null)
        {
            TweenNumber.to = value;
        }
        else if (NumberUI != null)
        {
            NumberUI.Value = value;
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    private IEnumerator DisableSelf()
    {
        yield return new WaitForSeconds(1.0f);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Removing first keeps a handler from being added twice.
    /// </summary>
    public void RegisterOnDisableEvent(Action<NumberDisplayEffect> action)
    {
        OnDisableAction -= action;
        OnDisableAction += action;
    }
    public void UnregisterOnDisableEvent(Action<NumberDisplayEffect> action)
    {
        OnDisableAction -= action;
    }
}
