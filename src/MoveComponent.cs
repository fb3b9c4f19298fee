/*
 * Steps a unit each frame toward the world position of its BasePos cell, turning it to face the
 * direction of horizontal travel. It reports Busy until the unit sits exactly on that cell.
 */
using UnityEngine;

public class MoveComponent : ActionComponent
{
    public MoveComponent()
    {
    }

    public override void Active()
    {
		Moving ();
    }

	/// <returns>isMoving</returns>
	protected virtual bool Moving ()
	{
		if (!unit.CanMove ())
			return true;
        Vector3 targetpos = UnitManager.Get_GridWorldPos(unit.BasePos, unit.Size);
        if (unit.WorldPos != targetpos)
        {
            unit.Direction =  (targetpos.x - unit.WorldPos.x > 0) ? 
                eDirection.Right : (targetpos.x - unit.WorldPos.x < 0) ? 
                eDirection.Left : unit.Direction;
            // Speed is MoveSpeed grid widths per second; MoveTowards never overshoots, so the last
            // step lands exactly on targetpos.
            unit.WorldPos = Vector3.MoveTowards(unit.WorldPos, targetpos, unit.MoveSpeed * UnitManager.Get_GridWidth() * Time.deltaTime);
            BusyTime = float.MaxValue;
            unit.StartWalk ();
			return true;
        }
        else
        {
			// This branch runs on every call while the unit is already in place, so DecideTarget
			// runs each time, not only once on arrival.
			BusyTime = 0;
			unit.DecideTarget ();
			return false;
        }
	}

    public override ActionState State
    {
        get
        {
			if (unit.WorldPos != UnitManager.Get_GridWorldPos (unit.BasePos, unit.Size))
				return ActionState.Busy;
			else
            	return ActionState.Idle;
        }
    }
	
	public override void EndActive ()
	{
		if (unit != null) {
			unit.StopWalk ();
		}
	}

}
