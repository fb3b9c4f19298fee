/*
 * A MoveForward variant that searches a range of 4 instead of 3 and gives every pair of cells the
 * same score.
 */
using UnityEngine;
using System.Collections.Generic;
public class RoundaboutMoveForward : MoveForward {
    public RoundaboutMoveForward()
    {
    }

    
    protected override List<GridPos> Get_CanMoveGrid()
    {
		return UnitManager.Get_MovablePos_InRange(unit, unit.Direction, 4, 1);
    }
	
	protected override float GetDistanceScore(GridPos pos1, GridPos pos2) 
	{
		return 0;
	}
}
