// Plain stand-in for the game's ad, statistics and share SDK. It records what it is asked to do,
// for the host to print; a video is available unless the host has switched the ad network off.
using System;
using Stubs;

public class AppUtils
{
    public enum OperateType
    {
        OPEN,
        CLICK,
    }

    public const string game_banner_id = "game_banner";
    public const int SHOW_AD_SUCCESS = 1;

    private static AppUtils instance;

    public static AppUtils Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AppUtils();
            }
            return instance;
        }
    }

    public void UploadStatistic(string name, OperateType type)
    {
        Host.Record("statistic " + name + " (" + type + ")");
    }

    public void UploadStatistic(string name, string category, string label, OperateType type, string value1, string value2, string value3)
    {
        Host.Record("statistic " + string.Join(" ", name, category, label, value1, value2, value3).Trim() + " (" + type + ")");
    }

    public void LoadBanner(string id)
    {
        Host.Record("banner " + id);
    }

    public bool IsAdPlayable(bool revive)
    {
        return Host.AdsAvailable;
    }

    /// <summary>
    /// Answers SHOW_AD_SUCCESS only when a video is available, else 0.
    /// </summary>
    public void ShowVideoAD(bool revive, Action<int> callback)
    {
        Host.Record(Host.AdsAvailable ? "video shown" : "video not available");
        callback(Host.AdsAvailable ? SHOW_AD_SUCCESS : 0);
    }

    public void Share2Facebook()
    {
        Host.Record("share");
    }
}
