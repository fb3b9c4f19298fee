/*
 * Static helpers and extension methods for Unity objects. They cover recursive layer changes,
 * bounds-checked array writes, list shuffling and null pruning, and screen-space bounds. They also
 * cover locale-aware date formatting, tween replay, component lookup that can include inactive
 * children, and stripping delegates whose target was destroyed. The Equals(null) checks rely on a
 * destroyed Unity object comparing equal to null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class HelpTools
{
	public static void ChangeLayer(Component po, int Layer)
	{
		if (po != null)
			ChangeLayer(po.gameObject, Layer);
	}

	public static void ChangeLayer(GameObject go, int Layer)
	{
		if (go != null)
		{
			// Passing true includes inactive children, and the result also holds go's own
			// Transform, so the root changes layer too.
			Transform[] trans = go.GetComponentsInChildren<Transform>(true);
			foreach (Transform t in trans)
			{
				t.gameObject.layer = Layer;
			}
		}
	}

	// MARK: Array extensions

	/// <summary>
	/// Returns true if the array has a value for the given index and dimension
	/// </summary>
	public static bool ArrayBoundCheck(this Array array, int index, int dimension)
	{
		if (array == null)
		{
			return false;
		}

		// Uses the dimension's own lower bound, so arrays not starting at 0 are handled; a
		// 3-element zero-based array accepts 0 to 2.
		if (index < array.GetLowerBound(dimension) || index > array.GetUpperBound(dimension))
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Safe for single dimensional arrays only
	/// </summary>
	public static bool ArrayBoundCheck(this Array array, int index)
	{
		return ArrayBoundCheck(array, index, 0);
	}

	/// <summary>
	/// Safe and only works on single dimensional arrays
	/// </summary>
	public static void SetValue<T>(this T[] array, int index, T value)
	{
		// An out-of-range index is ignored without a message; a null array fails the check and
		// nothing is written.
		if (array.ArrayBoundCheck(index))
		{
			array[index] = value;
		}
	}

	/// <summary>
	/// Will randomly reorder a List
	/// </summary>
	public static void RandomizeListOrder<T>(this List<T> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			T firstVal = list[i];

			// Range(int,int) excludes its maximum, so each position swaps with a random index from
			// 0 to Count-1 across the whole list, possibly itself.
			int randIndex = UnityEngine.Random.Range(0, list.Count);
			list[i] = list[randIndex];
			list[randIndex] = firstVal;
		}

	}

	public static void RemoveNullElement<T>(this List<T> list) where T:class
	{
		list.RemoveAll((e)=>{
			// The null test short-circuits first; Equals(null) then also removes Unity objects
			// that were destroyed but are still referenced.
			return e == null || e.Equals(null);
		});
	}

	public static Vector2[] GetBoundScreenPosition(Bounds worldBound, Camera displayCamera)
	{
		// With no camera, all four corners come back as (0,0).
		Vector2[] positions = new Vector2[4];
		
		if (displayCamera != null)
		{
			Vector3[] testPs = new Vector3[4];
			// 左下, 右下, 右上, 左上
			testPs[0] = new Vector3(worldBound.min.x, worldBound.min.y, worldBound.center.z);
			testPs[1] = new Vector3(worldBound.max.x, worldBound.min.y, worldBound.center.z);
			testPs[2] = new Vector3(worldBound.max.x, worldBound.max.y, worldBound.center.z);
			testPs[3] = new Vector3(worldBound.min.x, worldBound.max.y, worldBound.center.z);
			
			for (int i = 0; i < testPs.Length; i++)
			{
				// The cast to Vector2 drops the depth that WorldToScreenPoint returns.
				positions[i] = (Vector2)displayCamera.WorldToScreenPoint(testPs[i]);
			}
		}
		
		return positions;
	}

	public static bool IsBetweenArea(Vector2 point, Vector2 target1, Vector2 target2)
	{
		// The two targets may be any pair of opposite corners, and points on the edges count as
		// inside.
		return point.x >= Mathf.Min(target1.x, target2.x) &&
				point.x <= Mathf.Max(target1.x, target2.x) &&
				point.y >= Mathf.Min(target1.y, target2.y) &&
				point.y <= Mathf.Max(target1.y, target2.y);
	}

	public static string FormateDateTimeString( string formatStr, DateTime dateTime)
	{
		// Chinese and Japanese systems both use the ja-JP culture's date settings, and every other
		// language uses the current culture.
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Chinese:
			case SystemLanguage.Japanese:
				return String.Format(System.Globalization.CultureInfo.GetCultureInfo("ja-JP").DateTimeFormat, formatStr, dateTime);
			default:
	        	return String.Format(formatStr, dateTime);
		}
    }
	 
	public static void ReplayTween( this UITweener tween )
	{
		tween.ResetToBeginning();
		tween.PlayForward();
	}

	public static T GetComponentInChildren<T>(this Component comp,bool includeInactive) where T : Component
	{
		if(comp)
		{
			// GetComponentsInChildren checks comp's own object before its children, so a match
			// there wins; the method returns null when comp is null or destroyed or nothing is
			// found.
			var r = comp.GetComponentsInChildren<T> (includeInactive);
 			if(r.Length>0)
			{
				return r[0];
			}
		}
		return null;
	}
	public static T GetComponentInChildren<T>(this GameObject go,bool includeInactive) where T : Component
	{
		if(go)
		{
			var r = go.GetComponentsInChildren<T> (includeInactive);
 			if(r.Length>0)
			{
				return r[0];
			}
		}
		return null;
	}

	/// <summary>
	/// A delegate cannot change in place: the caller keeps the returned one.
	/// </summary>
	public static Delegate RemoveNullAction( this Delegate del)
	{
		if (del == null)
		{
			return null;
		}
		Delegate[] dels =del.GetInvocationList();
		foreach (var item in dels)
		{
			// A non-null Target that equals null marks a destroyed Unity object; static methods
			// have a null Target and are kept.
			if(item.Target != null && item.Target.Equals(null))
			{
				del = Delegate.Remove(del, item);
			}
		}
		return del;
	}
}
