using System;

public class NotiConst {
    /// <summary>
    /// 启动游戏消息通知
    /// </summary>
    public const String START_UP = "StartUp";
    /// <summary>
    /// 派发逻辑消息通知
    /// </summary>
    public const String DISPATCH_MESSAGE = "DispatchMessage";
    /// <summary>
    /// 更新逻辑消息通知
    /// </summary>
    public const String UPDATE_MESSAGE = "UpdateMessage";
    /// <summary>
    /// 解压缩进度通知
    /// </summary>
    public const String UPDATE_EXTRACT = "UpdateExtract";
    /// <summary>
    /// 下载进度通知
    /// </summary>
    public const String UPDATE_DOWNLOAD = "UpdateDownload";
    /// <summary>
    /// 更新进度通知
    /// </summary>
    public const String UPDATE_PROGRESS = "UpdateProgress";
}
