/*
 * Receives callbacks from native ad, tracking and purchase code as string arguments and forwards
 * them to whichever delegates the Unity facade classes last stored in its public fields. Facades
 * such as InterstitialAd or InAppPurchase assign these fields before each native call, so a later
 * call replaces earlier handlers, and a null handler turns the matching callback into a no-op.
 * Purchase callbacks carry JSON that Json.NET parses into lists of LFProduct, strings or
 * LFRenewInfo before the handler runs. On Android, Start also opens the three Java classes that
 * the facades call through.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;

namespace JalnoTor.Native
{
    /// <summary>
    /// Created through BaseController&lt;NativeController&gt;.Start, which names its GameObject
    /// "NativeController" and exposes it as Instance; every facade reads Instance without a null
    /// check, so the controller must be started first.
    /// </summary>
    public class NativeController : BaseController<NativeController>
    {
        public const string AD_CONTROLLER_PATH = "com.game.AdController";
        public const string AD_TRACKUTILS_PATH = "com.game.TrackUtils";
        public const string AD_PURCHASEUTILS_PATH = "com.game.PurchaseUtils";

        /// <summary>
        /// These stay null on every platform except Android, and until Start runs; facades test
        /// them and skip the Android call while they are null.
        /// </summary>
        public AndroidJavaClass AndroidAdUtils;
        public AndroidJavaClass AndroidTrackUtils;
        public AndroidJavaClass AndroidPurchaseUtils;

        public Unity.ADDelegate.DidShow interstitialDidShowDelegate;
        public Unity.ADDelegate.DidFail interstitialDidFailDelegate;
        public Unity.ADDelegate.DidHide interstitialDidHideDelegate;
        public Unity.ADDelegate.DidReceive rewardVideoDidReceiveDelegate;
        public Unity.ADDelegate.DidShow rewardVideoDidShowDelegate;
        public Unity.ADDelegate.DidFail rewardVideoDidFailDelegate;
        public Unity.ADDelegate.DidHide rewardVideoDidHideDelegate;
        public Unity.ADDelegate.DidReward rewardVideoDidRewardDelegate;
        public Unity.ADDelegate.DidExit exitAdDidExitDelegate;

        public Unity.IAPDelegate.DidFetchProducts didFetchProductsDelegate;
        public Unity.IAPDelegate.DidBuy didBuyDelegate;
        public Unity.IAPDelegate.DidRestorePurchased didRestorePurchasedDelegate;
        public Unity.IAPDelegate.DidGetRenewInfos didGetRenewInfosDelegate;
        public Unity.IAPDelegate.DidError didErrorDelegate;

        /// <summary>
        /// Unity runs this before the component's first Update, not when AddComponent returns, so
        /// the Java classes are not yet open in the frame the controller is created.
        /// </summary>
        void Start()
        {
            if (Application.platform.Equals(RuntimePlatform.Android))
            {
                AndroidAdUtils = new AndroidJavaClass(AD_CONTROLLER_PATH);
                AndroidTrackUtils = new AndroidJavaClass(AD_TRACKUTILS_PATH);
                AndroidPurchaseUtils = new AndroidJavaClass(AD_PURCHASEUTILS_PATH);
            }
        }

        public void InterstitialDidShow(string strategyId)
        {
            if (interstitialDidShowDelegate != null)
            {
                interstitialDidShowDelegate(strategyId);
            }
        }

        public void InterstitialDidFail(string strategyId)
        {
            if (interstitialDidFailDelegate != null)
            {
                interstitialDidFailDelegate(strategyId);
            }
        }

        public void InterstitialDidHide(string strategyId)
        {
            if (interstitialDidHideDelegate != null)
            {
                interstitialDidHideDelegate(strategyId);
            }
        }

        /// <summary>
        /// Unlike the other ad callbacks, this handler is set through
        /// RewardVideoAd.registerDidReceive rather than by a Show call, so it stays in place across
        /// shows.
        /// </summary>
        public void RewardVideoPreloadSuccess(string strategyIds)
        {
            if (rewardVideoDidReceiveDelegate != null)
            {
                rewardVideoDidReceiveDelegate(strategyIds);
            }
        }

        public void RewardVideoDidShow(string strategyId)
        {
            if (rewardVideoDidShowDelegate != null)
            {
                rewardVideoDidShowDelegate(strategyId);
            }
        }

        public void RewardVideoDidFail(string strategyId)
        {
            if (rewardVideoDidFailDelegate != null)
            {
                rewardVideoDidFailDelegate(strategyId);
            }
        }

        public void RewardVideoDidHide(string strategyId)
        {
            if (rewardVideoDidHideDelegate != null)
            {
                rewardVideoDidHideDelegate(strategyId);
            }
        }

        public void RewardVideoDidReward(string strategyId)
        {
            if (rewardVideoDidRewardDelegate != null)
            {
                rewardVideoDidRewardDelegate(strategyId);
            }
        }

        public void ExitAdDidExit(string strategyId)
        {
            if (exitAdDidExitDelegate != null)
            {
                exitAdDidExitDelegate(strategyId);
            }
        }

        /// <summary>
        /// JSON is parsed only when a handler is set; malformed JSON makes Json.NET throw here,
        /// before the handler runs, and the literal "null" yields a null list.
        /// </summary>
        public void IAPDidFetchProducts(string productsJson)
        {
            if (didFetchProductsDelegate != null)
                didFetchProductsDelegate(JsonConvert.DeserializeObject<List<Unity.LFProduct>>(productsJson));
        }

        public void IAPDidBuy()
        {
            if (didBuyDelegate != null)
                didBuyDelegate();
        }

        public void IAPDidRestorePurchased(string productIdsJson)
        {
            if (didRestorePurchasedDelegate != null)
                didRestorePurchasedDelegate(JsonConvert.DeserializeObject<List<string>>(productIdsJson));
        }

        public void IAPGetRenewInfos(string renewInfosJson)
        {
            if (didGetRenewInfosDelegate != null)
                didGetRenewInfosDelegate(JsonConvert.DeserializeObject<List<Unity.LFRenewInfo>>(renewInfosJson));
        }

        public void IAPDidError(string errorMsg)
        {
            if (didErrorDelegate != null)
                didErrorDelegate(errorMsg);
        }
    }
}
