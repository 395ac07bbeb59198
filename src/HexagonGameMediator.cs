/*
 * Connects the hexagon game view to game state and services. OnRegister initializes the view with
 * the player's data and subscribes to two sources: click events from the view's own dispatcher,
 * and game, player, mission and red gift events on the shared dispatcher. Handlers update the
 * view's counters, panels and goals. Tool clicks spend a hammer or change item through
 * HexagonPlayerManager; when none is left, a rewarded ad grants more. The ad plane handler shows a
 * rewarded ad and then fires up to two rockets that clear the lowest-value cells from both the
 * view and CellDataHexagonMapManager.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Mmo;
using RedGift;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;


public class HexagonGameMediator : BasedMediator
{
    /// <summary>
    /// Only set here, to true, when the ad plane timer finishes; its starting value is also true.
    /// </summary>
    public static bool AirPlaneTimeCheckPass = true;


    [Inject]
    public HexagonGameView view { set; get; }
    
    [Inject]
    public HexagonViewFactory hexagonViewFactory { set; get; }

    [Inject]
    public GameOptions gameOptions { set; get; }

    [Inject]
    public AdsServiceLike adsService { set; get; }
    
    [Inject]
    public RedGiftManager redGiftManager { set; get; }
    
    private HexagonGame _hexagonGame = new HexagonGame();

    private int isHaveTouched = -1;
    
    private Vector3 mouseFirstPosition;
    
    private Transform targetShape;    
    
    private LevelUpData _levelUpData;

    private bool _isLevelUp = false;

    public override void OnRegister()
    {
        AddView(PanelKeys.HexagonGame, view);
        view.Init(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData);
        // These five listeners are on the view's eventDispatcher, and the ones below are on the
        // mediator's dispatcher. BottomChange is registered on both, so a toggle from either
        // source reaches BottomButtonChange.
        view.eventDispatcher.AddListener(HexagonGameView.Events.ClickRefresh, OnClickRefresh);
        view.eventDispatcher.AddListener(HexagonGameView.Events.ClickSpawn, OnClickSpawn);
        view.eventDispatcher.AddListener(HexagonGameView.Events.ClickHammer, OnClickHammer);
        view.eventDispatcher.AddListener(HexagonGameView.Events.ClickRedGif,OnClickRedGift);
        view.eventDispatcher.AddListener(HexagonGameView.Events.BottomChange,BottomButtonChange);
        dispatcher.AddListener(HexagonGameView.Events.Vibrates,Vibrates);
        dispatcher.AddListener(HexagonGameView.Events.BottomChange,BottomButtonChange);
        dispatcher.AddListener(NotificationType.HexagonPlayerDataChanged, OnPlayerDataChanged);
        dispatcher.AddListener(HexagonMissionTypeEvent.MissionChanged, OnMissionDataChanged);
        dispatcher.AddListener(GameEventType.MerageAgainTimes, OnMerageAgainTimesEvent);
        dispatcher.AddListener(PlayerEvent.LevelUpData, OnLevelUpDataEvent);
        dispatcher.AddListener(PlayerEvent.LevelUp, OnLevelUpEvent);
        dispatcher.AddListener(PlayerEvent.GameFail, OnGameFailEvent);
        dispatcher.AddListener(PlayerEvent.AccessGoalMission, OnAccessGoalMissionEvent);
        dispatcher.AddListener(CellView.Event.REMOVECLICKEVENT,RemoveCellView);
        dispatcher.AddListener(EventSource.XPing, OnXPing);
        dispatcher.AddListener(PlayerEvent.AdPlane, AdPlaneCall);
        dispatcher.AddListener(RedGiftEvents.BagInfo, OnRedGiftBagInfo);
        dispatcher.AddListener(RedGiftEvents.UpdateRemoteProperties, UpdateRemoteProperties);
    }

    void OnXPing(IEvent payload)
    {
        this.view.PlayXPing();
    }
    
    // 广告出去的飞机，去消除综合最小的两个小方块
    public void AdPlaneCall(IEvent e)
    {
        HexagonGameView.isPlayingAddOut=true;
        // The countdown length comes from game option 1402. When it finishes, the static pass flag
        // goes back to true. If no timer is returned, that listener is never added.
        var runTime = StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt(1402);
        Debug.LogFormat("开始为广告飞机检测运行倒计时--{0}", runTime);
        var timer = TimerManagerService.Instance.CreateOrRestartTimer(TimerId.AdPlaneDelay, runTime);
        if (timer != null)
        {
            timer.AddCompleteListener(() =>
            {
                Debug.LogFormat("开始为广告飞机检测运行倒计时结束");
                AirPlaneTimeCheckPass = true;
            });
        }
        adsService.ShowRewarded(EventSource.WatchAdGetGift,callback:
            () =>
            {
                // Runs only inside the rewarded ad callback. The event payload is the CellView
                // that launches both rockets.
                CellView mineCellView=(CellView)e.data;
                GameManager.AdPlaneIsOn = false;
                // The first rocket targets the lowest-value cell. Its goal marker stays on until
                // the hit, and the cell's view and map data are cleared only in the rocket's
                // completion callback.
                var minCell =CellDataHexagonMapManager.GetMinValueCell();
                minCell.data.cellView.SetGoalActive(true);
                mineCellView.RocketFly(minCell.data.cellView.TargetRectTrans,()=>
                {
                    AudioPlayer.Instance.PlayAudio(AudioClipName.Knock);
                    minCell.data.cellView.PlayClearEffect();
                    minCell.data.cellView.Destroy();
                    minCell.data.cellView.SetGoalActive(false);
                    //删除数据
                    CellDataHexagonMapManager.ClearCellData(minCell.row, minCell.col);
                });
                // The second target is the first cell in the returned list whose data differs from
                // the first target's, and break limits it to one. If the list is empty or holds
                // only the first target, no second rocket flies.
                var list = CellDataHexagonMapManager.GetMin2ValueCell(CellDataHexagonMapManager.GetMinValue());
                foreach (var cell in list)
                {
                    if (cell.data!=minCell.data)
                    {
                        cell.data.cellView.SetGoalActive(true);

                        StartCoroutine(SecondAirPlane(mineCellView,cell));
                        break;
                    }
                        
                }
            });
    }
    
    
    private IEnumerator SecondAirPlane(CellView cv,HexagonData<CellData> min2Cell)
    {
        // Uses a real-time wait, so the 0.5 s gap between rockets holds even when the time scale
        // changes.
        yield return new WaitForSecondsRealtime(0.5f);
        cv.SecondRocketFly(min2Cell.data.cellView.TargetRectTrans,()=>
        {
            AudioPlayer.Instance.PlayAudio(AudioClipName.Knock);
            min2Cell.data.cellView.PlayClearEffect();
            min2Cell.data.cellView.Destroy();
            min2Cell.data.cellView.SetGoalActive(false);
            //删除数据
            CellDataHexagonMapManager.ClearCellData(min2Cell.row, min2Cell.col);
        });
    }

    private void OnRedGiftBagInfo(IEvent payload)
    {
        // Nothing happens while red gifts are off. When they are on, the balance is always set,
        // but the icon's onShow is skipped while the full level button is active.
        if (RedGiftManager.isShowGift)
        {
            var psRedGiftBag = (PsRedGiftBag)payload.data;
            view.ExchangeIcon.GetComponent<ExchangeIcon>().OnActive();
            view.ExchangeIcon.GetComponent<ExchangeIcon>().SetBalance(psRedGiftBag.balance);
            if (!view.FullLevelButton.IsActive())
            {
                view.ExchangeIcon.GetComponent<ExchangeIcon>().onShow();
            }
        }
    }
    
    private void UpdateRemoteProperties(IEvent payload)
    {
        // Only state 1 turns red gifts on; any other value turns them off. Either way, the view
        // rechecks afterwards.
        if (gameOptions.redGiftState == 1)
        {
            RedGiftManager.isShowGift = true;

        }
        else
        {
            RedGiftManager.isShowGift = false;
        }   
        view.UpdataRedCheck();   
    }

    //开始目标消失执行
    private void OnAccessGoalMissionEvent(IEvent e)
    {
        Debug.LogErrorFormat($" RotateCellDataManager.isDrag=false   HGM -78");
        RotateCellDataManager.Reset();
    }


    void OnClickRedGift()
    {
        dispatcher.Dispatch(RedGiftEvents.ExchangeGemOpenReq);
    }

    private void OnLevelUpEvent(IEvent e)
    {
        if (AccessGoalManager.LevelUpAndAccessGoal != null)
        {
            // The update panel gets true only when both coordinates differ from ResetGoalPos. For
            // example, goal (3,5) against reset (3,7) matches on x and yields false. No panel is
            // shown when LevelUpAndAccessGoal is null.
            if (AccessGoalManager.LevelUpAndAccessGoal.GoalPos.x != StrangeIocUtils.GetInstance<GameManager>().ResetGoalPos.x &&
                AccessGoalManager.LevelUpAndAccessGoal.GoalPos.y != StrangeIocUtils.GetInstance<GameManager>().ResetGoalPos.y)
            {
                view.ShowUpdatePanel(true);
            }
            else
            {
                view.ShowUpdatePanel(false);
            }
        }
    }

    public void Vibrates()
    {
        view.vibratesDG();
    }

    private void OnGameFailEvent(IEvent payload)
    {
        view.ShowGameOverPanel();
    }

    private void OnLevelUpDataEvent(IEvent e)
    {
        _levelUpData = (LevelUpData)e.data;
    }

    private void OnMerageAgainTimesEvent(IEvent e)
    {
        var merageAgainTimes = (int) e.data;
        // The int payload goes to the tip animation, and MerageAgainTimesPlay is dispatched only
        // once that animation calls back.
        view.PopTips(merageAgainTimes,MerageAgainTimesPlayAnimationCallBack);
    }

    private void MerageAgainTimesPlayAnimationCallBack()
    {
        dispatcher.Dispatch(GameEventType.MerageAgainTimesPlay);
    }

    private void OnMissionDataChanged(IEvent e)
    {
        var mission = (AccessMission) e.data;
        view.SetGoalNum(mission);
    }

    private void OnPlayerDataChanged(IEvent payload)
    {
        var playerData = (HexagonPlayerData) payload.data;
        view.SetCoin(playerData.Coin);
        view.SetScore(playerData.Score);
        view.SetExpRate(playerData.ExpRate());
        view.SetBeginLevel(playerData.Level);
        // The level bar always runs from the current level to the next one; for example, level 4
        // shows 4 to 5.
        view.SetEndLevel(playerData.Level + 1);
        view.SetHammerCount(playerData.HammerCount);
        view.SetChangeItemCount(playerData.ChangeItemCount);
        
        // Both checks can set the best score in the same call: once on first entry, and again
        // whenever the score exceeds the stored best.
        if(FirstGameManager.Instance.IsFirstEnterGame())
            view.SetBestScore(playerData.Score);// 气泡里显示
            
        if (playerData.Score > playerData.BestScore)
        {
            view.SetBestScore(playerData.Score);//操作区显示

        }
    }

    private void OnClickHammer()
    {
        // Ignored while a merge is running. A successful CostHammer starts hammer mode. Otherwise
        // the ad reward adds game option 1101 hammers and refreshes the count, without starting
        // hammer mode.
        if (GameManager.IsMerage)
            return;
        if (StrangeIocUtils.GetInstance<HexagonPlayerManager>().CostHammer())
        {
            view.HammerFunctionStart();
        }
        else
        {
            HexagonGameView.isPlayingAddOut = true;
            adsService.ShowRewarded(EventSource.WatchAdGetGift,  callback: () =>
            {
                StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.HammerCount +=
                StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt(1101);
                view.SetHammerCount(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.HammerCount);
            });
        }
    }

    private void OnClickSpawn()
    {
        // 任意方块可以移动
        JudgeCellGroupRotate();
    }

    private void JudgeCellGroupRotate()
    {   // 只出现一个方块，并能旋转
        // Guarded by isClick, so repeated spawn clicks before a reset don't keep raising
        // _clickNumber. If the current group view is null, only the flags and counter change.
        if (!RotateCellDataManager.isClick)
        {
            RotateCellDataManager.isClick = true;
            RotateCellDataManager.isDrag = true;
            RotateCellDataManager._clickNumber++;
            hexagonViewFactory.CurrentGroupView?.PlayAnimation(RotateCellDataManager._clickNumber);
        }
    }

    // 刷新完成后，重新开始检测目标小方块个数
    private void OnClickRefresh()
    {
        if (GameManager.IsMerage)
            return;
        bool canCost = StrangeIocUtils.GetInstance<HexagonPlayerManager>().CostChangeItem();
        // The displayed count is refreshed before the branch, so it shows the result of the cost
        // attempt either way.
        view.SetChangeItemCount(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.ChangeItemCount);
        if (canCost)
        {
            Debug.LogErrorFormat($" RotateCellDataManager.isDrag=false   hgm -238");
            // Rotation state is reset before a new group is built under view.CellGroup.
            RotateCellDataManager.Reset();
            hexagonViewFactory.BuildCellGroup(view.CellGroup.transform, true);
        }
        else
        {
            HexagonGameView.isPlayingAddOut = true;
            // The ad reward adds game option 1102 change items but does not build a new group.
            adsService.ShowRewarded(EventSource.WatchAdGetGift, callback: () =>
            {
                StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.ChangeItemCount +=
                StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt(1102);
                view.SetChangeItemCount(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.ChangeItemCount);
            });
        }
    }

    public void BottomButtonChange(IEvent e)
    {
        view.ChangeBtn((bool)e.data);
    }

    private void RemoveCellView(IEvent e)
    {
        view.HammerFunctionEnd((CellView)e.data);
    }

    public static IEnumerator AdAirPlaneTimeLimit()
    {
        yield return null;
    }
}
