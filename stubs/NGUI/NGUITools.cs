// Stand-in for the NGUI plug-in: NGUITools, the helpers that act on the object hierarchy.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// Deactivating turns off the object alone. Activating turns it on, and when none of its
    /// children is active, turns those on as well, level by level.
    /// </summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null)
        {
            return;
        }
        if (state)
        {
            Activate(go.transform);
        }
        else
        {
            go.SetActive(false);
        }
    }

    private static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                return;
            }
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Activate(t.GetChild(i));
        }
    }

    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null)
        {
            return;
        }
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i).gameObject, layer);
        }
    }

    public static GameObject AddChild(GameObject parent)
    {
        return AddChild(parent, null);
    }

    /// <summary>
    /// A copy of the prefab (an empty object without one) under the parent, at its origin with
    /// unit scale, on the parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>
    /// The first camera whose culling mask holds the layer; the main camera when none does.
    /// </summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (Object obj in Object.FindObjectsOfType(typeof(Camera)))
        {
            Camera cam = (Camera)obj;
            if ((cam.cullingMask & mask) != 0)
            {
                return cam;
            }
        }
        return Camera.main;
    }

    /// <summary>
    /// Widgets are not drawn here, so there is no panel to refresh.
    /// </summary>
    public static void MarkParentAsChanged(GameObject go)
    {
    }
}
