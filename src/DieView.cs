/*
 * Game-over panel: event 9002 rolls the score up from zero and either plays fireworks for a new
 * best or shows the stored top score, then pops the home and replay buttons in. Home and replay
 * clear the ad flag for the current mode. In Time mode, after a revive and with a playable revive
 * video, they defer their action to the video callback. Share hides the buttons, captures the
 * upper half of the screen and posts it with FB.API. The static active flag and the event
 * listeners follow the view's lifetime from Awake and OnEnable to OnDestroy.
 */
using System;
using System.Collections;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable
public class DieView : UIView
{
    /// <summary>
    /// Static and shared by all instances; true from Awake until OnDestroy.
    /// </summary>
    public static bool active = false;
    private GameObject _HomeButton;
    private GameObject _ShareButton;
    private GameObject _InviteButton;
    private GameObject _ReplayButton;
    private GameObject _NewBestImage;
    private GameObject _FireWorksImage;
    private Text _NormalBestText;
    private Text _ScoresText;
    private Text _TopScoresText;

    /// <summary>
    /// base.Awake collects subviews and runs RegisterUIViewDelegate. Init then caches the child
    /// references before OnEnable registers the event listeners.
    /// </summary>
    void Awake()
    {
        base.Awake();
        Init();
        active = true;
    }

    /// <summary>
    /// Event 9001 replays the button pulse, and event 9002 passes the score and new-best flag to
    /// ShowGameOver. Both are removed in OnDestroy.
    /// </summary>
    void OnEnable()
    {
        EventCenter.StartListening(9001, ChangeButtonSizeAnim);
        EventCenter.StartListening<int, bool>(9002, ShowGameOver);
    }

    void Start()
    { 
        // Runs in Start, after Init has resolved the buttons in Awake. On iOS players, share and
        // invite are hidden.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _ShareButton.SetActive(false);
            _InviteButton.SetActive(false);
        }
    }

    void Update()
    {
    }

    // 动态添加 View类 必须实现。
    public override void RegisterUIViewDelegate()
    {
        // Escape on this panel acts like Home instead of UIView's default removal.
        didEscapeClickDelegate += (UIView uiview) =>
        {
            HomeButtonOnClick();
        };
    }

    /// <summary>
    /// Paths are relative to this view and name children expected in the prefab; "Top/" entries sit
    /// one level deeper.
    /// </summary>
    private void Init()
    {
        name = "DieView";
        _HomeButton = UnityHelper.FindTheChildNode(gameObject, "Top/HomeButton").gameObject;
        _ShareButton = UnityHelper.FindTheChildNode(gameObject, "ShareButton").gameObject;
        _InviteButton = UnityHelper.FindTheChildNode(gameObject, "InviteButton").gameObject;
        _ReplayButton = UnityHelper.FindTheChildNode(gameObject, "Top/RePlayButton").gameObject;
        _NewBestImage = UnityHelper.FindTheChildNode(gameObject, "NewBestImage").gameObject;
        _FireWorksImage = UnityHelper.FindTheChildNode(gameObject, "FireWorksImage").gameObject;
        _ScoresText = UnityHelper.GetTheChildNodeComponetScripts<Text>(gameObject, "ScoresText");
        _NormalBestText = UnityHelper.GetTheChildNodeComponetScripts<Text>(gameObject, "NormalBestText/Text");
        AddListener();
    }

    private void AddListener()
    {
        ButtonClickHelper.AddClickEvent(_HomeButton, (GameObject a) => { 
            HomeButtonOnClick(); 
        });
        ButtonClickHelper.AddClickEvent(_ShareButton, (GameObject a) => { 
            ShareButtonOnClick(); 
        });
        ButtonClickHelper.AddClickEvent(_ReplayButton, (GameObject a) => { 
            ReplayButtonnOnClick(); 
        });
        ButtonClickHelper.AddClickEvent(_InviteButton, (GameObject a) => { 
            InviteButtonOnClick();
        });
    }

    /// <summary>
    /// Logs every invite tap, but logs success only when the callback reports true.
    /// </summary>
    private void InviteButtonOnClick()
    {
        Analysis.LogGameEndInviteEvent();
        SocialUtil.Invite((obj) => 
        {
            if (obj)
            {
                Analysis.LogGameEndInviteSuccessEvent();
            }
        });
    }

    /// <summary>
    /// Clears the game-over ad flag in Normal mode and the time-up ad flag in any other mode. The
    /// return-home work is wrapped in an action. In Time mode with a revive used and the revive
    /// video playable, it runs from the video callback whatever the state; otherwise it runs at
    /// once.
    /// </summary>
    private void HomeButtonOnClick()
    {
        EffectManager.ClearPool();
        if (GameController.currentGameMode.Equals(GameMode.Normal))
        {
            GameController.Instance.showGameOverAD = false;
        }
        else
        {
            GameController.Instance.showTimeUpAd = false;
        }

        Action action = new Action(() =>
        {
            GameController.Instance.Archive();
            Debug.Log("OnHomeClick");
            UICanvas.Instance.ReturnToRoot();
            BgTransformInfo.Instance.isStart = false;
            GameController.Instance.canArchive = false;
        });

        if (GameController.currentGameMode == GameMode.Time && GameController.Instance.useRevived && AppUtils.Instance.IsAdPlayable(AppUtils.REVIVE_VIDEO_ID))
        {
            AppUtils.Instance.ShowVideoAD(AppUtils.REVIVE_VIDEO_ID, (state) =>
            {
                action();
            });
        }
        else
        {
            action();
        }
        // Runs after either branch has run or scheduled the action.
        UICanvas.Instance.ReturnToRoot();

    }

    /// <summary>
    /// The buttons are hidden before the end-of-frame capture, so they are not in the image;
    /// GetScreenTexture shows them again.
    /// </summary>
    private void ShareButtonOnClick()
    {
        Analysis.LogGameEndShareEvent();
        _HomeButton.gameObject.SetActive(false);
        _ReplayButton.gameObject.SetActive(false);
        _ShareButton.gameObject.SetActive(false);
        _InviteButton.gameObject.SetActive(false);
        StartCoroutine(GetScreenTexture());
    }

    /// <summary>
    /// Fires event 20003, re-enables the Eliminate buttons and clears the current mode's ad flag.
    /// It then logs, sets HasHightScoreFBLogin and hands off to onRePlayClick.
    /// </summary>
    private void ReplayButtonnOnClick()
    {
        EventCenter.TriggerEvent(20003);
        Eliminate.Instance.BtnCtrl(true);
        if (GameController.currentGameMode.Equals(GameMode.Normal))
        {
            GameController.Instance.showGameOverAD = false;
        }
        else
        {
            GameController.Instance.showTimeUpAd = false;
        }

        Analysis.LogGameOverClickCloseEvent();
        ArchiveManager.HasHightScoreFBLogin = true;
        onRePlayClick();
    }

    private void SetScoresText(string str)
    {
        _ScoresText.text = str;
      
    }

    private void ScoresTextAnim(string str)
    {
    }

    private void SetNormalBestText(string str)
    {
        _NormalBestText.text = str;
    }

    /// <summary>
    /// In Time mode the background is reset with NewGame first. The view then removes itself and
    /// the controller replays, behind the same revive-video gate as Home.
    /// </summary>
    private void onRePlayClick()                    //重新开始
    {
        Action action = new Action(() => {
            if (GameController.currentGameMode == GameMode.Time)
            {
                BgTransformInfo.Instance.NewGame();
            }
            RemoveFromSuperview();
            GameController.Instance.Replay();
        });

        if (GameController.currentGameMode == GameMode.Time && GameController.Instance.useRevived && AppUtils.Instance.IsAdPlayable(AppUtils.REVIVE_VIDEO_ID))
        {
            AppUtils.Instance.ShowVideoAD(AppUtils.REVIVE_VIDEO_ID, (state) =>
            {
                action();
            });
        }
        else
        {
            action();
        }
    }

    //结束面板显示
    public void ShowGameOver(int score,bool isBest)
    {
        // NumberRolling gets 0, the final score and 1; the action writes each value it reports
        // into the score text.
        Action<int> action = new Action<int>((_score) =>
        {
            _ScoresText.text = _score.ToString();
        });
        Util.NumberRolling(0, score, 1, action);
        // For a new best, home and replay start at zero scale and stay invisible until
        // ShowFireWorks pops them after 1.5 s. Otherwise the new-best images are hidden, the saved
        // top score is shown and the buttons pop after 1 s.
        if (isBest)
        {
            _HomeButton.transform.localScale = Vector2.zero;
            _ReplayButton.transform.localScale = Vector2.zero;
            StartCoroutine(ShowFireWorks());
            _NormalBestText.transform.parent.gameObject.SetActive(false);
            Analysis.LogNewHighScoreEvent();
        }
        else
        {
            _NewBestImage.SetActive(false);
            _FireWorksImage.SetActive(false);
            SetNormalBestText(ArchiveManager.TopScore.ToString());
            StartCoroutine(NormalShowButton());
        }
    }

    private IEnumerator NormalShowButton()
    {
        yield return new WaitForSeconds(1f);
        NormalButtonAnim();
    }

    /// <summary>
    /// Fireworks start one second in, and the buttons grow in half a second after that.
    /// </summary>
    private IEnumerator ShowFireWorks()
    {
        yield return new WaitForSeconds(1f);
        CannonCtrl.Instance.Init();

        yield return new WaitForSeconds(0.5f);
    
        NormalButtonAnim();
    }

    #region Anim
    /// <summary>
    /// Same pulse as NormalButtonAnim, triggered by event 9001.
    /// </summary>
    private void ChangeButtonSizeAnim()
    {
        _HomeButton.transform.DOScale(new Vector2(1.2f, 1.2f), 0.2f).OnComplete(() => {
            _HomeButton.transform.transform.DOScale(Vector2.one, 0.3f);
        });

        _ReplayButton.transform.DOScale(new Vector2(1.2f, 1.2f), 0.2f).OnComplete(() => {
            _ReplayButton.transform.transform.DOScale(Vector2.one, 0.3f);
        });
    }

    /// <summary>
    /// Scales home and replay to 1.2 in 0.2 s, then back to 1 in 0.3 s. From zero scale this reads
    /// as a grow-in with overshoot.
    /// </summary>
    private void NormalButtonAnim()
    {
        _HomeButton.transform.DOScale(new Vector2(1.2f, 1.2f), 0.2f).OnComplete(() => {
            _HomeButton.transform.transform.DOScale(Vector2.one, 0.3f);
        });

        _ReplayButton.transform.DOScale(new Vector2(1.2f, 1.2f), 0.2f).OnComplete(() => {
            _ReplayButton.transform.transform.DOScale(Vector2.one, 0.3f);
        });
    }
    #endregion

    /// <summary>
    /// Waiting for end of frame lets ReadPixels read the finished frame.
    /// </summary>
    private IEnumerator GetScreenTexture()
    {
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height/2;

        Texture2D t = new Texture2D(width, height, TextureFormat.RGB24, true);
        // ReadPixels uses bottom-left screen coordinates, so starting at y = height copies the
        // upper half. For example, on 1080x1920 it reads a 1080x960 block from y 960 upward.
        t.ReadPixels(new Rect(0, height, width, height), 0, 0, false);
        t.Apply();
        // Only the PNG bytes are kept; the texture is destroyed right after encoding.
        byte[] byt = t.EncodeToPNG();
        Destroy(t);

        string path = Application.persistentDataPath + "/" + Time.time + ".png";

        Debug.Log(path);

        // The form carries the PNG as field "image" plus the stored FBTOKEN. It is posted to
        // me/photos, with a login first when FB.IsLoggedIn is false.
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", byt, "temp.png");
        wwwForm.AddField("access_token", PlayerPrefs.GetString("FBTOKEN"));
        if (!FB.IsLoggedIn)
        {
           
            SocialUtil.LogIn((obj) =>
            {
                if (obj)
                {
                    FB.API("me/photos", HttpMethod.POST, (result) =>
                    {
                        if (result == null
                        || !string.IsNullOrEmpty(result.Error)
                        || result.Cancelled)
                        {
                            Debug.Log("分享失败：" + result.Error);
                        }
                        else
                        {
                            Debug.Log("分享成功");
                        }
                    }, wwwForm);
                }
                else
                {
                    Debug.Log("分享失败");
                }
            });          
        }
        else
        {
            FB.API("me/photos", HttpMethod.POST, (result) =>
            {
                if (result == null
                || !string.IsNullOrEmpty(result.Error)
                || result.Cancelled)
                {
                    Debug.Log("分享失败：" + result.Error);
                }
                else
                {
                    Debug.Log("分享成功");
                }
            }, wwwForm);
        }

        // The buttons reappear as soon as the request is issued, not when its callback arrives.
        _HomeButton.gameObject.SetActive(true);
        _ReplayButton.gameObject.SetActive(true);
        _ShareButton.gameObject.SetActive(true);
        _InviteButton.gameObject.SetActive(true);


    }

    /// <summary>
    /// Undoes OnEnable's listeners and Awake's active flag.
    /// </summary>
    void OnDestroy()
    {
        EventCenter.StopListening(9001, ChangeButtonSizeAnim);
        EventCenter.StopListening<int, bool>(9002, ShowGameOver);
        active = false;
    }
}
