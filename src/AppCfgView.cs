/*
 * Takes the channel, build type and hb type set in the Inspector and turns them into a property
 * source, named user-custom by default, with three keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppCfgView : MonoBehaviour
{
    [SerializeField]
    private bool customProfile;
    [SerializeField] 
    private AppChannelType channelType;
    [SerializeField] 
    private AppBuildType buildType;

    [SerializeField] 
    private int hbType;
    private Mmo.PropertySource GetPropertySource(string _name = "user-custom")
    {
        var map = new Dictionary<string, string>();
        map["app-channel-type"] = channelType.ToString();
        // Lowercased so the value reads true or false instead of C#'s True or False.
        map["debug"] = (this.buildType == AppBuildType.debug).ToString().ToLower();
        map["red-gift.hb-type"] = hbType.ToString();
        return new Mmo.MapPropertySource(_name, map);
    }
}
