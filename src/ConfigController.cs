/*
 * Maps Inspector-set names to ConfigAsset entries and fetches their data by name. The sealed
 * subclass registers the first awakened component as the global instance and removes any later
 * one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;

public class ConfigController : MonoBehaviour
{
	[Serializable]
	protected class ConfigDescriptor
	{
		public string name;
		public AssetLib.DesignData.ConfigAsset configAsset;
	}

	[SerializeField]
	protected List<ConfigDescriptor> configs;

	/// <summary>
	/// Linear search where the first matching name wins, so duplicates shadow later entries. A
	/// missing name or unset asset gives null, while data of another type throws on the cast.
	/// </summary>
	public T GetConfigData<T>(string _configName)
		where T : AssetLib.DesignData.DataDefinition
	{
		AssetLib.DesignData.ConfigAsset configData = null;

		if (configs != null)
		{
			foreach (var cnf in configs)
			{
				if (cnf.name == _configName) { configData = cnf.configAsset; break; }
			}
		}

		return (configData != null) ? (T)configData.data : null;
	}

	/// <summary>
	/// Yields assets in list order, null entries included.
	/// </summary>
	public IEnumerable<AssetLib.DesignData.ConfigAsset> GetConfigs()
	{
		if (configs != null)
		{
			foreach (var cnf in configs)
			{
				yield return cnf.configAsset;
			}
		}
	}

    public int configCount
    {
        get { return (configs != null) ? configs.Count : 0; }
    }
}



public sealed class ConfigControllerSingleton : ConfigController
{
	private static ConfigControllerSingleton instance_;
	
	public static ConfigControllerSingleton instance
	{
		get
		{
			if (instance_ == null) { throw new Exception("ConfigControllerSingleton has no instance yet!"); }
			return instance_;
		}

		private set
		{
			if (instance_ != null) { throw new Exception("ConfigControllerSingleton already has an instance!"); }
			instance_ = value;
		}
	}

	public static bool HasInstance()
	{
		return (instance_ != null);
	}

	void Awake()
	{
		// The setter throws when an instance exists, so a duplicate logs and destroys only this
		// component, not its GameObject.
		try { instance = this; }
		catch (Exception)
		{
			Debug.LogError("Attempted to create another instance of '" + typeof(ConfigControllerSingleton).FullName + "'!");
			Destroy(this);
		}
	}

	void OnDestroy()
	{
		// Only the registered instance clears the slot, so destroying a rejected duplicate leaves
		// it intact.
		if (instance_ == this)
			instance_ = null;
	}
}
