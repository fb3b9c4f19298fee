/*
 * Plain record pairing an ID and a Formula number with four float coefficients, A to D; nothing in
 * this class computes with them.
 */
using UnityEngine;


public class FormulaData
{
	/// <summary>
	/// The named ushort constants cover 2 through 11 plus 15; none is declared for 1 or 12 through
	/// 14.
	/// </summary>
	public const ushort UPGRATE_COST_ID = 15;
	public const ushort WALL_DURABILITY_LV_ID = 2;
	public const ushort TOWER_BLOCK_ATKLV_ID = 3;
	public const ushort TOWER_BLOCK_HPLV_ID = 4;
	public const ushort TOWER_ATTACK_ATKLV_ID = 5;
	public const ushort TOWER_ATTACK_HPLV_ID = 6;
	public const ushort TOWER_ICE_ATKLV_ID = 7;
	public const ushort TOWER_ICE_HPLV_ID = 8;
	public const ushort TOWER_HEAL_ATKLV_ID = 9;
	public const ushort TOWER_HEAL_HPLV_ID = 10;
	public const ushort CANNON_ATKLV_ID = 11;
	
	public ushort ID;
	public ushort Formula;
	public float A;
	public float B;
	public float C;
	public float D;
}
