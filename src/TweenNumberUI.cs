using UnityEngine;

/// <summary>
/// Counts the NumberUI of the same object from "from" to "to".
/// </summary>
[RequireComponent(typeof(NumberUI))]
public class TweenNumberUI : UITweener
{
    public int from = 0;
    public int to = 0;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        GetComponent<NumberUI>().Value = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
    }
}
