/*
 * Creates one persistent Strategy object carrying both the interstitial and the banner strategy
 * controllers.
 */
using UnityEngine;

public class StrategyManager
{
    public static void Init()
    {
        GameObject go = new GameObject("Strategy");
        GameObject.DontDestroyOnLoad(go);
        go.AddComponent<FullStrategyController>();
        go.AddComponent<BannerStrategyController>();
    }


}
