/*
 * Chooses the file host used for downloads. SetConfig keeps the server group and picks, among
 * GameFile hosts, one with the lowest Order, at random when several share it. Find returns that
 * host whatever the file name and version, so it is null until SetConfig has run.
 */
using UnityEngine;
using System.Collections.Generic;


class ResourceProviderDispatcher
{

    private FileServerGroup _fileServerGroup;

    private FileHostInfo _defaultGameFile;

    public ResourceProviderDispatcher()
    {
        _defaultGameFile  = null;

    }

    public FileHostInfo Find(string fileName, int version)
    { 
        // The file name and version are not used; every file goes to the same host.
        return _defaultGameFile; 
    }
    
    internal void SetConfig(FileServerGroup config)
    {
        // A null config is logged and the earlier host and config are kept.
        if (config == null)
        {
            CommonFunction.DebugMsg("ResourceProviderDispatcher config = null");
            return;
        }

        _fileServerGroup = config;
        _defaultGameFile = null;

        // 過濾出可用的檔案伺服器

        List<FileHostInfo> pickups = new List<FileHostInfo>();


        // pickups always holds every GameFile host seen so far that shares the lowest Order; for
        // Orders 2, 1, 1 it ends as the second and third hosts.
        for (int i = 0; i < _fileServerGroup.ServerList.Count; i++)
        {
            if (_fileServerGroup.ServerList[i].Kind == FileHostKind.GameFile)
            {
                if (_defaultGameFile == null)
                { 
                    _defaultGameFile = _fileServerGroup.ServerList[i];
                    pickups.Clear();
                    pickups.Add(_defaultGameFile);
                }
                else if (_defaultGameFile.Order > _fileServerGroup.ServerList[i].Order)
                {
                    _defaultGameFile = _fileServerGroup.ServerList[i];
                    pickups.Clear();
                    pickups.Add(_defaultGameFile);
                }
                else if (_defaultGameFile.Order == _fileServerGroup.ServerList[i].Order)
                {
                    pickups.Add(_fileServerGroup.ServerList[i]);
                }
            }
        }

        // The int overload of Random.Range excludes its maximum, so any index from 0 to Count-1
        // can be chosen; at least one GameFile host is required.
        _defaultGameFile = pickups[Random.Range(0, pickups.Count)];

        CommonFunction.DebugMsg("_defaultGameFile : " + _defaultGameFile.Name);


    }

    /// <summary>
    /// Turns true after the first non-null SetConfig.
    /// </summary>
    public bool IsConfigReady
    {
        get { return _fileServerGroup != null; }
    }

}
