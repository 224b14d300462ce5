// Stand-in for the Chartboost SDK (ChartboostSDK): no ad network is reached; a shown ad is displayed and closed at once.
using System;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }

    public enum CBImpressionError { NoAdFound }

    public static class Chartboost
    {
        // A test may make every load fail; nothing else sets it.
        public static bool failToLoad;

        static bool interstitialCached, rewardedVideoCached;

        public static Action<CBLocation> didCloseInterstitial, didDismissInterstitial, didDisplayInterstitial, didClickInterstitial;
        public static Action<CBLocation, CBImpressionError> didFailToLoadInterstitial, didFailToLoadRewardedVideo;
        public static Action<CBLocation> didClickRewardedVideo, didCloseRewardedVideo, didDismissRewardedVideo, didDisplayRewardedVideo;
        public static Action<CBLocation, int> didCompleteRewardedVideo;

        /// <summary>
        /// The location is ignored here, so one flag serves every location; the SDK keeps its cache
        /// per location.
        /// </summary>
        public static bool hasInterstitial(CBLocation location) { return interstitialCached; }
        public static bool hasRewardedVideo(CBLocation location) { return rewardedVideoCached; }
        public static void cacheInterstitial(CBLocation location) { interstitialCached = !failToLoad; }
        public static void cacheRewardedVideo(CBLocation location) { rewardedVideoCached = !failToLoad; }

        public static void showInterstitial(CBLocation location)
        {
            if (failToLoad) {
                Raise(didFailToLoadInterstitial, location);
                return;
            }
            Raise(didDisplayInterstitial, location);
            Raise(didCloseInterstitial, location);
        }

        // A video that shows is displayed, completed with its reward, then closed.
        public static void showRewardedVideo(CBLocation location)
        {
            if (failToLoad) {
                Raise(didFailToLoadRewardedVideo, location);
                return;
            }
            Raise(didDisplayRewardedVideo, location);
            // The reward is always 1 here; the SDK passes the reward that the ad network grants.
            if (didCompleteRewardedVideo != null)
                didCompleteRewardedVideo(location, 1);
            Raise(didCloseRewardedVideo, location);
        }

        static void Raise(Action<CBLocation> handler, CBLocation location)
        {
            if (handler != null)
                handler(location);
        }

        static void Raise(Action<CBLocation, CBImpressionError> handler, CBLocation location)
        {
            if (handler != null)
                handler(location, CBImpressionError.NoAdFound);
        }
    }
}
