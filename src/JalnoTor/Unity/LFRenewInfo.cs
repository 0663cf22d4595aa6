/*
 * Renewal state for one product identifier, parsed from JSON by NativeController for GetRenewInfos
 * handlers.
 */
namespace JalnoTor.Unity
{
    public class LFRenewInfo
    {
        public string identifier { get; set; }
        public bool expired { get; set; }
        public int expirationIntent { get; set; }
        public int autoRenewStatus { get; set; }
        public bool isInIntroPeriod { get; set; }
    }
}
