using System;
using UnityEngine;

/// <summary>
/// 归档管理器
/// </summary>
public class ArchiveManager
{
    /// <summary>
    /// 游戏信息数据
    /// </summary>
    public static String GameInfo
    {
        set { PlayerPrefs.SetString(GameConst.ARCHIVE_GAME_INFO, value); }
        // Returns an empty string when nothing has been saved, which JsonConvert reads as no info.
        get { return PlayerPrefs.GetString(GameConst.ARCHIVE_GAME_INFO, string.Empty); }
    }

    /// <summary>
    /// 静音
    /// </summary>
    public static bool Silence
    {
        set { PlayerPrefs.SetInt(GameConst.ARCHIVE_SILENCE, value ? 1 : 0); }
        // Stored as 1 or 0; any stored value other than 1 reads as not muted, and the default is
        // unmuted.
        get { return PlayerPrefs.GetInt(GameConst.ARCHIVE_SILENCE, 0) == 1; }
    }
    /// <summary>
    /// 当前分数
    /// </summary>
    public static int CurrentScore
    {
        set { PlayerPrefs.SetInt(GameConst.ARCHIVE_CURRENT_SCORE, value); }
        get { return PlayerPrefs.GetInt(GameConst.ARCHIVE_CURRENT_SCORE, 0); }
    }
    /// <summary>
    /// 最高分数
    /// </summary>
    public static int TopScore
    {
        set { PlayerPrefs.SetInt(GameConst.ARCHIVE_TOP_SCORE, value); }
        // Read with a default of 0, so a new player's best score starts at zero.
        get { return PlayerPrefs.GetInt(GameConst.ARCHIVE_TOP_SCORE, 0); }
    }

    /// <summary>
    /// 生命数
    /// </summary>
    public static int Hp
    {
        set { PlayerPrefs.SetInt(GameConst.ARCHIVE_HP, value); }
        // A fresh install starts with 2 lives, not 0.
        get { return PlayerPrefs.GetInt(GameConst.ARCHIVE_HP, 2); }
    }

}
