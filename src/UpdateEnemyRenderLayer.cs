/*
 * Keeps an enemy's sprites layered by a target unit's RenderIndex. Awake records each child
 * sprite's base sorting order. Whenever the index changes, FixedUpdate reapplies RenderIndex times
 * 30 plus that base.
 */
using UnityEngine;

public class UpdateEnemyRenderLayer : MonoBehaviour
{
		private SpriteRenderer[] _spriteRenders;
		private int[] sortingOrders;
		private AnimUnit unit;
		private int _renderIndex;
	
		void Awake ()
		{
				_spriteRenders = this.GetComponentsInChildren<SpriteRenderer> (true);
				if (_spriteRenders != null && _spriteRenders.Length > 0) {
						sortingOrders = new int[_spriteRenders.Length];
						for (int i=0; i<_spriteRenders.Length; i++) {
								sortingOrders [i] = _spriteRenders [i].renderer.sortingOrder;
						}
				}
		}
	
		void Start ()
	{
		_renderIndex = -1;
	}
	
	    public void UpdateSortingOrder (int Z_ID)
		{
				if (_spriteRenders != null) {
						for (int i=0; i<_spriteRenders.Length; i++) {
								_spriteRenders [i].renderer.sortingOrder = Z_ID + sortingOrders [i];
						}
				}
		}
	
	public void SetTargetUnit(Unit_Charactor targetUnit)
	{
			if (targetUnit == null) {
					return;
			}
			
			if(unit !=null)
			{
				// Resetting to -1 forces the next FixedUpdate to reapply the order for the new
				// unit.
				_renderIndex=-1;
			}
			unit = targetUnit as AnimUnit;
	}
	
	public void ClearTargetUnit(Unit_Charactor targetUnit)
	{
			AnimUnit _AnimUnit = targetUnit as AnimUnit;
			if (_AnimUnit == unit) {
					unit = null;
					_renderIndex=-1;
			}
	}
		void FixedUpdate ()
		{
			if (unit != null && _renderIndex != unit.RenderIndex) {
						UpdateRenderOrder ();
						_renderIndex = unit.RenderIndex;
				}
		}

		private void UpdateRenderOrder ()
		{
				int _zID = unit.RenderIndex * 30;
				// RenderIndex 5 gives 150, so a sprite with base order 2 gets 152. Negative
				// indexes, and products of 32737 or more, are skipped.
				if (_zID >= 0 && _zID < 32737) {
						UpdateSortingOrder (_zID);
				}
		}
}
