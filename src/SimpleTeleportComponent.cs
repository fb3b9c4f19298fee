/*
 * Hides the unit, slides it to its BasePos cell over about DefaultAnimTime seconds, then shows it
 * again. FindNext accepts Target only if that cell is movable, and clearing Target makes State
 * report Idle whatever the unit's position.
 */
using UnityEngine;

/// <summary>
/// 直接轉到格子的正中央
/// 如果目標是null，就回原地
/// </summary>
public class SimpleTeleportComponent : SimpleMoveComponent {
    private const float DefaultAnimTime = 0.2f;
    private const float MaxWaitingTime = 4.5f;
    private float MoveTimeCounter;
    public SimpleTeleportComponent()
    {
	}

    protected override GridPos FindNext(GridPos targetPos)
    {
        if (UnitManager.Movable(unit, Target))
            return Target;
        else
        {
            Target = GridPos.Null;
            return unit.BasePos;
        }
    }
	
	protected override bool Moving ()
	{
		if (unit == null)
			return false;
		Vector3 targetpos = UnitManager.Get_GridWorldPos(unit.BasePos, unit.Size);
		if (unit.WorldPos != targetpos)
		{
			if (MoveTimeCounter == 0)
				unit.Hide();
			if (MoveTimeCounter < DefaultAnimTime)
			{
				// Each step is the remaining distance times deltaTime divided by the remaining
				// time, so the unit arrives as the time runs out; a distance of 2 with 0.2 s left
				// and a deltaTime of 0.05 moves 0.5.
				unit.WorldPos = Vector3.MoveTowards(unit.WorldPos, targetpos, Vector3.Distance(targetpos, unit.WorldPos) * Time.deltaTime/(DefaultAnimTime - MoveTimeCounter));
            }
            else
            {
                // Once DefaultAnimTime has passed, the unit snaps onto the cell.
                unit.WorldPos = targetpos;
            }
            
            if (unit.WorldPos != targetpos)
            {
                MoveTimeCounter += Time.deltaTime;
                BusyTime = float.MaxValue;
            }
            else
            {
                MoveTimeCounter = 0;
                BusyTime = 0;
                unit.Show();
            }
			return true;
		}
		else
		{
			return false;
		}
	}
	
    public override ActionState State
    {
        get
        {
			if (Target == GridPos.Null)
				return ActionState.Idle;
            if (unit.WorldPos != UnitManager.Get_GridWorldPos(unit.BasePos, unit.Size))
                return ActionState.Busy;
			else
			   return ActionState.Idle;
        }
    }
}
