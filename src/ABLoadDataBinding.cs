/*
 * Assigns an asset-bundle image to a UITexture, UI2DSprite or SpriteRenderer on the same object
 * whenever a bound string property changes. Awake adds the string slot, Bind subscribes OnChange
 * to the property found at Path, and Unbind detaches it again. mDataType picks which component
 * receives the asset, and the asset is loaded from mFolderName using the property string as its
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class ABLoadDataBinding : NguiBinding {
	
	/// <summary>
	/// Serialized so it survives scene saves, but hidden in the inspector; code sets it through
	/// FolderName.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private string mFolderName = string.Empty;
	
	[HideInInspector]
	[SerializeField]
	private ABDataType mDataType = ABDataType.UI2DSprite;
	
	private readonly Dictionary<System.Type, EZData.Property> _properties = new Dictionary<System.Type, EZData.Property>();
	
	/// <summary>
	/// Unity stores mDataType by these integer values, so changing the numbers would change what
	/// saved objects load as.
	/// </summary>
	public enum ABDataType
	{
		UITexture = 0,
		UI2DSprite = 1,
		SpriteRenderer = 2
	}
	
	public string FolderName
	{
		get
		{			
			return mFolderName;
		}
		set
		{
			// Plain assignment with no side effects; the new folder is only used on the next
			// OnChange.
			if (mFolderName != value)
			{
				mFolderName = value;
			}
		}
	}
	
	public ABDataType DataType
	{
		get
		{			
			return mDataType;
		}
		set
		{
			if (mDataType != value)
			{
				mDataType = value;
			}
		}
	}
		

	public override void Awake()
	{
		base.Awake();
		_properties.Add(typeof(string), null);
	}
	
	protected override void Unbind()
	{
		base.Unbind();

		foreach (var kp in _properties)
		{
			if (kp.Value != null)
			{
				kp.Value.OnChange -= OnChange;
				_properties[kp.Key] = null;
				// Exits after clearing the first bound entry because the write invalidates the
				// enumerator; the table holds only the string key.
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
		_properties[typeof(string)] = context.FindProperty<string>(Path, this);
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

		string newValue = string.Empty;
			
		if (_properties[typeof(string)] != null)
		{
			newValue = ((EZData.Property<string>)_properties[typeof(string)]).GetValue();
			
			// If the selected component is absent on this object, nothing changes. A loaded asset
			// of the wrong type becomes null through the as cast, and that null is assigned,
			// clearing the image.
			switch(mDataType)
			{
				case ABDataType.UITexture:
					UITexture textureReceiver = base.gameObject.GetComponent<UITexture>();
					if(textureReceiver != null)
					{
						Texture _texture = AssetBundleManager.Instance.GetAssetBundleMainAsset(FolderName, newValue, typeof(Texture)) as Texture;
						textureReceiver.mainTexture = _texture;
					}
				break;
				case ABDataType.UI2DSprite:
					UI2DSprite spriteReceiver = base.gameObject.GetComponent<UI2DSprite>();
					if(spriteReceiver != null)
					{
						Sprite _sprite = AssetBundleManager.Instance.GetAssetBundleMainAsset(FolderName, newValue, typeof(Sprite)) as Sprite;
						spriteReceiver.sprite2D = _sprite;
					}
				break;
				case ABDataType.SpriteRenderer:
					SpriteRenderer receiver = base.gameObject.GetComponent<SpriteRenderer>();
					if(receiver != null)
					{
						Sprite _sprite = AssetBundleManager.Instance.GetAssetBundleMainAsset(FolderName, newValue, typeof(Sprite)) as Sprite;
						receiver.sprite = _sprite;
					}
				break;
			}
		}
	}
}
