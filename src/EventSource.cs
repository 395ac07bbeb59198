/// <summary>
/// Sources that trigger an ad or reward; Null is 0, the default, meaning no source.
/// </summary>
public enum EventSource
{
    Null,
    Gm,
    AnswerAgain,
    AnswerSuccess,
    AddDpAd,
    AddCoinAd,
    AddCoinRecovery,
    MissionFailNative,
    MissionSuccessNative,
    MissionSuccessReward,
    OpenRedGift,
    RedGiftGiveUp,
    BandMemberUnlock,
    WatchAdGetGift,
    WatchAdGetGold,
    XPing
}
