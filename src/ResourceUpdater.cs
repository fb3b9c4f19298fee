/*
 * Singleton download manager that queues requests in a PriorityQueue, rejects one whose file name
 * without extension is already queued, and runs one DownloadingProcess at a time in the
 * WorkingProcess coroutine. That coroutine picks a host from the dispatcher, starts the WWW, polls
 * IsDone each frame, notifies the caller, then frees and dequeues the process. A set of update
 * file names is loaded from PlayerPrefs on Awake and saved there on pause and quit. Static
 * properties report on the first of the two front queue entries not yet marked as handled.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;


public class ResourceUpdater : MonoBehaviour
{
    private static ResourceUpdater instance;

    /// <summary>
    /// PlayerPrefs key under which the update file names are stored, one per line.
    /// </summary>
    private const string UPDATE_FILE_LIST_KEY = "ResourceUpdater_UpdateFile";

    private HashSet<string> UpdateFileNames = new HashSet<string>();

   
    private string RootPath;

    private ResourceProviderDispatcher _providerDispacher;
    private PriorityQueue<DownloadingProcess> _queue;

    /// <summary>
    /// Only this many front entries are checked by GetNotWorkingProcess.
    /// </summary>
    private const int MAX_PROCESS_QUEUE_NUM = 2;

    /// <summary>
    /// Non-null while a download runs; WorkingProcess refuses to start another.
    /// </summary>
    private DownloadingProcess _currentWorkingProcess;

    /// <summary>
    /// Every request gets this priority, so the queue runs them in the order they were added.
    /// </summary>
    private const int DEFAULT_PRIORITY = 1;

    private Dictionary<string, FileListInfoGenerator.FileInfoData> _currentFileList;

    private Dictionary<string, FileListInfoGenerator.FileInfoData> _newFileList;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A second updater is removed at once and returns before any field is set up.
            DestroyImmediate(this);
            return;
        }

        DontDestroyOnLoad(this);
        _queue = new PriorityQueue<DownloadingProcess>();
        _providerDispacher = new ResourceProviderDispatcher();
        _newFileList = new Dictionary<string, FileListInfoGenerator.FileInfoData>();
        LoadUpdateFileName();

    }

    public bool IsUpdateInfoReady { get; protected set; }

    public static int UpdatingFileCount
    {
        get
        {
            if (instance != null)
            {
                return instance.UpdateFileNames.Count;
            }

            return 0;
        }
    }

    public static float CurrentLoadingFileProgress
    {
        get
        {
            if (instance != null)
            {
                // Progress comes from the first of the two front entries with AlreadyWorked false;
                // it is 0 when there is none or its WWW doesn't exist yet.
                DownloadingProcess process = instance.GetNotWorkingProcess();

                if (process == null || process.WWWComponent == null) return 0;
                   

                return process.WWWComponent.progress;
            }

            return 0;
        }
    }
    public static string CurrentLoadingFileName
    {
        get
        {
            if (instance != null)
            {
                DownloadingProcess process = instance.GetNotWorkingProcess();

                if (process == null || process.WWWComponent == null) return "None";

                // Path.GetFileName keeps only the last segment of the request URL.
                return Path.GetFileName(process.WWWComponent.url);
            }

            return "None";
        }
    }

    public static bool IsUpdating
    {
        get
        {
            // UnityEngine.Object equality with null is true once the object is destroyed, so this
            // turns false even while the static field still holds it.
            return (instance != null && instance.Equals(null) == false);
        }
    }

    void OnDestroy()
    {
        // A count of 1 is taken to be this component alone; if the GameObject has nothing else and
        // no children, as with the one made by UpdateFile, it is destroyed too.
        if (GetComponents<MonoBehaviour>().Length == 1 && transform.childCount == 0)
        {
            Destroy(gameObject);
        }
    }


    public void Update()
    {
        if (_queue == null)
        {
            return;
        }
        if (_queue.Front == null)
        {
            return;
        }
    }

    public bool AddDownload(OnLoadFinish onFinish, string fileName)
    {
        // Defaults the flag to 0.
        return AddDownload(onFinish, 0, fileName);
    }

    public bool AddDownload(OnLoadFinish onFinish, int flag, string fileName)
    {
        // Defaults the release type to UnloadUnuse.
        return AddDownload(onFinish, flag, fileName, AssetbundleReleaseType.UnloadUnuse);
    }

    public bool AddDownload(OnLoadFinish onFinish, int flag, string fileName,AssetbundleReleaseType releaseFunc)
    {
        DownloadInfo info;

        info = new DownloadInfo();

        info.FileName = fileName;
        info.FileName = info.FileName.Replace("\\", "/");
        info.FileName = info.FileName.TrimStart('/');

        info.OnLoaded = onFinish;
        // Leaving the host null lets WorkingProcess take one from the dispatcher.
        info.Host = null;
        info.Flag = flag;

        DownloadingProcess process = new DownloadingProcess(info, releaseFunc);

        if (IsDuplicatedRequest(process))
        {
            CommonFunction.DebugMsg(" IsDuplicatedRequest : " + fileName);
            // A rejected request is not queued, and its callback is never called.
            return false;
        }

       _queue.Enqueue(process, DEFAULT_PRIORITY);


       return true;

    }

    /// <summary>
    /// 檢查是否下載佇列中有重複的下載請求
    /// </summary>
    /// <param name="checkProcess"></param>
    /// <returns></returns>
    public bool IsDuplicatedRequest(DownloadingProcess checkProcess)
    {
        {
            // 檢查是否下載佇列中有重複的檔名下載請求
            for (int i = 0; i < _queue.Count; i++)
            {
                // Item walks the queue in sorted order and also sees the entry that is
                // downloading.
                DownloadingProcess item = _queue.Item(i);

                if (item == null) continue;

                // For example "ui/icon.png" already queued makes "fx/icon.ab" a duplicate.
                if (item.NoExtFileName == checkProcess.NoExtFileName)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
	/// 重新建構檔名, 去掉副檔名
    /// 但路徑部份保留
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static string RestructuringFileName(string fileName)
    {
        string dirPath = Path.GetDirectoryName(fileName);
        string noExtFileName = Path.GetFileNameWithoutExtension(fileName);

        string result = string.Empty;

        if (!string.IsNullOrEmpty(dirPath))
        {
            // For example "ui/a.png" gives the directory from Path.GetDirectoryName, then '/',
            // then "a"; a bare "a.png" gives "a".
            result = dirPath + Path.AltDirectorySeparatorChar + noExtFileName;
        }
        else
        {
            result = noExtFileName;

        }

        return result;

    }

    private void FinishProcess(DownloadingProcess process)
    {
        if (process == null)
        {
            CommonFunction.DebugError(" FinishProcess : process == null");
            return;
        }

        // Frees the WWW first, then removes the process from the queue.
        process.FreeWWWComponent();
        _queue.Dequeue(process);
    }

    public DownloadingProcess GetNotWorkingProcess()
    {
        DownloadingProcess result = null;


        // Get two process data, and try it whether some one didnt work
        for (int i = 0; i < MAX_PROCESS_QUEUE_NUM; i++)
        {
            // Item returns null past the end, so a queue shorter than two entries is skipped
            // safely.
            result = _queue.Item(i);

            if (result == null) continue;
            // AlreadyWorked stays false until SetHandlingFlag is called on the process.
            if (result.AlreadyWorked == false)
            {
                return result;
            }

        }

        return null;
    }

    private IEnumerator WorkingProcess(DownloadingProcess process)
    {
        // C# forbids yield return inside a try that has a catch, so only the setup is guarded and
        // the polling loop runs outside it.
        try
        {
            // 安全控管, 特別檢查
            if (_currentWorkingProcess != null)
            {
                CommonFunction.DebugMsg(" WorkingProcess error. 下載檔案一次只限定一個");
                yield break;
            }

            if (process == null)
            {
                CommonFunction.DebugMsg(" process is null. ");
                yield break;
            }

            _currentWorkingProcess = process;

            DownloadInfo info = process.Info;

            if (info.Host == null)
            {
                // A host is chosen only when the request has none; the setter writes it into the
                // shared info.
                process.FileHost = _providerDispacher.Find(process.Info.FileName, process.Info.Version);
            }

            process.Work();

        }
        catch (Exception ex)
        {
            CommonFunction.DebugError("ResourceLoader.WorkingProcess. " + ex.Message);
        }

        while (!process.IsDone)
        {
            // The loop waits a frame each pass, whether or not a WWW exists.
            yield return null;
        }

        // Read before FinishProcess, while the WWW still exists and its error text can be
        // classified.
        if (process.GetErrorType != WWWErrorType.None) // 錯誤發生 , 
        {
            CommonFunction.DebugMsg(string.Format("下載失敗 : {0}  ,  略過處理 ", process.Info.FileName));
        }
        else
        {
            CommonFunction.DebugMsg(string.Format("下載完成 : {0}", process.URL));
        }

        // Notify must come first: FreeWWWComponent unloads the bundle and clears the WWW, after
        // which GetErrorType would report AccessFailed.
        process.NotifyCallers();
        FinishProcess(process);
        process = null;
        // Clearing the guard lets the next WorkingProcess start.
        _currentWorkingProcess = null;

      
    }

    public static void UpdateFile(FileServerGroup group, Dictionary<string, FileListInfoGenerator.FileInfoData> currentFileList)
    {
        if (instance == null)
        {
            // AddComponent runs Awake at once, which sets instance before the next line uses it.
            new GameObject("ResourceUpdater").AddComponent<ResourceUpdater>();
        }

       // A null group is logged and the earlier dispatcher config is kept.
       instance._providerDispacher.SetConfig(group);

       instance._currentFileList = currentFileList;

       if (instance._currentFileList == null)
       {
           // A null file list is replaced by an empty one, so later lookups need no null check.
           instance._currentFileList = new Dictionary<string, FileListInfoGenerator.FileInfoData>();
       }

        Debug.Log("instance.AddDownload(instance.OnUpdateInfoDownloaded, ResourceCenter.FILEPATH_XML_UPDATEINFO)");

    }

    public void OnUpdateInfoDownloaded(WWW www, WWWErrorType error, DownloadInfo info)
    {
    }


    public void UpdateFileLoaded(WWW www, WWWErrorType error, DownloadInfo info)
    {

    
    }

    private void AddUpdateFiles(List<FileListInfoGenerator.FileInfoData> fileInfo)
    {
      
    }

    private void OnUpdateFinished()
    {
        // Only the saved PlayerPrefs copy is cleared; Destroy then starts the GameObject cleanup
        // in OnDestroy.
        ClearUpdateFileName();
        Destroy(this);
    }


    void OnApplicationPause(bool pauseStatus)
    {
        // pauseStatus is ignored, so the names are saved both on pausing and on resuming.
        SaveUpdateFileName();
        
    }

    void OnApplicationQuit()
    {
        SaveUpdateFileName();
        
    }
  

    private void SaveUpdateFileName()
    {
        StringBuilder saveData = new StringBuilder();

        foreach (string name in UpdateFileNames)
        {
            // One name per line, the format LoadUpdateFileName reads.
            saveData.AppendLine(name);
        }

        PlayerPrefs.SetString(UPDATE_FILE_LIST_KEY, saveData.ToString());
        PlayerPrefs.Save();
    }

    private void LoadUpdateFileName()
    {
        string savedData = PlayerPrefs.GetString(UPDATE_FILE_LIST_KEY, string.Empty);

        if (string.IsNullOrEmpty(savedData) == false)
        {
            UpdateFileNames.Clear();

            StringReader reader = new StringReader(savedData);

            string data;

            // ReadLine returns null at the end, and the loop also stops at the first empty line.
            while (string.IsNullOrEmpty(data = reader.ReadLine()) == false)
            {
                data = data.Trim();

                if (string.IsNullOrEmpty(data)) continue;
                if (UpdateFileNames.Contains(data) == false)
                {
                    UpdateFileNames.Add(data);
                }
            }

        }
    
    }

    private void ClearUpdateFileName()
    {
        PlayerPrefs.SetString(UPDATE_FILE_LIST_KEY, string.Empty);
        PlayerPrefs.Save();
    }

   

    void OnGUI()
    {
        string savedData = PlayerPrefs.GetString(UPDATE_FILE_LIST_KEY, string.Empty);

        // The PlayerPrefs value is read again on every GUI event, and the box is sized to fit its
        // text.
        Vector2 v =  GUI.skin.box.CalcSize(new GUIContent(savedData));

        GUI.Box(new Rect(10, 110, (int)v.x, (int)v.y), savedData);

      
    }
}
