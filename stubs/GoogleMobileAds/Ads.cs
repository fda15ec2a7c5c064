// Stand-in for the Google Mobile Ads SDK: only the ad types, request and events the game's ad manager
// uses. An ad is fetched from the ad server through the engine's WWW (offline, it fails to load); shown,
// it is logged and closes on the next frame, and a rewarded one pays its reward first.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
        public string Type = "coins";
        public double Amount = 1;
    }

    public abstract class Ad
    {
        const string AdServer = "https://googleads.g.doubleclick.net/mads/gma?ad_unit=";
        bool loaded;
        readonly string kind;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        protected Ad(string kind) { this.kind = kind; }

        protected void Load(string adUnitId)
        {
            var www = new WWW(AdServer + Uri.EscapeDataString(adUnitId));
            EngineLoop.Later(() =>
            {
                if (www.WaitDone() && www.error == null)
                {
                    loaded = true;
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = www.error ?? "timeout" });
                }
            });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            EngineLoop.Report("ads: " + kind + " shown");
            EngineLoop.Later(() =>
            {
                Shown();
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        protected virtual void Shown() { }
    }

    public class InterstitialAd : Ad
    {
        readonly string adUnitId;
        public InterstitialAd(string adUnitId) : base("interstitial") { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) => Load(adUnitId);
    }

    public class RewardBasedVideoAd : Ad
    {
        public event EventHandler<Reward> OnAdRewarded;
        public RewardBasedVideoAd() : base("rewarded video") { }
        public void LoadAd(AdRequest request, string adUnitId) => Load(adUnitId);
        protected override void Shown() => OnAdRewarded?.Invoke(this, new Reward());
    }
}
