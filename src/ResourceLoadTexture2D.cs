/*
 * Binds a string at Path in the NGUI data context. On each change, loads the asset at FilePath
 * plus that string from Resources as the mainTexture of the UITexture on this object. Each load is
 * followed by an unload of unused assets and a garbage collection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EZData;
using com.Lorvoro.PuzzleBattle;

public class ResourceLoadTexture2D : NguiBinding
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
                // With a single property held, the break still unsubscribes it, and it stops the
                // loop from enumerating the dictionary after the write.
                _properties[kvp.Key] = null;
                break;
            }
        }
    }

    #region LoadTexture2D
    protected override void OnChange()
    {
        base.OnChange();

        string value = string.Empty;
        if (_properties[typeof(string)] != null)
        {
            value = ((Property<string>)_properties[typeof(string)]).GetValue();
            LoadTexture2D(value);
        }
    }

    /// <summary>
    /// Virtual, so a subclass can change how the texture is found or assigned while reusing the
    /// binding.
    /// </summary>
    protected virtual void LoadTexture2D(string value)
    {
        // Loaded without a type filter and then cast: a missing path gives null, which clears the
        // texture. An asset of another type at that path makes the cast throw.
        Texture2D itemTexture2D = (Texture2D)Resources.Load(FilePath + value);
        UITexture uiTexture = GetComponent<UITexture>();

        if (uiTexture != null)
        {
            uiTexture.mainTexture = itemTexture2D;
        }

        itemTexture2D = null;

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
    #endregion
}
