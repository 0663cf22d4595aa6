/*
 * Shows or hides a native ad and registers no callbacks. On Android it maps to the ad class's
 * showPauseAd and hidePauseAd methods, on iOS to imported functions, and on other platforms it
 * does nothing, so callers get no report of success or failure.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace JalnoTor.Unity
{
    public class NativeAd : MonoBehaviour
    {
        [DllImport("__Internal", EntryPoint = "_nativeShow")]
        static extern void _nativeShow(string strategyId);
        [DllImport("__Internal", EntryPoint = "_nativeHide")]
        static extern void _nativeHide();

        public void Show(string strategyId)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _nativeShow(strategyId);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                // Nothing happens and nothing is reported while AndroidAdUtils is still null, for
                // example before NativeController.Start has run.
                if (BaseController<Native.NativeController>.Instance.AndroidAdUtils != null)
                {
                    BaseController<Native.NativeController>.Instance.AndroidAdUtils.CallStatic("showPauseAd", strategyId);
                }
            }
        }

        /// <summary>
        /// Hide passes no strategy id on either platform.
        /// </summary>
        public void Hide()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _nativeHide();
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (BaseController<Native.NativeController>.Instance.AndroidAdUtils != null)
                {
                    BaseController<Native.NativeController>.Instance.AndroidAdUtils.CallStatic("hidePauseAd");
                }
            }
        }
    }
}
