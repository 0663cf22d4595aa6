/*
 * Decides when an interstitial may appear by counting trigger calls against the current
 * FullStrategy, and shows a loaded interstitial while the game-over view is up. Init starts from
 * the built-in strategy and Start requests remote strategy 95. OnGetStrategy may replace the
 * strategy and restart the count. Callers ask CanShowAd at each trigger point, and OnLoadAd shows
 * the ad matching currentADID.
 */
using System;
using UnityEngine;

public class FullStrategyController : BaseStrategyController
{
    private static FullStrategyController instance;
    private FullStrategy fullStrategy;

    /// <summary>
    /// 触发首页插屏规则的次数
    /// </summary>
    private int triggerTimes = 0;
    /// <summary>
    /// 已触发的次数
    /// </summary>
    private int adTimes = 0;
    /// <summary>
    /// 开始触发广告的次数
    /// </summary>
    private int nextTimes = 0;

    public static FullStrategyController Instance { get { return instance; } }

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
        fullStrategy = new FullStrategy();
        localID = fullStrategy.full_batadid_new;
        // nextTimes is the trigger count at which the next ad is allowed; it starts at
        // full_starter_times.
        nextTimes = fullStrategy.full_starter_times;
        AppUtils.Instance.OnLoadAd += OnLoadAd;
        AppUtils.Instance.OnGetStrategy += OnGetStrategy;
    }

    private void OnLoadAd(bool state, string adID)
    {
        if (state && adID.Equals(currentADID))
        {
            Analysis.LogGameOverADSFilledEvent();
            // A matching loaded ad is always logged as filled, but it is shown only while
            // DieView.active is true.
            if (DieView.active)
            {
                // Here the local flag, not an id comparison, picks the bridge call.
                if (fullStrategy.local)
                {
                    Debug.Log("展示全屏广告：本地：" + adID);

                    AppUtils.Instance.ShowView(adID, 1);
                }
                else
                {
                    Debug.Log("展示全屏广告：服务器" + adID);

                    AppUtils.Instance.showCustomInterstitial(adID);
                }
                Analysis.LogGameOverADSIMPEvent();
            }

        }
        else if (adID.Equals(currentADID))
        {
            Debug.Log("加载插屏失败：" + adID);
        }
    }


    #region AD处理
    public override void LoadAd()
    {
    }
    #endregion

    #region 策略规则处理
    /// <summary>
    /// 拿取策略信息
    /// </summary>
    public override void GetStrategy()
    {
        AppUtils.Instance.getStrategy(95);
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
                if (strategy.Contains("service_95"))
                {
                    Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
                    setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
                    FullStrategyModelPackage package = Newtonsoft.Json.JsonConvert.DeserializeObject<MainFullStrategyModelPackage>(strategy, setting).service_95;
                    if (package == null || package.configs == null || package.configs.Count == 0)
                    {
                        return;
                    }
                    FullStrategy tempStrategy = package.configs[0];
                    if (tempStrategy.full_switch_new)
                    {
                        fullStrategy = tempStrategy;
                        fullStrategy.local = false;
                        // The count starts again with the new strategy, so its first-ad point is
                        // still ahead.
                        triggerTimes = 0;
                        nextTimes = fullStrategy.full_starter_times;
                    }
                    else
                    {
                        // The counters and the rest of the strategy stay as they were, so
                        // CanShowAd just returns false from now on.
                        fullStrategy.full_switch_new = false;
                    }
                    Debug.Log("拿到full策略：" + tempStrategy.full_switch_new);
                }

            }
        }

    }
    public override void UpdateCondition()
    {
        triggerTimes++;
    }
    /// <summary>
    /// 可以加载广告 需要外部自动判断时机进行加载
    /// </summary>
    public override bool CanShowAd()
    {

        // Each call counts one trigger while the switch is on, so call it once per trigger point.
        // With the defaults (start 4, interval 0, no limit), calls 1 to 3 return false and every
        // call from 4 on returns true. With interval 2, the ads fall on triggers 4, 7 and 10.
        if (fullStrategy.full_switch_new)
        {
            UpdateCondition();
            Debug.Log("第 " + triggerTimes + " 次触发");
            if (triggerTimes == nextTimes)
            {
                // A new remote strategy does not reset adTimes, so a positive limit also counts
                // earlier ads. Once the limit is reached, triggerTimes passes nextTimes and no
                // later call matches.
                if (adTimes < fullStrategy.full_timeslimit || fullStrategy.full_timeslimit < 0)
                {
                    adTimes++;
                    nextTimes += fullStrategy.full_times_interval + 1;
                    Debug.Log("能加载全屏广告");
                    return true;
                }
            }
        }
        Debug.Log("不能加载全屏广告");
        return false;
    }
    #endregion

    #endregion
}
