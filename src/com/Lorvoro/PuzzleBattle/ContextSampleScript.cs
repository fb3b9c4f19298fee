/*
 * Empty EZData context that ViewSampleScript creates and sets as its data context.
 */
using UnityEngine;

namespace com.Lorvoro.PuzzleBattle
{
	public class ContextSampleScript : EZData.Context
	{
	}
}
