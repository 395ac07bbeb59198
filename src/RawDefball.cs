using Mmo;
using UnityEngine;

/// <summary>
/// Raw ball row; the fields are object so JSON of any type can load before conversion.
/// </summary>
public class RawDefBall : RawDefBased
{
    /// <summary>
    /// 类型id
    /// </summary>
    public int id { get; set; }
    
    /// <summary>
    /// 数值
    /// </summary>
    public object value { get; set; }
    /// <summary>
    /// 显示的数值
    /// </summary>
    public object displayValue { get; set; }
    
    /// <summary>
    /// 奖励经验值
    /// </summary>
    public object rewardExp { get; set; }
    /// <summary>
    /// 奖励投币券
    /// </summary>
    public object rewardScore { get; set; }
    /// <summary>
    /// 球的图片
    /// </summary>
    public object meshImg { get; set; }
    /// <summary>
    /// 球的颜色
    /// </summary>
    public object meshColor { get; set; }
}
