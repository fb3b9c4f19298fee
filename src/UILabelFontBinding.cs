/*
 * Binds a UIFont property from the data context to the bitmapFont of the UILabel on the same
 * object. Awake caches the label and adds the UIFont slot. Bind looks up the property at Path and
 * subscribes OnChange, Unbind unsubscribes, and OnChange copies the current value onto the label.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILabelFontBinding : NguiBinding 
{
	private UILabel _UILabelReceiver = null;
	private readonly Dictionary<System.Type, EZData.Property> _properties = new Dictionary<System.Type, EZData.Property>();
	
	public override void Awake()
	{
		base.Awake();
		_properties.Add(typeof(UIFont), null);
		// Cached once; if the object has no UILabel, OnChange never assigns anything.
		_UILabelReceiver = this.gameObject.GetComponent<UILabel>();
	}
	
	protected override void Unbind()
	{
		base.Unbind();

		foreach (var kp in _properties)
		{
			if (kp.Value != null)
			{
				kp.Value.OnChange -= OnChange;
				// Stops right after writing to the dictionary, since that write invalidates the
				// running enumerator; only the UIFont key exists.
				_properties[kp.Key] = null;
				break;
			}
		}
	}
	
	protected override void Bind()
	{
		base.Bind();
		
		// Get the context.
		NguiDataContext context = GetContext(Path);
		if (context == null)
		{
			Debug.LogWarning("NguiSpriteBinding.UpdateBinding - context is null");
			return;
		}
		// Get the properties using the context and binding type.
		_properties[typeof(UIFont)] = context.FindProperty<UIFont>(Path, this);
		// Bind the properties.
		foreach (var kp in _properties)
		{
			if (kp.Value != null)
			{
				kp.Value.OnChange += OnChange;
			}
		}
	}
	
	protected override void OnChange()
	{
		base.OnChange();
		if(_properties[typeof(UIFont)] != null && _UILabelReceiver != null)
		{
			// The property value is assigned as it is, so a null font value reaches the label
			// unchanged.
			_UILabelReceiver.bitmapFont = ((EZData.Property<UIFont>)_properties[typeof(UIFont)]).GetValue();
		}
	}
}
