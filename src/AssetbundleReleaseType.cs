/*
 * How an asset bundle is released: unload unused, unload all, or keep.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public enum AssetbundleReleaseType {
	UnloadUnuse = 0,//アンロード可
	UnloadAll = 1,	//強制アンロード
	None = 2,		//開放しない
}
