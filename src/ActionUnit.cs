using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 可行動的戰鬥單位：選擇目標，並在攻擊與移動之間決定這次的行動
/// </summary>
public class ActionUnit : Unit_Charactor
{
    private ActionComponent _attackAction;
    /// <summary>
    /// 攻擊行動
    /// </summary>
    public ActionComponent AttackAction
    {
        get { return _attackAction; }
        set
        {
            _attackAction = value;
            if (_attackAction != null)
                _attackAction.unit = this;
        }
    }
    private ActionComponent _moveAction;
    /// <summary>
    /// 移動行動
    /// </summary>
    public ActionComponent MoveAction
    {
        get { return _moveAction; }
        set
        {
            _moveAction = value;
            if (_moveAction != null)
                _moveAction.unit = this;
        }
    }
    /// <summary>
    /// 上一次執行的行動
    /// </summary>
    private ActionComponent _currentAction;

    /// <summary>
    /// 目前的目標
    /// </summary>
    public Unit_Charactor TargetUnit { get; set; }
    /// <summary>
    /// 目標是敵方或友方
    /// </summary>
    public eTargetType TargetType { get; set; }
    /// <summary>
    /// 選擇目標的方式
    /// </summary>
    public eTargetMode TargetMode { get; set; }
    /// <summary>
    /// 以目標為中心的打擊範圍形狀 (GridInfo 的 mode)，0 只打目標所在的格子
    /// </summary>
    public int AttackAreaMode { get; set; }
    /// <summary>
    /// 死亡後等待多久才移除
    /// </summary>
    public float DeadDelay = 0.5f;
    /// <summary>
    /// 實體的縮放
    /// </summary>
    public float EntityScale = 1f;
    /// <summary>
    /// 圖片的範圍 (實體的區域座標)
    /// </summary>
    public Bounds SpriteBounds;

    public ActionUnit()
    {
        AttackAction = new SimpleAttackComponent();
    }

    /// <summary>
    /// 目標是否在攻擊範圍內
    /// </summary>
    public bool HasTargetInRange
    {
        get
        {
            if (TargetUnit == null || !TargetUnit.IsAlive)
                return false;
            return UnitManager.CheckInRange(Attribute.AttackMode, this, Direction, Attribute.AttackRange, TargetUnit);
        }
    }

    #region 招式控制
    public virtual bool CanMove()
    {
        return true;
    }
    public virtual bool IsAttacking()
    {
        return false;
    }
    public virtual void PlayAttack()
    {
    }
    public virtual void StopAllCast()
    {
    }
    public virtual void StartWalk()
    {
    }
    public virtual void StopWalk()
    {
    }
    #endregion

    /// <summary>
    /// 進入戰場
    /// </summary>
    public void EnterBattle()
    {
        DecideTarget();
    }

    /// <summary>
    /// 依 TargetType 與 TargetMode 選擇目標，移動行動則前往最近可攻擊到目標的位置
    /// </summary>
    public void DecideTarget()
    {
        List<Unit_Charactor> targets = (TargetType == eTargetType.Friend) ?
            UnitManager.Get_AllFriendUnits(Group) : UnitManager.Get_AllEnemyUnits(Group);

        Unit_Charactor target = null;
        float bestScore = 0;
        foreach (Unit_Charactor unit in targets)
        {
            if (unit == null || !unit.IsAlive)
                continue;
            float score;
            if (TargetMode == eTargetMode.Front)
            {
                // The front is the largest x, as UnitManager.sortWorldPosX orders it.
                score = unit.WorldPos.x;
            }
            else
            {
                // Closest: fewest cells between the nearest cells of the two units.
                GridPos pos, targetPos;
                UnitManager.Get_ClosestPos(this, unit, out pos, out targetPos);
                score = -(Mathf.Abs(pos.x - targetPos.x) + Mathf.Abs(pos.y - targetPos.y));
            }
            if (target == null || score > bestScore)
            {
                target = unit;
                bestScore = score;
            }
        }
        TargetUnit = target;

        SimpleMoveComponent move = MoveAction as SimpleMoveComponent;
        if (move != null)
        {
            // Of the cells from which the attack reaches the target, the nearest one is the goal.
            GridPos goal = GridPos.Null;
            if (TargetUnit != null)
            {
                int bestDistance = int.MaxValue;
                foreach (GridPos gp in UnitManager.Get_MovablePos_AroundTarget_InAttackRange(this, TargetUnit, Attribute.AttackMode, Attribute.AttackRange))
                {
                    int distance = Mathf.Abs(gp.x - BasePos.x) + Mathf.Abs(gp.y - BasePos.y);
                    if (distance < bestDistance)
                    {
                        goal = gp;
                        bestDistance = distance;
                    }
                }
            }
            move.Target = goal;
        }
    }

    /// <summary>
    /// 能攻擊就攻擊，否則移動
    /// </summary>
    protected virtual ActionComponent DecideAction()
    {
        if (AttackAction != null && AttackAction.State != ActionState.Unavailable)
            return AttackAction;
        return MoveAction;
    }

    /// <summary>
    /// 取得這次攻擊要打到的單位：目標周圍 AttackAreaMode 範圍內的單位
    /// </summary>
    public virtual List<Unit_Charactor> GetTarget()
    {
        if (TargetUnit == null)
            return new List<Unit_Charactor>();
        if (TargetType == eTargetType.Friend)
            return UnitManager.Get_FriendUnitsInArea(Group, TargetUnit.BasePos, AttackAreaMode, Direction, 1);
        return UnitManager.Get_EnemyUnitsInArea(Group, TargetUnit.BasePos, AttackAreaMode, Direction, 1);
    }

    public override void Run()
    {
        if (!IsAlive)
        {
            // The body stays DeadDelay seconds, then the manager removes and recycles it.
            DeadDelay -= Time.deltaTime;
            if (DeadDelay <= 0)
                UnitManager.Unit_Dead(this);
            return;
        }

        if (TargetUnit == null || !TargetUnit.IsAlive)
            DecideTarget();

        ActionComponent action = DecideAction();
        // The action that is left gets its EndActive, so a walk stops when an attack starts.
        if (action != _currentAction)
        {
            if (_currentAction != null)
                _currentAction.EndActive();
            _currentAction = action;
        }
        if (action != null)
            action.Active();

        base.Run();
    }

    public override void ClearReference()
    {
        TargetUnit = null;
        base.ClearReference();
    }
}
