/*
 * Sends an energy tween from the caster to each pet position, then, after the cast time, adds VarX
 * skill charge to each element whose value matches the position's index.
 */
using UnityEngine;

public class FriendSkill_RecoverEnergyMulti : FriendSkillBase
{
	public override void Action ()
	{
		HandleOnSPIGain();
	}

	public override void InitializeBattleSkill (int skillID)
	{
		// VarX is quartered after loading, so a table value of 100 charges 25 per element.
		base.InitializeBattleSkill (skillID);

		//re-balanced
		VarX = VarX/4;		// damage hp
	}

	//Multiple dragons charge pets separately.
	void HandleOnSPIGain()
	{
		float longestCastTime = 0f;
		
		for (int i = 0; i < _petsPos.Length; ++i)
		{
			Vector3 start = transform.position;
			start.z -= 0.3f;
			start.y += 0.3f;
			
			Vector3 to = Vector3.zero;
			//Dragon charges a specific pet
			to = _petsPos[i];
			
			ClickBattleManager battleManager = FindObjectOfType<ClickBattleManager>();
			bool shouldAttachParticle = true;
			longestCastTime = battleManager.PlaySPIEnergyTween(start, to, shouldAttachParticle);
		}
		
		// Each loop pass overwrites longestCastTime, so the delay comes from the last position.
		// With no positions it stays 0 and DelayCharge runs immediately but charges nothing.
		if (longestCastTime != -1f)
		{
			Invoke("DelayCharge", longestCastTime);
		}
	}
	
	void DelayCharge()
	{
		ClickBattleManager battleManager = FindObjectOfType<ClickBattleManager>();
		
		for (int i = 0; i < _petsPos.Length; ++i)
		{
			battleManager.FillSkillCharge((eElementCubeType)i, (int)VarX);
		}
	}
}
