using Mmo;
using UnityEngine;

/// <summary>
/// Raw ball size row; sizeRatio is converted by its consumer.
/// </summary>
public class RawDefBallSize : RawDefBased
{
    /// <summary>
    /// id
    /// </summary>
    public int id { get; set; }
    
    /// <summary>
    /// 球体系数小球
    /// </summary>
    public object sizeRatio { get; set; }
}
