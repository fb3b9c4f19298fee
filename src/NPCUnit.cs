/*
 * Adapts the animated unit for NPCs. It moves with a MoveForward action, copies the NPC type from
 * its assigned data and keeps its own copy of a status action delivered by an attack. Run gives
 * that status action a turn first and skips normal behaviour while the action reports the unit
 * unable to act.
 */
using UnityEngine;
using System;

/// <summary>
/// NPC單位控制
/// </summary>
public class NPCUnit : AnimUnit
{
    private StatusAction statusAction;
    
    private NPCData _data;
    public NPCData Data
    {
        get
        {
            return _data;
        }
        set
        {
            // A null value leaves the previous NPCType in place.
            _data = value;
            if (_data != null)
                NPCType = _data.NPCType;
        }
    }

    //資料成員
    public byte NPCType;

    #region Constructure & Delegate
    /// <summary>
    /// 初始化
    /// </summary>
    public NPCUnit()
    {
        MoveAction = new MoveForward();
    }

    public override Animator Anim
    {
        get
        {
            return base.Anim;
        }
        protected set
        {
            base.Anim = value;
            RefreshMeshColor();
        }
    }

    public override void Damaged(DamageInfo info)
    {
        base.Damaged(info);

        //異常狀態是受到攻擊者的action
        if (info.ExtraEffectAction != null && statusAction == null)
         {
             statusAction = info.ExtraEffectAction.Clone();
             statusAction.unit = this;
         }
        //受傷show color
        Flash(Color.white, 1f, Color.red, 1f, 0.1f, 1, true);
    }
    public override void StatusChange(bool isAdd, SkillEffectType effType)
    {
        base.StatusChange(isAdd, effType);
        this.RefreshMeshColor();
    }
    public override void Run()
    {
        // While the unit cannot act, only its position is refreshed and base.Run is skipped,
        // including AnimUnit's colour flash tick. Once the action is idle it is dropped, and
        // base.Run proceeds in the same call.
        if (statusAction != null)
        {
            statusAction.Active();
            if (statusAction.IsUnitAvailable == false)//無法行動
            {
                RefreshEntity();
                return;
            }
            else if (statusAction.State == ActionState.Idle)//移除狀態
            {
                statusAction = null;//Clear
            }
        }
        base.Run();
    }
    public override void UnitUpdateColor()
    {
        base.UnitUpdateColor();
    }
    #endregion Constructure & Delegate

    private void RefreshMeshColor()
    {
        if (Attribute == null)
            return;
    }

    
    private void Flash(Color start, float blendValue, Color end, float endBlendValue, float duration, int times, bool resetOnFinish)
    {
    }
}
