using Mmo;
using UnityEngine;

/// <summary>
/// Raw mission row; the ball ids are untyped until converted.
/// </summary>
public class RawDefMission : RawDefBased
{
    /// <summary>
    /// 关卡ID
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 目标ID
    /// </summary>
    public object goalBallId { get; set; }

    /// <summary>
    /// Kept untyped like goalBallId.
    /// </summary>
    public object lowBallId { get; set; }

}
