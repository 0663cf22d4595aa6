/*
 * Declares the handler signatures NativeController invokes after parsing purchase results from
 * JSON, plus a plain error-message handler.
 */
using System.Collections.Generic;

namespace JalnoTor.Unity
{
    public class IAPDelegate
    {
        public delegate void DidFetchProducts(List<LFProduct> products);
        public delegate void DidBuy();
        public delegate void DidRestorePurchased(List<string> productIds);
        public delegate void DidGetRenewInfos(List<LFRenewInfo> renewInfos);
        public delegate void DidError(string errorMsg);
    }
}
