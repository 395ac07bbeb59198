using UnityEngine;

/// <summary>
/// Demo 渠道的广告服务: loads no real ad. A rewarded ad counts as watched and an interstitial as closed one frame
/// after it is shown; the callback then runs once on the main thread. Each step is dispatched as an AdsEvent.
/// </summary>
public class DemoAdsService : AdsServiceLike
{
    private int _playingCount;

    /// <summary>
    /// Native ad shown between ShowNativeAd and CloseNativeAd.
    /// </summary>
    public bool nativeAdShown { get; private set; }

    public bool IsVideoAdPlaying()
    {
        return _playingCount > 0;
    }

    public bool IsRewardedReady()
    {
        return true;
    }

    public void ShowRewarded(object adsEventSource, VoidCallback callback)
    {
        Play(adsEventSource, true, callback);
    }

    public bool IsInterstitialReady()
    {
        return true;
    }

    public void ShowInterstitialAd(object adsEventSource, VoidCallback onSuccess = null)
    {
        Play(adsEventSource, false, onSuccess);
    }

    public void ShowBannerAd(Rect bannerAdRect)
    {
        Debug.LogFormat("[DemoAds] banner at {0}x{1}", bannerAdRect.width, bannerAdRect.height);
    }

    public bool IsNativeAdReady()
    {
        return true;
    }

    public void ShowNativeAd(object adsEventSource, Rect nativeAdRect)
    {
        if (!nativeAdShown)
        {
            Debug.LogFormat("[DemoAds] native ad shown for {0}", adsEventSource);
        }
        nativeAdShown = true;
    }

    public void CloseNativeAd()
    {
        if (nativeAdShown)
        {
            Debug.LogFormat("[DemoAds] native ad closed");
        }
        nativeAdShown = false;
    }

    private void Play(object adsEventSource, bool rewardedVideo, VoidCallback callback)
    {
        Debug.LogFormat("[DemoAds] show {0} for {1}", rewardedVideo ? "rewarded video" : "interstitial", adsEventSource);
        _playingCount++;
        Report(rewardedVideo, AdsActionType.Shown);
        // Loom 在主线程的下一次 Update 结束广告
        Loom.RunOnMainThread(() => Finish(rewardedVideo, callback));
    }

    private void Finish(bool rewardedVideo, VoidCallback callback)
    {
        _playingCount--;
        if (rewardedVideo)
        {
            Report(true, AdsActionType.Rewarded);
        }
        Report(rewardedVideo, AdsActionType.Closed);
        if (callback != null)
        {
            callback();
        }
    }

    private static void Report(bool rewardedVideo, AdsActionType actionType)
    {
        StrangeIocUtils.GetContextDispatcher().Dispatch(NotificationType.AdsCommonEvent, new AdsEvent(rewardedVideo, actionType));
    }
}
