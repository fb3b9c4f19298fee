/*
 * Swaps a row of wall sprites to steel for BattleConst.SteelWallOnTime seconds, then back to wood,
 * and plays hit feedback on single pieces. Activation starts one delayed sprite swap per piece and
 * replays each piece's rotation tween. The pending revert is cancelled before it is rescheduled,
 * so a repeated activation runs the full steel time again from the latest call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class FrontWall : MonoBehaviour
{
	public List<UISprite> _walls;
	public UISprite _belowWall;
	
	public void SteelWallActivate()
	{
		if( _walls!=null )
		{
			for(int i = 0; i<_walls.Count; i++)
			{
				StartCoroutine(DelayShowSteel(i));
					
				TweenRotation tw = _walls[i].GetComponent<TweenRotation>();
				if( tw!=null )
				{
					tw.ResetToBeginning();
					tw.PlayForward();
				}
			}
			
			if( _belowWall!=null )
			{
				TweenRotation tw = _belowWall.GetComponent<TweenRotation>();
				if( tw!=null )
				{
					tw.ResetToBeginning();
					tw.PlayForward();
				}
			}
		}
		
		// Without this cancel, an earlier activation's revert would turn the walls back to wood
		// partway through a later one.
		CancelInvoke("DeactivateWallSteel");
		Invoke("DeactivateWallSteel", BattleConst.SteelWallOnTime);
	}
	
	IEnumerator DelayShowSteel(int wallIndex)
	{
		// The delay grows with position in the list: index 0 waits 0.2s and index 5 waits 0.3s, so
		// pieces turn to steel in list order.
		float waittime = wallIndex * 0.02f + 0.2f;
		 
		yield return new WaitForSeconds(waittime);
		
		_walls[wallIndex].spriteName = "Steel";
	}
	
	private void DeactivateWallSteel()
	{
		if( _walls!=null )
		{
			for(int i = 0; i<_walls.Count; i++)
			{
				_walls[i].spriteName = "wood_01";
			}
		}
		
		if( _belowWall!=null )
		{
			_belowWall.spriteName = "wood_02";
		}
	}
	
	public void AtBelowWallChangeDone()
	{
		if( _belowWall!=null )
		{
			_belowWall.spriteName = "Steel_02";
		}
	}
	
	public void OnWallIndexHit(int wallIndex, bool steelOn)
	{
		// Out-of-range indices are ignored, but _walls itself must be set here, unlike in the
		// other methods.
		if( wallIndex >= 0 && wallIndex < _walls.Count )
		{
			TweenPosition tw = _walls[wallIndex].GetComponent<TweenPosition>();
			if( tw!=null )
			{
				tw.ResetToBeginning();
				tw.PlayForward();
			}
			
			// The colour flash plays only while steel is off; the shake tween plays either way.
			if( steelOn == false )
			{
				TweenColor tc = _walls[wallIndex].GetComponent<TweenColor>();
				if( tc!=null )
				{
					tc.ResetToBeginning();
					tc.PlayForward();
				}
			}
		}
	}
}
