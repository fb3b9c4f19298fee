/*
 * Generic interface for types that expose a group key of type T.
 */
using UnityEngine;

public interface DataGroupIDInterFace<T>{
	T GetGroupKey();

}
