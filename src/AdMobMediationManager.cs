/*
 * Wraps the Google Mobile Ads plugin behind one persistent singleton that preloads and shows
 * rewarded videos, interstitials and banners. Initialize must run first: it reads the ad unit IDs,
 * subscribes the rewarded-video events once and starts the first rewarded load. A show request
 * stores the caller's callbacks in shared fields. The plugin's event handlers then report through
 * those callbacks once, clear them and request the next ad. Interstitials mute game sound while
 * showing and restore it half a second after closing, then preload the next interstitial.
 */
using System.Collections;
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using Assets.Scripts.Common;

public class AdMobMediationManager : MonoBehaviour
{
    /// <summary>
    /// Outcome passed to the rewarded-video result callback: LoadFail when no ad became ready
    /// within the wait, Rewarded when the reward event fires, and Closed when the video closes
    /// before a reward was reported.
    /// </summary>
    public enum AdsResult
    {
        LoadFail,
        Rewarded,
        Closed
    }
    private static AdMobMediationManager _instance;
    /// <summary>
    /// Uses an existing component in the scene if there is one, otherwise creates a GameObject that
    /// survives scene loads. Because Unity's null check treats a destroyed component as null, the
    /// lookup runs again after the instance is destroyed.
    /// </summary>
    public static AdMobMediationManager Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = (AdMobMediationManager)FindObjectOfType(typeof(AdMobMediationManager));

                if (!_instance)
                {
                    GameObject container = new GameObject("AdMobMediationManager");
                    _instance = (AdMobMediationManager)container.AddComponent(typeof(AdMobMediationManager));
                    DontDestroyOnLoad(container);
                }
            }

            return _instance;
        }
    }
    string bannerId = string.Empty;
    int stansAssetBaanerId = 0;
    bool isShowStansAssetBaaner = false;
    string vidioAdLoadFailMsg = string.Empty;
    /// <summary>
    /// timer counts seconds inside StartShowAd and is compared against waitingTime, which
    /// Initialize sets to 5; before Initialize it is 0.
    /// </summary>
    private float timer;
    private int waitingTime;
    private bool isInitialized;

    /// <summary>
    /// Only one pending request is held at a time. A new show call overwrites these, and each
    /// handler clears them after reporting, so a request is answered at most once. closeCallback is
    /// shared by the rewarded and the interstitial flows.
    /// </summary>
    private System.Action<AdsResult, string> resultCallback;
    private System.Action closeCallback;

    /// <summary>
    /// isLoadedInterstitial and isInterstitialLoading together stop LoadInterstitial from starting
    /// a second load while one is pending or ready. isPlayInterstitial marks a show in progress so
    /// that OnCloseInterstitial acts only once.
    /// </summary>
    public bool isPlayInterstitial;
    public bool isLoadedInterstitial;
    public bool isInterstitialLoading;
    /// <summary>
    /// Sound state captured just before an interstitial shows, so that CloseInterstitial re-enables
    /// only what was playing.
    /// </summary>
    public bool IsPlayingBGM;
    public bool IsPlayingSFX;

    string _strAdSmallBannerUnitID = string.Empty;
    string _strAdMiddleBannerUnitID = string.Empty;
    string _strAdInterstitialUnitID = string.Empty;
    string _strAdRewardedUnitID = string.Empty;

    BannerView _SmallBannerView;
    NativeExpressAdView _MiddleBannerView;
    InterstitialAd _Interstitial;
    RewardBasedVideoAd _RewardBasedVideo;
    public int timePerInterstitial = 3;
    public DateTime showInterstitialTime = DateTime.MinValue;
    /// <summary>
    /// Safe to call more than once: timer, waiting time and showInterstitialTime reset every time,
    /// and a rewarded load is requested on every call.
    /// </summary>
    public void Initialize()
    {
        timer = 0;
        waitingTime = 5;
        showInterstitialTime = System.DateTime.UtcNow;
        // The guard keeps the event handlers from being added twice, which would make each
        // callback fire twice per event.
        if (!isInitialized)
        {
            Debug.Log("INITIALIZING AD SYSTEM");
            isInitialized = true;
            DontDestroyOnLoad(gameObject);
            
            // 광고 ID 초기화 
            _strAdSmallBannerUnitID = GameDataManager.GetInstance().admob_Android_Banner;
            _strAdMiddleBannerUnitID = string.Empty;
            _strAdInterstitialUnitID = GameDataManager.GetInstance().admob_Android_Interstitial;
            _strAdRewardedUnitID = GameDataManager.GetInstance().admob_Android_Reward;
            _RewardBasedVideo = RewardBasedVideoAd.Instance;
            _RewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            _RewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            _RewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
            _RewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
            _RewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            _RewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            _RewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        }
        LoadRewarded();
    }
    AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
            .Build();
    }
    /// <summary>
    /// Requests a rewarded video only when the device has some network and no video is already
    /// loaded.
    /// </summary>
    public void CheckLoadReward()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (!_RewardBasedVideo.IsLoaded())
            {
                LoadRewarded();
                Debug.Log("Check Load Reward!");
            }
        }
    }
    // Admob RewardedVideo 요청
    public void LoadRewarded()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        // The rewarded-video object is a single shared plugin instance, so each load replaces any
        // earlier request rather than queuing another ad.
        _RewardBasedVideo.LoadAd(CreateAdRequest(), _strAdRewardedUnitID);
        Debug.Log("REQUEST REWARDED!");
    }

    // 비디오리워드 광고틀기
    public void ShowRewardBasedVideo(System.Action<AdsResult, string> resultCallback, System.Action closeCallback)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            closeCallback();
            return;
        }
        this.resultCallback = resultCallback;
        this.closeCallback = closeCallback;
        StartCoroutine(StartShowAd());
    }
    /// <summary>
    /// Polls once per frame until the video is loaded or the wait runs out. For example, with
    /// waitingTime 5 at 60 frames per second, LoadFail is reported after roughly 300 frames.
    /// </summary>
    public IEnumerator StartShowAd()
    {
        timer = 0;
        while (!_RewardBasedVideo.IsLoaded())
        {
            timer += Time.deltaTime;
            if (timer > waitingTime)
            {
                // Reports LoadFail and clears the callbacks. The null check in the else branch
                // below then stops a second LoadFail report for the same request.
                OnVideoAdFailedToLoad();
                timer = 0;
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        if (_RewardBasedVideo.IsLoaded())
        {
            _RewardBasedVideo.Show();
            Debug.Log("Reward based video ad is ready.");
        }
        else
        {
            if (resultCallback != null)
            {
                OnVideoAdFailedToLoad();
            }
            // After a failed wait a fresh load is requested, so a later show call may find the
            // video ready.
            LoadRewarded();
            Debug.Log("Reward based video ad is not ready yet Reload Start");
        }
    }
    /// <summary>
    /// Calls resultCallback without a null check, so it expects a pending request to exist.
    /// </summary>
    public void OnVideoAdFailedToLoad()
    {
        resultCallback(AdsResult.LoadFail, string.Empty);
        resultCallback = null;
        closeCallback = null;
    }
    /// <summary>
    /// Creates a fresh InterstitialAd for each load, destroying the previous one first. The load
    /// and failure handlers clear isInterstitialLoading, which allows the next attempt.
    /// </summary>
    public void LoadInterstitial()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        if (isLoadedInterstitial || isInterstitialLoading)
        {
            return;
        }
        isLoadedInterstitial = false;
        isInterstitialLoading = true;
        if (_Interstitial != null)
        {
            _Interstitial.Destroy();
        }
        _Interstitial = null;        // 전면광고
        _Interstitial = new InterstitialAd(_strAdInterstitialUnitID);
        _Interstitial.OnAdLoaded += HandleInterstitialLoaded;
        _Interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        _Interstitial.LoadAd(CreateAdRequest());
        Debug.Log("Request Interstitial.");
    }
    /// <summary>
    /// The stored closeCallback runs from CloseInterstitial whether or not an ad was actually
    /// shown.
    /// </summary>
    public void ShowInterstitial(Action closeCallback)
    {
        isPlayInterstitial = true;
        this.closeCallback = closeCallback;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            OnCloseInterstitial();
            return;
        }
        if (_Interstitial != null)
        {
            // OnCloseInterstitial removes this subscription again, so repeated shows do not stack
            // handlers.
            _Interstitial.OnAdClosed += OnCloseInterstitial;
        }
        // Resets a counter kept in Common each time a show is attempted.
        Common.showedInterstitialAdCount = 0;

        IsPlayingBGM = false;
        IsPlayingSFX = false;
        IsPlayingBGM = SoundManager.Instance.IsPlayBGM();
        IsPlayingSFX = Prefs.GetBoolean(PrefsKeys.SettingSFX, true);
        if (IsPlayingBGM)
        {
            // BGM and SFX are turned off only if they were on. CloseInterstitial uses the captured
            // flags to restore just those.
            SoundManager.Instance.SetEnableBGM(false);
        }
        if (IsPlayingSFX)
        {
            SoundManager.Instance.SetEnableSFX(false);
        }

        // The flag and network checks come first, so IsLoaded is called only when a load was
        // reported as finished.
        if (!isLoadedInterstitial || Application.internetReachability == NetworkReachability.NotReachable || !_Interstitial.IsLoaded())
        {
            OnCloseInterstitial();
        }
        else
        {
            _Interstitial.Show();
        }
    }
    /// <summary>
    /// Default arguments let it be called directly as well as used as the OnAdClosed handler.
    /// </summary>
    public void OnCloseInterstitial(object sender = null, EventArgs args = null)
    {
        // Returns early if no show is in progress, so a direct call and the plugin's close event
        // cannot both restore sound and run the callback.
        if (!isPlayInterstitial)
        {
            return;
        }
        Debug.Log("OnCloseInterstitial");

        isPlayInterstitial = false;
        isLoadedInterstitial = false;
        if (_Interstitial != null)
        {
            _Interstitial.OnAdClosed -= OnCloseInterstitial;
        }
        StartCoroutine(CloseInterstitial());
    }
    /// <summary>
    /// Waits 0.5 seconds before turning sound back on. It then runs and clears closeCallback and
    /// preloads the next interstitial. That preload can proceed because OnCloseInterstitial already
    /// cleared isLoadedInterstitial.
    /// </summary>
    public IEnumerator CloseInterstitial()
    {
        Debug.Log("CloseInterstitial");
        yield return new WaitForSeconds(0.5f);
        if (IsPlayingBGM)
        {
            // Restores from the saved settings rather than forcing sound on, so a setting changed
            // during the ad is respected.
            SoundManager.Instance.SetEnableBGM(Prefs.GetBoolean(PrefsKeys.SettingBGM, true));
        }
        if (IsPlayingSFX)
        {
            SoundManager.Instance.SetEnableSFX(Prefs.GetBoolean(PrefsKeys.SettingSFX, true));
        }
        IsPlayingBGM = false;
        IsPlayingSFX = false;
        if (closeCallback != null)
        {
            closeCallback();
            closeCallback = null;
        }
        LoadInterstitial();
    }
    /// <summary>
    /// Unlike the other loaders, this does not check network reachability before requesting.
    /// </summary>
    public void RequestMiddleBanner()
    {
        _MiddleBannerView = new NativeExpressAdView(_strAdMiddleBannerUnitID, new AdSize(320, 150), AdPosition.Top);
        _MiddleBannerView.OnAdLoaded += HandleNativeExpressAdLoaded;
        _MiddleBannerView.OnAdFailedToLoad += HandleNativeExpresseAdFailedToLoad;
        _MiddleBannerView.OnAdOpening += HandleNativeExpressAdOpened;
        _MiddleBannerView.OnAdClosed += HandleNativeExpressAdClosed;
        _MiddleBannerView.OnAdLeavingApplication += HandleNativeExpressAdLeftApplication;
        _MiddleBannerView.LoadAd(CreateAdRequest());
        Debug.Log("Request Middle Banner.");
    }
    public void LoadBanner()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        _SmallBannerView = new BannerView(_strAdSmallBannerUnitID, AdSize.Banner, AdPosition.Top);
        _SmallBannerView.OnAdLoaded += HandleAdLoaded;
        _SmallBannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        _SmallBannerView.OnAdOpening += HandleAdOpened;
        _SmallBannerView.OnAdClosed += HandleAdClosed;
        _SmallBannerView.OnAdLeavingApplication += HandleAdLeftApplication;
        _SmallBannerView.LoadAd(CreateAdRequest());
        Debug.Log("Request Small Banner.");
    }
    public void HideBanner()
    {
        if (_SmallBannerView != null)
        {
            _SmallBannerView.Hide();
        }
        if (_MiddleBannerView != null)
        {
            _MiddleBannerView.Hide();
        }

        Debug.Log("Hide Banner.");
    }
    /// <summary>
    /// Destroys the interstitial as well as both banners, but leaves the fields pointing at the
    /// destroyed objects.
    /// </summary>
    public void DestroyBanner()
    {
        if (_SmallBannerView != null)
        {
            _SmallBannerView.Destroy();
        }
        if (_MiddleBannerView != null)
        {
            _MiddleBannerView.Destroy();
        }
        if (_Interstitial != null)
        {
            _Interstitial.Destroy();
        }
        Debug.Log("Destroy Banner.");
    }
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoLoaded event received " + args);
    }
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {   
        Debug.Log("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }
    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoOpened event received");
    }
    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoStarted event received");
    }
    /// <summary>
    /// Reports Closed only if the reward handler has not already answered and cleared the request.
    /// The reload is scheduled either way.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoClosed event received");
        if (resultCallback != null)
        {
            resultCallback(AdsResult.Closed, null);
            resultCallback = null;
            closeCallback = null;
        }
        StartCoroutine(RewardedDone());
    }
    /// <summary>
    /// Waits one second after the video ends before requesting the next rewarded ad.
    /// </summary>
    IEnumerator RewardedDone()
    {
        yield return new WaitForSeconds(1.0f);
        LoadRewarded();
    }
    /// <summary>
    /// Reports Rewarded and clears the callbacks, so the Closed event that follows reports nothing.
    /// Both handlers schedule RewardedDone, so a reload can be requested twice for one video.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        if (resultCallback != null)
        {
            resultCallback(AdsResult.Rewarded, null);
            resultCallback = null;
            closeCallback = null;
            StartCoroutine(RewardedDone());
        }
        Debug.Log("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoLeftApplication event received");
    }
    /// <summary>
    /// Unsubscribes both load handlers so a load result is handled once. ShowInterstitial later
    /// adds the close handler separately.
    /// </summary>
    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        isLoadedInterstitial = true;
        isInterstitialLoading = false;
        _Interstitial.OnAdLoaded -= HandleInterstitialLoaded;
        _Interstitial.OnAdFailedToLoad -= HandleInterstitialFailedToLoad;
        Debug.Log("HandleInterstitialLoaded event received : " + args);
    }
    /// <summary>
    /// Clearing both flags here lets the next LoadInterstitial call retry with a new ad object.
    /// </summary>
    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        isLoadedInterstitial = false;
        isInterstitialLoading = false;
        _Interstitial.OnAdLoaded -= HandleInterstitialLoaded;
        _Interstitial.OnAdFailedToLoad -= HandleInterstitialFailedToLoad;
        Debug.Log("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }
    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleInterstitialOpened event received : " + args);
    }
    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleInterstitialClosed event received");
    }
    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("HandleInterstitialLeftApplication event received");
    }
    public void HandleNativeExpressAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("HandleNativeExpressAdAdLoaded event received");
    }
    public void HandleNativeExpresseAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleNativeExpressAdFailedToReceiveAd event received with message: " + args.Message);
    }
    public void HandleNativeExpressAdOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleNativeExpressAdAdOpened event received");
    }
    public void HandleNativeExpressAdClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleNativeExpressAdAdClosed event received");
    }
    public void HandleNativeExpressAdLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("HandleNativeExpressAdAdLeftApplication event received");
    }
    public void HandleAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("HandleAdLoaded event received : " + args);
    }
    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleFailedToReceiveAd event received with message: " + args.Message);
    }
    public void HandleAdOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleAdOpened event received : " + args);
    }
    public void HandleAdClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleAdClosed event received");
    }
    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("HandleAdLeftApplication event received");
    }
}
