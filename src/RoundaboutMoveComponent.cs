/*
 * Scores a pair of cells by the negated larger axis gap, so nearer pairs score higher.
 */
using UnityEngine;

public class RoundaboutMoveComponent : TracingComponent {
	public RoundaboutMoveComponent () {
	}
	
	/// <summary>
	/// |dx-dy| + min(dx,dy) equals max(dx,dy); gaps of 3 and 1 give -(2+1) = -3.
	/// </summary>
	protected override float GetDistanceScore(GridPos pos1, GridPos pos2)
	{
		int diff_x = Mathf.Abs(pos1.x - pos2.x);
		int diff_y = Mathf.Abs(pos1.y - pos2.y);
		int diff_diff = Mathf.Abs(diff_x - diff_y);
		return -(diff_diff + Mathf.Min(diff_x, diff_y));
	}
}
