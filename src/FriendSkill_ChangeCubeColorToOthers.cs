/*
 * Plays the cast effect above the pet, picks a random cube type from 0 to 3 (Random.Range with int
 * arguments excludes 4), and asks the tagged CubeController to change cubes of that type.
 */
using UnityEngine;

public class FriendSkill_ChangeCubeColorToOthers : FriendSkillBase
{
	private eElementCubeType _destroyType; //0:dragon, 1:serpaint, 2:pegasus, 3: unicorn

	public override void Action ()
	{


		GameObject battleMgrObject = GameObject.FindGameObjectWithTag("ClickBattleManager");
		if (battleMgrObject != null)
		{
			ClickBattleManager battleManager = battleMgrObject.GetComponent<ClickBattleManager> ();
			Vector3 start = new Vector3(transform.position.x, transform.position.y+0.4f, transform.position.z - 0.3f);
			battleManager.PlayFriendCastEffect(start);
		}

		_destroyType = (eElementCubeType)Random.Range(0, 4);

		GameObject go = GameObject.FindGameObjectWithTag("CubeController");

		if (go != null)
		{
			CubeController cubeController = go.GetComponent<CubeController>();
			if (cubeController != null)
			{
				cubeController.ChangeCubeTypeToOthers(_destroyType);
			}
		}
	}
}
