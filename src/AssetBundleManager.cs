/*
 * Keeps a device's copy of asset bundles in step with a server listing and loads them back into
 * memory. A JSON list of BundleFileInfo records is fetched and compared on worker threads against
 * a local text log of installed bundles; a full check also compares against MD5 hashes of the
 * files themselves. Every mismatch is queued, and a coroutine then downloads the queue one file at
 * a time, writes or decompresses each file and appends a log record. A second list, the first
 * patch file, goes through the same compare-and-download cycle with its own queue and events but
 * shares the log. The download steps read the queues and dictionaries that the matching info
 * download fills, so that download must run first, and loaded bundles stay cached by name until
 * ClearBundleData unloads them.
 */
using System;
using System.Collections;

using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.IO;
using System.Threading;

using LitJson;
using UnityEngine;

/// <summary>
/// One instance serves the game: reach it through Instance, which builds a persistent GameObject on
/// first use, or place it in a scene, where Start registers it if no instance exists yet.
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
    /// <summary>  
    /// 资源服务器路径 
    /// </summary>  
    public string ServerUrl = "http://127.0.0.1/";

    /// <summary>  
    /// 下载和存放文件的路径  
    /// </summary>  
    public string SavePath = Application.persistentDataPath + "/";

    //BundleInfos版本信息文件名
    public string bundleInfoFileName = "BundleInfoFile.txt";

    //打包平台名
    public string TargetName = "android";

    /// <summary>  
    /// 已经下载的Bundle信息
    /// </summary> 
    Dictionary<string, BundleFileInfo> bundleInfos = new Dictionary<string, BundleFileInfo>();



    //入口ResBundleInfos版本信息文件名
    public static string firstPatchFileName = "FirstPatchFile.txt";

    /// <summary>  
    /// 入口已下载的ResBundle信息
    /// </summary> 
    Dictionary<string, BundleFileInfo> firstInfos = new Dictionary<string, BundleFileInfo>();



    //Log版本记录文件名
    public static string PatchLogFileName = "patchlog";

    /// <summary>  
    /// 版本记录信息
    /// </summary> 
    Dictionary<string, PatchLogInfo> PatchLogs = new Dictionary<string, PatchLogInfo>();



    /// <summary>  
    /// AssetBundleMainfest资源集  
    /// </summary>  
    Queue<BundleFileInfo> Downloadlist = new Queue<BundleFileInfo>();

    /// <summary>  
    /// 第一次补丁资源集 
    /// </summary>  
    Queue<BundleFileInfo> FirstPatchList = new Queue<BundleFileInfo>();

    /// <summary>  
    /// 已下载的bundle资源 
    /// </summary>  
    Dictionary<string, AssetBundle> bundleDatas = new Dictionary<string, AssetBundle>();

    /// <summary>  
    /// 当前下载对象 
    /// </summary>  
    BundleFileInfo CurFileInfo;

    /// <summary>  
    /// 普通清理时不释放的bundle 
    /// </summary>  
    List<string> ExcludeBundle = new List<string>
    {
        "ui_font_pontafont32",
        "music_music_main"
    };



    /// <summary>  
    /// AssetBundleMainfest资源总数  
    /// </summary>  
    public int TotalBundle = 0;

    /// <summary>  
    /// 第一次补丁资源总数  
    /// </summary>  
    public int TotalFirstPatch = 0;



    #region 资源下载流程事件
    /// <summary>  
    /// 下载BundleInfoFile失败时调用  
    /// </summary>  
    public Action OnDownloadBundleInfoFileError = delegate
    {
    };

    /// <summary>  
    /// 下载BundleInfoFile完成时调用  
    /// 参数1：对比后需要下载的资源数量
    /// </summary>  
    public Action<int> OnDownloadBundleInfoFileCompleted = delegate
    {
    };

    /// <summary>  
    /// 验证下载文件列表进度  
    /// 参数1：已完成数量  
    /// </summary>  
    public Action<int> OnDownloadListProgress = delegate
    {
    };

    /// <summary>  
    /// 下载AssetBundle失败时调用  
    /// </summary>  
    public Action OnDownloadAssetBundleError = delegate
    {
    };

    /// <summary>  
    /// 下载AssetBundle完成时调用  
    /// </summary>  
    public Action OnDownloadAssetBundlesCompleted = delegate
    {
    };

    /// <summary>  
    /// 下载FirstPatchFile失败时调用  
    /// </summary>  
    public Action OnDownloadFirstPatchFileError = delegate
    {
    };

    /// <summary>  
    /// 下载FirstPatchFile完成时调用  
    /// 参数1：需要下载的新补丁资源数量
    /// </summary>  
    public Action<int> OnDownloadFirstPatchFileCompleted = delegate
    {
    };

    /// <summary>  
    /// 验证入口补丁列表进度  
    /// 参数1：已完成数量  
    /// </summary>  
    public Action<int> OnFirstPatchListProgress = delegate
    {
    };

    /// <summary>  
    /// 下载入口补丁资源失败时调用  
    /// </summary>  
    public Action OnDownloadFirstPatchABError = delegate
    {
    };

    /// <summary>  
    /// 下载入口补丁资源完成时调用  
    /// </summary>  
    public Action OnDownloadFirstPatchABCompleted = delegate
    {
    };
    #endregion



    /// <summary>
    /// Backing field for Instance, set either by the lazy getter or by Start, whichever runs first.
    /// </summary>
    private static AssetBundleManager instance;

    public static AssetBundleManager Instance
    {
        get
        {
            // The first access with no instance creates a new GameObject, adds this component and
            // marks it DontDestroyOnLoad, so running downloads and cached bundles survive scene
            // loads.
            if (instance == null)
            {
                Debug.Log("Creating an Bundle manager instance");
                GameObject gameObject = new GameObject();
                instance = gameObject.AddComponent<AssetBundleManager>();
                gameObject.name = "AssetBundleManager";
                DontDestroyOnLoad(gameObject);
            }
            return instance;
        }
    }

    // Use this for initialization  
    void Start()
    {
        // A scene-placed copy claims the singleton slot only while it is still empty; any later
        // copy is not what Instance returns.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        //关闭当后台的情况下继续下载  
        Application.runInBackground = true;
    }

    /// <summary>
    /// Empties and drops the bundle list, download queue and log table; the check and download
    /// coroutines recreate bundleInfos and Downloadlist when they find them null.
    /// </summary>
    void OnDestroy()
    {
        bundleInfos.Clear();
        Downloadlist.Clear();
        PatchLogs.Clear();

        bundleInfos = null;
        Downloadlist = null;
        PatchLogs = null;
    }

    /// <summary>
    /// Public entry for the main update: fetches the bundle list, then runs a full or log-only
    /// comparison; RunDownload chains straight into the file downloads, and Decompress is passed
    /// along to them.
    /// </summary>
    public void StartDownloadBundleInfoFile(bool RunDownload = false, bool FullCheck = false, bool Decompress = false)
    {
        StartCoroutine(DownloadBundleInfoFile(RunDownload, FullCheck, Decompress));
    }

    /// <summary>
    /// Starts downloading whatever the last comparison left in Downloadlist; calling it again after
    /// a download error resumes at the file that failed, because a file is dequeued only after it
    /// has been written.
    /// </summary>
    public void StartDownloadAssetBundleFile(bool Decompress = false)
    {
        StartCoroutine(DownloadAssetBundleFile(Decompress));
    }

    /// <summary>
    /// Entry for the first-patch cycle, which uses its own list file, queue and events but reads
    /// and writes the same patch log as the main cycle.
    /// </summary>
    public void StartDownloadFirstPatchFile(bool RunDownload = false, bool Decompress = false)
    {
        StartCoroutine(DownloadFirstPatchFile(RunDownload, Decompress));
    }

    /// <summary>
    /// Downloads whatever DownloadFirstPatchFile queued; as with the main queue, a failed file
    /// stays at the head and is retried by the next call.
    /// </summary>
    public void StartDownloadFirstPatchABFile(bool Decompress = false)
    {
        StartCoroutine(DownloadFirstPatchABFile(Decompress));
    }

    /// <summary>  
    /// 对比本地所有文件与Bundle信息是否吻合
    /// </summary>  
    IEnumerator CheckBundleInfoFileDiff(bool RunDownload, bool Decompress)
    {
        // Full check: after dropping log records for bundles the server no longer lists, every
        // listed bundle is hashed on disk, so the result does not depend on the log being
        // accurate.
        Debug.Log(string.Format("CheckBundleInfoFileDiff:R[{0}]D[{1}]", RunDownload, Decompress));



        // Reloads the log from disk so the comparison starts from what was actually recorded,
        // including records appended one by one during earlier downloads.
        ReadPatchLogFile(SavePath + PatchLogFileName, PatchLogs);

        // The queue is rebuilt from scratch on every check; files left over from an interrupted
        // download are found again by the comparison.
        if (Downloadlist == null)
        {
            Downloadlist = new Queue<BundleFileInfo>();
        }
        else
        {
            Downloadlist.Clear();
        }



        // The first worker thread removes log records, and their local files, for bundles that are
        // absent from the freshly downloaded list.
        Thread tComparePatchLog = new Thread(ThreadComparePatchLog);
        tComparePatchLog.Name = "ThreadComparePatchLog";
        tComparePatchLog.IsBackground = true;
        tComparePatchLog.Start();

        // Polls once per frame until the thread state includes Stopped, so the following step runs
        // only after the worker has finished with PatchLogs and Downloadlist.
        while ((tComparePatchLog.ThreadState & ThreadState.Stopped) != ThreadState.Stopped)
        {
            yield return null;
        }



        //子线程模拟Check阻塞处理  
        Thread tCompareLocalFile = new Thread(ThreadCompareLocalFile);
        // The second worker hashes every listed file; missing files and MD5 mismatches are queued,
        // and files that match get a fresh log record.
        tCompareLocalFile.Name = "ThreadCompareFile";
        tCompareLocalFile.IsBackground = true;
        tCompareLocalFile.Start();

        while ((tCompareLocalFile.ThreadState & ThreadState.Stopped) != ThreadState.Stopped)
        {
            yield return null;
        }



        // Rewrites the whole log from the table the workers corrected, so removed or mismatched
        // entries disappear from disk before any download begins.
        WritePatchLogFile(SavePath + PatchLogFileName, PatchLogs);



        // TotalBundle is fixed here and is later combined with the shrinking queue length to
        // report progress.
        TotalBundle = Downloadlist.Count;
        Debug.Log("Total need to download:" + Downloadlist.Count);
        OnDownloadBundleInfoFileCompleted(TotalBundle);



        // Without RunDownload the caller decides when to call StartDownloadAssetBundleFile, for
        // example after showing the count passed to the completed event.
        if (RunDownload)
        {
            StartCoroutine(DownloadAssetBundleFile(Decompress));
        }
    }

    /// <summary>  
    /// 只要PatchLog里面的版本信息全对的上，就只检查ResBundle
    /// </summary>  
    IEnumerator CheckPatchLogFileDiff(bool RunDownload, bool Decompress)
    {
        // Fast check: trusts the log, so a bundle is queued only when it has no record or its
        // recorded MD5 differs from the list; files on disk are not hashed.
        Debug.Log(string.Format("CheckPatchLogFileDiff:R[{0}]D[{1}]", RunDownload, Decompress));



        ReadPatchLogFile(SavePath + PatchLogFileName, PatchLogs);

        if (Downloadlist == null)
        {
            Downloadlist = new Queue<BundleFileInfo>();
        }
        else
        {
            Downloadlist.Clear();
        }



        Thread tComparePatchLog = new Thread(ThreadComparePatchLog);
        tComparePatchLog.Name = "ThreadComparePatchLog";
        tComparePatchLog.IsBackground = true;
        tComparePatchLog.Start();

        while ((tComparePatchLog.ThreadState & ThreadState.Stopped) != ThreadState.Stopped)
        {
            yield return null;
        }



        //子线程模拟Check阻塞处理  
        bool noPatchLog = PatchLogs.Count == 0;
        // This worker compares the list against the log; with an empty log it queues nothing, and
        // the step below handles that case.
        Thread tComparePatchLogFile = new Thread(ThreadComparePatchLogFile);
        tComparePatchLogFile.Name = "ThreadComparePatchLogFile";
        tComparePatchLogFile.IsBackground = true;
        tComparePatchLogFile.Start();

        while ((tComparePatchLogFile.ThreadState & ThreadState.Stopped) != ThreadState.Stopped)
        {
            yield return null;
        }



        // noPatchLog was taken after stale records were pruned, so a log that held only bundles
        // the server dropped counts as empty, and every listed bundle is then queued.
        if (noPatchLog)
        {
            //如果没有PatchLog，就把Info信息全部下一遍
            foreach (KeyValuePair<string, BundleFileInfo> bundleInfo in bundleInfos)
            {
                Downloadlist.Enqueue(bundleInfo.Value);
            }
        }



        // Persists the records removed for MD5 mismatches, so if the app stops mid-download those
        // bundles are still seen as needing download next time.
        WritePatchLogFile(SavePath + PatchLogFileName, PatchLogs);



        TotalBundle = Downloadlist.Count;
        Debug.Log("Total need to download:" + Downloadlist.Count);
        OnDownloadBundleInfoFileCompleted(TotalBundle);



        if (RunDownload)
        {
            StartCoroutine(DownloadAssetBundleFile(Decompress));
        }
    }



    /// <summary>  
    /// 下载BundleInfoFile
    /// </summary>  
    IEnumerator DownloadBundleInfoFile(bool RunDownload, bool FullCheck, bool Decompress)
    {
        // Waits for Unity's Caching system to report ready before any network work; the other
        // download coroutines begin with the same wait.
        while (!Caching.ready)
        {
            yield return null;
        }

        // The list is rebuilt on each call, so bundles dropped from the server's list are not
        // carried over from a previous run.
        if (bundleInfos == null)
        {
            bundleInfos = new Dictionary<string, BundleFileInfo>();
        }
        else
        {
            bundleInfos.Clear();
        }



        // The list URL is ServerUrl, then TargetName, a slash and bundleInfoFileName, which is the
        // same folder scheme the bundle downloads use.
        string path = ServerUrl + TargetName + "/" + bundleInfoFileName;
        using (WWW www = new WWW(path))
        {
            yield return www;

            // On a network error the error event fires and the coroutine ends without comparing,
            // leaving bundleInfos empty.
            if (www.error != null)
            {
                OnDownloadBundleInfoFileError();
                Debug.LogError("Download " + bundleInfoFileName + " Error!");
                yield break;
            }

            if (www.isDone)
            {
                // The body is parsed as a JSON array of BundleFileInfo and keyed by BundleName;
                // Dictionary.Add throws on a repeated name, which ends the coroutine before any
                // comparison.
                List<BundleFileInfo> JsonInfos = JsonMapper.ToObject<List<BundleFileInfo>>(www.text);
                foreach (BundleFileInfo data in JsonInfos)
                {
                    bundleInfos.Add(data.BundleName, data);
                }

                Debug.Log("Download " + bundleInfoFileName + " Completed!");
            }

            www.Dispose();
        }

        // Asks Unity to unload unused assets and forces a garbage collection once the request is
        // disposed, before the comparison work starts.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();



        //对比本地所有文件
        if (FullCheck)
        {
            // The comparison runs as a nested coroutine, so this one finishes when the check
            // completes; a chained download is started separately and is not awaited here.
            yield return StartCoroutine(CheckBundleInfoFileDiff(RunDownload, Decompress));
        }
        else
        {
            yield return StartCoroutine(CheckPatchLogFileDiff(RunDownload, Decompress));
        }
    }

    /// <summary>  
    /// 根据BundleInfo里面的信息下载正式AssetBundleBundle
    /// </summary>  
    IEnumerator DownloadAssetBundleFile(bool Decompress)
    {
        // Downloads one queued bundle per call and then starts itself again, so the queue is
        // drained file by file; the chain stops when the queue is empty or a file fails.
        while (!Caching.ready)
        {
            yield return null;
        }



        //回调下载进度函数
        OnDownloadListProgress(TotalBundle - Downloadlist.Count);
        // Progress counts finished files: with TotalBundle 5 and 3 still queued, the callback
        // above and this log both report 2.
        Debug.Log(string.Format("DownloadList Progress:{0}/{1}", TotalBundle - Downloadlist.Count, TotalBundle));



        // Peek rather than Dequeue keeps the current file at the head of the queue until it has
        // been saved and logged.
        if (Downloadlist.Count > 0)
        {
            CurFileInfo = Downloadlist.Peek();
        }
        else
        {
            OnDownloadAssetBundlesCompleted();
            Debug.Log("Download AssetBundles Completed!");
            yield break;
        }



        // Rejects a target whose DirectoryName or BundleName resolves outside SavePath/TargetName;
        // the file stays queued and the chain stops with the error event.
        if (!IsInsideSaveFolder(SavePath + TargetName + "/" + CurFileInfo.DirectoryName + "/" + CurFileInfo.BundleName + CurFileInfo.BundleExtension))
        {
            OnDownloadAssetBundleError();
            Debug.LogError("Invalid bundle path:" + CurFileInfo.BundleName);
            yield break;
        }

        // The server path mirrors the local layout: TargetName/DirectoryName/BundleName plus
        // BundleExtension under ServerUrl.
        string path = ServerUrl + TargetName + "/" + CurFileInfo.DirectoryName + "/" + CurFileInfo.BundleName + CurFileInfo.BundleExtension;
        WWW www = new WWW(path);



        // Polls once per frame, logging progress, and leaves the loop early when the request
        // reports an error.
        while (!www.isDone)
        {
            Debug.Log(string.Format("BundleName:{0},Size:{1},Progress:{2}", CurFileInfo.BundleName, CurFileInfo.Size, www.progress));

            if (www.error != null)
            {
                break;
            }

            yield return 1;
        }



        // A failed request ends the chain with the file still at the head of the queue, so no log
        // record is written for it.
        if (www.error != null)
        {
            OnDownloadAssetBundleError();
            Debug.Log("Download error:" + www.url + "\n" + www.error);
            yield break;
        }



        if (www.isDone)
        {
            Debug.Log(string.Format("BundleName:{0},Size:{1},Progress:{2}", CurFileInfo.BundleName, CurFileInfo.Size, www.progress));

            // With Decompress the bytes go to LZMAHelper on a worker thread together with the
            // target path, and the coroutine waits for that thread; otherwise the bytes are
            // written as they are.
            if (Decompress)
            {
                MemoryStream ms = new MemoryStream(www.bytes);

                object[] args = new object[] { ms, SavePath + TargetName + "/" + CurFileInfo.DirectoryName + "/" + CurFileInfo.BundleName + CurFileInfo.BundleExtension };
                Thread tDecompress = new Thread(ThreadDecompressFileLZMA);
                tDecompress.Name = "ThreadDecompressFileLZMA";
                tDecompress.IsBackground = true;
                tDecompress.Start(args);

                while ((tDecompress.ThreadState & ThreadState.Stopped) != ThreadState.Stopped)
                {
                    yield return null;
                }

                ms.Close();
            }
            else
            {
                string fileName = SavePath + TargetName + "/" + CurFileInfo.DirectoryName + "/" + CurFileInfo.BundleName + CurFileInfo.BundleExtension;
                IOTools.DirectoryExists(fileName);

                // FileMode.Create truncates any older copy of the bundle before the new bytes are
                // written.
                FileStream fs = new FileStream(fileName, FileMode.Create);
                BinaryWriter binWrite = new BinaryWriter(fs);
                binWrite.Write(www.bytes);
                binWrite.Close();
                fs.Close();

                iOSSetNoBackupFlag(fileName);
            }



            // The log record is appended only after the file is written, so a record implies the
            // file finished; ReadPatchLogFile keeps the last record for a name, so this appended
            // one overrides any earlier entry.
            WritePatchLog(SavePath + PatchLogFileName, CurFileInfo.BundleName, CurFileInfo.BundleExtension, CurFileInfo.DirectoryName, CurFileInfo.MD5);



            Debug.Log("Download " + CurFileInfo.BundleName + " Completed!");
            // Removing the head only at this point makes the next call move on to the following
            // file.
            Downloadlist.Dequeue();
        }



        www.Dispose();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();



        // Recursion through StartCoroutine: each file adds one nested coroutine, and the outermost
        // one finishes only when the last one does.
        yield return StartCoroutine(DownloadAssetBundleFile(Decompress));
    }

    /// <summary>  
    /// 下载FirstPatchFile
    /// </summary>  
    IEnumerator DownloadFirstPatchFile(bool RunDownload, bool Decompress)
    {
        // Fetches the first-patch list and queues each entry that the log lacks or records with a
        // different MD5; unlike the main check, no local file is hashed and no record is pruned
        // for entries missing from this list.
        while (!Caching.ready)
        {
            yield return null;
        }



        // Reads the shared log fresh, so records written by the main cycle count here too.
        ReadPatchLogFile(SavePath + PatchLogFileName, PatchLogs);



        if (firstInfos == null)
        {
            firstInfos = new Dictionary<string, BundleFileInfo>();
        }
        else
        {
            firstInfos.Clear();
        }

        if (FirstPatchList == null)
        {
            FirstPatchList = new Queue<BundleFileInfo>();
        }
        else
        {
            FirstPatchList.Clear();
        }



        string path = ServerUrl + TargetName + "/" + firstPatchFileName;
        using (WWW www = new WWW(path))
        {
            yield return www;

            if (www.error != null)
            {
                OnDownloadFirstPatchFileError();
                Debug.LogError("Download " + firstPatchFileName + " Error!");
                yield break;
            }

            if (www.isDone)
            {
                List<BundleFileInfo> JsonInfos = JsonMapper.ToObject<List<BundleFileInfo>>(www.text);
                foreach (BundleFileInfo data in JsonInfos)
                {
                    // A repeated BundleName throws here, just as it does for the main list.
                    firstInfos.Add(data.BundleName, data);
                }



                // Entries with a matching record are skipped; on a mismatch the old record is
                // dropped so the log no longer claims the outdated file.
                foreach (KeyValuePair<string, BundleFileInfo> patchInfo in firstInfos)
                {
                    PatchLogInfo PatchLog = new PatchLogInfo();

                    // TryGetValue sets PatchLog to null when the name is missing, replacing the
                    // new object above, which is what lets the null test detect missing records.
                    PatchLogs.TryGetValue(patchInfo.Key, out PatchLog);

                    if (PatchLog == null)
                    {
                        //缺失, 记录入List
                        FirstPatchList.Enqueue(patchInfo.Value);
                    }
                    else if (!string.Equals(patchInfo.Value.MD5, PatchLog.MD5))
                    {
                        //MD5不同, 记录入List
                        FirstPatchList.Enqueue(patchInfo.Value);

                        //删除原有的PatchLog
                        PatchLogs.Remove(patchInfo.Key);
                    }
                }



                // Rewrites the log before downloading, so a bundle whose record was dropped above
                // is queued again if the app stops before its download finishes.
                WritePatchLogFile(SavePath + PatchLogFileName, PatchLogs);
                TotalFirstPatch = FirstPatchList.Count;



                Debug.Log("Download " + firstPatchFileName + " Completed!");
                OnDownloadFirstPatchFileCompleted(TotalFirstPatch);



                // The download is started but not awaited, so this coroutine finishes right after
                // the queue is built.
                if (RunDownload)
                {
                    StartCoroutine(DownloadFirstPatchABFile(Decompress));
                }
            }

            www.Dispose();
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>  
    /// 根据BundleInfo里面的信息下载补丁AssetBundleBundle
    /// </summary>  
    IEnumerator DownloadFirstPatchABFile(bool Decompress)
    {
        // Same one-file-per-call chain as DownloadAssetBundleFile, driven by FirstPatchList and
        // TotalFirstPatch and reporting through the first-patch events.
        while (!Caching.ready)
        {
            yield return null;
        }



        //回调下载进度函数
        OnFirstPatchListProgress(TotalFirstPatch - FirstPatchList.Count);
        // With TotalFirstPatch 4 and 1 entry left, progress reports 3.
        Debug.Log(string.Format("FirstPatchList Progress:{0}/{1}", TotalFirstPatch - FirstPatchList.Count, TotalFirstPatch));



        if (FirstPatchList.Count > 0)
        {
            CurFileInfo = FirstPatchList.Peek();
        }
        else
        {
            OnDownloadFirstPatchABCompleted();
            Debug.Log("Download PatchTips Finished!");
            yield break;
        }



        // A path outside the save folder stops the chain with OnDownloadFirstPatchABError and
        // leaves the entry queued.
        if (!IsInsideSaveFolder(SavePath + TargetName + "/" + CurFileInfo.DirectoryName + "/" + CurFileInfo.BundleName + CurFileInfo.BundleExtension))
        {
            OnDownloadFirstPatchABError();
            Debug.LogError("Invalid bundle path:" + CurFileInfo.BundleName);
            yield break;
        }

        string path = ServerUrl + TargetName + "/" + CurFileInfo.DirectoryName + "/" + CurFileInfo.BundleName + CurFileInfo.BundleExtension;
        WWW www = new WWW(path);



        while (!www.isDone)
        {
            Debug.Log(string.Format("BundleName:{0},Size:{1},Progress:{2}", CurFileInfo.BundleName, CurFileInfo.Size, www.progress));

            if (www.error != null)
            {
                break;
            }

            yield return 1;
        }



        // Errors end the chain without logging or dequeuing the file.
        if (www.error != null)
        {
            OnDownloadFirstPatchABError();
            Debug.Log("Download error:" + www.url + "\n" + www.error);
            yield break;
        }



        if (www.isDone)
        {
            Debug.Log(string.Format("BundleName:{0},Size:{1},Progress:{2}", CurFileInfo.BundleName, CurFileInfo.Size, www.progress));

            if (Decompress)
            {
                MemoryStream ms = new MemoryStream(www.bytes);

                object[] args = new object[] { ms, SavePath + TargetName + "/" + CurFileInfo.DirectoryName + "/" + CurFileInfo.BundleName + CurFileInfo.BundleExtension };
                Thread tDecompress = new Thread(ThreadDecompressFileLZMA);
                tDecompress.Name = "ThreadDecompressFileLZMA";
                tDecompress.IsBackground = true;
                tDecompress.Start(args);

                while ((tDecompress.ThreadState & ThreadState.Stopped) != ThreadState.Stopped)
                {
                    yield return null;
                }

                ms.Close();
            }
            else
            {
                string fileName = SavePath + TargetName + "/" + CurFileInfo.DirectoryName + "/" + CurFileInfo.BundleName + CurFileInfo.BundleExtension;
                IOTools.DirectoryExists(fileName);

                FileStream fs = new FileStream(fileName, FileMode.Create);
                BinaryWriter binWrite = new BinaryWriter(fs);
                binWrite.Write(www.bytes);
                binWrite.Close();
                fs.Close();

                iOSSetNoBackupFlag(fileName);
            }



            // Written to the same log the main cycle reads, so the main fast check treats this
            // bundle as installed if its MD5 matches the main list.
            WritePatchLog(SavePath + PatchLogFileName, CurFileInfo.BundleName, CurFileInfo.BundleExtension, CurFileInfo.DirectoryName, CurFileInfo.MD5);



            Debug.Log("Download " + CurFileInfo.BundleName + " Completed!");
            FirstPatchList.Dequeue();
        }



        www.Dispose();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();



        // Starts the next file; the recursion depth grows by one for each downloaded file.
        yield return StartCoroutine(DownloadFirstPatchABFile(Decompress));
    }



    /// <summary>  
    /// 读取AssetBundle版本信息
    /// </summary>  
    void ReadPatchLogFile(string path, Dictionary<string, PatchLogInfo> PatchLogs)
    {
        if (PatchLogs == null)
        {
            PatchLogs = new Dictionary<string, PatchLogInfo>();
        }
        else
        {
            PatchLogs.Clear();
        }



        String line;

        // A missing file leaves the table empty, which the callers treat as having no installed
        // bundles.
        if (File.Exists(path))
        {
            StreamReader sr = new StreamReader(path);
            try
            {
                // Records are four lines in a fixed order: BundleName, BundleExtension,
                // DirectoryName, MD5. Lines not starting with BundleName:, such as the blank
                // separators WritePatchLogFile adds, are skipped.
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.StartsWith("BundleName:"))
                    {
                        string BundleName = line.Substring("BundleName:".Length);
                        PatchLogInfo PatchLog = new PatchLogInfo();
                        PatchLog.BundleName = BundleName;

                        // Each following field must be on the very next line; if it is missing or
                        // out of order, an error is logged, the field stays unset and the line
                        // that was read is used up.
                        line = sr.ReadLine();
                        if (line != null && line.StartsWith("BundleExtension:"))
                        {
                            PatchLog.BundleExtension = line.Substring("BundleExtension:".Length);
                        }
                        else
                        {
                            Debug.LogError("CreateAssetBundles.cs: Error reading bundle control file! - Delete the current control file to start over");
                        }

                        line = sr.ReadLine();
                        if (line != null && line.StartsWith("DirectoryName:"))
                        {
                            PatchLog.DirectoryName = line.Substring("DirectoryName:".Length);
                        }
                        else
                        {
                            Debug.LogError("CreateAssetBundles.cs: Error reading bundle control file! - Delete the current control file to start over");
                        }

                        line = sr.ReadLine();
                        if (line != null && line.StartsWith("MD5:"))
                        {
                            PatchLog.MD5 = line.Substring("MD5:".Length);
                        }
                        else
                        {
                            Debug.LogError("CreateAssetBundles.cs: Error reading bundle control file! - Delete the current control file to start over");
                        }

                        // A later record for the same name replaces an earlier one, so entries
                        // appended by WritePatchLog after a full rewrite take precedence.
                        if (PatchLogs.ContainsKey(BundleName))
                        {
                            PatchLogs[BundleName] = PatchLog;
                        }
                        else
                        {
                            PatchLogs.Add(BundleName, PatchLog);
                        }
                    }
                }
            }
            catch (IOException ex)
            {
                // After an IOException the records parsed so far are kept and the reader is
                // closed.
                Debug.Log(ex.Message);
            }
            sr.Close();
        }
    }

    /// <summary>  
    /// 记录AssetBundle版本信息
    /// </summary>  
    void WritePatchLog(string path, string BundleName, string BundleExtension, string DirectoryName, string MD5)
    {
        //如果该文件从不存在到存在，因该要重写所有数据
        IOTools.DirectoryExists(path);

        // Opens in append mode, so each download adds one four-line record without rewriting the
        // rest; no blank separator is written, and the reader does not need one.
        StreamWriter Setting_Writer = new StreamWriter(path, true);



        Setting_Writer.WriteLine("BundleName:" + BundleName);
        Setting_Writer.WriteLine("BundleExtension:" + BundleExtension);
        Setting_Writer.WriteLine("DirectoryName:" + DirectoryName);
        Setting_Writer.WriteLine("MD5:" + MD5);



        Setting_Writer.Close();



        iOSSetNoBackupFlag(path);
    }

    /// <summary>  
    /// 记录AssetBundle版本信息
    /// </summary>  
    void WritePatchLogFile(string path, Dictionary<string, PatchLogInfo> PatchLogs)
    {
        //如果该文件从不存在到存在，因该要重写所有数据
        IOTools.DirectoryExists(path);

        // Opens without append, replacing the whole log with the table's current contents, one
        // record per entry followed by a blank line.
        StreamWriter Setting_Writer = new StreamWriter(path);



        foreach (KeyValuePair<string, PatchLogInfo> PatchLog in PatchLogs)
        {
            // The dictionary key is written as BundleName, so on the next read the key, not the
            // record's own BundleName field, names the entry.
            Setting_Writer.WriteLine("BundleName:" + PatchLog.Key);
            Setting_Writer.WriteLine("BundleExtension:" + PatchLog.Value.BundleExtension);
            Setting_Writer.WriteLine("DirectoryName:" + PatchLog.Value.DirectoryName);
            Setting_Writer.WriteLine("MD5:" + PatchLog.Value.MD5);
            Setting_Writer.WriteLine();
        }



        Setting_Writer.Write(string.Empty);
        Setting_Writer.Close();



        iOSSetNoBackupFlag(path);
    }



    /// <summary>  
    /// 解压下载的压缩文件
    /// </summary>  
    void ThreadDecompressFileLZMA(object values)
    {
        // Receives a two-element array from the download coroutines: the MemoryStream holding the
        // downloaded bytes and the target file path.
        object[] args = (object[])values;
        LZMAHelper.DecompressFileLZMA((MemoryStream)args[0], (string)args[1]);
    }



    /// <summary>  
    /// 对比本地所有文件与Bundle信息是否吻合
    /// </summary>  
    void ThreadComparePatchLog()
    {
        // Runs on a worker thread and removes log records for names that are missing from
        // bundleInfos.
        Debug.Log("ThreadComparePatchLog");

        if (PatchLogs.Count > 0)
        {
            // Iterates backwards over a copy of the keys, because records are removed from
            // PatchLogs inside the loop and that would break enumeration of the live key
            // collection.
            List<string> keyList = new List<string>(PatchLogs.Keys);
            for (int i = keyList.Count - 1; i >= 0; i--)
            {
                BundleFileInfo BundleInfo = new BundleFileInfo();
                // TryGetValue sets BundleInfo to null when the name is not in the server list,
                // discarding the placeholder object.
                bundleInfos.TryGetValue(keyList[i], out BundleInfo);

                if (BundleInfo == null)
                {
                    //如果文件版本里面找不到,就移除
                    PatchLogInfo PatchLog = PatchLogs[keyList[i]];
                    // The deletion target is built from the record's DirectoryName and BundleName
                    // and is deleted only when it resolves inside SavePath/TargetName.
                    string removeFile = SavePath + TargetName + "/" + PatchLog.DirectoryName + "/" + PatchLog.BundleName;
                    if (IsInsideSaveFolder(removeFile))
                    {
                        IOTools.DeleteFile(removeFile);
                    }
                    // The record is removed even when the path check fails, so the name is not
                    // compared again.
                    PatchLogs.Remove(keyList[i]);

                    Debug.Log("Remove:" + keyList[i]);
                }
            }
        }
    }

    void ThreadComparePatchLogFile()
    {
        //子线程所要执行的算法
        Debug.Log("ThreadComparePatchLogFile");

        // With an empty log nothing is queued here; CheckPatchLogFileDiff then queues the whole
        // list itself.
        if (PatchLogs.Count > 0)//直接跳过，如果没有记录文件就使用传统方式对比
        {
            foreach (KeyValuePair<string, BundleFileInfo> BundleInfo in bundleInfos)
            {
                PatchLogInfo PatchLog = new PatchLogInfo();
                // A null record means the bundle was never downloaded; a differing MD5 means the
                // list names a different file, so the bundle is queued and its stale record
                // removed.
                PatchLogs.TryGetValue(BundleInfo.Key, out PatchLog);

                if (PatchLog == null)
                {
                    //为空加入下载列表
                    Downloadlist.Enqueue(BundleInfo.Value);
                }
                else
                {
                    if (!string.Equals(BundleInfo.Value.MD5, PatchLog.MD5))
                    {
                        //删除原有的PatchLog
                        Downloadlist.Enqueue(BundleInfo.Value);
                        PatchLogs.Remove(BundleInfo.Key);
                    }
                }
            }
        }
    }

    void ThreadCompareLocalFile()
    {
        //子线程所要执行的算法
        Debug.Log("ThreadCompareLocalFile");

        // Visits every listed bundle and builds the same local path that the downloaders write to.
        foreach (KeyValuePair<string, BundleFileInfo> BundleInfo in bundleInfos)
        {
            //开始验证本地文件是否有缺失或者损坏的！
            string fileName = SavePath + TargetName + "/" + BundleInfo.Value.DirectoryName + "/" + BundleInfo.Value.BundleName + BundleInfo.Value.BundleExtension;

            Debug.Log("Check File Path:" + fileName);

            if (!File.Exists(fileName))// 文件缺失，加入下载列表
            {
                Downloadlist.Enqueue(BundleInfo.Value);
            }
            else
            {
                //文件存在！验证完整性
                string NativeMD5 = FileMD5Helper.GenerateFileMD5Upper(fileName);//执行
                // string.Equals is ordinal and case-sensitive, so the list's MD5 must match the
                // helper's output exactly, letter case included; a file that differs is queued and
                // its record dropped.
                if (!string.Equals(BundleInfo.Value.MD5, NativeMD5))
                {
                    //如果文件不完整，重新下载
                    Downloadlist.Enqueue(BundleInfo.Value);
                    PatchLogs.Remove(BundleInfo.Key);//删除PatchLogs里相应信息
                }
                else
                {
                    // A verified file gets a record rebuilt from the list entry, so the log is
                    // repaired even for files that were never logged.
                    PatchLogInfo PatchLog = new PatchLogInfo();
                    PatchLog.BundleName = BundleInfo.Value.BundleName;
                    PatchLog.BundleExtension = BundleInfo.Value.BundleExtension;
                    PatchLog.DirectoryName = BundleInfo.Value.DirectoryName;
                    PatchLog.MD5 = BundleInfo.Value.MD5;

                    if (PatchLogs.ContainsKey(BundleInfo.Key))
                    {
                        PatchLogs[BundleInfo.Key] = PatchLog;
                    }
                    else
                    {
                        PatchLogs.Add(BundleInfo.Key, PatchLog);
                    }
                }
            }
        }
    }



    /// <summary>  
    /// 释放内存中的AssetBundle资源
    /// </summary>  
    public void ClearBundleData(bool all = false)
    {
        // Keys are copied into an array first because entries are removed while looping.
        string[] keys = new string[bundleDatas.Count];
        bundleDatas.Keys.CopyTo(keys, 0);

        foreach (string key in keys)
        {
            if (all)
            {
                // Unload(true) also destroys objects already loaded from the bundle, so callers
                // must not keep using them after a clear.
                bundleDatas[key].Unload(true);
                bundleDatas.Remove(key);
            }
            else
            {
                // Without all, the platform prefix is removed before checking the exclusions: the
                // key android_ui_font_pontafont32 becomes ui_font_pontafont32, which is listed, so
                // that bundle stays loaded.
                string BundleName = key.Replace(TargetName + "_", string.Empty);
                if (!ExcludeBundle.Contains(BundleName))
                {
                    bundleDatas[key].Unload(true);
                    bundleDatas.Remove(key);
                }
            }
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>  
    /// 获取本地AssetBundle主资源对象
    /// </summary>  
    public UnityEngine.Object GetAssetBundleMainAsset(string FolderName, string FileName, Type type = null)
    {
        // Builds the lookup key from TargetName read through Instance rather than from this
        // component: folder "/ui" and file "Font" give android_ui_Font, lowercased to
        // android_ui_font.
        string BundleName = Instance.TargetName + "_" + FolderName.TrimStart('/') + "_" + FileName;
        return GetAssetBundleMainAsset(BundleName.ToLower(), type);
    }

    /// <summary>  
    /// 获取本地AssetBundle主资源对象
    /// </summary>  
    public UnityEngine.Object GetAssetBundleMainAsset(string BundleName, Type type = null)
    {
        // Looks up the key exactly as given, without lowering it; a cached bundle is used first,
        // otherwise the file is read from disk, loaded and cached.
        Debug.Log("GetAssetBundleMainAsset:" + BundleName);

        UnityEngine.Object prefab = null;

        // Runs Resources.UnloadUnusedAssets on every lookup, before any load.
        Resources.UnloadUnusedAssets();

        AssetBundle assetBundle;
        bundleDatas.TryGetValue(BundleName, out assetBundle);

        BundleFileInfo bundleInfo = new BundleFileInfo();
        bundleInfos.TryGetValue(BundleName, out bundleInfo);

        if (assetBundle != null)
        {
            if (type == null)
            {
                // The asset loaded is the entry's FileName from the bundle list, not the bundle
                // name.
                prefab = assetBundle.Load(bundleInfo.FileName);
            }
            else
            {
                prefab = assetBundle.Load(bundleInfo.FileName, type);
            }
        }
        else if (bundleInfo != null)
        {
            // This path is rooted at Application.persistentDataPath directly rather than at
            // SavePath.
            string fileName = Application.persistentDataPath + "/" + TargetName + "/" + bundleInfo.DirectoryName + "/" + bundleInfo.BundleName + bundleInfo.BundleExtension;
            if (File.Exists(fileName))
            {
                byte[] stream = File.ReadAllBytes(fileName);
                // The bundle is built synchronously from the whole file, read into memory.
                AssetBundle bundle = AssetBundle.CreateFromMemoryImmediate(stream);

                if (bundle != null)
                {
                    if (type == null)
                    {
                        prefab = bundle.Load(bundleInfo.FileName);
                    }
                    else
                    {
                        prefab = bundle.Load(bundleInfo.FileName, type);
                    }

                    // Cached under the requested key, so later calls for the same name skip the
                    // disk read until ClearBundleData removes it.
                    bundleDatas.Add(BundleName, bundle);
                }
            }
        }

        // Returns null when the bundle is unknown, its file is absent or loading fails.
        return prefab;
    }

    /// <summary>  
    /// 验证AssetBundle
    /// </summary>  
    public bool CheckAssetBundle(string BundleName)
    {
        //由于Unity打包的时候会把文件名全部变为小写，这里暂时需要做个处理（末级文件夹不可能大写）  
        Debug.Log("CheckAssetBundle:" + BundleName);
        // Lowercased so the name matches the keys in bundleInfos.
        BundleName = BundleName.ToLower();



        //是否需要更新资源
        bool NeedUpdate = true;

        //本地资源信息
        BundleFileInfo bundleInfo = new BundleFileInfo();
        // Returns true, meaning an update is needed, unless the name is listed, its file exists
        // and its hash equals the listed MD5; an unlisted name also returns true.
        bundleInfos.TryGetValue(BundleName, out bundleInfo);

        if (bundleInfo != null)
        {
            //获取本地文件的AssetBundle
            string fileName = SavePath + TargetName + "/" + bundleInfo.DirectoryName + "/" + bundleInfo.BundleName + bundleInfo.BundleExtension;
            if (File.Exists(fileName))
            {
                //对比AssetBundle的md5与BundleInfo里的是否一致
                string NativeMD5 = FileMD5Helper.GenerateFileMD5Upper(fileName);
                if (string.Equals(bundleInfo.MD5, NativeMD5))
                {
                    NeedUpdate = false;
                }
            }
        }
        else
        {
            Debug.Log("Not " + BundleName + " AssetBundle!");
        }



        return NeedUpdate;
    }

    /// <summary>  
    /// 写入本地AssetBundle
    /// </summary>  
    public void DownloadAssetBundleAsync(string BundleName, Action<object, AsyncCompletedEventArgs> callback)
    {
        //由于Unity打包的时候会把文件名全部变为小写，这里暂时需要做个处理（末级文件夹不可能大写）  
        Debug.Log("DownloadAssetBundleAsync:" + BundleName);
        // Starts a WebClient download of one listed bundle straight to its local path and returns
        // at once; callback runs when WebClient reports completion.
        BundleName = BundleName.ToLower();



        //AssetBundle下载路径
        string DownloadPath = string.Empty;
        //AssetBundle本地存储路径
        string NativePath = string.Empty;



        //本地资源信息
        BundleFileInfo bundleInfo = new BundleFileInfo();
        // For an unlisted name, or a path outside the save folder, the method only logs, and the
        // callback is never attached or called.
        bundleInfos.TryGetValue(BundleName, out bundleInfo);

        if (bundleInfo != null)
        {
            //获取本地文件的AssetBundle
            DownloadPath = ServerUrl + TargetName + "/" + bundleInfo.DirectoryName + "/" + bundleInfo.BundleName + bundleInfo.BundleExtension;
            NativePath = SavePath + TargetName + "/" + bundleInfo.DirectoryName + "/" + bundleInfo.BundleName + bundleInfo.BundleExtension;



            if (!IsInsideSaveFolder(NativePath))
            {
                Debug.LogError("Invalid bundle path:" + BundleName);
                return;
            }

            IOTools.DirectoryExists(NativePath);

            // A new WebClient is created per call; the callback is wrapped in an
            // AsyncCompletedEventHandler, so it receives WebClient's sender and completion
            // arguments, including any error or cancellation.
            WebClient webClient = new WebClient();
            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(callback);
            webClient.DownloadFileAsync(new Uri(DownloadPath), NativePath);

            iOSSetNoBackupFlag(NativePath);
        }
        else
        {
            Debug.Log("Not " + BundleName + " AssetBundle!");
        }
    }

    /// <summary>
    /// Blocking variant: downloads one listed bundle on the calling thread and returns true only
    /// after DownloadFile has completed.
    /// </summary>
    public bool DownloadAssetBundle(string BundleName)
    {
        //成功标志
        bool bSuccess = false;

        //由于Unity打包的时候会把文件名全部变为小写，这里暂时需要做个处理（末级文件夹不可能大写）  
        Debug.Log("DownloadAssetBundle:" + BundleName);
        BundleName = BundleName.ToLower();



        //AssetBundle下载路径
        string DownloadPath = string.Empty;
        //AssetBundle本地存储路径
        string NativePath = string.Empty;



        //本地资源信息
        BundleFileInfo bundleInfo = new BundleFileInfo();
        bundleInfos.TryGetValue(BundleName, out bundleInfo);

        if (bundleInfo != null)
        {
            try
            {
                //获取本地文件的AssetBundle
                DownloadPath = ServerUrl + TargetName + "/" + bundleInfo.DirectoryName + "/" + bundleInfo.BundleName + bundleInfo.BundleExtension;
                NativePath = SavePath + TargetName + "/" + bundleInfo.DirectoryName + "/" + bundleInfo.BundleName + bundleInfo.BundleExtension;



                // Neither direct download writes a patch log record, so a later fast check still
                // queues these bundles unless a full check has recorded them.
                if (!IsInsideSaveFolder(NativePath))
                {
                    Debug.LogError("Invalid bundle path:" + BundleName);
                    return bSuccess;
                }

                IOTools.DirectoryExists(NativePath);

                WebClient webClient = new WebClient();
                webClient.DownloadFile(DownloadPath, NativePath);

                iOSSetNoBackupFlag(NativePath);

                bSuccess = true;
            }
            catch (WebException ex)
            {
                // Only WebException is caught and logged; the result stays false.
                Debug.LogError("DownloadAssetBundle:" + ex.ToString());
            }
        }
        else
        {
            Debug.Log("Not " + BundleName + " AssetBundle!");
        }

        //返回成功标志
        return bSuccess;
    }

    private bool IsInsideSaveFolder(string fileName)
    {
        try
        {
            // Both paths go through Path.GetFullPath, which collapses . and .. segments, so a
            // DirectoryName such as ../../x resolves above SavePath/TargetName and fails the
            // prefix test.
            string root = Path.GetFullPath(SavePath + TargetName + "/");
            string full = Path.GetFullPath(fileName);
            // Ordinal comparison against a root that ends with a separator, so a sibling folder
            // whose name merely starts with TargetName does not pass.
            return full.StartsWith(root, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            // Any exception from path resolution, such as one caused by invalid characters, counts
            // as outside.
            return false;
        }
    }

    private void iOSSetNoBackupFlag(string path)
    {
    }
}
