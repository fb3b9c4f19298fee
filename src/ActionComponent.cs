using System;
using UnityEngine;

/// <summary>
/// Base for a unit action; subclasses set BusyTime and UnavailableTime when they run and report
/// progress through State.
/// </summary>
public abstract class ActionComponent
{
    public ActionUnit unit;
    /// <summary>
    /// 執行到這個部分的時候會設定 unit 會佔用的時間
    /// </summary>
    protected float BusyTime;
    /// <summary>
    /// 執行到這個部分的時候會設定 unit 不能進行 Action 的時間
    /// </summary>
    protected float UnavailableTime;
    public abstract void Active();
    public abstract void EndActive();

    public abstract ActionState State { get; }

    public virtual void DrawInfo()
    {
    }

    /// <summary>
    /// 取消目前的動作
    /// </summary>
    public virtual void CancelAction()
    {
    }
}
