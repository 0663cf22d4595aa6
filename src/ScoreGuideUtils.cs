/*
 * Keeps the rating prompt's state in PlayerPrefs and decides when to show it. ShowScoreDialog
 * counts game opens while prompts are enabled and opens the score dialog when the count reaches
 * NextOpenGameNum. The two dialogs then push NextOpenGameNum forward or turn prompts off.
 * IsFirstTime and IsSecondTime tell the dialogs which prompt is on screen.
 */
using UnityEngine;

public class ScoreGuideUtils : MonoBehaviour
{
    public static bool CanShowScoreGuide
    {
        get
        {
            // Stored as an int: 0, or no key, means prompts may show; any value of 1 or more means
            // they are off.
            if (PlayerPrefs.GetInt("CanShowScoreGuide", 0) >= 1)
            {
                return false;
            }
            return true;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("CanShowScoreGuide", 0);
            }
            else
            {
                PlayerPrefs.SetInt("CanShowScoreGuide", 1);
            }
        }
    }

    public static int OpenGametimes
    {
        get
        {
            return PlayerPrefs.GetInt("OpenGametimes", 0);
        }
        set
        {
            PlayerPrefs.SetInt("OpenGametimes", value);
        }
    }

    public static int NextOpenGameNum
    {
        get
        {
            // The default of 3 puts the first prompt on the third counted open.
            return PlayerPrefs.GetInt("NextOpenGameNum", 3);
        }
        set
        {
            PlayerPrefs.SetInt("NextOpenGameNum", value);
        }
    }

    public static string AppName = string.Empty;
    public static string VersionName = string.Empty;
    public static int VersionCode = 1;

    public static bool IsFirstTime()
    {
        if (OpenGametimes == 3)
        {
            return true;
        }
        return false;
    }

    public static bool IsSecondTime()
    {
        // True for every prompt after the first, because each postponement moves NextOpenGameNum
        // and the prompt fires when the count meets it, for example at opens 8 and 13 after
        // five-open postponements.
        if (OpenGametimes > 3 && OpenGametimes == NextOpenGameNum)
        {
            return true;
        }
        return false;
    }

    public static void ShowScoreDialog(Transform parentTransform)
    {
        if (CanShowScoreGuide)
        {
            // Opens are counted only while prompts are enabled.
            OpenGametimes++;
            if (OpenGametimes == NextOpenGameNum)
            {
                // Read before the dialog appears, so the feedback email subject can use these
                // values.
                GetAppInfo();
                GameObject scoreDialog = GameObject.Instantiate(Resources.Load<GameObject>("ScoreGuide/Prefabs/ScoreDialog"));
                scoreDialog.transform.SetParent(parentTransform, false);
                Analysis.LogShowStarGuideEvent();
            }
        }
    }

    public static void ShowFeedbackDialog(Transform parentTransform, int scoreNum)
    {
        GameObject feedbackDialog = GameObject.Instantiate(Resources.Load<GameObject>("ScoreGuide/Prefabs/FeedbackDialog"));
        FeedbackDialogCtrl feedbackCtrl = feedbackDialog.GetComponent<FeedbackDialogCtrl>();
        feedbackCtrl.SetScoreNum(scoreNum);
        feedbackDialog.transform.SetParent(parentTransform, false);
    }

    public static void GetAppInfo()
    {
        // Off Android, the name and version keep their defaults: empty strings and 1.
        if (Application.platform.Equals(RuntimePlatform.Android))
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass GoogleMarketUtils = new AndroidJavaClass("com.melvelin.utils.GoogleMarketUtils");
            AppName = GoogleMarketUtils.CallStatic<string>("getAppName", new object[] { activity });
            VersionName = GoogleMarketUtils.CallStatic<string>("getVersionName", new object[] { activity });
            VersionCode = GoogleMarketUtils.CallStatic<int>("getVersionCode", new object[] { activity });
        }
    }

}
