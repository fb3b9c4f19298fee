/*
 * On each enable, gives every child animator a random Speed and then gives the collider animator a
 * fixed Speed of 10.
 */
using UnityEngine;

public class TRSkillFxAttack03 : MonoBehaviour 
{
	Animator[] _animators;
	
	public Animator _colliderAnimator;
	
	private void Awake()
	{
		_animators = GetComponentsInChildren<Animator>(true);
	}

	private void OnEnable()
	{
		if(_animators != null && _animators.Length > 0)
		{
			for(int i = 0; i < _animators.Length; i++)
			{
				// The integer Range excludes 13, so the speed is 8 to 12.
				int speed = UnityEngine.Random.Range(8, 13);
				_animators[i].SetInteger("Speed", speed);
			}
		}

		if(_colliderAnimator != null)
		{
			_colliderAnimator.SetInteger("Speed", 10);
		}
	}
}
