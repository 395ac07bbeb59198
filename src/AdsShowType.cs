/// <summary>
/// 需广告类型
/// </summary>
public enum AdsShowType
{
    RewardedVideo,
    InterstitialAd,
    BannerAd,
    NativeAd
}
