using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;

public class HexagonRestartGamePanelMediator : BasedMediator
{
    [Inject] public HexagonRestartGamePanelView view { get; set; }

    public override void OnRegister()
    {
        AddView(PanelKeys.RestartGame, view);
        view.Init();
        // The view's own dispatcher is used here, not the global one the other mediators listen
        // on.
        view.eventDispatcher.AddListener(HexagonRestartGamePanelView.Event.SHOW, ShowPage);
        view.eventDispatcher.AddListener(HexagonRestartGamePanelView.Event.OnCloseEvent, OnCloseEvent);
    }

    /// <summary>
    /// Closing through the close button hides the native ad and panel and undoes ShowPage's camera
    /// effect and red package hiding, without dispatching GameFail.
    /// </summary>
    private void OnCloseEvent(IEvent payload)
    {
        StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(RedGift.RedGiftEvents.NativeAdHideReq);
        StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
        StrangeIocUtils.GetInstance<GameManager>().SetFlyingRedPackageScale(1);
        StrangeIocUtils.GetInstance<PopupMediator>().HidePanel(PanelKeys.RestartGame);
    }

    void ShowPage()
    {
        view.ShowPage();
    }
}
