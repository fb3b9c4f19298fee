/*
 * Keeps a singleton pool of effects that survives scene loads, keyed by object name without
 * "(Clone)". GetParticle takes the oldest stored effect for a name. KeepWatch registers a running
 * effect, and LateUpdate recycles it once isPlaying turns false. Recycle stores effects up to
 * poolCapacity per name and destroys any beyond that.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleEffectPool : MonoBehaviour
{
	public static SimpleEffectPool Instance;

	public int poolCapacity = 40;

	Dictionary<string, List<SimpleEffectPlayer>> pool = new Dictionary<string, List<SimpleEffectPlayer>>();

	List<SimpleEffectPlayer> watchList = new List<SimpleEffectPlayer>();

	void Awake()
	{
		// A second pool removes only its own component and leaves the first one as Instance.
		if (Instance != null)
		{
			Destroy(this);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(this);
	}

	void LateUpdate()
	{
		if (watchList.Count > 0)
		{
			int i = 0;
			while (i < watchList.Count)
			{
				// Equals(null) also catches effects destroyed elsewhere, and removing without
				// advancing i leaves the index on the next element.
				if (watchList[i] == null || watchList[i].Equals(null))
				{
					watchList.RemoveAt(i);
					continue;
				}
				if (!watchList[i].isPlaying)
				{
					Recycle(watchList[i]);
					watchList.RemoveAt(i);
					continue;
				}
				i++;
			}
		}
	}

	public static SimpleEffectPlayer GetParticle(string pName)
	{
		if (Instance != null && Instance.pool.ContainsKey(pName))
		{
			List<SimpleEffectPlayer> list = Instance.pool[pName];
			if (list.Count > 0)
			{
				// The effect is handed out as stored and is not reset or activated here.
				SimpleEffectPlayer p = list[0];
				list.RemoveAt(0);
				Instance.pool[pName] = list;
				return p;
			}
		}
		return null;
	}

	public static void KeepWatch(GameObject particle)
	{
		KeepWatch(particle.GetComponent<SimpleEffectPlayer>());
	}

	public static void KeepWatch(SimpleEffectPlayer particle)
	{
		if (particle == null)
		{
			return;
		}
		if (Instance == null)
		{
			Debug.LogError("Can't Watch Particle With Instance");
			return;
		}
		Instance.watchList.Add(particle);
	}

	public static void Recycle(SimpleEffectPlayer effect)
	{
		if (effect == null)
		{
			return;
		}
		if (Instance == null)
		{
			Destroy(effect.gameObject);
			return;
		}
		// Unity appends "(Clone)" to instantiated names, so stripping it lets instances share
		// their prefab's key.
		effect.name = effect.name.Replace("(Clone)", string.Empty);
		List<SimpleEffectPlayer> list;
		if (!Instance.pool.ContainsKey(effect.name))
		{
			// The first effect stored under a name is kept without being stopped or moved away.
			list = new List<SimpleEffectPlayer>();
			list.Add(effect);
			Instance.pool.Add(effect.name, list);
			return;
		}
		list = Instance.pool[effect.name];
		if (list.Count < Instance.poolCapacity)
		{
			// Keeps one effect from being stored twice, as when it is recycled by hand and by the
			// watch list.
			if (!list.Contains(effect))
			{
				list.Add(effect);
			}
			effect.Stop();
			// Parked far off as well as deactivated by Stop.
			effect.transform.position = new Vector3(10000f, 10000f, 10000f);
			Instance.pool[effect.name] = list;
		}
		else
		{
			// Once a list holds poolCapacity entries, 40 by default, any further effect is
			// destroyed.
			Destroy(effect.gameObject);
		}
	}

	void OnDestroy()
	{
		// Destroys the objects of every pooled effect along with the pool, while effects still on
		// the watch list are left alone.
		foreach (List<SimpleEffectPlayer> list in pool.Values)
		{
			foreach (SimpleEffectPlayer effect in list)
			{
				if (effect != null)
				{
					Destroy(effect.gameObject);
				}
			}
		}
		pool.Clear();
	}
}
