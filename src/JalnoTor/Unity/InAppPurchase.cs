/*
 * Starts store operations (product fetch, purchase, restore and renewal-info queries), on iOS
 * through imported functions and on Android through static methods of NativeController's purchase
 * class. Each call first stores its success handler and the error handler on NativeController,
 * then starts the native operation. Results come back later through NativeController, which parses
 * the JSON and calls those stored handlers. A single error handler serves all four operations, so
 * if a second operation starts before the first reports an error, that error goes to the newer
 * handler.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace JalnoTor.Unity
{
    public class InAppPurchase : MonoBehaviour
    {
        [DllImport("__Internal", EntryPoint = "_fetchProducts")]
        static extern void _fetchProducts(string strategyId);
        [DllImport("__Internal", EntryPoint = "_buy")]
        static extern void _buy(string pruductId);
        [DllImport("__Internal", EntryPoint = "_restorePruchased")]
        static extern void _restorePruchased();
        [DllImport("__Internal", EntryPoint = "_getRenewInfos")]
        static extern void _getRenewInfos(string strategyIdsJson);

        /// <summary>
        /// Only Android has an initialisation step; on iOS and other platforms this does nothing.
        /// </summary>
        public void Init()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {

            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                // Skipped without notice while the Java purchase class has not yet been opened by
                // NativeController.Start.
                if (Native.NativeController.Instance.AndroidPurchaseUtils != null)
                {
                    Native.NativeController.Instance.AndroidPurchaseUtils.CallStatic("Init");
                }
            }
        }

        public void FetchProducts(string strategyId, IAPDelegate.DidFetchProducts didFetchPruducts = null, IAPDelegate.DidError didError = null)
        {
            // Handlers are replaced even when null, and even on platforms where no native call
            // follows, so passing no handler clears the previous one.
            Native.NativeController.Instance.didFetchProductsDelegate = didFetchPruducts;
            Native.NativeController.Instance.didErrorDelegate = didError;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _fetchProducts(strategyId);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (Native.NativeController.Instance.AndroidPurchaseUtils != null)
                {
                    Native.NativeController.Instance.AndroidPurchaseUtils.CallStatic("fetchProducts", strategyId);
                }
            }
        }

        /// <summary>
        /// productType is forwarded only on Android; the iOS function takes the product id alone.
        /// </summary>
        public void Buy(string productId, string productType, IAPDelegate.DidBuy didBuy = null, IAPDelegate.DidError didError = null)
        {
            Native.NativeController.Instance.didBuyDelegate = didBuy;
            Native.NativeController.Instance.didErrorDelegate = didError;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _buy(productId);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (Native.NativeController.Instance.AndroidPurchaseUtils != null)
                {
                    Native.NativeController.Instance.AndroidPurchaseUtils.CallStatic("buy", productId, productType);
                }
            }
        }

        public void RestorePruchased(IAPDelegate.DidRestorePurchased didRestorePurchased = null, IAPDelegate.DidError didError = null)
        {
            // Restore takes no ids; the handler later receives the restored product ids as a list
            // of strings.
            Native.NativeController.Instance.didRestorePurchasedDelegate = didRestorePurchased;
            Native.NativeController.Instance.didErrorDelegate = didError;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _restorePruchased();
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (Native.NativeController.Instance.AndroidPurchaseUtils != null)
                {
                    Native.NativeController.Instance.AndroidPurchaseUtils.CallStatic("restorePurchased");
                }
            }
        }

        public void GetRenewInfos(List<string> strategyIds, IAPDelegate.DidGetRenewInfos didGetRenewInfos = null, IAPDelegate.DidError didError = null)
        {
            Native.NativeController.Instance.didGetRenewInfosDelegate = didGetRenewInfos;
            Native.NativeController.Instance.didErrorDelegate = didError;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // The id list is sent as a JSON array, so the list a, b arrives as ["a","b"]; a
                // null list arrives as "null".
                _getRenewInfos(JsonConvert.SerializeObject(strategyIds));
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (Native.NativeController.Instance.AndroidPurchaseUtils != null)
                {
                    Native.NativeController.Instance.AndroidPurchaseUtils.CallStatic("getRenewInfos", JsonConvert.SerializeObject(strategyIds));
                }
            }
        }
    }
}
