/*
 * Drives the ad manager by stepping simulated time. Rewarded videos are loaded with
 * CheckLoadReward, shown with a result callback and a close callback, and checked for reloads,
 * load timeouts, early closes and offline handling. UseUpTheVideo leaves no video loaded by
 * letting the reload after a watched video fail offline. The interstitial and banner tests check
 * that sound is muted while an interstitial shows and restored after it, and look for the ad
 * views' messages in the log.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Common;
using UnityEngine;
using Xunit;
using AdsResult = AdMobMediationManager.AdsResult;

public class RewardedVideoTests : GameTest
{
    /// <summary>
    /// Collects every result the video callback reports, in order, so a test can check both the
    /// value and that it came only once.
    /// </summary>
    readonly List<AdsResult> results = new List<AdsResult>();
    bool closed;

    void Show()
    {
        // The message argument is ignored, and the close callback only sets the flag that
        // OfflineOnlyCloses checks.
        Ads.ShowRewardBasedVideo((result, message) => results.Add(result), () => closed = true);
    }

    /// <summary>Watches the loaded video, and lets its reload fail offline.</summary>
    static void UseUpTheVideo()
    {
        Ads.CheckLoadReward();
        Ads.ShowRewardBasedVideo((result, message) => { }, () => { });
        // Going offline before the step makes the reload after the watched video fail, so the next
        // show finds nothing loaded. Reachability is turned back on so the rest of the test runs
        // online.
        Application.internetReachability = NetworkReachability.NotReachable;
        Engine.Step(1.5f);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    [Fact]
    public void WatchedVideoRewardsThenReloads()
    {
        Ads.CheckLoadReward();
        Show();
        Assert.Equal(new[] { AdsResult.Rewarded }, results);
        Log.Clear();
        // 1.1 seconds is long enough for the reload after a watched video to log its load.
        Engine.Step(1.1f);
        Assert.Contains("[Ads] RewardBasedVideoAd loaded example-android-reward", Log);
    }

    [Fact]
    public void VideoThatDoesNotLoadFailsAfterTheWait()
    {
        UseUpTheVideo();
        Show();
        Assert.Empty(results);
        // Nothing is reported at first, and after 5.2 seconds of waiting the pending show reports
        // LoadFail exactly once.
        Engine.Step(5.2f);
        Assert.Equal(new[] { AdsResult.LoadFail }, results);
    }

    [Fact]
    public void VideoClosedBeforeTheRewardGivesClosed()
    {
        UseUpTheVideo();
        Show();
        // Closing the video with a null sender before any reward makes the pending show report
        // Closed instead of Rewarded.
        Ads.HandleRewardBasedVideoClosed(null, EventArgs.Empty);
        Engine.Step(1.5f);
        Assert.Equal(new[] { AdsResult.Closed }, results);
    }

    [Fact]
    public void OfflineOnlyCloses()
    {
        // Offline, the show runs only its close callback and reports no result.
        Application.internetReachability = NetworkReachability.NotReachable;
        Show();
        Assert.True(closed);
        Assert.Empty(results);
    }
}

public class InterstitialAndBannerTests : GameTest
{
    [Fact]
    public void InterstitialMutesSoundWhileShownAndRestoresItAfter()
    {
        // BGM is switched on first so the mute during the interstitial can be seen.
        SoundManager.Instance.SetEnableBGM(true);
        Ads.LoadInterstitial();
        bool called = false;
        Ads.ShowInterstitial(() => called = true);
        Assert.False(SoundManager.Instance.IsPlayBGM());
        Assert.False(SoundManager.Instance.isEnableSFX);
        Assert.False(called);

        // After half a second the interstitial has finished: sound is back, the callback has run
        // and a new interstitial is loaded.
        Engine.Step(0.5f);
        Assert.True(SoundManager.Instance.IsPlayBGM());
        Assert.True(SoundManager.Instance.isEnableSFX);
        Assert.True(called);
        Assert.True(Ads.isLoadedInterstitial);
    }

    [Fact]
    public void SoundAfterTheInterstitialFollowsTheSettings()
    {
        SoundManager.Instance.SetEnableBGM(true);
        Ads.ShowInterstitial(null);
        // Turning the saved BGM setting off while the ad shows keeps BGM off when it closes. The
        // restore follows the setting, not the sound state from before the ad.
        PlayerPrefs.SetInt(PrefsKeys.SettingBGM, 0);
        try
        {
            Engine.Step(0.5f);
            Assert.False(SoundManager.Instance.IsPlayBGM());
        }
        finally
        {
            // Restored in finally so the setting and BGM state do not carry into later tests,
            // which all share one game.
            PlayerPrefs.SetInt(PrefsKeys.SettingBGM, 1);
            SoundManager.Instance.SetEnableBGM(true);
        }
    }

    [Fact]
    public void BannerCallsReachTheAdViews()
    {
        Ads.LoadBanner();
        Ads.RequestMiddleBanner();
        Ads.HideBanner();
        Ads.DestroyBanner();
        // Each call has to reach both the banner view and the native express view. The middle
        // banner's load failure and the interstitial's destruction are also expected log lines.
        foreach (string line in new[] { "BannerView loaded", "NativeExpressAdView failed to load", "BannerView hidden",
            "NativeExpressAdView hidden", "BannerView destroyed", "NativeExpressAdView destroyed", "InterstitialAd destroyed" })
            Assert.True(Logged("[Ads] " + line), line);
    }
}
