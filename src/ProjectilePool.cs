/*
 * Singleton that keeps spent projectiles per lowercased name, so they can be handed out again
 * instead of destroyed. Recycle strips "(Clone)" from the name, pools the object up to
 * poolCapacity per name, calls Disable on it and moves it far off screen, and destroys the
 * surplus. GetProjectile takes the oldest pooled object for a name or returns null. When the pool
 * is destroyed, so are all pooled objects.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 利用子彈中實作的類別為單位，
/// 紀錄已被棄用的子彈，並將它重新放入遊戲中。
/// </summary>
public class ProjectilePool : MonoBehaviour
{
    /// <summary>
    /// 唯一類別實體
    /// </summary>
    public static ProjectilePool Instance;

    /// <summary>
    /// 每一子彈類型預留的個數
    /// </summary>
    public int poolCapacity = 5;

    /// <summary>
    /// 子彈池的Container
    /// </summary>
    Dictionary<string, List<ProjectileAttack>> pool = new Dictionary<string, List<ProjectileAttack>> (); 

    /// <summary>
    /// 實體初始化
    /// </summary>
	void Awake ()
    {
        // A second pool removes only its own component, not the GameObject it sits on.
        if (Instance != null)
        {
            Destroy(this);
            return;
        }

        Instance = this;
        // Keeps the pool's GameObject alive across scene loads.
        DontDestroyOnLoad(this);
	}

    /// <summary>
    /// 透過子彈的類別名稱取得子彈。
    /// </summary>
    /// <param name="pName">The pName.</param>
    public static ProjectileAttack GetProjectile(string pName)
    { 
        // The name is lowercased to match the keys written by Recycle.
        if (Instance != null && Instance.pool.ContainsKey(pName.ToLower()))
        {
            var projectiles = Instance.pool[pName.ToLower()];

            if (projectiles.Count > 0)
            { 
                // Objects leave from the front, so the oldest recycled one is reused first; it
                // comes back as Recycle left it.
                var projectile = projectiles[0];
                projectiles.RemoveAt(0);
                return projectile;
            }
        }

        return null;
    }

    /// <summary>
    /// 回收子彈
    /// <param name="projectile">The projectile.</param>
    /// </summary>
    public static void Recycle(ProjectileAttack projectile)
    {
        if (projectile == null) return;

        if (Instance == null)
        {
            // With no pool alive the projectile is simply destroyed.
            Destroy(projectile.gameObject);
            return;
        }

        // Renames the object itself, so an instance named "Arrow(Clone)" is stored under "arrow",
        // the same key as its prefab name.
        projectile.name = projectile.name.Replace("(Clone)", string.Empty);

        List<ProjectileAttack> projectiles;

        if (!Instance.pool.TryGetValue(projectile.name.ToLower(), out projectiles))
        {
            projectiles = new List<ProjectileAttack>();
            Instance.pool.Add(projectile.name.ToLower(), projectiles);
        }

        // An object already in the list is handled again even when the list is full, so it is
        // never destroyed while pooled; with capacity 5, a sixth distinct object is destroyed.
        if (projectiles.Count < Instance.poolCapacity || projectiles.Contains(projectile))
        {
            if (!projectiles.Contains(projectile))
            {
                projectiles.Add(projectile);
            }

            // 停用並移動到不可能畫到螢幕上的地方
            projectile.Disable();
            projectile.transform.position = new Vector3(10000, 10000f, 10000f);
        }
        else
        {
            Destroy(projectile.gameObject);
        }
    }

    void OnDestroy()
    {
        
        // Entries can already have been destroyed by Unity, so null ones are skipped.
        foreach (List<ProjectileAttack> list in pool.Values)
        {
            foreach (var projectile in list)
            {
                if (projectile != null)
                {
                    Destroy(projectile.gameObject);
                }
            }
        }
        pool.Clear();
    }
}
