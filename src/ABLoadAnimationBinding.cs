/*
 * Instantiates an animated prefab from an asset bundle whenever a bound string property changes,
 * and keeps that prefab's Animator cycling through random blink triggers. Awake seeds the property
 * table with a string slot. Bind fills the slot from the data context and subscribes OnChange.
 * OnChange uses the string as the asset name inside FolderName and replaces the child object.
 * FixedUpdate then polls the Animator that CreateAnimation stored.
 */
using UnityEngine;
using com.Lorvoro.PuzzleBattle;
using System.Collections.Generic;

public class ABLoadAnimationBinding : NguiBinding 
{
	public string FolderName;
	public bool StartRunValue = false;
	public string RunValue;

	private Animator _anim = null;
	private float _animLength;
	/// <summary>
	/// Keyed by value type. Awake adds the one string key, so indexing that key in Bind and
	/// OnChange cannot throw once Awake has run.
	/// </summary>
	private readonly Dictionary<System.Type, EZData.Property> _properties = new Dictionary<System.Type, EZData.Property>();
	private GameObject AnimObj;
	
	public override void Awake()
	{
		base.Awake();
		// Must run before Bind or OnChange index the string key, or those lookups throw
		// KeyNotFoundException.
		_properties.Add(typeof(string), null);
		
		_animLength = 0;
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

	protected override void Unbind()
	{
		base.Unbind();

		foreach (var kp in _properties)
		{
			if (kp.Value != null)
			{
				kp.Value.OnChange -= OnChange;
				// Writing to a dictionary invalidates its running enumerator, so the loop exits
				// right after clearing the first bound entry; with only the string key present
				// that covers the whole table.
				_properties[kp.Key] = null;
				break;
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
			
			CreateAnimation(newValue);

			if (StartRunValue) 
			{
				SetState();
			}

		}
		
	}
	protected virtual void CreateAnimation(string newValue)
	{
		// If the asset is missing or is not a GameObject, the previous instance and its Animator
		// stay in place.
		GameObject prefab = AssetBundleManager.Instance.GetAssetBundleMainAsset(FolderName, newValue, typeof(GameObject)) as GameObject;
		if(prefab != null)
		{
			// The old instance is destroyed only after a replacement prefab has been found.
			if (AnimObj != null)
				Destroy(AnimObj);
			AnimObj = Instantiate(prefab) as GameObject;
			if (AnimObj != null) 
			{
				NGUITools.SetLayer(AnimObj.gameObject, this.gameObject.layer);
                AnimObj.transform.parent = this.transform;
                AnimObj.transform.localPosition = Vector3.zero;
                AnimObj.transform.localScale = Vector3.one;
                _anim = AnimObj.GetComponentInChildren<Animator>();
				SetLayer ();
			}
		}
		prefab = null;
		
		// Runs on every change, even when no prefab was found.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	protected virtual void SetState()
	{
		if(_anim != null)
		{
			// RunValue names an Animator trigger; OnChange reaches this only when StartRunValue is
			// set.
			_anim.SetTrigger(RunValue);
		}
	}
	
	protected virtual void OnDestroy()
	{
		Destroy(AnimObj);
		AnimObj = null;
	}
	
	void FixedUpdate()
	{
		if(_anim != null)
		{
			// The countdown only runs while layer 0 is in a state tagged "End". Because
			// _animLength starts at 0, the first frame spent in such a state fires a blink at
			// once.
			if(_anim.GetCurrentAnimatorStateInfo(0).IsTag("End"))
			{
				_animLength -= Time.deltaTime;
				
				if(_animLength < 0)
				{
					// Random.Range with int arguments excludes the upper bound, so random is 0, 1
					// or 2 and exactly one of the three triggers fires.
					int random = Random.Range(0,3);
					if(random == 0)
						_anim.SetTrigger("Exp_Blink_Slow");
					else if(random == 1)
						_anim.SetTrigger("Exp_Blink_Double");
					else if(random == 2)
						_anim.SetTrigger("Exp_Blink_Quick");
					
					// The next wait is the length of the state layer 1 is in at this moment, read
					// in the same step the trigger was set.
					_animLength = _anim.GetCurrentAnimatorStateInfo(1).length;
				}
			}
		}
	}
	
	private void SetLayer()
	{
		if(_anim != null)
		{
			SpriteRenderer[] _spirite = _anim.GetComponentsInChildren<SpriteRenderer>(true);
			for(int i = 0; i < _spirite.Length; i++)
			{
				// Includes inactive children because the search above passes true.
				_spirite[i].renderer.sortingLayerName = "Default";
			}
		}
	}

}
