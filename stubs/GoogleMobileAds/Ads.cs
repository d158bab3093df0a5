// Stand-in for GoogleMobileAds.Api, the ad service: there is no ad network here. A load with a unit
// id succeeds and one with an empty unit id fails; Show plays as a viewer who watches to the end.
// Each view logs what happens to it. Written from the game's calls, not the SDK's code.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        /// <summary>
        /// This stub drops the width and height, which the SDK's AdSize keeps.
        /// </summary>
        public AdSize(int width, int height) { }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>What every kind of ad shares: its unit id and the load.</summary>
    public abstract class AdBase
    {
        protected string unitId;
        protected bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Events fire synchronously inside LoadAd in this stub, before it returns, whereas the SDK
        /// raises them later from native callbacks.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            if (string.IsNullOrEmpty(unitId))
            {
                Debug.Log("[Ads] " + GetType().Name + " failed to load: no unit id");
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
                return;
            }
            loaded = true;
            Debug.Log("[Ads] " + GetType().Name + " loaded " + unitId);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        protected void Log(string what) { Debug.Log("[Ads] " + GetType().Name + " " + what + " " + unitId); }
    }

    public abstract class AdView : AdBase
    {
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// Size and position are ignored here, so no view is placed on screen, unlike the SDK's
        /// views.
        /// </summary>
        protected AdView(string unitId, AdSize size, AdPosition position)
        {
            this.unitId = unitId;
        }

        public void Hide() { Log("hidden"); }

        public void Destroy() { loaded = false; Log("destroyed"); }
    }

    public class BannerView : AdView
    {
        public BannerView(string unitId, AdSize size, AdPosition position) : base(unitId, size, position) { }
    }

    public class NativeExpressAdView : AdView
    {
        public NativeExpressAdView(string unitId, AdSize size, AdPosition position) : base(unitId, size, position) { }
    }

    public class InterstitialAd : AdBase
    {
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string unitId)
        {
            this.unitId = unitId;
        }

        public void Show()
        {
            loaded = false;
            Log("shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { loaded = false; Log("destroyed"); }
    }

    public class RewardBasedVideoAd : AdBase
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string unitId)
        {
            this.unitId = unitId;
            LoadAd(request);
        }

        public void Show()
        {
            loaded = false;
            Log("shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            // The reward is always coin with amount 1 here, while in the SDK it comes from the ad
            // unit's settings.
            OnAdRewarded?.Invoke(this, new Reward { Type = "coin", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
