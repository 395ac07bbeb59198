/*
 * Sets up the add-coin panel. It shows the configured adAddCoin amount and hides the panel on
 * close. The add button dispatches PlayerAddCoinReq and then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinAddMediator : BasedMediator {
    [Inject]
    public CoinAddView view { get; set; }

    [Inject]
    public GameOptions gameOptions { get; set; }

    public override void OnRegister()  {
        AddView(PanelKeys.CoinAdd, view);

        view.Init();
        view.SetAddCoinNumberText(gameOptions.adAddCoin);

        view.closeButton.onClick.AddListener(delegate {
            view.Hide();
        });

        view.AddCoinButton.onClick.AddListener(delegate {
            dispatcher.Dispatch(NotificationType.PlayerAddCoinReq);
            view.Hide();
        });
    }
}
