/*
 * Links the wheel panel to the app. On register it adds the view under PanelKeys.Wheel and
 * initializes it, then opens the page on ShowPage. It turns the view's WatchAd request into a
 * rewarded ad whose completion spins the wheel.
 */
using UnityEngine;

public class HexagonWheelOfFortuneMediator : BasedMediator
{

    [Inject]
    public HexagonWheelOfFortuneView view { get; set; }

    [Inject]
    public AdsServiceLike adsService { get; set; }


    public override void OnRegister()
    {
        AddView(PanelKeys.Wheel, view);
        view.Init();

        dispatcher.AddListener(HexagonWheelOfFortuneView.Event.ShowPage, ShowPage);
        view.eventDispatcher.AddListener(HexagonWheelOfFortuneView.Event.WatchAd, WatchAdRequest);
    }


    private void ShowPage()
    {
        view.ShowPage();
    }

    private void WatchAdRequest()
    {
        HexagonGameView.isPlayingAddOut = true;
        adsService.ShowRewarded(EventSource.WatchAdGetGift, () => {
            view.RotateWheel();
        });
    }

}
