/*
 * One store product parsed from JSON by NativeController, with a numeric price, price text, period
 * code and optional introductory price.
 */
namespace JalnoTor.Unity
{
    public class LFProduct
    {
        public string identifier { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public float price { get; set; }
        public string priceLocal { get; set; }
        public int subscriptionPeriod { get; set; }
        public LFIntroductoryPrice introductoryPrice { get; set; }
        public string type { get; set; }
    }
}
