//Wall.cs
using UnityEngine;

public struct sCubeStartSpawnInfo
{
	public Vector3         CubeStartSpawnPosition;
	public int             CubeSlotLineCount;
	public int             CubeLine;

	/// <summary>
	/// Because this is a struct, calling it on a copy leaves the original unchanged.
	/// </summary>
	public void SetLineIndxe(int index)
	{
		CubeLine = index;
	}
	
}
