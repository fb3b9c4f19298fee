/*
 * Shows an int from the NGUI data context as that many copies of Template, laid out in a row or a
 * column under this transform. Bind finds the property at Path and subscribes OnChange. Each
 * change destroys every child and builds the copies again, so this object should hold only those
 * copies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EZData;
using com.Lorvoro.PuzzleBattle;

public class RareBinding : NguiBinding
{
    public enum Arrangement
    {
        Horizontal,
        Vertical
    }
    public Arrangement arrangement;
    public GameObject Template;
    public bool Center = false;
    public float cellWidth = 200;
    public float cellHeight = 200;
    /// <summary>
    /// Keyed by value type. The string entry added in Awake stays null, and Bind fills only the int
    /// entry.
    /// </summary>
    private readonly Dictionary<Type, Property> _properties = new Dictionary<Type, Property>();
    public override void Awake()
    {
        base.Awake();
        _properties.Add(typeof(string), null);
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
                // Stopping here removes at most one subscription per call, and the loop does not
                // keep enumerating a dictionary it has just written to.
                break;
            }
        }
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

        _properties[typeof(int)] = Context.FindProperty<int>(Path, this);

        foreach (KeyValuePair<Type, Property> kvp in _properties)
        {
            if (kvp.Value != null)
            {
                kvp.Value.OnChange += OnChange;
            }
        }
    }

    protected override void OnChange()
    {
        base.OnChange();
        GameObject go = null;
        // If the property is missing, value stays 0 and the change only clears the children.
        int value = 0;
        if (_properties[typeof(int)] != null)
        {
            value = ((Property<int>)_properties[typeof(int)]).GetValue();
        }
        // This needs DestroyImmediate: Destroy leaves childCount unchanged until the frame ends,
        // so this loop would never finish.
        while (transform.childCount > 0)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
        for (int i = 0; i < value ; i++)
        {
            go = (GameObject)Instantiate(Template);
            go.name = i.ToString();
            go.transform.parent = transform;
            Vector3 newPos;
            if (Center)
            {
                // Integer division centres an odd count: with value 3 and cellWidth 200, i - 1
                // gives -200, 0 and 200.
                newPos = arrangement == Arrangement.Horizontal ? 
                    new Vector3((i - value / 2) * cellWidth, 0, 0) :
                    new Vector3(0, (i - value / 2) * cellHeight, 0);
                // An even count is shifted by half a cell: value 4 gives -400, -200, 0, 200, and
                // adding 100 gives -300, -100, 100, 300.
                if (value % 2 == 0)
                {
                    float halfCell = (arrangement == Arrangement.Horizontal) ? cellWidth / 2 : cellHeight / 2;
                    if (arrangement == Arrangement.Horizontal)
                        newPos.x += halfCell;
                    else
                        newPos.y += halfCell;
                }
            }
            else
            {
                newPos = arrangement == Arrangement.Horizontal ? 
                    new Vector3(i * cellWidth, 0, 0) : 
                    new Vector3(0, i * cellHeight, 0);
            }
            go.transform.localPosition = newPos;
            go.transform.localScale = Vector3.one ;
        }
    }

    protected virtual void ApplyNewValue(int newValue)
    {
    }
}
