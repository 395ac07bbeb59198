public enum PlayerStatType
{
    /// <summary>
    /// RewardedVideoNumber is 0 and DeathMissionSuccessNumber is 1.
    /// </summary>
    RewardedVideoNumber,
    /// <summary>
    /// 死亡金币成功次数
    /// </summary>
    DeathMissionSuccessNumber
}
