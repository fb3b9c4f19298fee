using System;
using UnityEngine;

/// <summary>
/// 下載資訊。
/// </summary>
public struct DownloadInfo
{
	/// <summary>
	/// 是否要先從網路載下來。
	/// </summary>
	public bool FromInternet;

	/// <summary>
	/// 下載的優先順序，1最高。
	/// </summary>
	public int Priority;

	/// <summary>
	/// 下載的版本。
	/// </summary>
	public int Version;

	/// <summary>
	/// 下載的主機。
	/// </summary>
	public FileHostInfo Host;

	/// <summary>
	/// 下載完的行為。
	/// </summary>
	public OnLoadFinish OnLoaded;

	/// <summary>
	/// 檔名。
	/// </summary>
	public string FileName;

	/// <summary>
	/// 下的東西是什麼。
	/// </summary>
	public int Flag;

}
