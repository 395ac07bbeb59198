using DarkTonic.MasterAudio;
using strange.extensions.mediation.impl;
using UnityEngine;
using PoolManager = Mmo.PoolManager;

public class HexagonGameOverMediator : BasedMediator
{
    [Inject]
    public HexagonGameOverView view { set; get; }

    public override void OnRegister()
    {
        AddView(PanelKeys.HexagonGameOver, view);
        view.Init();
        view.eventDispatcher.AddListener(HexagonGameOverView.Events.RESTART, OnRestartBtnClick);
        view.eventDispatcher.AddListener(HexagonGameOverView.Events.CONTINUE, OnContinueBtnClick);
        view.eventDispatcher.AddListener(HexagonGameOverView.Events.SHOW, ShowPage);
    }

    /// <summary>
    /// Hides the native ad and panel and undoes ShowPage's camera effect and red package hiding
    /// before restarting; the false payload marks a restart from game over.
    /// </summary>
    public void OnRestartBtnClick()
    {
        StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(RedGift.RedGiftEvents.NativeAdHideReq);
        StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
        StrangeIocUtils.GetInstance<GameManager>().SetFlyingRedPackageScale(1);
        view.ResetPanel();
        StrangeIocUtils.GetInstance<PopupMediator>().HidePanel(PanelKeys.HexagonGameOver);
        StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.GameReStart,false);
    }

    public void OnContinueBtnClick()
    { 
    }

    public void ShowPage()
    {
        view.ShowPage();
    }
}
