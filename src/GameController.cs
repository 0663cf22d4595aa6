/*
 * Runs one game session on the UI: it finds the panels and buttons, restores scores, sound
 * setting, chances and the saved board from the archive, and rebuilds the scene. Scoring and the
 * end of a game arrive through DelegateCenter's onGetScore and onGameOver events. hp counts the
 * chances left, and each one is spent by a successful video ad. prepareDead decides whether that
 * ad revives the player or refreshes the shapes. On pause or quit the board, scores, sound setting
 * and hp are written back to the archive.
 */
using System.Collections;
using I2.Loc;
using Newtonsoft.Json;
using UnityEngine;

public class GameController : MonoBehaviour
{
    private UILabel topScoreLabel;
    private UILabel currentScoreLabel;

    private Transform rootTransform;
    private GameObject silenceObj;
    private GameObject settingObj;
    private GameObject popBg;
    private GameObject gameOverObj;
    private GameObject refreshObj;

    private GameObject tipsObj;
    private GameObject refreshButtonObj;
    private GameObject hpObj;
    private BoxCollider watchCollider;
    private GameObject loading;
    private GameObject loadingLabel;
    private UILabel contentLabel;

    private int topScore;
    private int currentScore;

    /// <summary>
    /// Set by onGameOver and cleared by a successful revive or by Replay; it picks revive or
    /// refresh in WatchVideo, and makes closing the popup go straight to the game-over screen.
    /// </summary>
    private bool prepareDead;
    /// <summary>
    /// Counted per game and reported in the game-over statistic.
    /// </summary>
    private int reviveCount;
    /// <summary>
    /// Chances left. The counter shows only for 1 or 2, so after Replay it reads "x2", and after
    /// one successful ad it reads "x1".
    /// </summary>
    private int hp = 2;

    private void Start()
    {
        // Init must run first, because UpdateFromArchive writes into the labels and objects that
        // Init looks up.
        Init();
        UpdateFromArchive();

        // play
        var jsonStr = ArchiveManager.GameInfo;
        // The board saved by Archive is read back from its JSON form and rebuilt by Play.
        var info = JsonConvert.DeserializeObject<Info>(jsonStr);
        Play(info);

        // 显示广告
        AppUtils.Instance.LoadBanner(AppUtils.game_banner_id);
    }

    private void Play(Info info)
    {
        Eliminate.Instance.ReductionScene(info);
        BlockCtrl.Instance.Inspect(0f);

        // 统计游戏开始
        AppUtils.Instance.UploadStatistic("游戏开始（包括重新开始)", AppUtils.OperateType.CLICK);
    }

    public void Replay()
    {
        // ShowGameOver compares against the archived best, so the best of the game that ends
        // here is saved before the next one starts.
        ArchiveManager.TopScore = topScore;
        prepareDead = false;

        currentScore = 0;
        reviveCount = 0;
        currentScoreLabel.text = "0";

        hp = 2;
        UpdateRefreshNumber();

        SoundManager.Instance.Play("Audio/Revive");
        Eliminate.Instance.NewGame();
        BlockCtrl.Instance.Establish(0);
        // With a null Info the scene is rebuilt after NewGame has cleared it, not from a saved
        // board.
        Play(null);

        // 显示广告
        AppUtils.Instance.LoadBanner(AppUtils.game_banner_id);
    }


    /// <summary>
    /// 刷新型状
    /// </summary>
    private void RefreshShape()
    {
        SoundManager.Instance.Play("Audio/Refresh");

        ShowTips(LocalizationManager.GetTermTranslation("tips_refreshed"), 0.5f, null);
        BlockCtrl.Instance.Establish(0);
    }

    /// <summary>
    /// 复活
    /// </summary>
    private void Revive()
    {
        SoundManager.Instance.Play("Audio/Revive");

        ShowTips(LocalizationManager.GetTermTranslation("tips_rivived"), 0.5f, null);
        BlockCtrl.Instance.Establish(1);
        reviveCount++;
    }

    /// <summary>
    /// 播放广告
    /// </summary>
    private void WatchVideo()
    {
        if (prepareDead)
        {
            AppUtils.Instance.UploadStatistic("观看复活视频点击", AppUtils.OperateType.CLICK);
        }
        else
        {
            AppUtils.Instance.UploadStatistic("刷新型状中观看视频点击", AppUtils.OperateType.CLICK);
        }

        // The button stays disabled while the ad is in flight, so a second tap can't start another
        // ad, and the callback turns it back on.
        watchCollider.enabled = false;
        // Stops any PollingVideo repeat left over from an earlier failed attempt.
        CancelInvoke();
        AppUtils.Instance.ShowVideoAD(prepareDead, (state) =>
        {
            watchCollider.enabled = true;

            if (state == AppUtils.SHOW_AD_SUCCESS)
            {
                // A chance is spent only when the ad reports success.
                hp--;
                UpdateRefreshNumber();
                if (prepareDead)
                {
                    // Cleared before Revive so the next ad counts as a refresh.
                    prepareDead = false;
                    Revive();

                    AppUtils.Instance.UploadStatistic("复活成功", AppUtils.OperateType.CLICK);
                }
                else
                {
                    RefreshShape();

                    AppUtils.Instance.UploadStatistic("刷新型状成功", AppUtils.OperateType.CLICK);
                }

                Show(popBg, false);
                Show(refreshObj, false);
            }
            else
            {
                loading.SetActive(true);
                loadingLabel.SetActive(true);
                contentLabel.gameObject.SetActive(false);
                // When the ad failed, the popup switches to its loading view and PollingVideo
                // checks once a second, starting after one second.
                InvokeRepeating("PollingVideo", 1, 1);
            }
        });
    }

    private void PollingVideo()
    {
        // When an ad can play, the popup returns to its content and polling stops, and the player
        // then taps watch again.
        if (AppUtils.Instance.IsAdPlayable(prepareDead))
        {
            loading.SetActive(false);
            loadingLabel.SetActive(false);
            contentLabel.gameObject.SetActive(true);
            CancelInvoke();
        }
    }

    private void UpdateRefreshNumber()
    {
        // For example, hp 0 hides both the refresh button and the counter; a value above 2 hides
        // them as well.
        if (hp > 0 && hp < 3)
        {
            //刷新型状
            refreshButtonObj.SetActive(true);
            //刷新次数
            hpObj.gameObject.SetActive(true);
            var currentLabel = hpObj.transform.Find("Label").GetComponent<UILabel>();
            currentLabel.text = "x" + hp;
        }
        else
        {
            refreshButtonObj.SetActive(false);
            hpObj.gameObject.SetActive(false);
        }
    }

    private void UpdateFromArchive()
    {
        // The silence icon being active means sound effects are muted, and that icon is where the
        // setting is kept.
        silenceObj.SetActive(ArchiveManager.Silence);
        SoundManager.Instance.SetCanPlaySoundEffect(!silenceObj.activeSelf);
        topScore = ArchiveManager.TopScore;
        currentScore = ArchiveManager.CurrentScore;
        topScoreLabel.text = topScore.ToString();
        currentScoreLabel.text = currentScore.ToString();

        //型状刷新次数
        hp = ArchiveManager.Hp;
        UpdateRefreshNumber();
    }

    private void OnApplicationQuit()
    {
        Archive();

        Debug.Log("游戏结束");
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Saving when the app goes to the background keeps the board even if it never returns.
        if (pauseStatus)
        {
            Archive();
        }
    }

    private void Archive()
    {
        ArchiveManager.GameInfo = JsonConvert.SerializeObject(Eliminate.Instance.AccessScene());
        ArchiveManager.Silence = silenceObj.activeSelf;
        ArchiveManager.TopScore = topScore;
        ArchiveManager.CurrentScore = currentScore;
        ArchiveManager.Hp = hp;
    }

    /// <summary>
    /// 处理分值
    /// </summary>
    /// <param name="score"></param>
    private void onGetScore(int score)
    {
        currentScore += score;
        currentScoreLabel.text = currentScore.ToString();
        // The best score follows the live score, so Archive saves a new best even before the game
        // ends.
        if (currentScore > topScore)
        {
            topScore = currentScore;
            topScoreLabel.text = topScore.ToString();
        }
    }

    /// <summary>
    ///游戏结束 
    /// </summary>
    private void onGameOver()
    {
        // Set before the tip so that the watch and close handlers treat the popup as a revive.
        prepareDead = true;
        // The tip shows for 1 second and then waits 0.5 more; after that the revive popup opens if
        // chances remain, otherwise the game-over screen opens. With hp 0 the game-over screen
        // appears about 1.5 seconds after the event.
        ShowTips(LocalizationManager.GetTermTranslation("tips_over"), 1, () =>
        {
            StartCoroutine(Delay(0.5f, () =>
            {
                if (hp > 0)
                {
                    ShowRefresh(
                            LocalizationManager.GetTermTranslation("revive_title"),
                            LocalizationManager.GetTermTranslation("revive_content"));
                }
                else
                {
                    ShowGameOver();
                }

                AppUtils.Instance.UploadStatistic("没有形状可用提示", AppUtils.OperateType.CLICK);
            }));
        });
    }

    private void Init()
    {
        rootTransform = GameObject.Find("UI Root").transform;
        popBg = rootTransform.Find("PopPanel/PopBg").gameObject;

        //设置按钮
        var settingButton = GameObject.Find("UI Root/GuiPanel/SettingButton");
        ButtonClickEventHepler.AddClick(settingButton, onSettingClick);

        var play = rootTransform.Find("PopPanel/Setting/StartButton").gameObject;
        ButtonClickEventHepler.AddClick(play, onPlayClick);

        var audio = rootTransform.Find("PopPanel/Setting/AudioButton").gameObject;
        ButtonClickEventHepler.AddClick(audio, onAudioClick);

        var replay = rootTransform.Find("PopPanel/Setting/ReStartButton").gameObject;
        ButtonClickEventHepler.AddClick(replay, onRePlayClick);

        //分享按钮
        var idShare = rootTransform.Find("PopPanel/Setting/ShareButton").gameObject;
        ButtonClickEventHepler.AddClick(idShare, OnShareClick);

        silenceObj = rootTransform.Find("PopPanel/Setting/AudioButton/Silence").gameObject;
        topScoreLabel = rootTransform.Find("GuiPanel/TopScoreBg/TopLabel").GetComponent<UILabel>();
        currentScoreLabel = rootTransform.Find("GuiPanel/CurrentScoreBg/ScoreLabel").GetComponent<UILabel>();
        tipsObj = rootTransform.Find("PopPanel/Tips").gameObject;

        settingObj = rootTransform.Find("PopPanel/Setting").gameObject;

        refreshObj = rootTransform.Find("PopPanel/Refresh").gameObject;

        var closeRefresh = refreshObj.transform.Find("bg/CloseButton").gameObject;
        ButtonClickEventHepler.AddClick(closeRefresh, onCloseRefreshClick);

        var watch = refreshObj.transform.Find("bg/WatchButton").gameObject;
        watchCollider = watch.GetComponent<BoxCollider>();
        ButtonClickEventHepler.AddClick(watch, onWatchClick);

        hpObj = rootTransform.Find("GuiPanel/Chance").gameObject;

        refreshButtonObj = rootTransform.Find("GuiPanel/RefreshButton").gameObject;
        ButtonClickEventHepler.AddClick(refreshButtonObj, onRefreshClick);

        loading = refreshObj.transform.Find("bg/Loading").gameObject;
        loadingLabel = refreshObj.transform.Find("bg/LoadingLabel").gameObject;
        contentLabel = refreshObj.transform.Find("bg/ContentLabel").GetComponent<UILabel>();

        gameOverObj = rootTransform.Find("PopPanel/GameOver").gameObject;

        var overReplay = gameOverObj.transform.Find("ReplayButton").gameObject;
        // Both the settings restart button and the game-over replay button go through
        // onRePlayClick.
        ButtonClickEventHepler.AddClick(overReplay, onRePlayClick);
        var overshare = gameOverObj.transform.Find("ShareButton").gameObject;
        ButtonClickEventHepler.AddClick(overshare, OnOverShareClick);

        DelegateCenter.onGetScore += onGetScore;
        DelegateCenter.onGameOver += onGameOver;
    }

    private void onSettingClick(GameObject go)
    {
        Show(popBg, true);
        Show(settingObj, true);
    }

    private void onPlayClick(GameObject go)
    {
        Show(popBg, false);
        Show(settingObj, false);
    }

    private void onRePlayClick(GameObject go)
    {
        Show(popBg, false);
        Show(settingObj, false);
        Show(gameOverObj, false);
        Replay();
    }

    private void onRefreshClick(GameObject go)
    {
        ShowRefresh(
                LocalizationManager.GetTermTranslation("refresh_title"),
                LocalizationManager.GetTermTranslation("refresh_content"));
    }

    private void onCloseRefreshClick(GameObject go)
    {
        Show(popBg, false);
        Show(refreshObj, false);

        // Resets the loading view so the next time the popup opens it shows its content.
        loading.SetActive(false);
        loadingLabel.SetActive(false);
        contentLabel.gameObject.SetActive(true);

        //当游戏没有可走步子直接复活弹出时关闭导致游戏阻塞
        //而游戏没有可走步子时复活本身就移除了最底下一层的方块,已经相当于复活了
        //所以再复活就没有意义了,补上直接弹出游戏结束界面
        if (prepareDead)
        {
            ShowGameOver();
        }

        // Stops any polling started by a failed ad.
        CancelInvoke();
    }

    private void onWatchClick(GameObject go)
    {
        WatchVideo();
    }

    private void onAudioClick(GameObject go)
    {
        // Sound is enabled exactly when the icon is active (muted) before the flip. For example,
        // if the icon is active, effects are turned on and the icon is hidden.
        SoundManager.Instance.SetCanPlaySoundEffect(silenceObj.activeSelf);
        silenceObj.SetActive(!silenceObj.activeSelf);
    }

    /// <summary>
    /// 分享事件里gameObject是概念上的,用不上有点废
    /// </summary>
    /// <param name="gameObject"></param>
    private void OnShareClick(GameObject gameObject)
    {
        AppUtils.Instance.Share2Facebook();

        AppUtils.Instance.UploadStatistic("暂停界面分享点击", AppUtils.OperateType.CLICK);
    }

    /// <summary>
    /// 分享事件里gameObject是概念上的,用不上有点废
    /// </summary>
    /// <param name="gameObject"></param>
    private void OnOverShareClick(GameObject gameObject)
    {
        AppUtils.Instance.Share2Facebook();

        //统计游戏结束分享
        if (currentScore < 10000)
        {
            AppUtils.Instance.UploadStatistic("游戏结束分享1w万以下", AppUtils.OperateType.CLICK);
        }
        else if (currentScore >= 10000 && currentScore < 30000)
        {
            AppUtils.Instance.UploadStatistic("游戏结束分享1w-3w分", AppUtils.OperateType.CLICK);
        }
        else
        {
            AppUtils.Instance.UploadStatistic("游戏结束分享3w万以上", AppUtils.OperateType.CLICK);
        }
    }


    private void ShowGameOver()
    {
        Show(gameOverObj, true);
        Show(popBg, true);
        var scoreLabel = gameOverObj.transform.Find("TitleBg/ScoreLabel").GetComponent<UILabel>();
        var newHighScoreLabel = gameOverObj.transform.Find("NewHighScoreLabel").GetComponent<UILabel>();
        var newHighLabel = gameOverObj.transform.Find("NewHighLabel").GetComponent<UILabel>();
        scoreLabel.text = currentScoreLabel.text;
        newHighScoreLabel.text = currentScoreLabel.text;

        // The comparison uses the archived best, because topScore has already followed the live
        // score. A tie counts as a new high: with an archived 500 and a score of 800, or of 500,
        // the new-high labels show.
        if (currentScore >= ArchiveManager.TopScore)
        {
            scoreLabel.gameObject.SetActive(false);
            newHighScoreLabel.gameObject.SetActive(true);
            newHighLabel.gameObject.SetActive(true);
        }
        else
        {
            scoreLabel.gameObject.SetActive(true);
            newHighScoreLabel.gameObject.SetActive(false);
            newHighLabel.gameObject.SetActive(false);
        }

        //统计游戏结束
        AppUtils.Instance.UploadStatistic(
            "得分：" + currentScore.ToString(), 
            "GameOver", 
            "复活：" + reviveCount.ToString(), 
            AppUtils.OperateType.CLICK,string.Empty,string.Empty,string.Empty
            );
    }

    private void ShowRefresh(string title, string content)
    {
        var titleLabel = refreshObj.transform.Find("bg/TitleLabel").GetComponent<UILabel>();
        var chanceLabel = refreshObj.transform.Find("bg/ChanceLabel").GetComponent<UILabel>();
        titleLabel.text = title;
        contentLabel.text = content;
        // The translated "chance_left" text is expected to hold a {0} slot, which is filled with
        // hp.
        chanceLabel.text = string.Format(LocalizationManager.GetTermTranslation("chance_left"), hp);
        Show(refreshObj, true);
        Show(popBg, true);
    }

    private void ShowTips(string tipsStr, float duration, System.Action onComplete)
    {
        // This local variable is the tips panel's own label, not the refresh popup's contentLabel
        // field.
        var contentLabel = tipsObj.transform.Find("ContentLabel").GetComponent<UILabel>();
        Show(tipsObj, true);
        Show(popBg, true);
        contentLabel.text = tipsStr;
        // The tip and the backdrop are hidden together once the delay ends, and only then does
        // onComplete run.
        StartCoroutine(Delay(duration, () =>
        {
            Show(tipsObj, false);
            Show(popBg, false);
            if (onComplete != null) onComplete();
        }));
    }

    private IEnumerator Delay(float duration, System.Action onComplete)
    {
        yield return new WaitForSeconds(duration);
        if (onComplete != null)
            onComplete();
    }

    /// <summary>
    /// Turns the object on or off and then fades its alpha over 0.2 seconds, from 0 to 1 when
    /// showing and from 1 to 0 when hiding. The TweenAlpha is added the first time and reused after
    /// that, and ResetToBeginning restarts it from its start value.
    /// </summary>
    private void Show(GameObject obj, bool show)
    {
        obj.SetActive(show);

        var ta = obj.GetComponent<TweenAlpha>();
        if (ta == null)
        {
            ta = obj.AddComponent<TweenAlpha>();
        }
        ta.duration = 0.2f;
        ta.from = show ? 0 : 1;
        ta.to = show ? 1 : 0;
        ta.ResetToBeginning();
        ta.PlayForward();
    }
}
