/*
 * Plays a pooled hit effect and raises OnEnemyTriggerEnter when an Enemy-tagged collider enters
 * this trigger, at most once per collider between enables. On the first enable it loads the hit
 * prefab from the battle_effect bundle and warms the pool. GetSkillEffect serves both the
 * preloading and the hits, and instantiates the prefab when the pool has nothing to give.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleEffectTrigger : MonoBehaviour 
{	
	public string hit_FX_Name = "fr_skill_fx_hit";

	public int preLoadHitEffectNum = 30;

	private GameObject _hitGOPrefab;

	private List<Collider> _enteringColliders;

	private bool bInitialize = false;

	public event System.Action<Collider> OnEnemyTriggerEnter;

	private void Initialize()
	{
		_enteringColliders = new List<Collider>();

		LoadHitGoPrefab();

		bInitialize = true;
	}

	private void OnEnable()
	{
		// Runs only on the first enable, so the bundle load and the pool warm-up are not repeated
		// on later enables.
		if(bInitialize == false)
		{
			Initialize();
		}
		
		// Clearing the list lets every enemy be hit again each time the trigger is re-enabled.
		if(_enteringColliders != null)
			_enteringColliders.Clear();
	}

	private void OnDisable()
	{
		
	}

	private void OnTriggerEnter(Collider collider)
	{
		if(!enabled || !collider.CompareTag("Enemy"))
		{
			return;
		}
	
		if(_enteringColliders.Contains(collider))
		{
			return;
		}

		if(OnEnemyTriggerEnter != null)
		{
			OnEnemyTriggerEnter( collider);
		}

		string effectName = hit_FX_Name.ToLower();
		var fx = GetSkillEffect(effectName);
		if(fx != null)
		{
			fx._dmgInfo = new DamageInfo();
			fx.transform.position = collider.transform.position;
			fx.Play();
		}

		_enteringColliders.Add(collider);
	}

	private void LoadHitGoPrefab()
	{
		// load effect prefab;
		_hitGOPrefab = AssetBundleManager.Instance.GetAssetBundleMainAsset("battle_effect", hit_FX_Name, typeof(GameObject)) as GameObject;	
		List<SimpleEffectPlayer> effectList = new List<SimpleEffectPlayer> ();
		// load effect multiple instances
		int i = 0;
		for(i = 0; i < preLoadHitEffectNum; i++)
		{
			SimpleEffectPlayer effectPlayer = GetSkillEffect(hit_FX_Name);
			if(effectPlayer != null)
			{
				// Preloaded instances get a 3 second duration, which replaces the 2 seconds
				// GetSkillEffect sets on newly made ones.
				effectPlayer.Duration = 3.0f;
				effectList.Add(effectPlayer);
			}
		}
	}

	private SimpleEffectPlayer GetSkillEffect(string name)
	{
		SimpleEffectPlayer particle = SimpleEffectPool.GetParticle(name);
		if(particle == null)
		{
			if(_hitGOPrefab == null)
				return null;
			GameObject go = Instantiate(_hitGOPrefab) as GameObject;
			particle = go.GetComponent<SimpleEffectPlayer>();
			if(particle == null)
				particle = go.AddComponent<SimpleEffectPlayer>();
			particle.Duration = 2.0f;
			particle.Stop();
		}
		SimpleEffectPool.KeepWatch(particle);
		return particle;
	}

	private void OnDestroy()
	{
		_enteringColliders.Clear();

		_hitGOPrefab = null;
	}
}
