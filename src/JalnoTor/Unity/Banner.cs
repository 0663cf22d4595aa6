/*
 * Shows or hides a banner ad by calling native iOS functions or static methods of the Android ad
 * class held by NativeController. On any other platform both methods do nothing, and neither
 * method registers callbacks.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JalnoTor.Unity
{
    public class Banner : MonoBehaviour
    {
        [DllImport("__Internal", EntryPoint = "_bannerShow")]
        static extern void _bannerShow(string setting);
        [DllImport("__Internal", EntryPoint = "_bannerHide")]
        static extern void _bannerHide();

        public void Show(string strategyId, LFBannerPositon bannerPositon, LFBannerSize bannerSize)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // iOS takes one JSON string, and enum values are sent as decimal strings, so
                // strategy "main" with position value 1 and size value 0 becomes
                // {"strategyId":"main","position":"1","size":"0"}.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("strategyId", strategyId);
                dic.Add("position", ((int)bannerPositon).ToString());
                dic.Add("size", ((int)bannerSize).ToString());
                _bannerShow(JsonConvert.SerializeObject(dic));
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (BaseController<Native.NativeController>.Instance.AndroidAdUtils != null)
                {
                    // Android receives the same values as separate arguments, with the enums as
                    // plain ints; the call is skipped while AndroidAdUtils is still null.
                    BaseController<Native.NativeController>.Instance.AndroidAdUtils.CallStatic("showBannerAd", strategyId, (int)bannerPositon, (int)bannerSize);
                }
            }
        }

        public void Hide()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _bannerHide();
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (BaseController<Native.NativeController>.Instance.AndroidAdUtils != null)
                {
                    BaseController<Native.NativeController>.Instance.AndroidAdUtils.CallStatic("hideBannerAd");
                }
            }
        }
    }
}
