using Analytics;
using UnityEngine;

/// <summary>
/// 平台SDK: reports login, ad and red-gift events to the analytics SDK.
/// </summary>
public class SdkManager
{
    public void ReportLogin()
    {
        Report("login", null);
    }

    public void ReportAdEvent(AdsEvent adsEvent)
    {
        Report(adsEvent.IsRewardedVideo ? "ad_rewarded_video" : "ad_interstitial", adsEvent.ActionType.ToString());
    }

    /// <summary>
    /// 红包打开上报
    /// </summary>
    public void RedGiftReport()
    {
        Report("red_gift_open", null);
    }

    private void Report(string eventName, string value)
    {
        Debug.LogFormat("[Sdk] report {0} {1}", eventName, value);
        AnalyticsSdk.OnEvent(eventName, value);
    }
}
