/*
 * Plays the AudioController clip named AudioName when an NGUI input event on this object matches
 * trigger. Hover and press triggers store the last state in mIsOver, so repeated identical events
 * play the clip once. The Custom trigger plays only through Play.
 */
using UnityEngine;

/// <summary>
/// Use PlayAudioFromAudioController, sound control with AudioController to control.
/// </summary>

public class PlayAudioFromAudioController : MonoBehaviour
{
    public string AudioName;

    /// <summary>
    /// When to trigger the sound.
    /// </summary>

    public Trigger trigger = Trigger.OnClick;

    bool mIsOver = false;

    /// <summary>
    /// False when this component is disabled or when a UIButton on the object is disabled; an
    /// object without a UIButton can always play.
    /// </summary>
    bool canPlay
    {
        get
        {
            if (!enabled) return false;

            UIButton btn = GetComponent<UIButton>();
            return (btn == null || btn.isEnabled);
        }
    }

    void OnHover(bool isOver)
    {
        if (trigger == Trigger.OnMouseOver)
        {
            // Skips repeats: a second OnHover(true) with no OnHover(false) in between plays
            // nothing.
            if (mIsOver == isOver)
            {
                return;
            }
            mIsOver = isOver;
        }
        if (canPlay && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)))
        {
            AudioController.Play(AudioName);
        }
    }

    void OnPress(bool isPressed)
    {
        if (trigger == Trigger.OnPress)
        {
            if (mIsOver == isPressed)
            {
                return;
            }
            mIsOver = isPressed;
        }
        if (canPlay && (isPressed && trigger == Trigger.OnPress || !isPressed && trigger == Trigger.OnRelease))
        {
            AudioController.Play(AudioName);
        }
    }

    void OnClick()
    {
        if (canPlay && trigger == Trigger.OnClick)
        {
            AudioController.Play(AudioName);
        }
    }

    void OnSelect(bool isSelected)
    {
        if (canPlay)
        {
            // A deselection, or a selection made with a controller, is passed on as a hover, so
            // controller navigation sounds like mouse hover.
            if (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller)
                OnHover(isSelected);
        }
    }

    /// <summary>
    /// Manually play the audio.
    /// </summary>

    public void Play()
    {
        // Plays even when canPlay is false.
        AudioController.Play(AudioName);
    }

    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        Custom,
    }
}
