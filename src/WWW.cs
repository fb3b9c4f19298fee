/*
 * Error kinds start at 1, so a default of 0 names no member; OnLoadFinish passes the loader, the
 * error and the info.
 */
using UnityEngine;

public enum WWWErrorType
{
    None = 1,
    NotFound = 2,
    AccessFailed = 3
}

public delegate void OnLoadFinish(WWW component, WWWErrorType error, DownloadInfo info);
