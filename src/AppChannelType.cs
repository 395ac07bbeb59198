/// <summary>
/// 渠道类型
/// </summary>
public enum AppChannelType
{
    /// <summary>
    /// Demo渠道
    /// </summary>
    demo,
    /// <summary>
    /// 抖音包专用channel
    /// </summary>
    douyin,
    /// <summary>
    /// 凯信渠道channel
    /// </summary>
    kaixin,
    /// <summary>
    /// 头条channel
    /// </summary>
    toutiao,
    /// <summary>
    /// play800 takes 4 implicitly; ios jumps to 100, leaving 5 to 99 unnamed.
    /// </summary>
    play800,
    ios = 100
}
