/*
 * Fires a damage-all-enemies tween from just above the pet through the scene's ClickBattleManager.
 * The BattleSkill comes from the skill table record and a null pet.
 */
using UnityEngine;

public class FriendSkill_AllEnemyDamageHP : FriendSkillBase
{
	BattleSkill _battleSkill;


	public override void Action ()
	{
		DamageAllEnemy();
	}

	public override void InitializeBattleSkill(int skillID)
	{
		base.InitializeBattleSkill (skillID);
		Pet pet = null;

		_battleSkill = new BattleSkill(skill, pet);
	}

	public void DamageAllEnemy()
	{
		ClickBattleManager battleManager = null;
		
		GameObject battleMgrObject = GameObject.FindGameObjectWithTag("ClickBattleManager");
		
		battleManager = battleMgrObject.GetComponent<ClickBattleManager> ();
		if (battleManager != null)
		{
			Vector3 start = new Vector3(transform.position.x, transform.position.y+0.4f, transform.position.z - 0.3f);
			battleManager.PlayAllDamageTween(start, _battleSkill);
		}
	}
}
