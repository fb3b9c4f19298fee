/*
 * Models a wall on the grid. Incoming damage is reduced by a resistance rate and reported to
 * UnitManager, and hit listeners receive the wall's index or the damage dealt. The wall counts as
 * alive until DestroyWall is called, whatever its Life, and it ignores pausing.
 */
using UnityEngine;
using System;

public class WallUnit:Unit_Charactor
{
    /// <summary> 抗傷力，0~1 </summary>
    private float _resistantRate;
    public float ResistantRate
    {
        get { return _resistantRate; }
        // The value is clamped into 0..1, so 1.5 becomes 1, which blocks all damage.
        set { _resistantRate = Mathf.Clamp01(value); }
    }

    private bool _isAlive = true;
    /// <summary>
    /// Life does not affect this flag; only DestroyWall clears it.
    /// </summary>
    public override bool IsAlive
    {
        get
        {
            return _isAlive;
        }
    }

    private System.Action<int> WallOnHit;
    private int _wallIndex;
    public WallUnit() { }
    public override GameObject Entity
    {
        get
        {
            return base.Entity;
        }
        set
        {
            base.Entity = value;
            if (value != null)
            {
                // The entity is placed at the world position of its grid cell, computed from
                // BasePos and Size.
                value.transform.position = UnitManager.Get_GridWorldPos(BasePos, Size);
            }
        }
    }

    public override GridPos BasePos
    {
        get
        {
            return base.BasePos;
        }
        set
        {
            base.BasePos = value;
            WorldPos = UnitManager.Get_GridWorldPos(BasePos, Size);
        }
    }

    public override void Run()
    {
        base.Run();
    }

    public override void Damaged(DamageInfo info)
    {
        // Example: 25 damage at a rate of 0.3 gives floor(17.5) = 17.
        int damagedValue = Mathf.FloorToInt(info.value * (1-ResistantRate));
        Life -= damagedValue;
        UnitManager.Unit_Damaged(this, damagedValue);
        // The event listeners receive the wall index, while the registered callback receives the
        // damage dealt.
        if (OnWallIndexHit != null)
            OnWallIndexHit(_wallIndex);
        if (WallOnHit != null)
            WallOnHit(damagedValue);
    }

    public event System.Action<int> OnWallIndexHit;

    /// <summary>
    /// The index from the latest registration replaces any earlier one. Removing before adding
    /// keeps a callback registered only once.
    /// </summary>
    public void RegeisterOnHit(System.Action<int> delOnHit,int wallIndex)
    {
        _wallIndex = wallIndex;
        WallOnHit -= delOnHit;
        WallOnHit += delOnHit;
    }
    public void UnregeisterOnHit(System.Action<int> delOnHit)
    {
        WallOnHit -= delOnHit;
    }

    public override void Pause()
    {
        //Do Nothing.
    }
    public override void Unpause()
    {
        //Do Nothing.
    }
    /// <summary>
    /// Marks the wall dead before notifying UnitManager, so IsAlive already reads false during that
    /// call.
    /// </summary>
    public void DestroyWall()
    {
        //Unit_Dead Event.
        _isAlive = false;
        UnitManager.Unit_Dead(this);
    }
}
