/*
 * Answers the request to enter the hexagon game. It applies the red gift option, opens the game
 * panel, briefly opens the shop panel to call HexagonBG on it, and asks to continue the last game.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class HexagonGameCommand : EventCommand
{
    [Inject] public GameOptions gameOptions { get; set; }
    [Inject] public PopupMediator popupMediator { get; set; }

    public override void Execute()
    {
        this.Retain();
        dispatcher.AddListener(NotificationType.HexagonEnterReq, OnHexagonEnterReq);
        Debug.Log($"[HexagonGame] HexagonGameCommand Initialized.");
    }

    private void OnHexagonEnterReq()
    {
        // Gifts are shown only when redGiftState is exactly 1; any other value hides them.
        if (gameOptions.redGiftState == 1)
        {
            RedGift.RedGiftManager.isShowGift = true;
        }
        else
        {
            RedGift.RedGiftManager.isShowGift = false;
        }
        Debug.Log($"[HexagonGame] OnHexagonEnterReq.");

        popupMediator.OpenPanel(PanelKeys.HexagonGame);
        // The Shop panel's view must be a HexagonShopView or the cast throws. The panel is opened
        // only to call HexagonBG and is hidden again at once.
        var shopView = (HexagonShopView)StrangeIocUtils.GetInstance<PopupMediator>().OpenPanel(PanelKeys.Shop);
        shopView.HexagonBG();
        StrangeIocUtils.GetInstance<PopupMediator>().HidePanel(PanelKeys.Shop);

        dispatcher.Dispatch(GameEventType.ContinueLastGame);
    }
}
