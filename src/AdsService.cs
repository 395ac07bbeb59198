/*
 * Declares ad provider ids (IronSource implicitly 3), ad action kinds, and a listener for shown,
 * rewarded, clicked and closed callbacks.
 */
using AnyThinkAds.Api;
using UnityEngine;

public enum AdsProvider
{
    Demo = 1,
    TopOn = 2,
    IronSource
}

public enum AdsActionType
{
    Load,
    Shown,
    Clicked,
    Rewarded,
    Closed,
}

public interface AdsEventListenerLike
{
    void OnAdShown();
    void OnAdReward();
    void OnAdClicked();

    void OnAdClosed();
}
