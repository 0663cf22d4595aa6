/// <summary>
/// Interstitial ad strategy with built-in defaults, plus the package classes that mirror the JSON
/// under service_95. FullStrategyController reads full_starter_times, full_times_interval and
/// full_timeslimit to space ads by trigger count.
/// </summary>
public class FullStrategy : StrategyModel
{
    public FullStrategy()
    {
        full_switch_new = true;
        full_batadid_new = "12153_33668";
        full_type_new1 = 1;
        full_times_interval = 0;
        // Under these defaults, the fourth trigger gives the first ad.
        full_starter_times = 4;
        // Any negative limit means no cap; CanShowAd then ignores adTimes.
        full_timeslimit = -1;
        full_click_new = 1;
    }
    public bool full_switch_new { get; set; }
    public string full_batadid_new { get; set; }
    public int full_type_new1 { get; set; }
    public int full_times_interval { get; set; }
    public int full_starter_times { get; set; }
    public int full_timeslimit { get; set; }
    public int full_click_new { get; set; }
    public int full_reserve1 { get; set; }
    public string full_reserve2 { get; set; }
    public string full_reserve3 { get; set; }
    public string full_remark { get; set; }
}
/// <summary>
/// 广告插屏策略
/// </summary>
[System.Serializable]
public class FullStrategyModelPackage
{
    public int group_id { get; set; }
    public int plan_id { get; set; }

    public System.Collections.Generic.List<FullStrategy> configs { get; set; }
}
/// <summary>
/// 广告插屏主策略
/// </summary>
[System.Serializable]
public class MainFullStrategyModelPackage
{
    public FullStrategyModelPackage service_95 { get; set; }
}
