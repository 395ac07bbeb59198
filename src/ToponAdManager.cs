/*
 * Wraps the ad SDK's rewarded video, interstitial, native banner and banner ads behind
 * AdsServiceLike. Initialize reads the unit ids from environment, which must be set first,
 * registers this object as the rewarded and interstitial listener and preloads those two and the
 * native ad. The show methods store the caller's callback and set _videoPlaying; the SDK close
 * callbacks then clear the flag, run the callback and load the next ad on the main thread. SDK
 * load, show, reward and close callbacks are reported as an AdsCommonEvent on the context
 * dispatcher.
 */
using System.Collections.Generic;
using AnyThinkAds.Api;
using UnityEngine;

/// <summary>
/// TopOn(AnyThink) 广告SDK封装. Unit ids come from the environment (topon.*). SDK callbacks may arrive off the main
/// thread, so results reach the game through Loom. A failed load is retried on the next show, not in the callback.
/// </summary>
public class ToponAdManager : AdsServiceLike, ATRewardedVideoListener, ATInterstitialAdListener
{
    /// <summary>
    /// Read only in Initialize; the show methods depend on the unit ids it stores there.
    /// </summary>
    public Mmo.IEnvironment environment { get; set; }

    private string _rewardedUnitId;
    private string _interstitialUnitId;
    private string _nativeUnitId;
    private string _bannerUnitId;

    /// <summary>
    /// Set when a rewarded or interstitial ad starts showing and cleared only in the matching close
    /// callback.
    /// </summary>
    private bool _videoPlaying;
    /// <summary>
    /// Reset at each rewarded show and set by onReward; the close callback pays out only when it is
    /// true, so a video closed before the reward gives nothing.
    /// </summary>
    private bool _rewarded;
    private bool _nativeShown;
    private VoidCallback _rewardedCallback;
    private VoidCallback _interstitialCallback;

    public void Initialize()
    {
        _rewardedUnitId = environment["topon.rewarded-unit-id"];
        _interstitialUnitId = environment["topon.interstitial-unit-id"];
        _nativeUnitId = environment["topon.native-unit-id"];
        _bannerUnitId = environment["topon.banner-unit-id"];
        ATSDKAPI.initSDK(environment["topon.app-id"], environment["topon.app-key"]);
        ATRewardedVideo.Instance.setListener(this);
        ATInterstitialAd.Instance.setListener(this);
        ATRewardedVideo.Instance.loadVideoAd(_rewardedUnitId, new Dictionary<string, string>());
        ATInterstitialAd.Instance.loadInterstitialAd(_interstitialUnitId, new Dictionary<string, string>());
        ATNativeBannerAd.Instance.loadAd(_nativeUnitId, new Dictionary<string, string>());
    }

    public bool IsVideoAdPlaying()
    {
        return _videoPlaying;
    }

    public bool IsRewardedReady()
    {
        return ATRewardedVideo.Instance.hasAdReady(_rewardedUnitId);
    }

    /// <summary>
    /// Without a loaded ad nothing is shown and callback is not called.
    /// </summary>
    public void ShowRewarded(object adsEventSource, VoidCallback callback)
    {
        if (!IsRewardedReady())
        {
            Debug.LogWarningFormat("[TopOn] rewarded not ready for {0}", adsEventSource);
            // Starts a load so that a later show can find an ad ready.
            ATRewardedVideo.Instance.loadVideoAd(_rewardedUnitId, new Dictionary<string, string>());
            return;
        }
        // Only one rewarded callback is kept; a show started before the previous close arrives
        // replaces it.
        _rewardedCallback = callback;
        _rewarded = false;
        _videoPlaying = true;
        ATRewardedVideo.Instance.showAd(_rewardedUnitId);
    }

    public bool IsInterstitialReady()
    {
        return ATInterstitialAd.Instance.hasInterstitialAdReady(_interstitialUnitId);
    }

    /// <summary>
    /// onSuccess runs when the ad closes, or at once when none is loaded, so the game goes on.
    /// </summary>
    public void ShowInterstitialAd(object adsEventSource, VoidCallback onSuccess = null)
    {
        if (!IsInterstitialReady())
        {
            Debug.LogWarningFormat("[TopOn] interstitial not ready for {0}", adsEventSource);
            ATInterstitialAd.Instance.loadInterstitialAd(_interstitialUnitId, new Dictionary<string, string>());
            if (onSuccess != null)
            {
                onSuccess();
            }
            return;
        }
        _interstitialCallback = onSuccess;
        _videoPlaying = true;
        ATInterstitialAd.Instance.showInterstitialAd(_interstitialUnitId);
    }

    public void ShowBannerAd(Rect bannerAdRect)
    {
        // The banner is loaded here on demand rather than preloaded in Initialize.
        ATBannerAd.Instance.loadBannerAd(_bannerUnitId, new Dictionary<string, string>());
        ATBannerAd.Instance.showBannerAd(_bannerUnitId, ToATRect(bannerAdRect));
    }

    public bool IsNativeAdReady()
    {
        return ATNativeBannerAd.Instance.adReady(_nativeUnitId);
    }

    public void ShowNativeAd(object adsEventSource, Rect nativeAdRect)
    {
        // Keeps a second show from stacking another native ad until CloseNativeAd clears the flag.
        if (_nativeShown)
        {
            return;
        }
        if (!IsNativeAdReady())
        {
            ATNativeBannerAd.Instance.loadAd(_nativeUnitId, new Dictionary<string, string>());
            return;
        }
        _nativeShown = true;
        ATNativeBannerAd.Instance.showAd(_nativeUnitId, ToATRect(nativeAdRect), new Dictionary<string, string>());
    }

    public void CloseNativeAd()
    {
        if (!_nativeShown)
        {
            return;
        }
        _nativeShown = false;
        ATNativeBannerAd.Instance.removeAd(_nativeUnitId);
        // 预加载下一个
        ATNativeBannerAd.Instance.loadAd(_nativeUnitId, new Dictionary<string, string>());
    }

    private static ATRect ToATRect(Rect rect)
    {
        // Coordinates are truncated toward zero: Rect(10.7, 20.2, 300.9, 50) becomes (10, 20, 300,
        // 50).
        return new ATRect((int) rect.x, (int) rect.y, (int) rect.width, (int) rect.height);
    }

    private static void Report(bool rewardedVideo, AdsActionType actionType)
    {
        // SDK callbacks may come from another thread, so the dispatch is queued on the main
        // thread.
        Loom.RunOnMainThread(() => StrangeIocUtils.GetContextDispatcher()
            .Dispatch(NotificationType.AdsCommonEvent, new AdsEvent(rewardedVideo, actionType)));
    }

    // 激励视频回调
    public void onRewardedVideoAdLoaded(string unitId)
    {
        Report(true, AdsActionType.Load);
    }

    public void onRewardedVideoAdLoadFail(string unitId, string code, string message)
    {
        // Failures are only logged; the next show call retries the load.
        Debug.LogWarningFormat("[TopOn] rewarded load fail {0} {1} {2}", unitId, code, message);
    }

    public void onRewardedVideoAdPlayStart(string unitId)
    {
        Report(true, AdsActionType.Shown);
    }

    public void onReward(string unitId)
    {
        // Changed on the main thread, the same thread that reads it in the close callback.
        Loom.RunOnMainThread(() => _rewarded = true);
        Report(true, AdsActionType.Rewarded);
    }

    public void onRewardedVideoAdPlayClosed(string unitId)
    {
        Report(true, AdsActionType.Closed);
        Loom.RunOnMainThread(() =>
        {
            _videoPlaying = false;
            // The field is cleared before the callback runs, so a callback that starts another
            // rewarded show keeps its new callback.
            var callback = _rewardedCallback;
            _rewardedCallback = null;
            // Pays out only if the action queued by onReward has already run; without a reward the
            // caller's callback is dropped.
            if (_rewarded && callback != null)
            {
                callback();
            }
            // Reloads after every close so that a later IsRewardedReady can return true.
            ATRewardedVideo.Instance.loadVideoAd(_rewardedUnitId, new Dictionary<string, string>());
        });
    }

    // 插屏回调
    public void onInterstitialAdLoad(string unitId)
    {
        Report(false, AdsActionType.Load);
    }

    public void onInterstitialAdLoadFail(string unitId, string code, string message)
    {
        Debug.LogWarningFormat("[TopOn] interstitial load fail {0} {1} {2}", unitId, code, message);
    }

    public void onInterstitialAdShow(string unitId)
    {
        Report(false, AdsActionType.Shown);
    }

    public void onInterstitialAdClose(string unitId)
    {
        Report(false, AdsActionType.Closed);
        Loom.RunOnMainThread(() =>
        {
            _videoPlaying = false;
            var callback = _interstitialCallback;
            _interstitialCallback = null;
            // Unlike the rewarded path, the interstitial callback runs on every close.
            if (callback != null)
            {
                callback();
            }
            ATInterstitialAd.Instance.loadInterstitialAd(_interstitialUnitId, new Dictionary<string, string>());
        });
    }
}
