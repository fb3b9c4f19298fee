/*
 * Plays an effect made of particle systems and animators, reports whether it is still running, and
 * deactivates itself once it is not. Play starts every part and sets a countdown. Update runs the
 * countdown down and calls Stop as soon as isPlaying turns false. Hits from child
 * BattleEffectTrigger objects are passed on as damage, using _dmgInfo, to a UnitTriggerReceiver on
 * the collider's parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleEffectPlayer : MonoBehaviour
{
	public DamageInfo _dmgInfo { get; set; }
	public float Duration;

	/// <summary>
	/// Seconds left while Duration is positive; it keeps falling below zero after the effect ends.
	/// </summary>
	private float restTime;
	private int lastFrameCount;
	private bool lastIsPlaying;

	private List<ParticleSystem> _particleSystems;

	public bool isPlaying
	{
		get
		{
			if (!gameObject.activeInHierarchy)
			{
				return false;
			}
			if (lastFrameCount == Time.frameCount)
			{
				return lastIsPlaying;
			}

			// A positive Duration overrides every other check; with Duration 2 the effect counts
			// as playing for two seconds after Play, whatever its particles do.
			if (Duration > 0)
			{
				lastIsPlaying = restTime > 0;
				return lastIsPlaying;
			}

			// With no Duration and nothing to watch, the effect counts as playing indefinitely and
			// is never stopped by Update.
			if (particleSystem == null && animatorList.Count == 0 && (_particleSystems == null || _particleSystems.Count == 0))
			{
				return true;
			}

			bool isP = false;
			// The particleSystem property takes priority, and the child list is read only when it
			// is null; that scan stops at the first live system.
			if (particleSystem != null)
			{
				isP = particleSystem.IsAlive();
			}
			else if (_particleSystems != null)
			{
				for (int i = 0; i < _particleSystems.Count && !isP; i++)
				{
					isP = _particleSystems[i].IsAlive();
				}
			}

			// Animators keep the effect alive until the layer-0 state of each one carries the
			// EndState tag.
			if (!isP)
			{
				foreach (Animator animator in animatorList)
				{
					AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
					if (!info.IsTag(EndState))
					{
						isP = true;
						break;
					}
				}
			}

			lastIsPlaying = isP;
			return isP;
		}
	}

	List<BattleEffectTrigger> battleEffectTriggerList;

	void Awake()
	{
		if (battleEffectTriggerList == null)
		{
			// Subscribed once in Awake and removed in OnDestroy, so handlers do not stack when a
			// pooled effect is reused.
			battleEffectTriggerList = new List<BattleEffectTrigger>(GetComponentsInChildren<BattleEffectTrigger>(true));
			foreach (BattleEffectTrigger bet in battleEffectTriggerList)
			{
				bet.OnEnemyTriggerEnter += HandleOnEnemyTriggerEnter;
			}
		}
	}

	void Start()
	{
		// Rebuilt here from children, inactive ones included, replacing whatever list was
		// serialized.
		animatorList = new List<Animator>(GetComponentsInChildren<Animator>(true));
		if (_particleSystems == null)
		{
			_particleSystems = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>(true));
		}
		Play();
	}

	void Update()
	{
		restTime -= Time.deltaTime;

		if (!isPlaying)
		{
			Stop();
		}
	}

	[ContextMenu("Play")]
	public void Play()
	{
		if (particleSystem != null)
		{
			particleSystem.Clear();
			particleSystem.Play();
		}
		else if (_particleSystems != null && _particleSystems.Count > 0)
		{
			for (int i = 0; i < _particleSystems.Count; i++)
			{
				_particleSystems[i].Play();
			}
		}

		// Activating here makes a deactivated effect visible again, and Stop reverses it.
		gameObject.SetActive(true);

		foreach (Animator animator in animatorList)
		{
			animator.Play(0);
			animator.logWarnings = false;
		}
			
		// The countdown restarts on each Play, so a replayed effect gets the full Duration again.
		restTime = Duration;
	}

	public void Stop()
	{
		if (particleSystem != null)
		{
			particleSystem.Stop();
			particleSystem.Clear();
		}
		else if (_particleSystems != null && _particleSystems.Count > 0)
		{
			for (int i = 0; i < _particleSystems.Count; i++)
			{
				_particleSystems[i].Stop();
				_particleSystems[i].Clear();
			}
		}

		// While inactive the object's Update stops running, so restTime stays frozen until the
		// next Play.
		gameObject.SetActive(false);
	}

	void Reset()
	{
		animatorList = new List<Animator>(GetComponentsInChildren<Animator>(true));
	}

	void OnStateChange(AnimatorStateInfo stateInfo)
	{
		Debug.Log("OnStateChange");
	}

	void OnValidate()
	{
		// Negative values are clamped to 0, which hands isPlaying over to the particle and
		// animator checks.
		Duration = Mathf.Max(0, Duration);
	}

	public string EndState = "End";
	public string LoopProperty = "Loop";

	#region 

	void HandleOnEnemyTriggerEnter(Collider obj)
	{
		// Receivers are looked up on the collider's parent, so a collider at the root of its
		// hierarchy is skipped.
		if (obj.transform.parent == null)
		{
			return;
		}
		UnitTriggerReceiver receiver = obj.transform.parent.GetComponent<UnitTriggerReceiver>();

		if (receiver != null)
		{
			// _dmgInfo is passed exactly as currently stored on this effect.
			receiver.Damaged(_dmgInfo);
		}
	}

	void OnDestroy()
	{
		if (battleEffectTriggerList != null)
		{
			foreach (BattleEffectTrigger bet in battleEffectTriggerList)
			{
				bet.OnEnemyTriggerEnter -= HandleOnEnemyTriggerEnter;
			}
		}

		battleEffectTriggerList = null;
	}

	#endregion

	/// <summary>
	/// Serialized so that Reset can fill it in the editor, although Start rebuilds it at runtime.
	/// </summary>
	[SerializeField]
	List<Animator> animatorList = new List<Animator>();


}
