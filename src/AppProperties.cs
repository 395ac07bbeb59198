/*
 * Bound in AppContext from Env.GetProperties; each property's Mmo.Value attribute names its
 * environment key.
 */
using Mmo;

public class AppProperties
{
    [Mmo.Value("app-channel-type")]
    public AppChannelType channelType
    {
        get;
        set;
    }

    [Mmo.Value("app-provider-type")]
    public AdsProvider adsProvider
    {
        get;
        set;
    }
}
