/*
 * Plain record of five float and eight byte public fields; with no methods, nothing here checks
 * their ranges.
 */
using UnityEngine;


public class BattleSettingData
{
	public float BrickFillTime;
	public float FeverTime;
	public byte FeverHow;
	public byte Hbrick;
	public byte Vbrick;
	public byte Nbrick;
	public byte Xbrick;
	public byte Ubrick;
	public byte castwhat;
	public byte CannonHow;
	public float PowerTime;
	public float PowerLimit;
	public float CanonPower;
}
