/*
 * Answers the request to enter the hall by swapping the current panel for the hall panel. It then
 * dispatches, in turn, the hall-entered notice, the player data load request and the band book
 * request.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class HallCommand : EventCommand
{
    [Inject] public PopupMediator popupMediator { get; set; }

    public override void Execute()
    {
        this.Retain();
        dispatcher.AddListener(NotificationType.HallEnterReq, onHallRequestEnter);
        Debug.Log($"[Hall] Command Initialized.");
    }

    private void onHallRequestEnter()
    {
        Debug.Log($"[Hall] onHallRequestEnter.");

        // Hides whichever panel is current rather than a fixed one, so the hall can be entered
        // from any screen.
        popupMediator.HidePanel(popupMediator.currentPanelName);
        popupMediator.OpenPanel(PanelKeys.Hall);
        dispatcher.Dispatch(NotificationType.HallEntered);
        dispatcher.Dispatch(NotificationType.PlayerDataLoadReq);
        dispatcher.Dispatch(NotificationType.BandGetBookReq);
    }
}
