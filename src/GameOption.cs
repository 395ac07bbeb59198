namespace AlvaVia
{
    /// <summary>
    /// Option ids for GameDefManager.GetGameOptionInt/GetGameOptionString.
    /// </summary>
    public class GameOption
    {
        /// <summary>
        /// 商店看广告获得的金币
        /// </summary>
        public const int WATCH_AD_FOR_COINS = 1105;
    }
}
