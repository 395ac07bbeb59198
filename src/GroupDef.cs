using Mmo;

/// <summary>
/// Five value/weight pairs; each value_N goes with value_N_weight, so edit them in pairs.
/// </summary>
public class GroupDef : BasedDef
{


    /// <summary>
    /// 5频率 水瓶
    /// </summary>
    public int value_1;
    /// <summary>
    /// Weight for value_1.
    /// </summary>
    public int value_1_weight;

    /// <summary>
    /// 双鱼 1频率
    /// </summary>
    public int value_2;
    public int value_2_weight;

    /// <summary>
    /// 白羊 3频率
    /// </summary>
    public int value_3;

    public int value_3_weight;


    /// <summary>
    /// 狮子 2频率
    /// </summary>
    public int value_4;

    public int value_4_weight;


    /// <summary>
    /// 双子 4频率
    /// </summary>
    public int value_5;
    
    
    /// <summary>
    /// Weight for value_5; the summaries above name a frequency per pair, but no code
    /// reads those.
    /// </summary>
    public int value_5_weight;
}
