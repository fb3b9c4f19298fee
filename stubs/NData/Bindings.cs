// Stand-in for the NData plug-in: the NGUI side (NguiDataContext, NguiRootContext, NguiBinding and the command, visibility and polling Vector3 bindings).
using System;
using System.Collections.Generic;
using UnityEngine;
using EZData;

/// <summary>
/// Where the bindings below it find the context that their paths are read on.
/// </summary>
public abstract class NguiDataContext : MonoBehaviour
{
    public abstract EZData.Context GetContext();

    /// <summary>
    /// The property at the path, when it holds a T; the binding is told when a step of the path
    /// (a property or a collection on the way) changes.
    /// </summary>
    public Property<T> FindProperty<T>(string path, NguiBinding binding)
    {
        return FindProperty(path, binding) as Property<T>;
    }

    public Property FindProperty(string path, NguiBinding binding)
    {
        EZData.Context context = GetContext();
        return context == null ? null : context.FindProperty(path, binding.Watch);
    }

    public Command FindCommand(string path, NguiBinding binding)
    {
        EZData.Context context = GetContext();
        return context == null ? null : context.FindCommand(path, binding.Watch);
    }
}

/// <summary>
/// Holds the context of a screen; setting it rebinds the bindings below.
/// </summary>
public class NguiRootContext : NguiDataContext
{
    private EZData.Context mContext;

    public override EZData.Context GetContext()
    {
        return mContext;
    }

    public void SetContext(EZData.Context context)
    {
        mContext = context;
        foreach (NguiBinding binding in GetComponentsInChildren<NguiBinding>(true))
        {
            if (binding.GetContext(binding.Path) == this)
            {
                binding.OnContextChange();
            }
        }
    }
}

/// <summary>
/// From its Start on, a binding reads its Path on the nearest data context above it: Bind finds
/// what it needs, OnChange brings the view in step, and both run again whenever the context or a
/// step of the path changes.
/// </summary>
public class NguiBinding : MonoBehaviour, IBinding
{
    public string Path;

    private bool mStarted;
    private readonly List<Action> mUnwatch = new List<Action>();

    public IList<string> ReferencedPaths
    {
        get { return new string[] { Path }; }
    }

    public virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        mStarted = true;
        OnContextChange();
    }

    protected virtual void OnDestroy()
    {
        Unbind();
    }

    public void OnContextChange()
    {
        if (mStarted)
        {
            Unbind();
            Bind();
            OnChange();
        }
    }

    protected virtual void Bind()
    {
    }

    protected virtual void Unbind()
    {
        foreach (Action unwatch in mUnwatch)
        {
            unwatch();
        }
        mUnwatch.Clear();
    }

    protected virtual void OnChange()
    {
    }

    public NguiDataContext GetContext(string path)
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            NguiDataContext context = t.GetComponent<NguiDataContext>();
            if (context != null)
            {
                return context;
            }
        }
        return null;
    }

    internal void Watch(object node)
    {
        Property property = node as Property;
        if (property != null)
        {
            NotifyPropertyChanged changed = OnContextChange;
            property.OnChange += changed;
            mUnwatch.Add(() => property.OnChange -= changed);
        }
        Collection collection = node as Collection;
        if (collection != null)
        {
            ItemInsertDelegate inserted = (position, item) => OnContextChange();
            ItemRemoveDelegate removed = position => OnContextChange();
            ItemsClearDelegate cleared = OnContextChange;
            collection.OnItemInsert += inserted;
            collection.OnItemRemove += removed;
            collection.OnItemsClear += cleared;
            mUnwatch.Add(() =>
            {
                collection.OnItemInsert -= inserted;
                collection.OnItemRemove -= removed;
                collection.OnItemsClear -= cleared;
            });
        }
    }
}

/// <summary>
/// A click on its object (the OnClick message) calls the context's method that Path names,
/// unless the UIButton there is disabled.
/// </summary>
public class NguiCommandBinding : NguiBinding
{
    protected Command _command;

    protected override void Bind()
    {
        base.Bind();
        NguiDataContext context = GetContext(Path);
        if (context != null)
        {
            _command = context.FindCommand(Path, this);
        }
    }

    protected override void Unbind()
    {
        base.Unbind();
        _command = null;
    }

    void OnClick()
    {
        UIButton button = GetComponent<UIButton>();
        if (_command != null && (button == null || button.isEnabled))
        {
            _command();
        }
    }
}

/// <summary>
/// Shows its object while the bound value holds: a bool when true, a number when it equals
/// Reference, a string when not empty, anything else when set. InverseVisibility turns it round.
/// </summary>
public class NguiVisibilityBinding : NguiBinding
{
    public double Reference;
    public bool InverseVisibility;

    private Property mProperty;

    protected override void Bind()
    {
        base.Bind();
        NguiDataContext context = GetContext(Path);
        if (context != null)
        {
            mProperty = context.FindProperty(Path, this);
            if (mProperty != null)
            {
                mProperty.OnChange += OnChange;
            }
        }
    }

    protected override void Unbind()
    {
        base.Unbind();
        if (mProperty != null)
        {
            mProperty.OnChange -= OnChange;
            mProperty = null;
        }
    }

    protected override void OnChange()
    {
        base.OnChange();
        object value = mProperty == null ? null : mProperty.GetValueAsObject();
        bool visible;
        if (value is bool)
        {
            visible = (bool)value;
        }
        else if (value is string)
        {
            visible = ((string)value).Length > 0;
        }
        else if (value is IConvertible)
        {
            visible = Convert.ToDouble(value) == Reference;
        }
        else
        {
            visible = value != null;
        }
        gameObject.SetActive(visible != InverseVisibility);
    }
}

/// <summary>
/// Keeps a Vector3 of the view and a Vector3 property in step: the property's changes are given
/// to SetValue, and each frame the view's GetValue is written back, as Direction allows. With
/// TakeFromView the view's value goes to the property when bound.
/// </summary>
public abstract class NguiPollingVector3Binding : NguiBinding
{
    public NguiBindingDirection Direction;
    public NguiBindingInitialValue InitialValue;

    private Property<Vector3> mProperty;

    protected override void Bind()
    {
        base.Bind();
        NguiDataContext context = GetContext(Path);
        if (context == null)
        {
            return;
        }
        mProperty = context.FindProperty<Vector3>(Path, this);
        if (mProperty != null)
        {
            if (InitialValue == NguiBindingInitialValue.TakeFromView && Direction != NguiBindingDirection.ModelToViewOnly)
            {
                mProperty.SetValue(GetValue());
            }
            mProperty.OnChange += OnChange;
        }
    }

    protected override void Unbind()
    {
        base.Unbind();
        if (mProperty != null)
        {
            mProperty.OnChange -= OnChange;
            mProperty = null;
        }
    }

    protected override void OnChange()
    {
        base.OnChange();
        if (mProperty != null && Direction != NguiBindingDirection.ViewToModelOnly)
        {
            SetValue(mProperty.GetValue());
        }
    }

    protected virtual void LateUpdate()
    {
        if (mProperty != null && Direction != NguiBindingDirection.ModelToViewOnly)
        {
            mProperty.SetValue(GetValue());
        }
    }

    protected abstract Vector3 GetValue();

    protected abstract void SetValue(Vector3 value);
}
