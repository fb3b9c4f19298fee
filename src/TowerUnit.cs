using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A tower unit that sets its targeting from its Tower data and acts on the attack-start animation
/// event. It either launches a tracing projectile at each living target or damages the target
/// directly. GenerateDamageInfo builds the payload for each tower type, and GetTarget reshapes the
/// target list for heal towers.
/// </summary>
public class TowerUnit : AnimUnit {
	private Tower _data;

	public TowerUnit()
	{

	}

	public Tower Data {
		get{ return _data;}
		set{
			_data = value;
			// Heal towers target friends with AttackAreaMode 255; all other types target enemies.
			// Assigning null leaves both settings unchanged.
			if( _data != null )
			{
				if( _data.Type == Tower.TowerType.Heal )
				{
					TargetType = eTargetType.Friend;
					AttackAreaMode = 255;
				}else{
					TargetType = eTargetType.Enemy;
				}
			}
		}
	}

	/// <summary>
	/// While the attack action is usable it is returned. Otherwise a new target is picked and null
	/// is returned, so no action runs this time.
	/// </summary>
	protected override ActionComponent DecideAction()
    {
		if ( AttackAction != null && AttackAction.State != ActionState.Unavailable) {
			return AttackAction;
		}
		
		DecideTarget();
		return null;
	}

	protected override void AnimEventTag (string tag)
	{
		// Events are ignored unless the entity carries the "Enemy" tag.
		if (Entity == null || Entity.CompareTag ("Enemy") == false)
			return;
		if( tag == DefaultSetting.AttackStart_EventTag ){
			int damageCount = 1;
			if( TargetUnit == null || TargetUnit.IsAlive == false ){
				DecideTarget();
			}

			List<Unit_Charactor> damageTarget = GetTarget();

			damageCount = Math.Max(damageCount, 1);
			DamageInfo info = GenerateDamageInfo();
			if( Data != null )
			{
				foreach( Unit_Charactor unit in damageTarget )
				{
					if( unit.IsAlive == false )
						continue;
					// When no projectile is available for BulletName, the damage is applied at
					// once instead.
					ProjectileAttack bullet = ClickBattleManager.GetProjectile(Data.BulletName);
					if( bullet != null ){
						bullet.Type = ProjectileAttack.eProjectileType.Trace;
					   	bullet.DMGInfo = info;
						bullet.TraceUnit = unit;
						// The projectile starts 4 units back along z from the tower's world
						// position.
						bullet.transform.position = WorldPos + Vector3.back * 4 ;
						bullet.FaceToDirection( Vector3.left);
						bullet.Enable();
					}else{
						unit.Damaged(info);
					}
				}
			}else{
				foreach( Unit_Charactor unit in damageTarget ){
					unit.Damaged(info);
				}
			}
		}
	}

	public DamageInfo GenerateDamageInfo()
    {
		DamageInfo info = new DamageInfo();
		if( Data == null )
			return info;
		
		switch(Data.Type){
		case Tower.TowerType.Damage:
			// Attack power is split across hits and floored: AttackPower 100 with hitCount 3 gives
			// 33. Heal negates this to -33.
			info.value = Mathf.FloorToInt(Attribute.AttackPower/(float)hitCount);
			break;
		case Tower.TowerType.Heal:
			info.value = -Mathf.FloorToInt(Attribute.AttackPower/(float)hitCount);
			break;
		// Defend and Ice set only ExtraEffect and leave value at its default.
		case Tower.TowerType.Defend:
			info.ExtraEffect = new BuffEffect(SkillEffectType.DEFENSE, 2000f, LastingType.Forever, 0f);
			break;
		case Tower.TowerType.Ice:
			info.ExtraEffect = new BuffEffect(SkillEffectType.SPEED, 50f, LastingType.Time, 3f);
			break;
		default:
			break;
		}

		info.Source = this;
		return info;
	}

	/// <summary>
	/// For heal towers, every wall is dropped from the targets except one in the middle grid row,
	/// which is moved to the end. With 5 rows that is row 2; if several walls sit there, the last
	/// one found is kept. The index advances only when nothing is removed.
	/// </summary>
	public override List<Unit_Charactor> GetTarget ()
	{
		if (Data == null || Data.Type != Tower.TowerType.Heal)
			return base.GetTarget ();

		List<Unit_Charactor> damageTarget = base.GetTarget ();

		Unit_Charactor specialTarget = null;
		int i = 0;
		int gridY = UnitManager.Get_GridRows () / 2;
		while (i < damageTarget.Count) {
			if (damageTarget [i] is WallUnit) {
				if (damageTarget [i].BasePos.y == gridY) {
					specialTarget = damageTarget [i];
				} 
				damageTarget.RemoveAt (i);
			} else {
				i++;
			}
		}
		if (specialTarget != null) {
			damageTarget.Add (specialTarget);
		}
		return damageTarget;
	}
}
