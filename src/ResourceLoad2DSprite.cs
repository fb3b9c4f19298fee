/*
 * Binds a string at Path in the NGUI data context. Whenever the string changes, loads the Sprite
 * at FilePath plus that string from Resources into the UI2DSprite on this object. Each load is
 * followed by an unload of unused assets and a garbage collection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EZData;
using com.Lorvoro.PuzzleBattle;

public class ResourceLoad2DSprite : NguiBinding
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

        // OnChange checks for a null property and loads nothing in that case.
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
                _properties[kvp.Key] = null;
                // Only one property is held, so breaking after it is enough to unsubscribe, and
                // the loop does not continue over the dictionary after writing to it.
                break;
            }
        }
    }

    #region LoadUI2DSprite
    protected override void OnChange()
    {
        base.OnChange();

        string value = string.Empty;
        if (_properties[typeof(string)] != null)
        {
            value = ((Property<string>)_properties[typeof(string)]).GetValue();
            LoadUI2DSprite(value);
        }
    }

    private void LoadUI2DSprite(string value)
    {
        // The two parts are joined directly: FilePath "Icons/" and value "cat" load "Icons/cat".
        // If nothing is found there, sprite2D is set to null.
        Sprite loadedSprite = (Sprite)Resources.Load(FilePath + value, typeof(Sprite));
        UI2DSprite ui2DSprite = GetComponent<UI2DSprite>();

        if (ui2DSprite != null)
        {
            ui2DSprite.sprite2D = loadedSprite;
        }

        loadedSprite = null;

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
    #endregion
}
