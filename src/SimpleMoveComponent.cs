using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 一格一格走向 Target 的移動：每到一格，從可移動的格子中挑最接近 Target 的一格
/// </summary>
public class SimpleMoveComponent : MoveComponent
{
    /// <summary>
    /// 走過的格子，不再走回去
    /// </summary>
    private List<GridPos> last = new List<GridPos>();

    private GridPos _target = GridPos.Null;
    /// <summary>
    /// 目的地，Null 表示不移動
    /// </summary>
    public GridPos Target
    {
        get { return _target; }
        set
        {
            _target = value;
            // A new goal may lie back the way the unit came.
            last.Clear();
        }
    }

    public SimpleMoveComponent()
    {
    }

    public override void Active()
    {
        // The next cell is taken only once the unit stands on its current one.
        if (!Moving() && Target != GridPos.Null && unit.BasePos != Target)
        {
            GridPos old = unit.BasePos;
            GridPos pos = FindNext(Target);
            if (pos != old && UnitManager.MoveUnit(unit, pos))
                AddLast(old);
        }
    }

    /// <summary>
    /// The candidate with the highest distance score toward targetPos, skipping cells already
    /// walked; the unit's own cell when none scores higher than it.
    /// </summary>
    protected virtual GridPos FindNext(GridPos targetPos)
    {
        GridPos next = unit.BasePos;
        float bestScore = GetDistanceScore(next, targetPos);
        foreach (GridPos gp in Get_CanMoveGrid())
        {
            if (last.Contains(gp))
                continue;
            float score = GetDistanceScore(gp, targetPos);
            if (score > bestScore)
            {
                next = gp;
                bestScore = score;
            }
        }
        return next;
    }

    /// <summary>
    /// 記錄走過的格子
    /// </summary>
    protected void AddLast(GridPos pos)
    {
        last.Add(pos);
    }

    /// <summary>
    /// 可以走的格子：周圍一格
    /// </summary>
    protected virtual List<GridPos> Get_CanMoveGrid()
    {
        return UnitManager.Get_MovablePos_InRange(unit, eDirection.Both, 1, 1);
    }

    /// <summary>
    /// 越接近分數越高：負的格子距離，例如 (0,0) 到 (3,1) 為 -4
    /// </summary>
    protected virtual float GetDistanceScore(GridPos pos1, GridPos pos2)
    {
        return -(Mathf.Abs(pos1.x - pos2.x) + Mathf.Abs(pos1.y - pos2.y));
    }
}
