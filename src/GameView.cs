/*
 * Drives the in-game HUD: score, best score, time text and the stop, refresh and rotate buttons.
 * Nearly every change arrives as an EventCenter event that OnEnable subscribes to and OnDisable
 * releases, so the two handler lists must stay matched. The refresh and rotate buttons are tied to
 * reward-video strategy ids "137" and "139". Each button is grayed and made untappable while its
 * ad is unavailable, and un-grayed when that ad reports it is ready. While a button is hidden, a
 * countdown created in Start runs and fires a restore callback when it ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using JalnoTor.Unity.LF;
using Newtonsoft.Json;
using I2.Loc;

public class GameView : UIView {
    private GameObject _StopButton;
    public GameObject _RefreshButton;
    public GameObject _RotaButton;
    private Text _ScoresText;
    private Text _TopScoresText;
    private Text _RefreshChanceText;
    private Text _RotaChanceText;
    public Text _TimeText;
    private TipsView tipsView;
    private RefreshView refreshView;
    private StopView stopView;
    private Tween ds;
    public static Action refreshAction;
    public static Action stopAction;
    public GameObject _PurchasePanel;
    public GameObject _PurchaseButton;
    public GameObject rotateCountObj;
    public GameObject refreshCountObj;
    public GameObject rotateAdObj;
    public GameObject refreshAdObj;
    public Text refreshCountdownText;
    public Text rotateCountdownText;
    private CountdownText refreshText;
    private CountdownText rotateText;
    Image refreshButtonImage;
    Image rotateButtonImage;

    string rotaHp=string.Empty;

    /// <summary>
    /// Assigned in Awake after Init, so Init and anything it triggers cannot use Instance yet.
    /// </summary>
    static GameView instance;
    public static GameView Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        base.Awake();
        Init();
        instance = this;
    }

    void OnEnable()
    {
        EventCenter.StartListening<string>(ActionTag.TopScoresChange, SetTopScoreText);
        EventCenter.StartListening<string>(ActionTag.ScoreChange, SetScoreText);
        EventCenter.StartListening<GameMode, int>(ActionTag.RefreshNumberChange, UpdateRefreshNumber);
        EventCenter.StartListening<string, float, int, Action>(ActionTag.ShowTips, ShowTips);
        EventCenter.StartListening<Action>(ActionTag.CreatRefreshView, CreatRefreshView);
        EventCenter.StartListening(ActionTag.RemoveRefreshView, RemoveRefreshView);
        EventCenter.StartListening<Action>(ActionTag.CreatStopView, CreatStopView);
        EventCenter.StartListening(ActionTag.RemoveStopView, RemoveStopView);
        EventCenter.StartListening<bool>(ActionTag.RefreshButtonShow, RefreshButtonShow);
        EventCenter.StartListening<bool>(ActionTag.RefreshButtonEnable, RefreshButtonEnable);
        EventCenter.StartListening<bool>(ActionTag.RotaButtonShow, RotaButtonShow);
        EventCenter.StartListening<bool>(ActionTag.StopButtonEnable, StopButtonEnable);
        EventCenter.StartListening<bool>(ActionTag.VideoAndRotaShow, VideoAndRotaShow);
        EventCenter.StartListening<bool>(ActionTag.TimeShow, TimeShow);
        EventCenter.StartListening<string>(ActionTag.ChangeTimeAnim, ChangeTimeAnim);
        EventCenter.StartListening<string>(ActionTag.SetRotaText, SetRotaText);
        EventCenter.StartListening<bool>(ActionTag.RotaButtonEnable, RotaButtonEnable);
        EventCenter.StartListening<bool>(ActionTag.SetRefreshButtonAndTextShow, SetRefreshButtonAndTextShow);
        EventCenter.StartListening<bool>(ActionTag.TextAnim, TextAnim);
        EventCenter.StartListening<Color>(ActionTag.TextColor, TextColor);
        EventCenter.StartListening<Vector3>(ActionTag.TextSize, TextSize);
        EventCenter.StartListening<bool>(ActionTag.RotaBtnOverrideSorting, RotaBtnOverrideSorting);
        EventCenter.StartListening<Text>(ActionTag.SetRotaChanceText, SetRotaChanceText);
        UICanvas.Instance.DynamicBG(false);
        EventCenter.StartListening<string>(ActionTag.RewardVideoShow,RewardVideoShow);
    }
    void Start()
    {
        LFHelper.ShowBanner();
        // The VIP result comes back through a callback that goes through Instance, which Awake has
        // already set by the time Start runs.
        LFHelper.CheckVip((obj) =>
        {
            GameView.Instance.IsVip(obj);
        });
        // Both countdowns are built with 180 and their own text. When the refresh one ends it
        // calls RefreshHP, and the rotate one calls SetGameData(3). UpdateRefreshNumber and
        // RotaButtonShow pause and resume them, so those handlers expect Start to have run.
        refreshText = new CountdownText(this.gameObject,180,refreshCountdownText,() =>
        {
            GameController.Instance.RefreshHP();
        },"REFRESH");
        rotateText = new CountdownText(this.gameObject,180,rotateCountdownText,() =>
        {
            BlockCtrl.Instance.SetGameData(3);
        },"ROTATE");
      
    }
    /// <summary>
    /// A VIP hides the ad and remaining-count markers on both buttons; the buttons themselves stay.
    /// </summary>
    public void IsVip(bool isVip)
    {
        rotateAdObj.SetActive(!isVip);
        rotateCountObj.SetActive(!isVip);
        refreshAdObj.SetActive(!isVip);
        refreshCountObj.SetActive(!isVip);
    }

    void Update () {
    }

    public override void RegisterUIViewDelegate()
    {
        // Escape behaves like pressing the stop button.
        didEscapeClickDelegate += delegate (UIView view)
        {
            StopButtonOnClick();
        };
    }

    private void Init()
    {
        name = "GameView";
        _StopButton = UnityHelper.FindTheChildNode(this.gameObject, "Top/StopButton").gameObject;
        _ScoresText = UnityHelper.GetTheChildNodeComponetScripts<Text>(this.gameObject, "Top/Scores/ScoresText");
        _TopScoresText = UnityHelper.GetTheChildNodeComponetScripts<Text>(this.gameObject, "Top/TopScores/TopScoresText");
        _RefreshChanceText = UnityHelper.GetTheChildNodeComponetScripts<Text>(this.gameObject, "RefreshButton/RefreshChanceText/Text");
        _RotaChanceText = UnityHelper.GetTheChildNodeComponetScripts<Text>(this.gameObject, "RotaButton/RotaButton/RotaChanceText/Text");
        refreshButtonImage = _RefreshButton.GetComponent<Image>();
        rotateButtonImage = _RotaButton.GetComponent<Image>();
        // Each image gets its own material instance, so setting _GrayScale on one button does not
        // gray the other; OnDestroy destroys both instances.
        refreshButtonImage.material = new Material(Shader.Find("UISprites/DefaultGray"));
        rotateButtonImage.material = new Material(Shader.Find("UISprites/DefaultGray"));
        // Grays a button whose reward video is not ready when the view is created.
        if (!LFHelper.IsRewardVideoAdAvailable("137"))
        {
           
            SwitchToGray(refreshButtonImage, true);
        }

        if (!LFHelper.IsRewardVideoAdAvailable("139"))
        {
            SwitchToGray(rotateButtonImage, true);
        }
        // The callback receives a JSON array of strategy ids that became available, and it only
        // ever un-grays. For example, ["139"] re-enables only the rotate button. Graying again
        // happens in RewardVideoShow.
        RewardVideoAd.registerDidReceive((strategyId) =>
        {
            var list = JsonConvert.DeserializeObject<List<string>>(strategyId);
            foreach (var item in list)
            {
                if (item.Equals("137"))
                {
                    SwitchToGray(refreshButtonImage,false);
                }else if (item.Equals("139"))
                {
                    SwitchToGray(rotateButtonImage, false);
                }
            }
        });
        AddListener();
    }

    /// <summary>
    /// Rechecks both ads after a video is shown and grays whichever is no longer available.
    /// </summary>
    private void RewardVideoShow(string strategyId)
    {
        if (!LFHelper.IsRewardVideoAdAvailable("137"))
        {

            SwitchToGray(refreshButtonImage, true);
        }

        if (!LFHelper.IsRewardVideoAdAvailable("139"))
        {
            SwitchToGray(rotateButtonImage, true);
        }
    }

    /// <summary>
    /// Gray sets _GrayScale to 1 and turns raycasts off so the button ignores taps; false restores
    /// both.
    /// </summary>
    private void SwitchToGray(Image image,bool gray)
    {
        int s = gray ? 1 : 0;
        image.material.SetFloat("_GrayScale", s);
        image.raycastTarget = !gray;

    }
    private void AddListener()
    {
        ButtonClickHelper.AddClickEvent(_StopButton, (GameObject a) => { StopButtonOnClick(); });
        ButtonClickHelper.AddClickEvent(_RefreshButton, (GameObject a) => { RefreshButtonOnClick(); });
        ButtonClickHelper.AddClickEvent(_RotaButton, (GameObject a) => { RotaButtonOnClick(); });
        ButtonClickHelper.AddClickEvent(_PurchaseButton, ShowPurchasePanel);
    }
    private void ShowPurchasePanel(GameObject gameObject)
    {
        _PurchasePanel.SetActive(true);
    }
    private void StopButtonOnClick() {
        UICanvas.Instance.GotoView<StopView>();
		LFHelper.HideBanner();
		BannerStrategyController.Instance.GotoViewState(BannerViewState.None);
        // Only Time mode clears the background start flag on pause.
        if(GameController.currentGameMode==GameMode.Time)
        {
            BgTransformInfo.Instance.isStart = false;
        }
        Analysis.LogPauseClickEvent();
    }

    /// <summary>
    /// A VIP refreshes the shape directly. Others get the refresh dialog, and event 10001 carries
    /// the translated "Chance left" label followed by the current hp.
    /// </summary>
    private void RefreshButtonOnClick() {
        if (PurchaseView.Vip())
        {
            GameController.Instance.RefreshShape();
        }
        else
        {
            CreatRefreshView();
            EventCenter.TriggerEvent<string>(10001, (LocalizationManager.GetTermTranslation("Chance left") + GameController.Instance.hp));
       
            Analysis.LogRefreshDlgShowEvent();
        }
    }

    private void RotaButtonOnClick() {
        if (PurchaseView.Vip())
        {
            BlockCtrl.Instance.Rotate();
        }
        else
        {
            BlockCtrl.Instance.Rotates();
        }
       
    }

    /// <summary>
    /// Switches overrideSorting on the Canvas of the rotate button's parent, letting that canvas
    /// use its own sorting order.
    /// </summary>
    void RotaBtnOverrideSorting(bool index)
    {
        _RotaButton.transform.parent.GetComponent<Canvas>().overrideSorting = index;
    }
    

    void SetTopScoreText(string str)
    {
        _TopScoresText.text = str;
    }
    void SetScoreText(string str)
    {
        _ScoresText.text = str;
    }
    /// <summary>
    /// Ignored in Time mode. With hp from 1 to 3, the button shows "x" plus hp (hp 2 gives "x2")
    /// and the countdown pauses. At 0, or at 4 and above, the button hides and the countdown
    /// resumes, calling RefreshHP when it ends.
    /// </summary>
    void UpdateRefreshNumber(GameMode currentGameMode,int hp)
    {
        if (currentGameMode == GameMode.Time)
        {
            return;
        }
     
        if (hp < 4 && hp>0)
        {
            _RefreshButton.SetActive(true); 
            _RefreshChanceText.transform.parent.gameObject.SetActive(true);
            _RefreshChanceText.text = "x" + hp;
            refreshCountdownText.gameObject.SetActive(false);
            refreshText.Pause();
        }
        else
        {
            _RefreshButton.SetActive(false);
            _RefreshChanceText.transform.parent.gameObject.SetActive(false);
            refreshCountdownText.gameObject.SetActive(true);
            refreshText.Resume();
        }
       
       
    }

    /// <summary>
    /// Static, so it is shared across instances; AddAction runs it and then clears it, so each
    /// assignment fires at most once.
    /// </summary>
    public static Action tipsAction = null;
    /// <summary>
    /// Every call opens a new TipsView through GotoView and keeps only the latest in tipsView,
    /// which is the one RemoveTipsView destroys.
    /// </summary>
    public void ShowTips(string tipsStr, float duratione, int fontsize, Action action = null)
    {
        CreatTipsView();
        tipsView.ShowTips(tipsStr, duratione, action, fontsize);
    }
  
    void AddAction()
    {
        if (tipsAction != null)
        {
            tipsAction();
        }
        tipsAction = null;
    }
   
    public void RemoveTipsView()
    {
        UICanvas.Instance.DestroyView(tipsView);
    }
    UIView CreatTipsView()
    {
        tipsView = UICanvas.Instance.GotoView<TipsView>();
        return tipsView;
    }
    public void RemoveRefreshView()
    {
        UICanvas.Instance.DestroyView(refreshView);
    }

    /// <summary>
    /// The optional action is hooked to the new dialog's escape. refreshView is overwritten on each
    /// call, so RemoveRefreshView destroys only the latest dialog.
    /// </summary>
    void CreatRefreshView(Action action = null)
    {
        refreshView = UICanvas.Instance.GotoView<RefreshView>();
        if(action!=null)
        {
            refreshView.didEscapeClickDelegate += delegate (UIView uiview)
            {
                action();
            };
        }
    }
    /// <summary>
    /// Same pattern as CreatRefreshView, for the pause dialog.
    /// </summary>
    void CreatStopView(Action action = null)
    {
        stopView = UICanvas.Instance.GotoView<StopView>();
        if (action != null)
        {
            stopView.didEscapeClickDelegate += delegate (UIView uiview)
            {
                action();
            };
        }
    }

    /// <summary>
    /// Destroys the dialog last stored by CreatStopView; the StopView opened by StopButtonOnClick
    /// is not kept in stopView.
    /// </summary>
    void RemoveStopView()
    {
        Debug.Log(stopView.name);
        UICanvas.Instance.DestroyView(stopView);
    }
    void RefreshButtonShow(bool istrue)
    {
        _RefreshButton.SetActive(istrue);
        
    }

    /// <summary>
    /// Enabling never overrides the ad gating: taps are accepted only when istrue is set and ad
    /// "137" is available.
    /// </summary>
    void RefreshButtonEnable(bool istrue)
    {
        _RefreshButton.transform.GetComponent<Image>().raycastTarget = istrue && LFHelper.IsRewardVideoAdAvailable("137");
    }
    /// <summary>
    /// The rotate countdown is shown and running only while the rotate button is hidden, and it is
    /// paused while the button is shown.
    /// </summary>
    void RotaButtonShow(bool istrue)
    {
        _RotaButton.SetActive(istrue);
        rotateCountdownText.gameObject.SetActive(!istrue);
        if (!istrue)
        {
            rotateText.Resume();
        }
        else
        {
            rotateText.Pause();
        }
    }

    void StopButtonEnable(bool istrue)
    {
        _StopButton.transform.GetComponent<Image>().raycastTarget = istrue;
    }

    /// <summary>
    /// Toggles the chance counter and the rotate button's child named "Image" together.
    /// </summary>
    void VideoAndRotaShow(bool istrue)
    {
        _RotaChanceText.transform.parent.gameObject.SetActive(istrue);
        _RotaButton.transform.Find("Image").gameObject.SetActive(istrue);
    }

    void TimeShow(bool istrue)
    {
        _TimeText.transform.parent.gameObject.SetActive(istrue);
    }

    void ChangeTimeAnim(string str)
    {
        _TimeText.text = str;
    }

    /// <summary>
    /// Starting loops the scale up to 1.2 and back every 0.5 s, indefinitely. Stopping kills that
    /// tween and resets the scale to one, and does nothing when no tween is running.
    /// </summary>
    void TextAnim(bool isAnim)
    {
        if (isAnim)
        {
            ds = _TimeText.transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            
        }
        else
        {
            if(ds!=null)
            {
                ds.Kill();
                ds = null;
                TextSize(Vector3.one);
            }
            
        }
    }

    void TextColor(Color color)
    {
        _TimeText.color = color;
    }

    void TextSize(Vector3 v)
    {
        _TimeText.transform.localScale = v;
    }

    /// <summary>
    /// Stores the translated "Chance left" plus the count in rotaHp, so SetRotaChanceText can later
    /// write it into a Text supplied by another view.
    /// </summary>
    void SetRotaText(string str)
    {
        _RotaChanceText.text = "x" + str;
        rotaHp=(LocalizationManager.GetTermTranslation("Chance left") + str);
    }
    void  SetRotaChanceText(Text t){
        t.text = rotaHp;
    }
    /// <summary>
    /// As with refresh, taps are accepted only when istrue is set and ad "139" is available.
    /// </summary>
    void RotaButtonEnable(bool istrue)
    {
        _RotaButton.GetComponent<Image>().raycastTarget = istrue && LFHelper.IsRewardVideoAdAvailable("139");
    }
    void SetRefreshButtonAndTextShow(bool istrue)
    {
        _RefreshButton.SetActive(istrue);
        _RefreshChanceText.transform.parent.gameObject.SetActive(istrue);
    }

    /// <summary>
    /// Releases every subscription made in OnEnable; any handler added there needs its matching
    /// removal here.
    /// </summary>
    void OnDisable()
    {
        EventCenter.StopListening<string>(ActionTag.TopScoresChange, SetTopScoreText);
        EventCenter.StopListening<string>(ActionTag.ScoreChange, SetScoreText);
        EventCenter.StopListening<GameMode, int>(ActionTag.RefreshNumberChange, UpdateRefreshNumber);
        EventCenter.StopListening<string, float, int, Action>(ActionTag.ShowTips, ShowTips);
        EventCenter.StopListening<Action>(ActionTag.CreatRefreshView, CreatRefreshView);
        EventCenter.StopListening(ActionTag.RemoveRefreshView, RemoveRefreshView);
        EventCenter.StopListening<Action>(ActionTag.CreatStopView, CreatStopView);
        EventCenter.StopListening(ActionTag.RemoveStopView, RemoveStopView);
        EventCenter.StopListening<bool>(ActionTag.RefreshButtonShow, RefreshButtonShow);
        EventCenter.StopListening<bool>(ActionTag.RefreshButtonEnable, RefreshButtonEnable);
        EventCenter.StopListening<bool>(ActionTag.RotaButtonShow, RotaButtonShow);
        EventCenter.StopListening<bool>(ActionTag.StopButtonEnable, StopButtonEnable);
        EventCenter.StopListening<bool>(ActionTag.VideoAndRotaShow, VideoAndRotaShow);
        EventCenter.StopListening<bool>(ActionTag.TimeShow, TimeShow);
        EventCenter.StopListening<string>(ActionTag.ChangeTimeAnim, ChangeTimeAnim);
        EventCenter.StopListening<string>(ActionTag.SetRotaText, SetRotaText);
        EventCenter.StopListening<bool>(ActionTag.RotaButtonEnable, RotaButtonEnable);
        EventCenter.StopListening<bool>(ActionTag.SetRefreshButtonAndTextShow, SetRefreshButtonAndTextShow);
        EventCenter.StopListening<bool>(ActionTag.TextAnim, TextAnim);
        EventCenter.StopListening<Color>(ActionTag.TextColor, TextColor);
        EventCenter.StopListening<Vector3>(ActionTag.TextSize, TextSize);
        EventCenter.StopListening<bool>(ActionTag.RotaBtnOverrideSorting, RotaBtnOverrideSorting);
         EventCenter.StopListening<Text>(ActionTag.SetRotaChanceText, SetRotaChanceText);
        EventCenter.StopListening<string>(ActionTag.RewardVideoShow, RewardVideoShow);
    }
    void OnDestroy()
    {
        // The countdowns, the reward-ad callback and the button materials are made once, in
        // Start and Init, so they are released only with the view; re-enabling it keeps them.
        refreshText.Destroy();
        rotateText.Destroy();
        RewardVideoAd.unregisterDidReceive();
        Destroy(refreshButtonImage.material);
        Destroy(rotateButtonImage.material);
    }
}
