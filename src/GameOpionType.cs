/// <summary>
/// Option ids for GameDefManager.GetGameOptionInt: the props a new player starts with.
/// </summary>
public enum GameOpionType
{
    /// <summary>
    /// 初始锤子数量
    /// </summary>
    OpionHammer = 1103,
    /// <summary>
    /// 初始换一换数量
    /// </summary>
    OpionExchange = 1104
}
