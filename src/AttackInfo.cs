using UnityEngine;

/// <summary>
/// Holds one pet attack: combo index, element type and cube count. None() resets them to zero and
/// eElementCubeType.None.
/// </summary>
public class AttackInfo 
{
	public AttackInfo()
	{

	}

	public void None()
	{
		_comboIndex = 0;

		_cubeCount = 0;

		_attackType = eElementCubeType.None;
	}

	public void Set(int comboIndex, eElementCubeType attackType, int cubeCount)
	{
		this._comboIndex = comboIndex;

		this._cubeCount = cubeCount;

		this._attackType = attackType;
	}

	public void Get(out int comboIndex, out eElementCubeType attackType, out int cubeCount)
	{
		comboIndex = _comboIndex;

		attackType = _attackType;

		cubeCount = _cubeCount;
	}
	
	// pet multiple time set for add damage
    private int _comboIndex;

	// combo number indicate
	private int _cubeCount;
	
	// pet attack type: attr.cube_AtkType 
    private eElementCubeType _attackType;
}
