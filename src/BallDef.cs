using UnityEngine;
/// <summary>
///球数据
/// </summary>
public class BallDef : BasedDef
{
    /// <summary>
    /// Definition row for a ball, filled from the metadata JSON by property copy.
    /// </summary>
    public string DisplayValue { get; set; }//显示名字

    public int RewardExp { get; set; }//奖励经验

    public int RewardScore { get; set; }//奖励分数

    public int meshImg { get; set; }//贴图

    public string meshColor { get; set; }

}
