/*
 * PlayerPrefs key names for saved game info, top and current score, mute state and lives, read and
 * written by ArchiveManager.
 */
using System;
using UnityEngine;

/// <summary>
/// 游戏常量
/// </summary>
public class GameConst
{
    /// <summary>
    /// 游戏存档路径
    /// </summary>
    public const String ARCHIVE_GAME_INFO = "archive_game_info";
    public const String ARCHIVE_TOP_SCORE = "archive_top_score";
    public const String ARCHIVE_SILENCE = "archive_silence";
    public const String ARCHIVE_CURRENT_SCORE = "archive_current_score";
    public const String ARCHIVE_HP = "archive_hp";
}
