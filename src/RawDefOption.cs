using Mmo;
using UnityEngine;

/// <summary>
/// One config entry; id matches a GameOptionAttr number on a GameOptions field.
/// </summary>
public class RawDefOption : RawDefBased
{
    /// <summary>
    /// 选项编号
    /// </summary>
    public int id { get; set; }
    /// <summary>
    /// 选项值
    /// </summary>
    public object value { get; set; }
}
