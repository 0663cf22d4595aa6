/*
 * Second step of the rating prompt, shown by ScoreGuideUtils.ShowFeedbackDialog with the star
 * count from the score dialog. SetScoreNum fills the texts for a score below 5 or for 5. On
 * Android, the rate button then opens an email for feedback or the store page. The later button
 * may postpone the next prompt. Both buttons update the saved ScoreGuideUtils state before
 * destroying the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class FeedbackDialogCtrl : MonoBehaviour
{
    public Text mFeedbackTitle;
    public Text mFeedbackContent;
    public Text mRateBtnText;
    public Image mFeedbackTitleImage;

    private int mScoreNum;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetScoreNum(int scoreNum)
    {
        mScoreNum = scoreNum;
        // Scores 1 to 4 share one set of texts and swap in a separate title image; only 5 gets the
        // _5 texts.
        if (mScoreNum < 5)
        {
            mFeedbackTitle.text = LocalizationManager.GetTranslation("Feedback_title_less");
            mFeedbackContent.text = LocalizationManager.GetTranslation("Feedback_content_less");
            mRateBtnText.text = LocalizationManager.GetTranslation("Feedback_btn_less");

            mFeedbackTitleImage.overrideSprite = Resources.Load("ScoreGuide/Textures/less_rating_bg", typeof(Sprite)) as Sprite;
        }
        else
        {
            mFeedbackTitle.text = LocalizationManager.GetTranslation("Feedback_title_5");
            mFeedbackContent.text = LocalizationManager.GetTranslation("Feedback_content_5");
            mRateBtnText.text = LocalizationManager.GetTranslation("Feedback_btn_5");
        }
    }

    public void OnClickRateBtn()
    {
        if (mScoreNum < 5)
        {
            //启动邮件客户端
            if (Application.platform.Equals(RuntimePlatform.Android))
            {
                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
                intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
                string[] TO = { "feedback@mail.example" };

                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_EMAIL"), TO);
                // For AppName X, VersionName 1.2 and VersionCode 3, the subject is
                // X_V1.2_VC3_FeedBack. These values come from GetAppInfo, called when the score
                // dialog opened.
                string TITLE = ScoreGuideUtils.AppName + "_" + "V" + ScoreGuideUtils.VersionName + "_" + "VC" + ScoreGuideUtils.VersionCode + "_" + "FeedBack";
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), TITLE);
                intentObject.Call<AndroidJavaObject>("setType", "plain/text");

                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("startActivity", intentObject);
            }
        }
        else
        {
            if (Application.platform.Equals(RuntimePlatform.Android))
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaClass GoogleMarketUtils = new AndroidJavaClass("com.melvelin.utils.GoogleMarketUtils");
                GoogleMarketUtils.CallStatic("gotoGoogleMarket", new object[] { activity, true });
            }
            // Logged on every platform with the saved open count, even when the store call is
            // skipped off Android.
            Analysis.LogGP5StarEvent(ScoreGuideUtils.OpenGametimes);
        }
        // On a later prompt, a 5-star rating stops future prompts; a lower score there was already
        // turned off by the score dialog's confirm.
        if (ScoreGuideUtils.IsSecondTime() && mScoreNum == 5)
        {
            ScoreGuideUtils.CanShowScoreGuide = false;
        }
        Destroy(gameObject);
    }

    public void OnClickLaterBtn()
    {
        // Lower scores were already handled in ScoreDialogCtrl.OnClickConfirm, so on the first
        // prompt only a 5-star choice moves the next prompt, five opens later.
        if (ScoreGuideUtils.IsFirstTime())
        {
            if (mScoreNum == 5)
            {
                ScoreGuideUtils.NextOpenGameNum += 5;
            }
        }
        else if (ScoreGuideUtils.IsSecondTime())
        {
            if (mScoreNum == 5)
            {
                ScoreGuideUtils.NextOpenGameNum += 5;
            }
            else
            {
                ScoreGuideUtils.CanShowScoreGuide = false;
            }
        }
        Destroy(gameObject);
    }
}
