/*
 * Picks a random pet slot, plays an energy tween from just above this object toward that slot, and
 * after the tween's duration adds VarX charge to the element cube type whose value equals the slot
 * index. _toIndex carries the chosen slot from the tween start to the delayed charge.
 */
using UnityEngine;

public class FriendSkill_RecoverEnergySingle : FriendSkillBase
{
	private int _toIndex = -1;
	
	public override void Action()
	{
		int index = Random.Range(0,_petsPos.Length);
		HandleOnSPIGain(index);
	}
	
	private void HandleOnSPIGain(int toIndex)
	{
		Vector3 fromPos = transform.position;
		fromPos.z -= 0.3f;
		fromPos.y += 0.3f;
		
		Vector3 toPos = Vector3.zero;
		_toIndex = toIndex;
		if( _toIndex>=0 && _toIndex<_petsPos.Length )
		{
			toPos = _petsPos[_toIndex];
		}
		
		ClickBattleManager _cickBattleManager = GameObject.FindObjectOfType( typeof(ClickBattleManager) ) as ClickBattleManager;
		
		bool fireToFront = false;
		float movetime = _cickBattleManager.PlaySPIEnergyTween(fromPos, toPos, fireToFront);
		// A return of -1 skips scheduling, so no charge is added for that action.
		if( movetime != -1f )
		{
			Invoke("DelayCharge", movetime);
		}
	}
	
	private void DelayCharge()
	{
		ClickBattleManager _cickBattleManager = GameObject.FindObjectOfType( typeof(ClickBattleManager) ) as ClickBattleManager;
		// The slot index is cast straight to eElementCubeType, so slot order must match the enum's
		// order.
		_cickBattleManager.FillSkillCharge((eElementCubeType)_toIndex, (int)VarX);		
	}
}
