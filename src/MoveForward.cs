/*
 * Advances a unit one grid cell at a time toward Target. When no step is in progress, Active asks
 * FindNext for the next cell; Moving walks there and only then commits the cell to the grid with
 * MoveUnit. The field next holds the pending cell and is reset to GridPos.Null after each step.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveForward : SimpleMoveComponent {
    private GridPos next = GridPos.Null;

    public MoveForward()
    {
    }

    public override void Active()
    {
        if (!Moving())
        {
            if ( Target != GridPos.Null)
            {
                if (unit.BasePos!= Target)
                {
                    GridPos old = unit.BasePos;

                    GridPos pos = FindNext(Target);

                    if (UnitManager.Movable(unit, pos))
                    {
                        // If FindNext returns the current cell, next stays unset and no step is
                        // taken this frame.
                        if (pos != unit.BasePos)
                            next = pos;
                        AddLast(old);
                    }
                }
                else
                {
                    Target = GridPos.Null;
                    unit.StopWalk();
                }
            }
        }
    }
	
	protected override bool Moving()
	{
        //move to next
        if (UnitManager.Movable(unit, next))
        {
            Vector3 targetpos = UnitManager.Get_GridWorldPos(next, unit.Size);
            if (unit.WorldPos != targetpos)
            {
                unit.Direction = (targetpos.x - unit.WorldPos.x > 0) ?
                    eDirection.Right : (targetpos.x - unit.WorldPos.x < 0) ?
					eDirection.Left : unit.Direction;
                unit.WorldPos = Vector3.MoveTowards(unit.WorldPos, targetpos, unit.MoveSpeed * UnitManager.Get_GridWidth() * Time.deltaTime);
                BusyTime = float.MaxValue;
                unit.StartWalk();
				return true;
            }
            else
            {
                UnitManager.MoveUnit(unit, next);
				unit.DecideTarget ();
                next = GridPos.Null;
				return false;
            }
        }
        else
        {
            unit.StopWalk();
			return false;
        }
	}
	
    protected override List<GridPos> Get_CanMoveGrid()
    {
		return UnitManager.Get_MovablePos_InRange(unit, unit.Direction, 3, 1);
    }


    /// <summary>
    /// Always Idle, even in the middle of a step.
    /// </summary>
    public override ActionState State
    {
        get
        {
				return ActionState.Idle;
        }
    }
}
