using UnityEngine;
using System;
using System.IO;
using System.Diagnostics;



public class DownloadingProcess
{
    private DownloadInfo _info;
    private WWW _wwwComponent;
    /// <summary>
    /// Recomputed on every read of GetErrorType, so the stored value only mirrors the last read.
    /// </summary>
    private WWWErrorType _errorType = WWWErrorType.None; 
    /// <summary>
    /// Zero means not started; any positive value marks the process as handled, see AlreadyWorked.
    /// </summary>
    private float _startDownloadingTime;
    /// <summary>
    /// Zero means not finished; only IsDone sets it, once the WWW completes.
    /// </summary>
    private float _finishDownloadingTime;
    /// <summary>
    /// Left at the enum's default value when the one-argument constructor is used.
    /// </summary>
    private AssetbundleReleaseType releaseFunction;

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    /// <param name="info">The info.</param>
    public DownloadingProcess(DownloadInfo info)
    {
        _info = info;
        _startDownloadingTime = 0f;
        _finishDownloadingTime = 0f;

    }
    /// <summary>
     /// AssetBundle Release Function 
    /// </summary>
    /// <param name="info"></param>
    /// <param name="releaseFunc"></param>
    public DownloadingProcess(DownloadInfo info,AssetbundleReleaseType releaseFunc)
        :this(info)
    {
        releaseFunction = releaseFunc;

    }




    public int Priority
    {
        get
        {
            try
            {
                // A null _info throws inside the getter and is caught, so the result is 0.
                return _info.Priority;
            }
            catch
            {
                return 0;
            }

        }
        set { _info.Priority = value; }
    }

    public bool IsWorking
    {
        get
        {
            if (_startDownloadingTime > 0 && _finishDownloadingTime == 0)
            {
                return true;
            }

            return false;
        }
    }

    public int VersionNumber
    {
        get
        {
            return Info.Version;
        }
    }
    public bool AlreadyWorked
    {
        get
        {
            if (_startDownloadingTime > 0)
            {
                return true;
            }

            return false;
        }
    }

    public void SetHandlingFlag()
    {
        // Adding 1 keeps the value positive even when Time.time is still 0, so AlreadyWorked turns
        // true.
        _startDownloadingTime = 1 + Time.time;
    }

    public void Work()
    {
        CommonFunction.DebugMsg(" 下載開始  Work() : " + URL);
         // URL is rebuilt on each read with a fresh timestamp, so later reads of URL differ from
         // the one requested here.
         _wwwComponent = new WWW(URL);
      
    }
     
    public bool IsDone
    {
        get
        {
            try
            {
                // 已經下載完成
                if (!CommonFunction.ValueEqual(_finishDownloadingTime, 0))
                {
                    return true;

                }

                // 不存在WWW元件, 連線失敗
                if (_wwwComponent == null)
                {
                    return false;
                }

                if (!_wwwComponent.isDone)
                {
                    return false;
                }
                else
                {
                    // A finished WWW with no error and progress not yet at 1 still counts as not
                    // done; a finished WWW with any error ends at once.
                    if (string.IsNullOrEmpty(_wwwComponent.error) && !CommonFunction.ValueEqual(1, _wwwComponent.progress))
                    {
                        return false;
                    }

                    // Once stamped, the first check answers true without touching the WWW, so the
                    // result stays true even after FreeWWWComponent clears it.
                    _finishDownloadingTime = Time.time;

                    return true;
                }
            }
            catch (Exception ex)
            {
                CommonFunction.DebugError("ResourceProcess.IsDone, " + ex.Message);
                return false;
            }
        }
    }

    public DownloadInfo Info
    {
        get
        {
            return _info;
        }
    }

    public WWWErrorType GetErrorType
    {
        get
        {
            try
            {
                if (_wwwComponent == null)
                {
                    // No WWW at all, either before Work or after FreeWWWComponent, is reported as
                    // an access failure.
                    _errorType = WWWErrorType.AccessFailed;
                }
                else if (_wwwComponent.error == null)
                {
                    _errorType = WWWErrorType.None;
                }
                else if (_wwwComponent.error == string.Empty)
                {
                    _errorType = WWWErrorType.None;
                }
                else if (_wwwComponent.error.Contains("404"))
                {
                    _errorType = WWWErrorType.NotFound;
                }
                else if (_wwwComponent.error.Contains("Couldn't open file"))
                {
                    // Error text from a missing local file is also treated as NotFound.
                    _errorType = WWWErrorType.NotFound;
                }
                else
                {
                    _errorType = WWWErrorType.AccessFailed;
                }
            }
            catch
            {
                _errorType = WWWErrorType.AccessFailed;
            }

            return _errorType;
        }

    }

    public FileHostInfo FileHost
    {
        set
        {
            // Writes into the shared DownloadInfo, so the next URL read uses this host's RootPath.
            _info.Host = value;
        }
    }    

    public WWW WWWComponent
    {
        get
        {
            return _wwwComponent;

        }
    }

    public void FreeWWWComponent()
    {
        try
        {
            if (_wwwComponent == null ) return;

            // Bundles are unloaded only for a request that finished without error; any other
            // release type leaves the bundle loaded.
            if (_wwwComponent.error == null && _wwwComponent.assetBundle != null)
            {
                switch (releaseFunction)
                {
                    case AssetbundleReleaseType.UnloadUnuse:
                        _wwwComponent.assetBundle.Unload(false);//if Unload(true) cause error , because asset bundle contain duplicated delevery ,preload would keepsome old bundle.Actually,it just replace.
                        break;
                    case AssetbundleReleaseType.UnloadAll:
                        _wwwComponent.assetBundle.Unload(true);
                        break;
                }

            }
        }
        catch (Exception ex)
        {
            CommonFunction.DebugWarning(string.Format("try to unload assetbundle {0} error!!\n{1}\n{2}", _wwwComponent.url, ex.Message, ex.StackTrace));
        }
        finally
        {
            // Dispose runs only when the error is null or empty, but the reference is cleared in
            // every case.
            if (_wwwComponent != null && string.IsNullOrEmpty(_wwwComponent.error))
            {
                _wwwComponent.Dispose();
            }

            _wwwComponent = null;
        }

        // end of finally
    }

    public string URL
    {
        get
        {
            string rootPath = string.Empty;

            // Without a host the URL is just the relative path.
            if (_info.Host != null)
            {
                rootPath = _info.Host.RootPath;
            }


            // For example RootPath "base/" and FileName "ui/a.unity3d" give
            // "base/ui/a.unity3d?tizfile=" followed by the timestamp.
            return rootPath + RelatedPath;


        }
    }

    public string RelatedPath
    {
        get 
        {
            return GetRelatedPath(_info.FileName);
        }

    }

    public static string GetRelatedPath(string fileName)
    {
        // DateTime.ToBinary changes from call to call, so each URL carries a different query and
        // won't match a cached response for an earlier request.
        return fileName + string.Format("?tizfile={0}", System.DateTime.Now.ToBinary());
    }

    public void NotifyCallers()
    {
        // With no callback the result is only logged, and nothing else is told about the download.
        if (Info.OnLoaded == null)
        {
            CommonFunction.DebugError("Info.OnLoaded == null");
            return;
        }

        // The callback receives the live WWW, so it must take what it needs before
        // FreeWWWComponent runs.
        Info.OnLoaded(WWWComponent, GetErrorType, Info);
    }

    public string NoExtFileName
    {
        get 
        {
            // Directory and extension are both dropped, so "a/x.png" and "b/x.jpg" both give "x".
            return Path.GetFileNameWithoutExtension(_info.FileName);
        }
    
    }

    public void SetVersion(int version)
    {
        _info.Version = version;
    }
}
