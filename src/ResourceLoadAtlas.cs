/*
 * On Awake, loads the UIAtlas at AtlasPath from Resources and gives it, with SpriteName, to the
 * UISprite on this object. A missing atlas or a missing UISprite leaves the sprite unchanged.
 */
using UnityEngine;
using System;

public class ResourceLoadAtlas : MonoBehaviour
{
    public string AtlasPath;
    public string SpriteName;

    private void Awake()
    {
        UIAtlas atlas = (UIAtlas)Resources.Load(AtlasPath, typeof(UIAtlas));

        if (atlas != null)
        {
            UISprite uiSprite = GetComponent<UISprite>();
            if (uiSprite != null)
            {
                uiSprite.atlas = atlas;
                uiSprite.spriteName = SpriteName;
            }
        }

        atlas = null;

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
