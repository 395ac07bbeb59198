using Mmo;

/// <summary>
/// Wheel slot; Weight is its relative chance among all slots.
/// </summary>
public class TurnTableDef : BasedDef
{
    /// <summary>
    /// 类型
    /// </summary>
    public int Type { get; set; }

    /// <summary>
    /// 数量
    /// </summary>
    public float Number { get; set; }
    /// <summary>
    /// 概率
    /// </summary>
    public int Weight { get; set; }
    
    /// <summary>
    /// 图片
    /// </summary>
    public int showImg { get; set; }

    
}
