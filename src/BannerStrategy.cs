/// <summary>
/// Data classes for the banner ad strategy: the constructor values form the built-in strategy, and
/// the package classes mirror the JSON under service_96, whose configs list holds the server
/// configs. Newtonsoft.Json matches properties by name, so they must keep the JSON key names.
/// </summary>
[System.Serializable]
public class StrategyModel
{
    public StrategyModel()
    {
        local = true;
    }

    /// <summary>
    /// True for the built-in defaults; the controllers set it false when they adopt a server
    /// config.
    /// </summary>
    public bool local { get; set; }
}
/// <summary>
/// 当banner_switch开关开启时，banner广告正常展示，当开关关时，banner广告不展示
/// </summary>
public class BannerStrategy : StrategyModel
{
    public BannerStrategy()
    {
        banner_switch = true;
        banner_batadid = "12153_15130";
        banner_refresh = 60;
        banner_type = 1;
        banner_click = 1;
    }

    public bool banner_switch { get; set; }
    public string banner_batadid { get; set; }
    public int banner_refresh { get; set; }
    public int banner_type { get; set; }
    public int banner_click { get; set; }
    public int end_reserve1 { get; set; }
    public string end_reserve2 { get; set; }
    public string banner_remark { get; set; }
}
/// <summary>
/// 广告Banner策略
/// </summary>
[System.Serializable]
public class BannerStrategyModelPackage
{
    public int group_id { get; set; }
    public int plan_id { get; set; }

    public System.Collections.Generic.List<BannerStrategy> configs { get; set; }
}
/// <summary>
/// 广告Banner主策略
/// </summary>
[System.Serializable]
public class MainBannerStrategyModelPackage
{
    public BannerStrategyModelPackage service_96 { get; set; }
}
