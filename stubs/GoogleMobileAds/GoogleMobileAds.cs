// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no ad network is reached; loads answer on the next frame.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public abstract class LoadableAd
    {
        // A test may make every load fail; nothing else sets it.
        public static bool failToLoad;

        protected bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request)
        {
            PlayerLoop.Later(() => {
                loaded = !failToLoad;
                if (loaded && OnAdLoaded != null)
                    OnAdLoaded(this, EventArgs.Empty);
                if (!loaded && OnAdFailedToLoad != null)
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
            });
        }
    }

    public class InterstitialAd : LoadableAd
    {
        public InterstitialAd(string adUnitId) { }

        public bool IsLoaded() { return loaded; }

        // A shown interstitial is used up until it is loaded again.
        public void Show() { loaded = false; }
    }

    public class BannerView : LoadableAd
    {
        public bool visible { get; private set; }

        public BannerView(string adUnitId, AdSize size, AdPosition position) { visible = true; }

        public void Hide() { visible = false; }

        public void Destroy() { visible = false; }
    }
}
