/*
 * Records the relative paths of download processes and refuses one that has already been recorded,
 * logging the repeat.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class DownloadingRecorder
{
    private List<string> _items;

    public DownloadingRecorder()
    {
        _items = new List<string>();
    }

    public bool AddItem(DownloadingProcess item)
    {
        // The key is RelatedPath, which includes the time-based query suffix built by
        // GetRelatedPath.
        string fileName = item.RelatedPath;

        // List.Contains is a linear scan over every recorded path.
        if (_items.Contains(fileName))
        {
            CommonFunction.DebugMsg("重複紀錄下載檔案 : " + fileName);
            return false;
        }
        _items.Add(fileName);



        return true;
    }

    public int ItemNum
    {
        get 
        {
           if (_items == null)
            {
                return 0;
            }
            return _items.Count;
        }
    }
        
    public void Clear()
    {
        _items.Clear();
    }

}
