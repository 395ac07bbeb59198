/*
 * Forwards game start and ad events to SdkManager for reporting: a start becomes a login report,
 * and each ad event is reported as given.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class SdkCommand : EventCommand
{
    [Inject] public SdkManager sdkManager { get; set; }

    public override void Execute()
    {
        this.Retain();

        dispatcher.AddListener(NotificationType.AdsCommonEvent, OnAdsCommonEvent);
        dispatcher.AddListener(NotificationType.GameStarted, OnGameStarted);
        Debug.Log($"[Sdk] Command Initialized.");
    }

    private void OnGameStarted()
    {
        sdkManager.ReportLogin();
    }

    private void OnAdsCommonEvent(IEvent e)
    {
        // e.data must be an AdsEvent, or the cast throws.
        var adsEvent = (AdsEvent)e.data;
        sdkManager.ReportAdEvent(adsEvent);
    }
}
