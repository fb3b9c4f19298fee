/*
 * Serializable list of files, each item holding one file path string that starts empty.
 */
using System.Collections.Generic;
using System;
using System.IO;


[Serializable()]
public class PreDownloadList
{
    public List<PreDownloadItem> Items = new List<PreDownloadItem>();
    
}
[Serializable()]
public class PreDownloadItem
{
    public string File = string.Empty;
     
}
