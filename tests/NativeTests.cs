/*
 * Drives the native SDK wrappers the way the SDK's own code would. Each test starts the game,
 * picks a platform, starts the native controller on a GameObject and lets a little time pass, then
 * calls the wrapper components or sends messages back to the controller by name. Forwarded calls
 * show up as "> java" lines in the printed output, and the tests compare those lines. Callbacks
 * are checked by collecting what the registered delegates hear.
 */
using System.Collections.Generic;
using JalnoTor.Native;
using JalnoTor.Unity;
using Stubs;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class NativeTests : GameTest
    {
        /// <summary>
        /// Set by StartNative, so each test must call it before adding wrapper components to it.
        /// </summary>
        private GameObject sdk;

        /// <summary>
        /// Starts the native controller as the SDK's code would, on the given platform.
        /// </summary>
        private string StartNative(RuntimePlatform platform)
        {
            Start();
            Host.SetPlatform(platform);
            sdk = new GameObject("SDK");
            // The platform is set before this call, so anything the controller decides when it
            // starts sees the chosen platform.
            BaseController<NativeController>.Start(sdk.transform);
            // Play returns only what is printed from its own start, so the Android test's "> java
            // class" checks see only what appears during this short wait, not what the Start call
            // above printed.
            return Play("wait 0.1");
        }

        [Fact]
        public void OnAndroidTheWrappersForwardTheirCallsToTheJavaClasses()
        {
            string output = StartNative(RuntimePlatform.Android);
            Assert.Contains("> java class com.game.AdController", output);
            Assert.Contains("> java class com.game.TrackUtils", output);
            Assert.Contains("> java class com.game.PurchaseUtils", output);

            // Marks where the wrapper calls' output begins, so the start-up lines are left out of
            // the exact comparison below.
            int start = Output.GetStringBuilder().Length;
            sdk.AddComponent<Banner>().Show("b1", default(LFBannerPositon), default(LFBannerSize));
            sdk.GetComponent<Banner>().Hide();
            sdk.AddComponent<InterstitialAd>().Show("i1");
            RewardVideoAd video = sdk.AddComponent<RewardVideoAd>();
            video.Show("r1");
            // The availability query is itself expected as a printed line below, and its answer
            // here is false.
            Assert.False(video.isAvailable("r1"));
            sdk.AddComponent<NativeAd>().Show("n1");
            sdk.GetComponent<NativeAd>().Hide();
            sdk.AddComponent<ExitAd>().Show("e1");
            InAppPurchase purchase = sdk.AddComponent<InAppPurchase>();
            purchase.Init();
            purchase.FetchProducts("s1");
            purchase.Buy("p1", "consumable");
            purchase.RestorePruchased();
            purchase.GetRenewInfos(new List<string> { "s1", "s2" });
            EventTracker tracker = sdk.AddComponent<EventTracker>();
            tracker.Track("level", new Dictionary<string, string> { { "score", "10" } });
            tracker.Track("start");

            // The list must match line for line once "\r" and the "  > java " prefix are stripped,
            // so any extra, missing or reordered call fails. The default position and size print
            // as 0, 0, and lists and dictionaries print as JSON, e.g. the two ids as ["s1","s2"].
            Assert.Equal(new[]
            {
                "com.game.AdController.showBannerAd(b1, 0, 0)",
                "com.game.AdController.hideBannerAd()",
                "com.game.AdController.showInterstitialAd(i1)",
                "com.game.AdController.showRewardedVideoAd(r1)",
                "com.game.AdController.isRewardedVideoAvailable(r1)",
                "com.game.AdController.showPauseAd(n1)",
                "com.game.AdController.hidePauseAd()",
                "com.game.AdController.showExitAd(e1)",
                "com.game.PurchaseUtils.Init()",
                "com.game.PurchaseUtils.fetchProducts(s1)",
                "com.game.PurchaseUtils.buy(p1, consumable)",
                "com.game.PurchaseUtils.restorePurchased()",
                "com.game.PurchaseUtils.getRenewInfos([\"s1\",\"s2\"])",
                "com.game.TrackUtils.trackEvent(level, {\"score\":\"10\"})",
                "com.game.TrackUtils.trackEvent(start)",
            }, Output.ToString().Substring(start).Replace("\r", string.Empty).Replace("  > java ", string.Empty).TrimEnd('\n').Split('\n'));
        }

        [Fact]
        public void TheNativeSideMessagesReachTheRegisteredDelegates()
        {
            StartNative(RuntimePlatform.Android);
            List<string> heard = new List<string>();
            // The first delegate hears the reward and the second the show; the messages below are
            // sent show first, which is why "show r1" comes before "reward r1".
            sdk.AddComponent<RewardVideoAd>().Show("r1", id => heard.Add("reward " + id), id => heard.Add("show " + id));
            sdk.AddComponent<ExitAd>().Show("e1", id => heard.Add("exit " + id));
            InAppPurchase purchase = sdk.AddComponent<InAppPurchase>();
            purchase.FetchProducts("s1", products => heard.Add("product " + products[0].identifier + " " + products[0].price + " " + products[0].introductoryPrice.paymentMode));
            purchase.RestorePruchased(ids => heard.Add("restored " + string.Join(",", ids)));
            // No product ids are passed, but an error delegate is; the IAPDidError message at the
            // end reaches it.
            purchase.GetRenewInfos(null, infos => heard.Add("renew " + infos[0].identifier + " " + infos[0].expired), error => heard.Add("error " + error));

            // The controller is found by its GameObject name, and SendMessage hands the string to
            // its method of that name, as a native side would.
            GameObject native = GameObject.Find("NativeController");
            native.SendMessage("RewardVideoDidShow", "r1");
            native.SendMessage("RewardVideoDidReward", "r1");
            native.SendMessage("ExitAdDidExit", "e1");
            // Products arrive as a JSON array; the delegate reads only the first, so price 0.99
            // and paymentMode 2 come through as numbers.
            native.SendMessage("IAPDidFetchProducts", "[{\"identifier\":\"gold\",\"price\":0.99,\"introductoryPrice\":{\"paymentMode\":2}}]");
            native.SendMessage("IAPDidRestorePurchased", "[\"gold\",\"noads\"]");
            native.SendMessage("IAPGetRenewInfos", "[{\"identifier\":\"vip\",\"expired\":true}]");
            native.SendMessage("IAPDidError", "cancelled");

            // The order equals the sending order, so each message reaches its delegate during its
            // own SendMessage call; the bool prints as True.
            Assert.Equal(new[] { "show r1", "reward r1", "exit e1", "product gold 0.99 2", "restored gold,noads", "renew vip True", "error cancelled" }, heard);
        }

        [Fact]
        public void OnOtherPlatformsNothingIsSent()
        {
            StartNative(RuntimePlatform.LinuxPlayer);
            sdk.AddComponent<Banner>().Show("b1", default(LFBannerPositon), default(LFBannerSize));
            sdk.AddComponent<InAppPurchase>().Buy("p1", "consumable");
            sdk.AddComponent<EventTracker>().Track("start");

            // This checks all output since the game started, so off Android even the start-up java
            // class lines must be absent.
            Assert.DoesNotContain("> java", Output.ToString());
        }
    }
}
