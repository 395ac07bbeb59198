/*
 * Registers the full-level coin panel and initializes its view. It routes the view's two button
 * events: the get button posts a fixed notice through RedGiftEvents.Notice, and the continue
 * button hides the panel.
 */
using RedGift;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

public class BoxFullLevelNowCoinUIMediator : BasedMediator
{
    [Inject]
    public BoxFullLevelNowCoinUIView view { set; get; }

    public override void OnRegister()
    {
        AddView(PanelKeys.FullLevelUI, view);
        view.Init();

        view.dispatcher.AddListener(BoxFullLevelNowCoinUIView.Event_OnClickGetBtn, OnClickGetBtn);
        view.dispatcher.AddListener(BoxFullLevelNowCoinUIView.Event_OnClickGoOnBtn, OnClickGoOnBtn);
 
    }

    private void OnClickGetBtn()
    {
        dispatcher.Dispatch(RedGiftEvents.Notice, "尚未满级，继续努力");
    }

    private void OnClickGoOnBtn()
    {
        view.Hide();
    }
}
