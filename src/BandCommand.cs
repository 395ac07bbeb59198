/*
 * Handles the band screen's requests: opening the band panel, sending the band book to listeners,
 * and moving a chosen member one step forward in its state. For a member that can be unlocked,
 * that step needs a rewarded ad first. Requests come in as dispatcher events, are passed to
 * BandManager, and the book goes back out as BandBookInfo.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class BandCommand : EventCommand
{
    [Inject] public PopupMediator popupMediator { get; set; }
    [Inject] public BandManager bandManager { get; set; }
    [Inject] public AdsServiceLike adsService { get; set; }

    public override void Execute()
    {
        // Retain keeps the command alive after Execute so its listeners keep working; StrangeIoC
        // would otherwise release it.
        this.Retain();
        dispatcher.AddListener(NotificationType.BandEnterReq, onBandEnterReq);
        dispatcher.AddListener(NotificationType.BandGetBookReq, OnBandGetBookReq);
        dispatcher.AddListener(NotificationType.BandNumberNextStateReq, OnBandNumberNextStateReq);
        Debug.Log($"[Band] Command Initialized.");
    }

    private void OnBandNumberNextStateReq(IEvent payload)
    {
        Debug.Log($"[Band] OnBandNumberNextStateReq. {payload.data}");
        var member = (BandMember)payload.data;
        switch (member.state)
        {
            case BandMemberState.DoNotUnlock: break;
            case BandMemberState.CanBeUnlocked:
                HexagonGameView.isPlayingAddOut = true;
                // Both calls run only in the ad's reward callback. UnlockMember turns
                // CanBeUnlocked into NotUsed, so the following SetUsed passes its IsUnLocked check
                // and makes the member its row's active one.
                adsService.ShowRewarded(EventSource.BandMemberUnlock, () =>
                {
                    bandManager.UnlockMember(member);
                    bandManager.SetUsed(member); // try in use
                });
                break;
            case BandMemberState.NotUsed:
                bandManager.SetUsed(member);
                break;
            case BandMemberState.InUse: break;
            default: break;
        }
    }

    private void OnBandGetBookReq()
    {
        Debug.Log($"[Band] OnBandGetBookReq.");
        var bandBook = bandManager.GetBandBook();
        dispatcher.Dispatch(NotificationType.BandBookInfo, bandBook);
    }

    private void onBandEnterReq()
    {
        Debug.Log($"[Band] onBandEnterReq.");
        popupMediator.HidePanel(PanelKeys.Hall);
        popupMediator.OpenPanel(PanelKeys.Band);
        // Sent on the same dispatcher, so OnBandGetBookReq above answers it and the newly opened
        // panel gets BandBookInfo.
        dispatcher.Dispatch(NotificationType.BandGetBookReq);
    }
}
