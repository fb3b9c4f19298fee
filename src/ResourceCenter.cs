using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// This class uses to give some method to load resource,
/// instead of Resources.Load, this method uses WeakReference
/// to avoid to cause memory leak problem.
/// </summary>
public class ResourceCenter : MonoBehaviour
{
    private static ResourceCenter Instance;
    /// <summary>
    /// Static and keyed by the lower-cased path, so the cache outlives this component and lookups
    /// ignore case.
    /// </summary>
    private static Dictionary<string, WeakReference> resourcesCache = new Dictionary<string, WeakReference>();

    /// <summary>
    /// Awakes this instance.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void OnDestroy()
    {
        ClearAll();
    }
    /// <summary>
    /// Clears all.
    /// </summary>
    public static void ClearAll()
    {


        // Drops the weak targets before unloading so cached assets are no longer referenced from
        // here.
        foreach (var kv in resourcesCache)
        {
            if (kv.Value.IsAlive)
            {
                kv.Value.Target = null;
            }
        }

        resourcesCache.Clear();

        // Unloading assets and then collecting frees what nothing else still uses.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }


    /// <summary>
    /// Loads the given resources path.
    /// But assume that your resources file has sub 
    /// folder, you have to give the resource path:
    /// SubFolder/YourResouceName, or Unity can't
    /// find your resource file.
    /// </summary>
    /// <param name="resourcesPath">The resources path.</param>
    /// <returns></returns>
    public static UnityEngine.Object Load(string resourcesPath)
    {
        WeakReference reference =
                resourcesCache.TryGetValue(resourcesPath.ToLower(), out reference) ?
                reference :
                 null;

        // A collected target makes IsAlive false and the resource is loaded again.
        if (reference != null && reference.IsAlive)
        {
            return reference.Target as UnityEngine.Object;
        }

        // Removes any dead entry first so the Add below cannot hit a duplicate key.
        resourcesCache.Remove(resourcesPath.ToLower());

        // The original casing is passed to Resources.Load; only the cache key is lower-cased.
        UnityEngine.Object incommingResource =
           Resources.Load(resourcesPath);

        resourcesCache.Add(resourcesPath.ToLower(),
            new WeakReference(incommingResource));

        return incommingResource;
    }
}
