// Stands in for the device's mobile SDK: sign-in, banner/interstitial/rewarded ads, the
// subscription store, analytics and haptics. Nothing leaves the process; each call prints one line.
// Rewarded videos are available and watched, and the subscription is unpaid, unless a test's own
// call (SetRewardedVideo, SetSubscribed) says otherwise.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MobileSdk
{
    public static class MobileSdkStandIn
    {
        private static bool sVideoAvailable = true;
        private static bool sVideoWatched = true;
        private static bool sSubscribed;

        /// <summary> Raised when the store reports a change of the subscription. </summary>
        public static event Action SubscriptionUpdated;

        /// <summary> Test control: whether a rewarded video is ready and whether it is watched to the end. </summary>
        public static void SetRewardedVideo(bool available, bool watched)
        {
            sVideoAvailable = available;
            sVideoWatched = watched;
        }

        /// <summary> Test control: the store's answer for the subscription; raises SubscriptionUpdated. </summary>
        public static void SetSubscribed(bool paid)
        {
            sSubscribed = paid;
            SubscriptionUpdated?.Invoke();
        }

        public static bool IsSubscribed
        {
            get { return sSubscribed; }
        }

        public static void SignIn()
        {
            Console.WriteLine("[SignIn] signed in");
        }

        public static void ShowBanner()
        {
            Console.WriteLine("[Ads] banner shown");
        }

        public static void HideBanner()
        {
            Console.WriteLine("[Ads] banner hidden");
        }

        public static bool IsInterstitialReady
        {
            get { return true; }
        }

        public static void ShowInterstitial()
        {
            Console.WriteLine("[Ads] interstitial shown");
        }

        public static bool IsRewardedVideoReady
        {
            get { return sVideoAvailable; }
        }

        /// <summary> Shows the video and reports at once whether it was watched. </summary>
        public static void ShowRewardedVideo(Action<bool> onClosed)
        {
            Console.WriteLine("[Ads] rewarded video " + (sVideoWatched ? "watched" : "failed"));
            onClosed?.Invoke(sVideoWatched);
        }

        public static void Haptic(string strength)
        {
            Console.WriteLine("[Haptic] " + strength);
        }

        public static void LogEvent(string name, IDictionary<string, object> parameters)
        {
            string args = parameters == null ? "" : string.Join(",", parameters.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            Console.WriteLine("[Analytics] " + name + " {" + args + "}");
        }
    }
}
