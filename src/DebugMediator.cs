/*
 * Fills the debug panel with buttons. Each button is cloned from a template and bound to a cheat
 * or test action on the player, mission, band or ads managers. Band changes dispatch BandBookInfo
 * again, so the band book rebuilds from the new data.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Mmo;

public class DebugMediator : BasedMediator {

    [Inject]
    public DebugView view { get; set; }

    [Inject]
    public PlayerManager playerManager { get; set; }

    [Inject]
    public MissionManager missionManager { get; set; }

    [Inject]
    public AdsServiceLike adsService { get; set; }

    [Inject]
    public BandManager bandManager { get; set; }

    public override void OnRegister() {
        if (view.closeButton != null) {
            view.closeButton.onClick.AddListener(view.Hide);
        }

        AddButton("dp =0", () => {
            // Sets 1 and then spends 1, so the value reaches 0 through CostDp rather than by
            // direct assignment; the coin button below does the same with CostCoin.
            playerManager.player.dp = 1;
            playerManager.CostDp(1);
        });

        AddButton("dp +1", () => {
            missionManager.AddDp(1);
        });

        AddButton("dp supply + 1", () => {
            missionManager.AddDpSupply(1);
        });

        AddButton("音符 = 0", () => {
            playerManager.player.coin = 1;
            playerManager.CostCoin(1, EventSource.Gm);
        });

        AddButton("音符 -10", () => {
            playerManager.CostCoin(10, EventSource.Gm);
        });

        AddButton("音符 +10", () => {
            playerManager.AddCoin(10, EventSource.Gm);
        });

        AddButton("乐队 图鉴全关", () => {
            bandManager.DeleteAllGm();
            // The whole book is read again after the change and sent to BandBookMediator.
            dispatcher.Dispatch(NotificationType.BandBookInfo, bandManager.GetBandBook());
            Debug.Log("Band Clear");
        });

        AddButton("乐队 图鉴全开", () => {
            bandManager.UnlockAllGm();
            dispatcher.Dispatch(NotificationType.BandBookInfo, bandManager.GetBandBook());
        });

        AddButton("Add Coin 100 Ad", () => {
            // The 100 coins are added only inside the callback given to ShowRewarded.
            adsService.ShowRewarded(EventSource.Gm, () => {
                playerManager.AddCoin(100, EventSource.Gm);
            });
        });

        AddButton("一猜到底 最后一关", () => {
            var mission = missionManager.GetMission(MissionType.Death);
            // Sets the Death mission to maxLevel - 1; with maxLevel 30 that is level 29.
            mission.level = mission.maxLevel - 1;
        });

        AddButton("string.format", () => {
            Debug.Log(string.Format("this is {0}", 1));
            Debug.Log(string.Format("this is {0}"));
        });

        AddButton("toast", () => {
            ToastUtils.ShowToast("提示信息, 提示信息, 提示信息");
        });

        AddButton("Band Get", () => {
            var data = ObjectUtils.ToStringReflection(bandManager.GetBandBook().rows);

            Debug.Log("Band memberGroups: " + data);
        });

        AddButton("Band Clear", () => {
            // Deletes only the PlayerPrefs key "BandData", without calling bandManager or
            // dispatching any event.
            PlayerPrefs.DeleteKey("BandData");
            Debug.Log("Band Clear");
        });

        AddButton("Test Save", () => {
            playerManager.SavePlayer();
        });
        AddButton("Test Load", () => {
            missionManager.GetMission();
        });
    }

    private void OnDebugOpenReq() {
        view.Show();
    }

    public void AddButton(string text, UnityAction onClick = null) {
        // The template is cloned into ButtonGroup1 and then activated, so the template itself can
        // stay inactive.
        var button = Object.Instantiate(view.ExampleBtnObj, view.ButtonGroup1.transform);
        button.SetActive(true);

        button.GetComponentInChildren<Text>().text = text;
        button.GetComponent<Button>().onClick.AddListener(onClick);
    }
}
