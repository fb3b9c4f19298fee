/*
 * Binds a UIAtlas property from the data context to the atlas of the UISprite on the same object.
 * Awake caches the sprite and adds the UIAtlas slot. Bind looks up the property at Path and
 * subscribes OnChange, Unbind unsubscribes, and OnChange copies the current value onto the sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISpriteAtlasBinding : NguiBinding {
	
	private UISprite _UiSpriteReceiver = null;
	private readonly Dictionary<System.Type, EZData.Property> _properties = new Dictionary<System.Type, EZData.Property>();
	
	public override void Awake()
	{
		base.Awake();
		_properties.Add(typeof(UIAtlas), null);
		// Cached once; if the object has no UISprite, OnChange never assigns anything.
		_UiSpriteReceiver = this.gameObject.GetComponent<UISprite>();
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
				// running enumerator; only the UIAtlas key exists.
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
		_properties[typeof(UIAtlas)] = context.FindProperty<UIAtlas>(Path, this);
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
		if(_properties[typeof(UIAtlas)] != null && _UiSpriteReceiver != null)
		{
			// The property value is assigned as it is, so a null atlas value reaches the sprite
			// unchanged.
			_UiSpriteReceiver.atlas = ((EZData.Property<UIAtlas>)_properties[typeof(UIAtlas)]).GetValue();
		}
	}
}
