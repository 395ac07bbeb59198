/// <summary>
/// 背景音乐与音效名称
/// </summary>
public enum AudioClipName
{
    /// <summary>
    /// 点击按键声音
    /// </summary>
    Access,
    /// <summary>
    /// Clear, Reward and Knock take 1 to 3 after Access at 0.
    /// </summary>
    Clear,
    Reward,
    Knock
}
