/// <summary>
/// Save keys and the codes for each unlock page.
/// </summary>
public class DalrorenConsts
{
    public const string PlayerDataKey = "PlayerData";
    public const string BandDataKey = "BandData";
    /// <summary>
    /// 解锁任务页面
    /// </summary>
    public const int UnlockMission=1;
    /// <summary>
    /// 解锁死亡惩罚页面
    /// </summary>
    public const int UnlockDeath = 2;
    /// <summary>
    /// 解锁看视频页面
    /// </summary>
    public const int UnlockAds = 3;
    /// <summary>
    /// 解锁免费最高次数页面
    /// </summary>
    public const int UnlockFree = 4;
}
