/*
 * Shows an interstitial ad for a strategy id, on iOS through an imported function and on Android
 * through the ad class on NativeController.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace JalnoTor.Unity
{
    public class InterstitialAd : MonoBehaviour
    {
        [DllImport("__Internal", EntryPoint = "_interstitialAdShow")]
        static extern void _interstitialAdShow(string strategyId);

        public void Show(string strategyId, ADDelegate.DidShow didShow = null, ADDelegate.DidFail didFail = null, ADDelegate.DidHide didHide = null)
        {
            // All three handlers are replaced on each call, null ones included, so events from an
            // earlier interstitial that arrive later go to these handlers.
            Native.NativeController.Instance.interstitialDidShowDelegate = didShow;
            Native.NativeController.Instance.interstitialDidFailDelegate = didFail;
            Native.NativeController.Instance.interstitialDidHideDelegate = didHide;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _interstitialAdShow(strategyId);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                // When the Android class is not open, nothing is shown and no handler is called.
                if (BaseController<Native.NativeController>.Instance.AndroidAdUtils != null)
                {
                    BaseController<Native.NativeController>.Instance.AndroidAdUtils.CallStatic("showInterstitialAd", strategyId);
                }
            }
        }
    }
}
