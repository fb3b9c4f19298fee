/*
 * Ui derives from EZData.Context and adds no members of its own.
 */
using UnityEngine;
using EZData;

namespace PuzzleBattle
{
	public class Ui : EZData.Context
	{
		#region EZData
		/// <summary>
		/// Runs only the base constructor.
		/// </summary>
		public Ui()
		{
		}
		#endregion
	}
}
