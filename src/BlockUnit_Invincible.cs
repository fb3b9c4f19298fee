/*
 * A tower unit that ignores damage and does nothing per frame; it dies only through DestroyBlock.
 */
using UnityEngine;

public class BlockUnit_Invincible : TowerUnit {
	private bool _isAlive = true;

	public override bool IsAlive {
		get{
			return _isAlive;
		}
	}
	
	public override void Run ()
    {
	
	}

	public override void Damaged(DamageInfo info)
	{
	}
	
	public void DestroyBlock()
	{
		_isAlive = false;
		UnitManager.Unit_Dead(this);
	}
}
