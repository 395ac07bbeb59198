/*
 * Handles red gift and ad events. It shows notice toasts, shows and hides native ads at a
 * requested rectangle, and counts red gift give-ups to show an interstitial at a set period. It
 * also forwards remote game option properties to GameDefManager.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

using RedGift;

using Mmo;

public class PlayerCommand : EventCommand
{
    [Inject] public AdsServiceLike adsService { get; set; }
    [Inject] public GameOptions gameOptions { get; set; }
    [Inject] public GameDefManager gameDefManager { get; set; }

    public override void Execute()
    {
        this.Retain();
        dispatcher.AddListener(RedGiftEvents.Notice, OnRedGiftNotice);
        dispatcher.AddListener(RedGiftEvents.NativeAdShowReq, OnNativeAdShowReq);
        dispatcher.AddListener(RedGiftEvents.NativeAdHideReq, OnNativeAdHideReq);
        dispatcher.AddListener(RedGiftEvents.GiveUpReq, OnRedGiftGiveUpReq);
        dispatcher.AddListener(RedGiftEvents.GpvGameOptionsProperties, OnGpvGameOptionsProperties);
        Debug.Log($"[Player] Command Initialized.");
    }

    private void OnPlayerAddCoinReq()
    {
        adsService.ShowRewarded(EventSource.AddCoinAd, () =>
        {

        });
    }

    private void OnNativeAdShowReq(IEvent payload)
    {
        Debug.Log($"[Player] OnNativeAdShowReq. {payload.data}");
        // payload.data must be a Rect, which gives where the native ad is placed.
        var reqRect = (Rect)payload.data;
        adsService.ShowNativeAd(EventSource.Null, reqRect);
    }

    private void OnNativeAdHideReq()
    {
        Debug.Log($"[Player] OnNativeAdHideReq.");
        adsService.CloseNativeAd();
    }

    private void OnRedGiftNotice(IEvent payload)
    {
        Debug.Log($"[Player] OnRedGiftNotice.");
        // payload.data is a message key, turned into text by MessageSourceAccessor before the
        // toast is shown.
        ToastUtils.ShowToast(StrangeIocUtils.GetInstance<MessageSourceAccessor>().GetMessage((string)payload.data));
    }

    private void OnRedGiftGiveUpReq()
    {
        Debug.Log($"[Player] OnRedGiftGiveUpReq.");
        // Player.giveUpTimes is a static counter. With giveUpAdPeriod 3, the third give-up shows
        // an interstitial and resets the count to 0, so every third one does. A period of 0 or
        // less shows one on every give-up.
        Player.giveUpTimes++;
        if (Player.giveUpTimes >= gameOptions.giveUpAdPeriod)
        {
            Player.giveUpTimes = 0;
            HexagonGameView.isPlayingAddOut = true;
            adsService.ShowInterstitialAd(EventSource.RedGiftGiveUp, null);
        }
    }

    private void OnPlayerDataLoadReq()
    {
        Debug.Log($"[Player] OnPlayerDataLoadReq.");
    }

    private void OnShopWatchAdReq()
    {
        Debug.Log($"[Player] OnShopWatchAdReq.");
        adsService.ShowRewarded(EventSource.AddCoinAd, () =>
        {

        });
    }

    private void OnGpvGameOptionsProperties(IEvent e)
    {
        Debug.Log($"[Metadata] OnGpvGameOptionsProperties. " + Mmo.ObjectUtils.NullSafeToString(e.data, true));
        // The payload must be a string-to-string dictionary; it is handed whole to GameDefManager.
        var properties = (IDictionary<string, string>)e.data;
        gameDefManager.UpdateRemoteProperties(properties);
    }
}
