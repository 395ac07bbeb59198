using Mmo;

/// <summary>
/// Settings of the ReYun (TrackingIO) analytics SDK, filled from the environment properties
/// reyun.app-key and reyun.channel-id; null when not configured.
/// </summary>
[Mmo.ConfigurationProperties("reyun")]
public class ReYunProperties
{
    [Mmo.Value("app-key")]
    public string appKey
    {
        get;
        set;
    }

    [Mmo.Value("channel-id")]
    public string channelId
    {
        get;
        set;
    }

    public override string ToString()
    {
        return string.Format("ReYunProperties[appKey={0}, channelId={1}]", appKey, channelId);
    }
}
