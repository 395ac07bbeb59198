/*
 * Registers the shop panel and shows it on ShowShop. On WatchAd it marks
 * HexagonGameView.isPlayingAddOut before a rewarded ad whose callback runs the view's
 * WatchAdFucntion, and ShowDefaultBG calls the view's HexagonBG.
 */
using UnityEngine;

public class HexagonShopMediator : BasedMediator
{
    [Inject] public HexagonShopView view { get; set; }
    [Inject] public AdsServiceLike adsService { get; set; }

    public override void OnRegister()
    {
        AddView(PanelKeys.Shop, view);
        view.Init();
        dispatcher.AddListener(HexagonShopView.Event.ShowShop, ShowShop);
        view.eventDispatcher.AddListener(HexagonShopView.Event.WatchAd,WatchAdRequest);

        dispatcher.AddListener(HexagonShopView.Event.ShowDefaultBG, ShowDefaultBG);
    }

    void ShowShop()
    {
        view.ShowShopPage();
    }

    void WatchAdRequest()
    {
        HexagonGameView.isPlayingAddOut = true;
        adsService.ShowRewarded(EventSource.WatchAdGetGold, () =>
        {
            view.WatchAdFucntion();
        });
    }

    void ShowDefaultBG()
    {
        view.HexagonBG();
    }
}
