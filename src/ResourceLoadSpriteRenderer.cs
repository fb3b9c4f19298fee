/*
 * Binds a string at Path in the NGUI data context. On each change, loads the Sprite at FilePath
 * plus that string from Resources into the SpriteRenderer on this object. Each load is followed by
 * an unload of unused assets and a garbage collection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EZData;
using com.Lorvoro.PuzzleBattle;

public class ResourceLoadSpriteRenderer : NguiBinding
{
    public string FilePath;
    private readonly Dictionary<Type, Property> _properties = new Dictionary<Type, Property>();
    public override void Awake()
    {
        base.Awake();
        _properties.Add(typeof(string), null);
	}

    protected override void Bind()
    {
        base.Bind();

        NguiDataContext Context = GetContext(Path);
        if (Context == null)
        {
            Debug.LogWarning("NguiSpriteBinding.UpdateBinding - context is null");
            return;
        }

        // OnChange checks for a null property and then loads nothing.
        _properties[typeof(string)] = Context.FindProperty<string>(Path, this);

        foreach (KeyValuePair<Type, Property> kvp in _properties)
        {
            if (kvp.Value != null)
            {
                kvp.Value.OnChange += OnChange;
            }
        }
    }

    protected override void Unbind()
    {
        base.Unbind();

        foreach (KeyValuePair<Type, Property> kvp in _properties)
        {
            if (kvp.Value != null)
            {
                kvp.Value.OnChange -= OnChange;
                // Only the one string property can be non-null, so breaking after it unsubscribes
                // everything, and the loop does not continue after writing to the dictionary.
                _properties[kvp.Key] = null;
                break;
            }
        }
    }

    #region LoadSpriteRenderer
    protected override void OnChange()
    {
        base.OnChange();

        string value = string.Empty;
        if (_properties[typeof(string)] != null)
        {
            value = ((Property<string>)_properties[typeof(string)]).GetValue();
            LoadSpriteRenderer(value);
        }
    }

    private void LoadSpriteRenderer(string value)
    {
        // FilePath "Pets/" and value "a1" load "Pets/a1". A path with no Sprite sets the
        // renderer's sprite to null and clears the image.
        Sprite loadedSprite = (Sprite)Resources.Load(FilePath + value, typeof(Sprite));
        SpriteRenderer selfSprite = GetComponent<SpriteRenderer>();

        if (selfSprite != null)
        {
            selfSprite.sprite = loadedSprite;
        }

        loadedSprite = null;

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
    #endregion
}
