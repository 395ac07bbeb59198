/*
 * Chooses the two active profile names. Unless customProfile is true, the passed values are
 * replaced: the channel comes from the Android meta-data key ball2k.sdk-type, falling back to demo
 * when it does not parse, and the build type comes from Debug.isDebugBuild, as debug or release.
 * The result is returned as an array such as {"demo","debug"}.
 */
using UnityEngine;
using Random = System.Random;

public class EnvCfg
{
    public static AppChannelType ChannelType;
    public static AppBuildType BuildType;

    public static string[] GetProfiles(bool customProfile = false,AppChannelType channelType = AppChannelType.demo,AppBuildType buildType= AppBuildType.debug)
    {
        if (!customProfile)
        {
            channelType = GetChannelByNative();
            buildType = GetBuildType();
        }

        Debug.LogFormat("[Env] channelType = {0}, buildType = {1}", channelType, buildType);
        // Kept in statics so other code can read what AppContext's no-argument call chose.
        ChannelType = channelType;
        BuildType = buildType;
        return new[]
        {
            channelType.ToString(),
            buildType.ToString()
        };
    }
    
    private static AppChannelType GetChannelByNative()
    {
        return GetChannelByAndroid();
    }
    
    private static AppChannelType GetChannelByAndroid()
    {
        var channelType = AppChannelType.demo;
        if (Mmo.EnumUtils.TryParse(Mmo.AndroidUtils.GetMetaDataValue("ball2k.sdk-type"), out AppChannelType _channelType))
        {
            channelType = _channelType;
        }

        return channelType;
    }
    private static AppBuildType GetBuildType()
    {
        var buildType = AppBuildType.release;
        if (Debug.isDebugBuild)
        {
            buildType = AppBuildType.debug;
        }

        return buildType;
    }
}
