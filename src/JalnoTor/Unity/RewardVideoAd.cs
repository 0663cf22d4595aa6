/*
 * Shows rewarded video ads, reports whether one is available, and manages the handler for preload
 * results. Show stores four handlers on NativeController and starts the native ad, and
 * NativeController calls them later as native events arrive. The receive handler is separate:
 * registerDidReceive sets it, unregisterDidReceive clears it, and Show leaves it untouched.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

namespace JalnoTor.Unity
{
    public class RewardVideoAd : MonoBehaviour
    {
        [DllImport("__Internal", EntryPoint = "_rewardVideoAdShow")]
        static extern void _rewardVideoAdShow(string strategyId);
        [DllImport("__Internal", EntryPoint = "_isRewardVideoAvailable")]
        static extern Boolean _isRewardVideoAvailable(string strategyId);

        public void Show(string strategyId, ADDelegate.DidReward didReward = null, ADDelegate.DidShow didShow = null, ADDelegate.DidFail didFail = null, ADDelegate.DidHide didHide = null)
        {
            // Each Show replaces all four handlers, null included, so leaving didReward out clears
            // any reward handler from an earlier Show.
            Native.NativeController.Instance.rewardVideoDidShowDelegate = didShow;
            Native.NativeController.Instance.rewardVideoDidFailDelegate = didFail;
            Native.NativeController.Instance.rewardVideoDidHideDelegate = didHide;
            Native.NativeController.Instance.rewardVideoDidRewardDelegate = didReward;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _rewardVideoAdShow(strategyId);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (BaseController<Native.NativeController>.Instance.AndroidAdUtils != null)
                {
                    BaseController<Native.NativeController>.Instance.AndroidAdUtils.CallStatic("showRewardedVideoAd", strategyId);
                }
            }
        }

        /// <summary>
        /// Returns false on platforms other than iOS and Android, and on Android before the ad
        /// class is opened; otherwise it returns the native answer for that strategy id.
        /// </summary>
        public Boolean isAvailable(string strategyId)
        {
            Boolean isAva = false;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                isAva = _isRewardVideoAvailable(strategyId);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (BaseController<Native.NativeController>.Instance.AndroidAdUtils != null)
                {
                    isAva = BaseController<Native.NativeController>.Instance.AndroidAdUtils.CallStatic<Boolean>("isRewardedVideoAvailable", strategyId);
                }
            }
            return isAva;
        }

        public void registerDidReceive(ADDelegate.DidReceive didReceive)
        {
            // Only one receive handler is held; registering again replaces the previous one.
            Native.NativeController.Instance.rewardVideoDidReceiveDelegate = didReceive;
        }


        public void unregisterDidReceive()
        {
            Native.NativeController.Instance.rewardVideoDidReceiveDelegate = null;
        }
    }
}
