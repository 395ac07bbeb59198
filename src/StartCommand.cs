/*
 * Starts the game by dispatching setup notifications for player, SDK, hexagon and red gift
 * handling, then the request to enter the hexagon game.
 */
using UnityEngine;

using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

using RedGift;

public class StartCommand : EventCommand
{
    public override void Execute()
    {
        Debug.Log($"[Start] StartCommand Initialized--start");
        dispatcher.Dispatch(NotificationType.PlayerCommandSetup);
        dispatcher.Dispatch(NotificationType.SdkCommandSetup);
        dispatcher.Dispatch(NotificationType.HexagonCommandSetup);
        dispatcher.Dispatch(RedGiftEvents.CommandSetup);
        // Sent after the setups, so any listener they register for HexagonEnterReq is already in
        // place.
        dispatcher.Dispatch(NotificationType.HexagonEnterReq);
        Debug.Log($"[Start] StartCommand Initialized--end");
    }
}
