/*
 * Sets up the game at startup: it attaches GameController and SoundManager to the object named
 * "Game" and records exceptions in a log file.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 负责所有脚本的加载,并做统一出口
/// </summary>
public class Main :MonoBehaviour
{
    /// <summary>
    /// With no load type given, Unity runs this after the first scene has loaded, so "Game" can be
    /// found.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void initialization()
    {
        Init();
        Debug.Log("游戏开始");
        AppUtils.Instance.UploadStatistic("游戏启动", AppUtils.OperateType.OPEN);
    }

    private static void Init()
    {
        var game = GameObject.Find("Game");
        game.AddComponent<GameController>();
        game.AddComponent<SoundManager>();

        //捕获异常
        Application.logMessageReceived += CatchLog;
        
    }

    /// <summary>
    /// Only exceptions are written; each one is added to log.txt under persistentDataPath, and the
    /// file is created the first time.
    /// </summary>
    private static void CatchLog(string log, string stack, LogType type)
    {
        if (type == LogType.Exception)
        {
            var fileInfo = new FileInfo(Application.persistentDataPath + "/log.txt");
            var sw = !fileInfo.Exists ? fileInfo.CreateText() : fileInfo.AppendText();
            sw.WriteLine("捕获：" + log + ",\n堆栈：" + stack + "\n");
            sw.Close();
        }
    }
}
