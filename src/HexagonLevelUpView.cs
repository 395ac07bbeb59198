/*
 * Plays the level-up popup. Each ShowPage counts a show, dims the camera effect, hides the flying
 * red package and requests a native ad over the info area. It then chains tweens that drop the
 * title, fade in the level text and pop in the continue button. The button's click handler uses
 * the player's level, two game options and isAccessGoal to decide whether to play an interstitial
 * and whether to dispatch AccessMissionGoal or reset level-up state. It then undoes the setup and
 * closes the panel.
 */
using DG.Tweening;
using Mmo;
using RedGift;
using UnityEngine;
using UnityEngine.UI;

public class HexagonLevelUpView : Panel
{
    public enum Event
    {
        ShowPanel,
    }

    public Transform title;
    public Transform info;
    public Transform continueBtn;

    [Inject] public AdsServiceLike adsService { get; set; }

    public void Init()
    {
    }

    public void ShowPage(bool isAccessGoal)
    {
        // The counter goes up on every show, before any ad decision, so the click handler sees the
        // number of shows since the last finished interstitial.
        HexagonLevelUpMediator.ShowXpingIntervalTimes++;
        StrangeIocUtils.GetInstance<GameManager>().ChangeCameraNotRenderEffect();
        StrangeIocUtils.GetInstance<GameManager>().SetFlyingRedPackageScale(0);
        transform.localPosition = new Vector3(0, 0, -250);
        info.gameObject.SetActive(true);
        info.localScale = Vector3.one;
        // The native ad is placed over the info panel's first child, converted to a screen rect
        // through the CanvasUI-tagged canvas and the main camera.
        Canvas mCanvas = GameObject.FindGameObjectWithTag("CanvasUI").GetComponent<Canvas>();
        Rect pos = GuiUtils.GetRectInCanvas(info.GetChild(0).GetComponent<RectTransform>(), mCanvas, Camera.main, GuiUtils.SpaceType.AndroidScreen);
        StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(RedGiftEvents.NativeAdShowReq,pos);
        title.DOLocalMoveY(-350, 0.5f).OnComplete(() =>
        {
            // The level text starts transparent and 100 units right of its rest spot, then fades
            // to yellow while it slides to x = 0 over 0.3 s.
            title.GetChild(0).GetComponent<Text>().text = "LV." + StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Level;
            title.GetChild(0).GetComponent<Text>().color = new Color(0, 0, 0, 0);
            title.GetChild(0).localPosition = new Vector3(100, -220, 0);
            title.GetChild(0).gameObject.SetActive(true);
            title.GetChild(0).GetComponent<Text>().DOColor(new Color(1, 231 / 255.0f, 0), 0.3f);
            title.GetChild(0).DOLocalMoveX(0, 0.3f).OnComplete(() =>
            {
                continueBtn.gameObject.SetActive(true);
                continueBtn.localScale = Vector3.zero;
                // The pulse of the last show is killed, so it can't fight this scale-in.
                continueBtn.DOKill();
                continueBtn.DOScale(Vector3.one, 0.3f).OnComplete(() =>
                {
                    // Endless yoyo pulse; the next show kills it before the button pops in again.
                    continueBtn.DOScale(0.9f, 1.0f).SetLoops(-1, LoopType.Yoyo);
                    // Added listeners are cleared first so repeated shows don't stack handlers,
                    // and the remaining one captures this call's isAccessGoal.
                    continueBtn.GetComponent<Button>().onClick.RemoveAllListeners();
                    continueBtn.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // Ads apply only once the player's level reaches game option 1505, and
                        // option 1507 is the number of shows needed between interstitials.
                        int showOpenLevel = StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt(1505);
                        bool enable = false;
                        if (StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Level >= showOpenLevel)
                        {
                            enable = true;
                        }
                        int intervalTimes = StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt(1507);
                        if (enable)
                        {
                            // If an ad plays for a reached goal, AccessMissionGoal waits for the
                            // ad's completion callback; with too few shows it is dispatched at
                            // once. Example: with option 1507 at 3 and the counter starting at 0,
                            // the first two shows skip the ad, the third plays it, and the counter
                            // returns to 0 when the ad finishes.
                            if (isAccessGoal)
                            {
                                // 调用成级插屏广告
                                if(HexagonLevelUpMediator.ShowXpingIntervalTimes >= intervalTimes)
                                {
                                    HexagonGameView.isPlayingAddOut = true;
                                    adsService.ShowInterstitialAd(EventSource.WatchAdGetGift, () =>
                                    {
                                        //恢复游戏重制，解决任务得分不上传时错乱的bug
                                        StrangeIocUtils.GetInstance<HexagonMissionManager>().dispatcher.Dispatch(HexagonMissionTypeEvent.AccessMissionGoal);
                                        HexagonLevelUpMediator.ShowXpingIntervalTimes = 0;
                                        Debug.Log("intervalTimes 广告播放完 : " + HexagonLevelUpMediator.ShowXpingIntervalTimes);
                                    });
                                }
                                else
                                {
                                    StrangeIocUtils.GetInstance<HexagonMissionManager>().dispatcher.Dispatch(HexagonMissionTypeEvent.AccessMissionGoal);
                                }
                            }
                            else
                            {
                                // 调用升级插屏广告
                                AccessGoalManager.ResetLevelUp();
                                StrangeIocUtils.GetInstance<GameManager>().ResetMerageInLevelOrAcessGoal(true);//因为有升级弹框出现，所以两次合并的最高级和达到目标的最高级都要重置为自己的最高级

                                // For a level-up, the reset runs before the ad check, so it
                                // happens whether or not an ad plays; the counter is reset only
                                // inside the ad callback.
                                if (HexagonLevelUpMediator.ShowXpingIntervalTimes >= intervalTimes)
                                {
                                    HexagonGameView.isPlayingAddOut = true;
                                    adsService.ShowInterstitialAd(EventSource.WatchAdGetGift, () =>
                                    {
                                        HexagonLevelUpMediator.ShowXpingIntervalTimes = 0;
                                        Debug.Log("intervalTimes 广告播放完 : " + HexagonLevelUpMediator.ShowXpingIntervalTimes);
                                    });
                                }
                            }
                        }
                        else if (isAccessGoal)
                        {
                            // Below the level threshold no ad is considered and the counter keeps
                            // growing, so the first eligible click may play an ad right away.
                            StrangeIocUtils.GetInstance<HexagonMissionManager>().dispatcher.Dispatch(HexagonMissionTypeEvent.AccessMissionGoal);
                        }
                        else
                        {
                            AccessGoalManager.ResetLevelUp();
                            StrangeIocUtils.GetInstance<GameManager>().ResetMerageInLevelOrAcessGoal(true);//因为有升级弹框出现，所以两次合并的最高级和达到目标的最高级都要重置为自己的最高级
                        }


                        // Teardown undoes ShowPage's setup: it hides the native ad, restores the
                        // camera effect, resets the layout, scales the red package back to 1 and
                        // deactivates the panel, and OnClose clears Player.isShowLvupView.
                        StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(RedGiftEvents.NativeAdHideReq);
                        StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
                        ResetPanel();
                        StrangeIocUtils.GetInstance<GameManager>().SetFlyingRedPackageScale(1);
                        gameObject.SetActive(false);
                        OnClose();
                    });
                });
            });
        });
    }
    /// <summary>
    /// Puts the title back at y = 100 and hides the level text, button and info panel, so the next
    /// show's tweens start from the same layout.
    /// </summary>
    private void ResetPanel()
    {
        title.transform.localPosition = new Vector3(0, 100, 0);
        title.GetChild(0).gameObject.SetActive(false);
        continueBtn.gameObject.SetActive(false);
        info.gameObject.SetActive(false);
    }
    
    protected override void OnOpen()
    {
        Player.isShowLvupView = true;
    }

    protected override void OnClose()
    {
        Player.isShowLvupView = false;
    }
}
