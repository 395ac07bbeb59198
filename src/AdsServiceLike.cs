using UnityEngine;

/// <summary>
/// 广告服务封装 interface
/// </summary>
public interface AdsServiceLike
{
    bool IsVideoAdPlaying();
    bool IsRewardedReady();
    /// <summary>
    /// callback has no default here, unlike ShowInterstitialAd.
    /// </summary>
    void ShowRewarded(object adsEventSource, VoidCallback callback);
    bool IsInterstitialReady();
    /// <summary>
    /// onSuccess may be omitted; it then defaults to null.
    /// </summary>
    void ShowInterstitialAd(object adsEventSource, VoidCallback onSuccess = null);
    void ShowBannerAd(Rect bannerAdRect);
    bool IsNativeAdReady();
    void ShowNativeAd(object adsEventSource, Rect nativeAdRect);
    void CloseNativeAd();
}
