/// <summary>
/// 广告事件, NotificationType.AdsCommonEvent 的数据. The ad services dispatch it; SdkCommand reports it and
/// PlayerManager counts rewarded completions.
/// </summary>
public class AdsEvent
{
    public AdsEvent(bool isRewardedVideo, AdsActionType actionType)
    {
        IsRewardedVideo = isRewardedVideo;
        ActionType = actionType;
    }

    public bool IsRewardedVideo { get; private set; }

    public AdsActionType ActionType { get; private set; }

    public override string ToString()
    {
        return string.Format("{0}:{1}", IsRewardedVideo ? "RewardedVideo" : "InterstitialAd", ActionType);
    }
}
