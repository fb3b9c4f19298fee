/*
 * Abstract base for config data that ConfigController casts to concrete types.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace AssetLib.DesignData
{
	[Serializable]
	public abstract class DataDefinition : ScriptableObject
	{ }
}
