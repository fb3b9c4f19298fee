using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-slot level-up effects. An index refers both to an effect and to its label, so the two lists
/// must stay in the same order.
/// </summary>
public class PetLevelUpEffect : MonoBehaviour {
	
	[SerializeField]
	private List<GameObject> _levelUpEffects;
	[SerializeField]
	private List<GameObject> _levelUpLabel;
	
	public void InitPosition(int index,Vector3 worldPosition)
	{
		if(index < 0 || 
		   index >= _levelUpEffects.Count
		   )
			return;
		
		GameObject effect = _levelUpEffects[index];
		effect.transform.position = worldPosition;
	}
	
	public void ShowPetLevelUpEffect(int index)
	{
		if(index < 0 || 
		   index >= _levelUpEffects.Count
		   )
			return;
		
		// The effect and its label are activated here; the label is hidden after 1.6 seconds, and
		// the whole effect is hidden after 5.5 seconds.
		_levelUpEffects[index].SetActive(true);
		_levelUpLabel[index].SetActive(true);
		
		StartCoroutine(DelayHideLevel(index));
		StartCoroutine(DelayHide(index));
	}
	
	IEnumerator DelayHide(int index)
	{
		yield return new WaitForSeconds(5.5f);
		_levelUpEffects[index].SetActive(false);
	}
	
	IEnumerator DelayHideLevel(int index)
	{
		yield return new WaitForSeconds(1.6f);
		// No bounds check here, so _levelUpLabel needs at least as many entries as
		// _levelUpEffects.
		_levelUpLabel[index].SetActive(false);
	}
}
