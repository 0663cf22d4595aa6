/*
 * Holds an introductory price's payment mode and period as integer codes.
 */
namespace JalnoTor.Unity
{
    public class LFIntroductoryPrice
    {
        public int paymentMode { get; set; }
        public int subscriptionPeriod { get; set; }
    }
}
