/*
 * Walks the unit toward EnterTargetPos instead of its base cell, using the Active it inherits from
 * MoveComponent, which calls Moving each frame. On arrival, EnterTargetPos becomes the unit's new
 * BasePos and a target is chosen.
 */
using UnityEngine;

public class EnterBattleComponent : MoveComponent {
	public GridPos EnterTargetPos;
	
	public EnterBattleComponent () {
	}
	
	protected override bool Moving ()
	{
		if (!unit.CanMove ())
			return true;
		Vector3 targetpos = UnitManager.Get_GridWorldPos (EnterTargetPos, unit.Size);
		if (unit.WorldPos != targetpos) {
			unit.Direction =  (targetpos.x - unit.WorldPos.x > 0) ? 
				eDirection.Right : (targetpos.x - unit.WorldPos.x < 0) ? 
					eDirection.Left : unit.Direction;
			unit.WorldPos = Vector3.MoveTowards (unit.WorldPos, targetpos, unit.MoveSpeed * UnitManager.Get_GridWidth () * Time.deltaTime);
			unit.StartWalk ();
			// Arrival is checked again after the step so it is handled in the same frame; Moving
			// still returns true then and returns false only on the next call.
			if (unit.WorldPos == targetpos) {
				unit.StopWalk ();
				unit.BasePos = EnterTargetPos;
				unit.DecideTarget ();
			}
			return true;
		} else {
			return false;
		}
	}

	public override ActionState State {
		get {
			if (unit.WorldPos != UnitManager.Get_GridWorldPos (EnterTargetPos, unit.Size))
				return ActionState.Busy;
			else
				return ActionState.Idle;
		}
	}
}
