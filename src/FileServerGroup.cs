/*
 * Serializable file server configuration; the dispatcher picks a GameFile host from ServerList by
 * its Order.
 */
using System;
using System.Collections.Generic;

[Serializable()]
public class FileServerGroup
{
    public List<FileHostInfo> ServerList = new List<FileHostInfo>();

}

[Serializable()]
public class FileHostInfo
{
    public string RootPath;
    
    public string Name;
 
    public int Order;

    public FileHostKind Kind;

    public int PingValue;
}
