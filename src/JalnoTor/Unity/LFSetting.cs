/*
 * Groups an app key and id, ad and purchase strategy id arrays, and an ad debug flag.
 */
namespace JalnoTor.Unity
{
    public class LFSetting
    {
        public string appkey { get; set; }
        public string appid { get; set; }
        public string[] strategyIds { get; set; }
        public string[] iapStrategyIds { get; set; }
        public bool adDebug { get; set; }
    }
}
