/*
 * Toggles the start-button area; hiding it also hides the lucky-time root, while showing it leaves
 * that root as it was.
 */
using UnityEngine;

namespace com.Lorvoro.PuzzleBattle
{
	public class RouletteStartButtonZone : MonoBehaviour 
	{	
		public GameObject _luckyTimeRoot;

		public void SetActive(bool bActive)
		{
			NGUITools.SetActive(this.gameObject, bActive);

			if(_luckyTimeRoot != null && !bActive)
			{
				NGUITools.SetActive(_luckyTimeRoot.gameObject, false);
			}
		}
	}
}
