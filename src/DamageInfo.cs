using UnityEngine;
using System;

/// <summary>
/// 傷害資訊。
/// </summary>
public struct DamageInfo
{
	/// <summary>
	/// 數值。
	/// </summary>
	public int value;
	
	/// <summary>
	/// 傷害種類。
	/// </summary>
	public eDamageType Type;

	/// <summary>
	/// 額外效果：Buff。
	/// </summary>
	public BuffEffect ExtraEffect;

	/// <summary>
	/// 額外效果：行動影響。
	/// </summary>
	public StatusAction ExtraEffectAction;
	
	/// <summary>
	/// 來源。
	/// </summary>
	public Unit_Charactor Source;
}
