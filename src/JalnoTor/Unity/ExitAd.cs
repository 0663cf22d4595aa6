/*
 * Asks the Android ad class to show an exit ad and stores the exit handler on NativeController; on
 * other platforms only the handler is stored.
 */
using UnityEngine;

namespace JalnoTor.Unity
{
    public class ExitAd: MonoBehaviour
    {
        public void Show(string strategyId, ADDelegate.DidExit didEixt = null)
        {
            Native.NativeController.Instance.exitAdDidExitDelegate = didEixt;
            if (Application.platform == RuntimePlatform.Android)
            {
                if (BaseController<Native.NativeController>.Instance.AndroidAdUtils != null)
                {
                    BaseController<Native.NativeController>.Instance.AndroidAdUtils.CallStatic("showExitAd", strategyId);
                }
            }
        }
    }
}
