/*
 * Runs a small state machine for a friend pet using the flags bIdle, bWalking, bBusy and bEnd.
 * FixedUpdate counts down a skill timer, walks the pet toward a random x, and while busy waits for
 * the animator to pass an "Attack"-tagged state and then an "End"-tagged one before going idle.
 * Idle schedules the next walk one second later. PlaySad and PlayCheer set bEnd, which stops all
 * further behaviour and makes Pause and UnPause do nothing.
 */
using UnityEngine;

public class FriendPet : BattlePet
{
	public float minX = 1.5f;
	public float maxX = 3f;

	private float walkingTowardTargetx;

	private bool bIdle;
	private bool bBusy;
	private bool bWalking;
	private bool bEnd;

	private bool bTowardLeft;
	
	private float walkSpeed;

	public float _minActionTime = 8f;
	public float _maxActionTime = 12f;
	private float actionTime;
	private bool prepareAction;

	private FriendSkillBase[] _skills;

	private bool isPause;


	// Use this for initialization
	void Start ()
	{
		Invoke("WillWalk", 2f);

		//get skill
		_skills = GetComponentsInChildren<FriendSkillBase>(true);
		if(_skills.Length > 0)
		{
			// The action window is centred on the first skill's HowLong. For example, HowLong 10
			// gives a random wait between 8 and 12 seconds.
			_minActionTime = _skills[0].HowLong - 2f;
			_maxActionTime = _skills[0].HowLong + 2f;
			actionTime = Random.Range(_minActionTime, _maxActionTime);
		}
	}

	void FixedUpdate()
	{
		// While idle the skill timer does not count down, so the wait only runs during walking and
		// busy states.
		if(bIdle || bEnd)
		{
			return;
		}

		//check skill
		actionTime -= Time.deltaTime;
		// Time.deltaTime inside FixedUpdate returns the fixed step. Without skills, actionTime
		// starts at 0, so the first active step triggers PlaySkill at once.
		if(!bBusy && actionTime <= 0f )
		{
			actionTime = Random.Range(_minActionTime, _maxActionTime);
			PlaySkill();
			return;
		}

		if( !bBusy )
		{
			if(bWalking)
			{
				if(bTowardLeft)
				{
					gameObject.transform.Translate(Vector3.left * Time.deltaTime * walkSpeed);
					
					if(gameObject.transform.position.x <= walkingTowardTargetx)
					{
						PlayIdle();
					}	
				}
				else
				{
					gameObject.transform.Translate(Vector3.right * Time.deltaTime * walkSpeed);
					
					if(gameObject.transform.position.x >= walkingTowardTargetx)
					{
						PlayIdle();
					}	
				}
			}	
		}
		else
		{
			if( _animator != null)
			{
				if(!prepareAction)
				{
					if( _animator.GetCurrentAnimatorStateInfo(0).IsTag("Attack"))
					{
						prepareAction = true;
					}
				}
				else
				{
					if( _animator.GetCurrentAnimatorStateInfo(0).IsTag("End"))
					{
						PlayIdle();
					}	
				}
			}
		}
	}

	void RandomWalk()
	{
		Vector3 fromPosition = gameObject.transform.position;

		walkingTowardTargetx = Random.Range(minX, maxX);

		// The facing follows the sign of localScale.x: positive when walking left, negative when
		// walking right. Walking left starts from a speed of 0.1, walking right from 0.15.
		if(fromPosition.x > walkingTowardTargetx)
		{
			bTowardLeft = true;
			Vector3 scaleAfterChange = gameObject.transform.localScale;
			if( scaleAfterChange.x < 0f)
			{
				scaleAfterChange.x *= -1f;
			}
			gameObject.transform.localScale = scaleAfterChange;
			walkSpeed = Random.Range(0.1f, 0.3f);
		}
		else
		{
			bTowardLeft = false;
			Vector3 scaleAfterChange = gameObject.transform.localScale;
			if( scaleAfterChange.x > 0f)
			{
				scaleAfterChange.x *= -1f;
			}
			gameObject.transform.localScale = scaleAfterChange;
			walkSpeed = Random.Range(0.15f, 0.3f);
		}
	}

	void PlayIdle()
	{
		bIdle = true; bWalking = false; bBusy = false;
		prepareAction = false;
		Idle();
		CancelInvoke("WillWalk");
		Invoke("WillWalk", 1f);
	}

	void PlayWalk()
	{
		bWalking = true; bIdle = false; bBusy = false;
		prepareAction = false;
		Walk();
	}

	void WillWalk()
	{
		RandomWalk();
		PlayWalk();
	}

	void PlaySkill()
	{
		bWalking = false; bIdle = false; bBusy = true;
		prepareAction = false;
		CancelInvoke("WillWalk");

		// The attack animation plays even when the pet has no skills, and FixedUpdate then waits
		// for its "Attack" and "End" tags.
		Attack(true);

		if(_skills.Length != 0)
		{
			PickUpSkillAndAction();
		}
	}

	public void PlaySad()
	{
		bWalking = false; bIdle = false; bBusy = false;
		prepareAction = false;
		bEnd = true;
		CancelInvoke("WillWalk");
		
		Hurt();
	}

	public void PlayCheer()
	{
		bWalking = false; bIdle = false; bBusy = false;
		prepareAction = false;
		bEnd = true;
		CancelInvoke("WillWalk");

		Cheer();
	}

	void PickUpSkillAndAction()
	{
		int rand = Random.Range(0, _skills.Length);
		_skills[rand].Action();

	}

	public void Pause()
	{
		if (bEnd)
			return;
		CancelInvoke("WillWalk");
		bIdle = true; bWalking = false; bBusy = false;
		prepareAction = false;
		Idle();
		isPause = true;
		// Disabling the component stops FixedUpdate until UnPause, which starts a new walk at
		// once.
		enabled = false;
	}
	
	public void UnPause()
	{
		if (bEnd)
			return;
		WillWalk();
		isPause = false;
		enabled = true;
	}
}
