/*
 * Starts an attack on the unit's current target only when State is Idle, then blocks further
 * attacks for a cooldown set by the unit's attack speed.
 */
using UnityEngine;

public class SimpleAttackComponent : ActionComponent {
	public string EndTag = "End";

    public SimpleAttackComponent()
    {
    }

    public override void Active()
    {
        if (State == ActionState.Busy || State == ActionState.Unavailable)
            return;

        Unit_Charactor target = unit.TargetUnit;
        if (target == null)
            return;

        unit.PlayAttack();

        // The cooldown is 1/AttackSpeed seconds, so an AttackSpeed of 2 gives 0.5 s; a speed of
        // zero falls back to 1 s instead of dividing by zero.
        if (unit.Attribute.AttackSpeed != 0)
            UnavailableTime = Time.time + 1 / unit.Attribute.AttackSpeed;
        else
            UnavailableTime = Time.time + 1;
    }

    public override ActionState State
    {
        get
        {
            if (unit == null)
                return ActionState.Unavailable;
            if (!unit.HasTargetInRange)
                return ActionState.Unavailable;
            if (unit.IsAttacking())
                return ActionState.Busy;
            if (Time.time < UnavailableTime)
                return ActionState.Unavailable;
            return ActionState.Idle;
        }
    }
	
	public override void EndActive ()
	{
	}
}
