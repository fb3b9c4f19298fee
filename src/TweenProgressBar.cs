using UnityEngine;

/// <summary>
/// Tweens the value of the UIProgressBar on the same object from "from" to "to".
/// </summary>
[RequireComponent(typeof(UIProgressBar))]
public class TweenProgressBar : UITweener
{
    public float from = 0f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        GetComponent<UIProgressBar>().value = Mathf.Lerp(from, to, factor);
    }
}
