// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api). No network: LoadAd loads at once
// (OnAdLoaded, IsLoaded true), except a rewarded video's first FailingLoads loads, which only a test
// sets (OnAdFailedToLoad); Show unloads, then raises opening, (started, rewarded,) closed, each
// handler a callback of its own whose exception is logged without stopping the others.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs { }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class Ad
    {
        protected bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected void Raise<T>(EventHandler<T> handlers, T args)
        {
            if (handlers == null) return;
            foreach (EventHandler<T> handler in handlers.GetInvocationList()) Engine.Invoke(() => handler(this, args));
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Raise(OnAdLoaded, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        public void Destroy() { loaded = false; }

        protected void FailedToLoad() { Raise(OnAdFailedToLoad, new AdFailedToLoadEventArgs { Message = "Network Error" }); }

        protected void Opening() { loaded = false; Raise(OnAdOpening, EventArgs.Empty); }

        protected void Closed() { Raise(OnAdClosed, EventArgs.Empty); }
    }

    public class BannerView : Ad
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId) { }

        public void Show()
        {
            Engine.Print("Interstitial ad shown");
            Opening();
            Closed();
        }
    }

    public class RewardBasedVideoAd : Ad
    {
        static RewardBasedVideoAd instance;

        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        /// <summary>Loads that fail as with no network, first; only a test's own call sets it.</summary>
        public static int FailingLoads { get; set; }

        internal static void Reset() { instance = null; FailingLoads = 0; }

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (FailingLoads == 0) { LoadAd(request); return; }
            FailingLoads--;
            FailedToLoad();
        }

        public void Show()
        {
            Engine.Print("Rewarded video shown");
            Opening();
            Raise(OnAdStarted, EventArgs.Empty);
            Raise(OnAdRewarded, new Reward());
            Closed();
        }
    }

    public class UnifiedNativeAdEventArgs : EventArgs { }

    /// <summary>Loads a native ad: OnUnifiedNativeAdLoaded at once.</summary>
    public class AdLoader
    {
        public event EventHandler<UnifiedNativeAdEventArgs> OnUnifiedNativeAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public class Builder
        {
            public Builder(string adUnitId) { }
            public Builder ForUnifiedNativeAd() { return this; }
            public AdLoader Build() { return new AdLoader(); }
        }

        public void LoadAd(AdRequest request)
        {
            EventHandler<UnifiedNativeAdEventArgs> handlers = OnUnifiedNativeAdLoaded;
            if (handlers != null)
                foreach (EventHandler<UnifiedNativeAdEventArgs> handler in handlers.GetInvocationList())
                    Engine.Invoke(() => handler(this, new UnifiedNativeAdEventArgs()));
        }
    }
}
