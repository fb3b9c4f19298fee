/*
 * Restores a share of the wall's maximum durability and plays a tween from this object toward the
 * HP icon. InitializeBattleSkill turns VarX from a percentage into a fraction once. Start caches
 * the battle manager and the icon position. Action repeats the manager lookup in case it runs
 * before Start.
 */
using UnityEngine;

public class FriendSkill_RecoverHp : FriendSkillBase
{
	private Vector3 _spritePos;
	public Vector3 spritePos
	{
		get{ return _spritePos; }
		set{ _spritePos = value; }
	}
	
	private ClickBattleManager _cickBattleManager;
	
	public override void InitializeBattleSkill(int skillID)
	{
		base.InitializeBattleSkill(skillID);
		
		// Divides by 100 once, so 20 becomes 0.2; calling this again would shrink it to 0.002.
		VarX = VarX * 0.01f;
	}
	
	private void Start()
	{
		if( _cickBattleManager == null )
		{
			GameObject _go = GameObject.FindGameObjectWithTag( "ClickBattleManager" );
			_cickBattleManager = _go.GetComponent<ClickBattleManager>();
		}
		
		GameObject _goWall = GameObject.FindGameObjectWithTag("ClickBattleUI");
		if( _goWall!=null )
		{
			ClickBattleUI _clickBattleUI = _goWall.GetComponent<ClickBattleUI>();
			// Without a ClickBattleUI-tagged object, _spritePos stays at Vector3.zero and the
			// tween aims there.
			_spritePos = _clickBattleUI.HPIconPos;
		}
	}
	
	public override void Action()
	{
		if( _cickBattleManager == null )
		{
			GameObject _go = GameObject.FindGameObjectWithTag( "ClickBattleManager" );
			_cickBattleManager = _go.GetComponent<ClickBattleManager>();
		}
		
		if( _cickBattleManager != null )
		{
			// The cast truncates: 0.15 of 999 is 149.85, which adds 149.
			int recoverHp = (int)(_cickBattleManager.WallMaxDurability * VarX);
			_cickBattleManager.WallDurability += recoverHp;
			
			Vector3 fromPos = new Vector3(transform.position.x, transform.position.y + 0.4f, transform.position.z - 0.3f);
			Vector3 toPos = new Vector3(_spritePos.x, _spritePos.y, _spritePos.z + 0.3f);
			_cickBattleManager.PlayRecoverHPTween(fromPos,toPos);
		}
	}
}
