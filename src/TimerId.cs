/// <summary>
/// Values 0 to 4 in order; AdPlaneDelay is last at 4.
/// </summary>
public enum TimerId
{
    RotateFresh,
    SaveData,
    PlayEffect,
    /// <summary>
    /// 红色奖励产品购买礼物延迟显示
    /// </summary>
    RedGiftDelay,
    AdPlaneDelay
}
