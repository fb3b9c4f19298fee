/*
 * Generic interface for types that expose a dictionary key of type T.
 */
using UnityEngine;

public interface DataIDInterFace<T>{
	T GetDictionaryKey();

}
