using AssetLib.DesignData;
using System;

// 游戏配置文件解析类
public class ConfigDef : DataDefinition
{
    /// <summary>
    /// 客户端游戏版本信息节点
    /// </summary>
    public GameConfig game;

    /// <summary>
    /// 游戏服务器信息节点
    /// </summary>
    public ServerConfig server;

    /// <summary>
    /// Google服务信息节点
    /// </summary>
    public ServiceConfig serivce;

    /// <summary>
    /// 补丁下载服务器信息节点
    /// </summary>
    public PatchServerConfig patch;
}

/// <summary>
/// 客户端游戏版本信息
/// </summary>
[Serializable]
public class GameConfig
{
    /// <summary>
    /// 当前客户端游戏版本信息节点
    /// </summary>
    public string version;
}

/// <summary>
/// 服务器信息节点
/// </summary>
[Serializable]
public class ServerConfig
{
    /// <summary>
    /// 游戏服务器地址节点
    /// </summary>
    public string url;
}

/// <summary>
/// Google服务信息节点
/// </summary>
[Serializable]
public class ServiceConfig
{
    /// <summary>
    /// Google服务器名
    /// </summary>
    public string name;
}

/// <summary>
/// 补丁下载服务器信息节点
/// </summary>
[Serializable]
public class PatchServerConfig
{
    /// <summary>
    /// 补丁下载服务器地址
    /// </summary>
    public string url;
}
