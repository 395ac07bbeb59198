/// <summary>
/// Reward row; holds both rewardExp and exp, which are separate fields.
/// </summary>
public class RewardDef : BasedDef
{
    /// <summary>
    /// 数值
    /// </summary>
    public int value;
    /// <summary>
    /// 奖励经验
    /// </summary>
    public int rewardExp;
    /// <summary>
    /// Distinct from rewardExp above; check which one a caller reads.
    /// </summary>
    public int exp;
       /// <summary>
    /// 颜色
    /// </summary>
    public string color;
    /// <summary>
    /// 图片资源ID
    /// </summary>
    public int texture;
}
