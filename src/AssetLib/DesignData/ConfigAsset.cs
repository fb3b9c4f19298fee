/*
 * A Unity asset that binds a text file once and for good, exposes a serialized data root
 * read-only, and carries a settable error flag.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

using Object = UnityEngine.Object;

namespace AssetLib.DesignData
{
	public sealed class ConfigAsset : ScriptableObject
	{
		[SerializeField]
		private TextAsset configFile_;

		public TextAsset configFile
		{
			get { return configFile_; }

			// Binding is one-way: a null value is rejected, and once a file is bound any later
			// assignment throws, even one with the same file.
			set
			{
				if (value == null)
					throw new InvalidOperationException("Clearing a file bound to a ConfigAsset is not allowed!");
				if (configFile_ != null)
					throw new InvalidOperationException("A config file already bound to a ConfigAsset; cannot change file!");
				
				configFile_ = value;
			}
		}

		[SerializeField]
		private DataDefinition dataRoot_;

		public DataDefinition data { get { return dataRoot_; } }


		[SerializeField]
		private bool errorFlag;

		public bool error
		{
			get { return errorFlag; }
			set { errorFlag = value; }
		}
	}
}
