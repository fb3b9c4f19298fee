/*
 * Cross-fades a day object and a night object through TweenAlpha. The requested state fades its
 * root to full alpha and the other root to zero over TweenDuration seconds, or sets the end alpha
 * at once when immediate.
 */
using UnityEngine;

public class TweenDayNight : MonoBehaviour
{
    public GameObject DayRoot;
    public GameObject NightRoot;

    public float TweenDuration = 3f;

    TweenAlpha _dayTweener;
    TweenAlpha _nightTweener;

    private void SetTweener(TweenAlpha tweener, float from, float to, bool immediate)
    {
        // Immediate mode sets the final alpha without enabling the tween.
        if (immediate)
        {
            tweener.value = to;
        }
        else
        {
            tweener.from = from;
            tweener.to = to;
            tweener.duration = TweenDuration;
            // Resetting restarts from the from value, even if a previous fade is midway.
            tweener.ResetToBeginning();
            tweener.enabled = true;
        }
    }
    /// <summary>
    /// Reuses or adds a TweenAlpha and disables it, so nothing plays before a state is set.
    /// </summary>
    private void InitTweener(GameObject rootObj, ref TweenAlpha tweener)
    {
        tweener = rootObj.GetComponent<TweenAlpha>();
        if (tweener == null)
        {
            tweener = rootObj.AddComponent<TweenAlpha>();
        }
        tweener.enabled = false;
    }

    void Awake()
    {
        InitTweener(DayRoot, ref _dayTweener);
        InitTweener(NightRoot, ref _nightTweener);
    }

    public void SetDayNightState(DayNightState state, bool immediate)
    {
        switch (state)
        {
            case DayNightState.Day:
                SetTweener(_dayTweener, 0f, 1f, immediate);
                SetTweener(_nightTweener, 1f, 0f, immediate);
                break;
            // Any state other than Day is shown as night.
            default:
                SetTweener(_dayTweener, 1f, 0f, immediate);
                SetTweener(_nightTweener, 0f, 1f, immediate);
                break;
        }
    }
}
