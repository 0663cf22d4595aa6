/*
 * Runs the banner ad cycle through the AppUtils bridge. Awake stores the instance and Init takes
 * the built-in BannerStrategy, then Start requests remote strategy 96, and OnGetStrategy may swap
 * in a server config. LoadAd requests the current id, and OnLoadAd shows it on success, then
 * schedules a hide and reload after banner_refresh seconds, so the banner keeps cycling while the
 * switch is on.
 */
using System;
using UnityEngine;

public class BannerStrategyController : BaseStrategyController
{
    private static BannerStrategyController instance;
    private BannerStrategy bannerStrategy;
    /// <summary>
    /// 当前Banner状态
    /// </summary>
    private BannerViewState currentState;


    private Coroutine coroutine;

    DG.Tweening.Sequence delaySequence;

    /// <summary>
    /// 当前获取到策略
    /// </summary>
    private bool getStrategyFromSDK = false;

    public static BannerStrategyController Instance { get { return instance; } }


    private void Awake()
    {
        instance = this;
        Init();
    }

    private void Start()
    {
        GetStrategy();
    }

    private void Update()
    {

    }

    #region function
    public override void Init()
    {
        bannerStrategy = new BannerStrategy();
        // localID keeps the built-in id, so ShowAd and HideAd can tell a local banner from a
        // server one after the strategy is replaced.
        localID = bannerStrategy.banner_batadid;
        // Both strategy controllers subscribe to the same bridge events, so each handler has to
        // filter out results that belong to the other.
        AppUtils.Instance.OnLoadAd += OnLoadAd;
        AppUtils.Instance.OnGetStrategy += OnGetStrategy;
    }
    public void GotoViewState(BannerViewState state)
    {

    }

    private void OnLoadAd(bool state, string adID)
    {
        // Results for any other ad id, including the interstitial's, are ignored here.
        if (adID.Equals(currentADID))
        {
            if (state)
            {
                if (currentState != BannerViewState.UP)
                {
                    ShowAd();
                }
            }
            else
            {

                Debug.Log("加载banner失败：" + adID);
            }
            // The cycle goes on after a success or a failure. With the default banner_refresh of
            // 60, the banner is hidden and reloaded 60 s later. LoadAd then ends the cycle if the
            // switch has been turned off.
            delaySequence = DG.Tweening.DOTween.Sequence().AppendInterval(bannerStrategy.banner_refresh).OnComplete(() =>
             {
                 HideAd();
                 LoadAd();
             });
        }
    }


    #region AD处理
    public override void LoadAd()
    {
        if (CanShowAd())
        {
            // local is true only for the constructor defaults; a server config sets it false and
            // routes the load to the custom banner call with its type and click values.
            if (bannerStrategy.local)
            {
                Debug.Log("加载本地banner：" + bannerStrategy.banner_batadid);
                AppUtils.Instance.LoadAd(bannerStrategy.banner_batadid);
            }
            else
            {
                Debug.Log("加载服务器banner：" + bannerStrategy.banner_batadid);
                AppUtils.Instance.loadCustomBanner(bannerStrategy.banner_batadid, bannerStrategy.banner_type, bannerStrategy.banner_click);

            }
            // OnLoadAd, ShowAd and HideAd all act on this id.
            currentADID = bannerStrategy.banner_batadid;
        }
    }
    public override void HideAd()
    {
        // The local or custom call is chosen by comparing with the built-in id, not by the local
        // flag.
        if (currentADID.Equals(localID))
        {
            Debug.Log("隐藏本地banner：" + currentADID);
            AppUtils.Instance.HideView(currentADID);
        }
        else
        {
            Debug.Log("隐藏服务器banner：" + currentADID);
            AppUtils.Instance.hideCustomBanner(currentADID);
        }
    }
    public override void ShowAd()
    {
        if (currentADID.Equals(localID))
        {
            Debug.Log("展示本地 Banner:" + currentADID);
            AppUtils.Instance.ShowView(currentADID, 3);
        }
        else
        {
            Debug.Log("展示服务器 Banner:" + currentADID);
            AppUtils.Instance.showCustomBanner(currentADID);
        }
    }
    #endregion

    #region 策略规则处理
    /// <summary>
    /// 策略信息
    /// </summary>
    public override void GetStrategy()
    {
        // The reply comes through OnGetStrategy, which looks for the matching service_96 key.
        AppUtils.Instance.getStrategy(96);
    }
    /// <summary>
    /// 拿到解析过后的数据
    /// </summary>
    public void OnGetStrategy(bool state, string strategy)
    {
        if (state)
        {
            if (!string.IsNullOrEmpty(strategy))
            {
                if (strategy.Contains("service_96"))
                {
                    Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
                    // Null values in the JSON are skipped, so those properties keep the
                    // BannerStrategy constructor defaults instead of being cleared.
                    setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
                    // Only the first config is used. A payload without one changes nothing.
                    BannerStrategyModelPackage package = Newtonsoft.Json.JsonConvert.DeserializeObject<MainBannerStrategyModelPackage>(strategy, setting).service_96;
                    if (package == null || package.configs == null || package.configs.Count == 0)
                    {
                        return;
                    }
                    BannerStrategy tempStrategy = package.configs[0];
                    // A remote strategy with the switch off turns the banner off; the rest of the
                    // current strategy stays in force.
                    if (tempStrategy.banner_switch)
                    {
                        bannerStrategy = tempStrategy;
                        bannerStrategy.local = false;
                    }
                    else
                    {
                        bannerStrategy.banner_switch = false;
                    }
                    Debug.Log("拿到banner策略：" + tempStrategy.banner_switch);
                }

            }
        }

    }
    public override void UpdateCondition()
    {

    }
    /// <summary>
    /// 策略是否可以展示广告
    /// </summary>
    public override bool CanShowAd()
    {

        // Only the switch decides; a remote config with the switch off makes this false, and
        // LoadAd then does nothing.
        if (bannerStrategy.banner_switch)
        {
            return true;
        }
        return false;
    }
    #endregion

    #endregion
}
