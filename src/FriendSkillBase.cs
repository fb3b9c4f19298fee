using UnityEngine;

public class FriendSkillBase : MonoBehaviour
{
	/// <summary>
	/// Positions of the pets; the energy skill also uses the index as a cube type.
	/// </summary>
	public Vector3[] _petsPos { get; set; }			// pets position

	//  1. all enemy
	//  2. recover user hp
	//  3. all enemy double damage
	//  4. change all cubes color
	//  5. all cubes -1
	public virtual void Action()
	{

	}

 

	// skill time between skill time
	public byte HowLong { get; set; }

	public float VarX { get; set; }		// damage HP

	public float VarY { get; set; }		// recover HP

	protected Skill skill { get; set; }		// skill table element

	public virtual void InitializeBattleSkill (int skillID)
	{

		// The skill ID is narrowed to ushort; when no row is found, HowLong, VarX and VarY keep
		// their previous values.
		skill = DataTableManager.GetSkillData ((ushort)skillID);
		if (skill != null) {
			// A byte, so the gap between casts is 0 to 255.
			HowLong = skill.casthow;
			VarX = skill.castvalue;		// damage hp
			VarY = skill.castvalue2;		// recover HP
		}
	}
	public virtual void Initialize(Vector3[] petsPos)
	{
		_petsPos = petsPos;
	}
}
