/*
 * StatusAction does nothing, is always Idle and reports the unit as unavailable. KnockBackStatus
 * pushes a unit along its row, away from the way it faces: it picks the farthest movable cell
 * once, slides the unit there each frame, and keeps it unavailable and Busy until it arrives.
 */
using UnityEngine;

public class StatusAction : ActionComponent {
	public StatusAction () {
	}
	
	public override void Active ()
	{
	}
	
	public override ActionState State {
		get {
			return ActionState.Idle;
		}
	}
	
	public virtual bool IsUnitAvailable {
		get {
			return false;
		}
	}
	/// <summary>
	/// MemberwiseClone makes a shallow copy with the current field values; the as cast yields null
	/// when this instance is not a KnockBackStatus.
	/// </summary>
	public KnockBackStatus Clone(){
		return (this.MemberwiseClone() as KnockBackStatus);
	}

	public override void EndActive ()
	{
	}
}

public class KnockBackStatus : StatusAction
{
    private GridPos KnockBackPos = GridPos.Null;
    private Vector3 KnockBackWorldPos = Vector3.zero;
    const int knockBackSpeed = 10;

    public KnockBackStatus()
    {
    }

    public override void Active()
    {
        if (unit != null)
        {
            // The destination is chosen only on the first call; KnockBackPos stays set afterwards,
            // so later calls just continue the slide.
            if (KnockBackPos == GridPos.Null)
            {
                int multi = 1;
                KnockBackPos = unit.BasePos;
				// A unit facing left scans from the last column leftward, and one facing right
				// scans from column 0 rightward; with 8 columns, a left-facing unit tries 7, 6,
				// and so on, stopping at the first movable cell.
				if (unit.Direction == eDirection.Left)
				{
                    KnockBackPos.x = UnitManager.Get_GridCols() - 1;
                    multi = -1;
				}
                else
				{
                    KnockBackPos.x = 0;
                    multi = 1;
				}

                while (KnockBackPos.x >= 0 && KnockBackPos.x < UnitManager.Get_GridCols())
                {
                    if ( UnitManager.Movable(unit, KnockBackPos))
                        break;

                    KnockBackPos.x += multi;
                    continue;
                }

                KnockBackWorldPos = UnitManager.Get_GridWorldPos(KnockBackPos);
                // 太靠邊可能會不動
                if ((unit.Direction == eDirection.Left && unit.WorldPos.x >= KnockBackWorldPos.x) ||
                (unit.Direction == eDirection.Right && unit.WorldPos.x <= KnockBackWorldPos.x))
                {
                    KnockBackWorldPos = unit.WorldPos;
                }
                else
                {
                    // The grid cell is committed at once, while the world position catches up
                    // below at knockBackSpeed grid widths per second.
                    UnitManager.MoveUnit(unit, KnockBackPos);
					unit.DecideTarget();
                }
            }

            unit.WorldPos = Vector3.MoveTowards(unit.WorldPos, KnockBackWorldPos, knockBackSpeed * UnitManager.Get_GridWidth() * Time.deltaTime);
        }
    }
    
    public override bool IsUnitAvailable
	{
		get
		{
            if (unit == null)
                return true;
			if (KnockBackPos != GridPos.Null && unit.WorldPos != KnockBackWorldPos)
				return false;
			return true;
		}
	}

    public override ActionState State
    {
        get
        {
			if (unit == null)
				return ActionState.Unavailable;
			if (KnockBackPos != GridPos.Null && unit.WorldPos != KnockBackWorldPos)
				return ActionState.Busy;
			return ActionState.Idle;
		}
    }
}
