/*
 * Plain data record of five public fields, with no behavior.
 */
using UnityEngine;


public class AwardData
{
	public ushort ID;
	public ushort Award_Id;
	public byte Type;
	public ushort Award_Value;
	public ushort Award_Rate;
}
