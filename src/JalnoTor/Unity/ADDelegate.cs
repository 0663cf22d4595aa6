/*
 * Declares the callback signatures for ad events; each takes one string argument that
 * NativeController forwards unchanged from the native side.
 */
namespace JalnoTor.Unity
{
    public class ADDelegate
    {
        public delegate void DidClick (string strategyId);
        public delegate void DidExit (string strategyId);
        public delegate void DidFail (string strategyId);
        public delegate void DidHide (string strategyId);
        public delegate void DidReceive (string strategyId);
        public delegate void DidReward (string strategyId);
        public delegate void DidShow (string strategyId);
    }
}
