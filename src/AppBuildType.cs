/// <summary>
/// Values are explicit, so reordering members keeps debug 0 and release 1.
/// </summary>
public enum AppBuildType
{
    /// <summary>
    /// 测试包
    /// </summary>
    debug = 0,
    /// <summary>
    /// 提审包
    /// </summary>
    release = 1
}
