/// <summary>
/// Option ids for GameDefManager.GetGameOptionInt.
/// </summary>
public enum ConfigType
{
    /// <summary>
    /// Same option as GameOptions.firstCoin. A new player starts with this many coins.
    /// </summary>
    FirstTimeGetCoin = 1001
}
