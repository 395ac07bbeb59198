/// <summary>
/// Option ids for GameDefManager.GetGameOptionInt.
/// </summary>
public enum ConfigType
{
    /// <summary>
    /// Same option as GameOptions.firstCoin. A new player's data takes it as its max level.
    /// </summary>
    FirstTimeGetCoin = 1001
}
