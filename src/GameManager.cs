/*
 * Runs the turn flow of a hexagon number-merging board by handling game events from the injected
 * context dispatcher. A Place event writes the placed cells into the map and dispatches Merage.
 * Each successful merge stores its cell as _rewardPos, and the MerageAgainGoal event copies it
 * into _goalPos. Merge animations report back through AfterAnimationPlay; once every merged cell
 * is done, MerageReward adds score and experience and dispatches MerageAgain, so a chain loops
 * until a merge fails and MerageEnd or MerageAgainEnd finishes the turn. Chain state lives in
 * private fields shared by these handlers, plus the static IsMerage flag and the ad-plane button.
 * Other handlers restart, revive, continue or leave a game by updating the best score, saving
 * player and mission data and rebuilding the board view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MoreMountains.NiceVibrations;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static CellData;

public class GameManager
{
    /// <summary>
    /// Set true when a merge or follow-up merge starts. Set false when a first merge fails, when
    /// LevelUpOrAccessGoal ends a turn normally, or in ResetMerageInLevelOrAcessGoal. The
    /// access-goal branch of LevelUpOrAccessGoal leaves it true, and the level-up branch leaves it
    /// unchanged.
    /// </summary>
    public static bool IsMerage;

    [Inject(ContextKeys.CONTEXT_DISPATCHER)] public IEventDispatcher dispatcher { get; set; }

    /// <summary>
    /// 重置合并坐标点
    /// </summary>
    public Vector2 ResetGoalPos = new Vector2(-1, -1);

    /// <summary>
    /// Cell where the next merge or follow-up merge runs; ResetGoalPos (-1,-1) means none. The
    /// GetMeragePos, ClearMeragePos, MerageAgainGoal and MerageSort handlers all write it, so the
    /// last of those events dispatched decides the target.
    /// </summary>
    public Vector2 _goalPos { get; private set; }

    /// <summary>
    /// Cell of the most recent successful merge, set only in DispatchMerageAgainGoal. The reward,
    /// rocket and ad-plane logic read the map cell here and expect it to still hold data.
    /// </summary>
    public Vector2 _rewardPos { get; private set; }


    /// <summary>
    /// 记录第一次合并起始点：主要用于A3B2的最大值触发合并时,当A3B2的合并执行后,就执行该位置的单次合并
    /// </summary>
    public Vector2 _firstGoalPos;

    /// <summary>
    /// 记录倒数第二次合并起始点：
    /// </summary>
    public Vector2 _preGoalPos;

    /// <summary>
    /// 记录播放动画的次数(主要用于：计数到零就播出合并特效事件)
    /// </summary>
    private int _playAnimationCount;

    /// <summary>
    /// 合并了多少次(只针对A3B2单独计算)
    /// </summary>
    private int _merageAgainCount;

    private Vector2 _sortGoalPos;
    /// <summary>
    /// Row and column of the last successful merge target, written by MerageOperation and
    /// MerageAgainOperation.
    /// </summary>
    public int GameManager_row;
    public int GameManager_col;


    /// <summary>
    /// Reused buffers that CellDataHexagonMapManager fills with merged and filtered cells. Every
    /// merge operation clears them first, and the animation counter compares against the current
    /// size of _merages.
    /// </summary>
    private List<HexagonData<CellData>> _merages = new List<HexagonData<CellData>>();
    private List<HexagonData<CellData>> _merageFilters = new List<HexagonData<CellData>>();

    /// <summary>
    /// 飞行的红包位置
    /// </summary>
    public Image flyingRedPackage;


    /// <summary>
    /// 记录合并类型（不同类型特殊的判断）
    /// </summary>
    private MerageType _merageType;

    /// <summary>
    /// Ad-plane button shared across the class. OnPlaceEvent disables it; a failed first merge,
    /// BuildAirplane and CreateCellGroup re-enable it. Each use checks it for null.
    /// </summary>
    public static Button AdPlaneButton;

    /// <summary>
    /// -1 means the start threshold has not been read yet; ADPlaneCheck loads it from game option
    /// 1401 on first use.
    /// </summary>
    public int AdPlaneStartIndex = -1;


    [Inject]
    public AdsServiceLike adsService { get; set; }

    /// <summary>
    /// Runs once after injection, so dispatcher is already set. Registers one handler per game
    /// event, and none are removed in this class.
    /// </summary>
    [PostConstruct]
    public void Initialize()
    {
        dispatcher.AddListener(GameEventType.Place, OnPlaceEvent);
        dispatcher.AddListener(GameEventType.GetMeragePos, OnGetMeragePosEvent);
        dispatcher.AddListener(GameEventType.ClearMeragePos, OnClearMeragePosEvent);
        dispatcher.AddListener(GameEventType.Merage, OnMerageEvent);
        dispatcher.AddListener(GameEventType.MerageAgain, OnMerageAgainEvent);
        dispatcher.AddListener(GameEventType.Clear, OnClearEvent);
        dispatcher.AddListener(GameEventType.AfterAnimationPlay, OnAfterAnimationPlayEvent);
        dispatcher.AddListener(GameEventType.MerageAgainGoal, OnMerageAgainGoalEvent);
        dispatcher.AddListener(GameEventType.MerageSort, OnMerageSortEvent);
        dispatcher.AddListener(GameEventType.CreateCellGroup, OnCreateCellGroupEvent);
        dispatcher.AddListener(GameEventType.MerageReward, OnMerageRewardEvent);
        dispatcher.AddListener(GameEventType.GameFail, OnGameFailEvent);
        dispatcher.AddListener(GameEventType.RestartGame, OnRestartGameEvent);
        dispatcher.AddListener(GameEventType.ContinueGame, OnContinueGameEvent);
        dispatcher.AddListener(GameEventType.ExitGame, OnExitGameEvent);
        dispatcher.AddListener(GameEventType.ReturnGame, OnReturnGameEvent);
        dispatcher.AddListener(GameEventType.MerageEnd, OnMerageEndEvent);
        dispatcher.AddListener(GameEventType.MerageAgainEnd, OnMerageAgainEndEvent);
        dispatcher.AddListener(GameEventType.MerageAgainTimesPlay, OnMerageAgainTimesPlayEvent);
        dispatcher.AddListener(GameEventType.GameLateMissionAccess, OnGameLateMissionAccessEvent);
        dispatcher.AddListener(GameEventType.ContinueLastGame, OnContinueLastGameEvent);
        dispatcher.AddListener(GameEventType.GameRevival, OnGameRevivalEvent);
        dispatcher.AddListener(GameEventType.GameAccessRestart, OnGameAccessRestartEvent);
        dispatcher.AddListener(GameEventType.GameReStart, OnGameStartEvent);
    }

    /// <summary>
    /// Handles GameReStart: sets the mission back to the first mission definition, starts it with
    /// that mission's goal value and rebuilds the board. e.data must be a bool.
    /// </summary>
    private void OnGameStartEvent(IEvent e)
    {
        bool inGame = (bool) e.data;
        StrangeIocUtils.GetInstance<HexagonMissionManager>().MissionData.ClearData();
        StrangeIocUtils.GetInstance<HexagonPlayerManager>()
            .PlayerData
            .SetMission(StrangeIocUtils.GetInstance<GameDefManager>().GetAllMissionDef().First().id);
        StrangeIocUtils.GetInstance<HexagonMissionManager>().dispatcher.Dispatch(
            HexagonMissionTypeEvent.StartMission,
            StrangeIocUtils.GetInstance<GameDefManager>().GetAllMissionDef().First().GoalValue);
        if (StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Score >
            StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.BestScore)
        {
            StrangeIocUtils.GetInstance<HexagonPlayerManager>()
                .UpdateBestScore(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Score);
        }

        // The best score has already been taken from the score above. Only a restart with inGame
        // false clears the score; with true it carries into the new first mission.
        if (!inGame)
        {
            StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.SetScore(0);
        }

        // Clearing the GM flag makes ADPlaneCheck use the player's MaxNum rather than
        // HexagonSetup._MaxValue.
        HexagonSetup._isGMOpen = false;
        StrangeIocUtils.GetInstance<HexagonPlayerManager>().ResetMaxNum();
        var hexagonGame = StrangeIocUtils.GetInstance<PopupMediator>().GetPanel<HexagonGameView>(PanelKeys.HexagonGame);
        if (hexagonGame != null)
        {
            // Null map data is passed here, while the access, revival and continue paths pass
            // saved map data.
            hexagonGame.ReStartGame(null,
                StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData
                , null, null);
        }

        StrangeIocUtils.GetInstance<HexagonPlayerManager>().SavePlayer();
        StrangeIocUtils.GetInstance<HexagonMissionManager>().SaveLastGameMission();

        Debug.LogError("回到第一关");
    }

    /// <summary>
    /// Handles GameAccessRestart: records the best score, shows the GameAccess page, then returns
    /// to the first mission on the board saved for late access.
    /// </summary>
    private void OnGameAccessRestartEvent(IEvent payload)
    {
        if (StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Score >
            StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.BestScore)
        {
            StrangeIocUtils.GetInstance<HexagonPlayerManager>()
                .UpdateBestScore(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Score);
        }

        //前往分数那個畫面
        HexagonGameAccessPanel accessPanle =
            (HexagonGameAccessPanel) StrangeIocUtils.GetInstance<PopupMediator>().OpenPanel(PanelKeys.GameAccess);
        accessPanle.ShowPage(true);

        // The mission data is cleared and saved as the late-access mission before its map data is
        // read back, so the board rebuilt below comes from that save.
        StrangeIocUtils.GetInstance<HexagonMissionManager>().MissionData.ClearData();
        StrangeIocUtils.GetInstance<HexagonMissionManager>().SaveLateAccessMission();
        var dataDic = StrangeIocUtils.GetInstance<HexagonMissionManager>().GetLateAccessMissionMapData();
        StrangeIocUtils.GetInstance<HexagonPlayerManager>()
            .PlayerData
            .SetMission(StrangeIocUtils.GetInstance<GameDefManager>().GetAllMissionDef().First().id);
        StrangeIocUtils.GetInstance<HexagonPlayerManager>().ResetMaxNum();
        HexagonSetup._isGMOpen = false;
        var hexagonGame = StrangeIocUtils.GetInstance<PopupMediator>().GetPanel<HexagonGameView>(PanelKeys.HexagonGame);
        if (hexagonGame != null)
        {
            hexagonGame.ReStartGame(dataDic,
                StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData
                , null, null);
        }

        StrangeIocUtils.GetInstance<HexagonPlayerManager>().SavePlayer();
        StrangeIocUtils.GetInstance<HexagonMissionManager>().SaveLastGameMission();
        Debug.Log("游戏通关");
    }

    /// <summary>
    /// Handles GameRevival: saves the player, then rebuilds the board from GetFailedMapData while
    /// keeping the current mission data.
    /// </summary>
    private void OnGameRevivalEvent(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
    {
        if (StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Score >
            StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.BestScore)
        {
            StrangeIocUtils.GetInstance<HexagonPlayerManager>()
                .UpdateBestScore(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Score);
        }

        StrangeIocUtils.GetInstance<HexagonPlayerManager>().SavePlayer();
        var mission = StrangeIocUtils.GetInstance<HexagonMissionManager>().MissionData;
        var dataDic = StrangeIocUtils.GetInstance<HexagonMissionManager>().GetFailedMapData();
        var hexagonGame = StrangeIocUtils.GetInstance<PopupMediator>().GetPanel<HexagonGameView>(PanelKeys.HexagonGame);
        if (hexagonGame != null)
        {
            hexagonGame.ReStartGame(dataDic,
                StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData
                , mission, () =>
                {
                    // After the view restart, the callback starts or restarts the PlayEffect timer
                    // for 1.2 seconds. When it completes, it removes a number of cells set by game
                    // option 1201 and only then creates the next cell group. If no timer is
                    // returned, neither step runs.
                    ITimer timer = TimerManagerService.Instance.CreateOrRestartTimer(
                        TimerId.PlayEffect, 1.2f);
                    if (timer != null)
                    {
                        timer.AddCompleteListener(() =>
                        {
                            CellDataHexagonMapManager.DestroyXCell(StrangeIocUtils.GetInstance<GameDefManager>()
                                .GetGameOptionInt(1201));
                            hexagonGame.CreateCellGroup();
                        });
                    }
                });
        }

        Debug.Log("游戏复活");
    }

    /// <summary>
    /// Handles ContinueLastGame: rebuilds the board from the last saved game under the player's
    /// current mission.
    /// </summary>
    private void OnContinueLastGameEvent(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
    {
        if (StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Score > StrangeIocUtils
            .GetInstance<HexagonPlayerManager>().PlayerData.BestScore)
        {
            StrangeIocUtils.GetInstance<HexagonPlayerManager>()
                .UpdateBestScore(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Score);
        }

        var mission = StrangeIocUtils.GetInstance<HexagonMissionManager>().MissionData;
        var dataDic = StrangeIocUtils.GetInstance<HexagonMissionManager>().GetLastGameMapData();
        var hexagonGame = StrangeIocUtils.GetInstance<PopupMediator>().GetPanel<HexagonGameView>(PanelKeys.HexagonGame);
        var missionGoal = StrangeIocUtils.GetInstance<GameDefManager>()
            .GetMissionDefById(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Mission).GoalValue;
        // The goal value comes from the player's current mission definition. mission was read
        // before any UpdateMission below, and that earlier object is what ReStartGame receives.
        var clearCheckResult = CellDataHexagonMapManager.ClearCellNumerByNumInMap(dataDic, missionGoal);
        //上一次游戏任务数值达成，直接修改
        if (clearCheckResult.Item1)
        {
            StrangeIocUtils.GetInstance<HexagonPlayerManager>().UpdateMission(
                StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.NextMission);
            StrangeIocUtils.GetInstance<HexagonMissionManager>().SetGoalValue();
        }

        if (hexagonGame != null)
        {
            hexagonGame.ReStartGame(dataDic, StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData,
                mission, null);
        }

        Debug.Log("继续上一次游戏");
    }

    /// <summary>
    /// Handles GameLateMissionAccess, which RestartGame also dispatches. Rebuilds the board from
    /// the late-access map data with the current mission data and leaves score and saves untouched.
    /// </summary>
    private void OnGameLateMissionAccessEvent(strange.extensions.dispatcher.eventdispatcher.api.IEvent e)
    {
        var mission = StrangeIocUtils.GetInstance<HexagonMissionManager>().MissionData;
        var dataDic = StrangeIocUtils.GetInstance<HexagonMissionManager>().GetLateAccessMissionMapData();
        var hexagonGame = StrangeIocUtils.GetInstance<PopupMediator>().GetPanel<HexagonGameView>(PanelKeys.HexagonGame);
        if (hexagonGame != null)
        {
            hexagonGame.ReStartGame(dataDic,
                StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData
                , mission, null);
        }
    }

    /// <summary>
    /// Parses game option 1306 as two ';'-separated sections of comma-separated fields. In the
    /// first section, the character at index 1 of the first field gives randomCheck and the second
    /// field gives randomCheckRange; the first field of the second section gives passCheck. For
    /// example, "x3,0.25;5" gives randomCheck 3, randomCheckRange 0.25 and passCheck 5. A missing
    /// section or a non-numeric field throws.
    /// </summary>
    private void GetCheckParameter()
    {
        string optionOne = StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionString(1306);
        passCheck = Int32.Parse(optionOne.Split(';')[1].Split(',')[0]);
        randomCheck = Int32.Parse(optionOne.Split(';')[0].Split(',')[0].Substring(1, 1));
        randomCheckRange = float.Parse(optionOne.Split(';')[0].Split(',')[1]);
    }

    /// <summary>
    /// Loaded lazily by GetCheckParameter. passCheck 0 doubles as "not loaded", so a parsed value
    /// of 0 makes every call re-read the option.
    /// </summary>
    private int passCheck = 0;
    private int randomCheck = 0;
    private float randomCheckRange = 0;

    ///<summary>
    ///飞机是否在此次执行飞机
    /// </summary>
    private bool ActiveAirPlaneCheck(int merageCount)
    {
        // Decides whether a chain of merageCount merges launches the rocket. After the option is
        // parsed, a count at or above passCheck always passes, and a count exactly equal to
        // randomCheck passes by chance.
        if (passCheck == 0)
        {
            this.GetCheckParameter();
        }
        if (merageCount >= passCheck)
        {
            return true;
        }
        else if (merageCount == randomCheck)
        {
            // Random.Range with int arguments excludes the upper bound, so this draws from 0 to
            // 100. With randomCheckRange 0.25 the test is value <= 25, which passes 26 of 101
            // draws; even a range of 0 passes on a draw of 0.
            if (UnityEngine.Random.Range(0, 101) <= randomCheckRange * 100)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Read only by ADPlaneCheck in this class; while true, no ad plane is attached.
    /// </summary>
    public static bool AdPlaneIsOn = false;

    /// <summary>
    /// Handles MerageAgainEnd, the end of a chain in the MerageAgain, MerageAThreeBTwo or
    /// MerageAgainFirstGoal states. It may first launch a rocket from the reward cell, then either
    /// announces a chain-length milestone or ends the turn.
    /// </summary>
    private void OnMerageAgainEndEvent(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
    {

        //轉換關卡，可檢查fly是否會是訪問系關卡點
        if (AccessGoalManager.LevelUpAndAccessGoal != null
            && AccessGoalManager.LevelUpAndAccessGoal.GoalPos.x == ResetGoalPos.x
            && AccessGoalManager.LevelUpAndAccessGoal.GoalPos.y == ResetGoalPos.y
            && ActiveAirPlaneCheck(_merageAgainCount))
        {
            // Reaching here needs a LevelUpAndAccessGoal record whose GoalPos equals ResetGoalPos,
            // and an ActiveAirPlaneCheck pass for this chain's merge count.
            var rewardCell = HexagonMapManager<CellData>.GetData((int) _rewardPos.x, (int) _rewardPos.y);

            var mission = StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Mission;
            // A reward cell that is gone from the map or reached the mission goal value fires no
            // rocket; the chain still ends below. The rocket also never targets the reward cell
            // itself.
            if (rewardCell != null && rewardCell.num != StrangeIocUtils.GetInstance<GameDefManager>().GetMissionDefById(mission).GoalValue)
            {
                // The target is the lowest-valued cell on the board. It is flagged with
                // SetGoalActive and isOnDestroy before the flight, but its map data is cleared
                // only in the arrival callback, so it stays in the map while the rocket flies.
                var minCell = CellDataHexagonMapManager.GetMinValueCell();
                if (minCell.data != rewardCell)
                {
                    minCell.data.cellView.SetGoalActive(true);
                    minCell.data.cellView.isOnDestroy = true;
                    rewardCell.cellView.RocketFly(minCell.data.cellView.TargetRectTrans,
                        () =>
                        {
                            AudioPlayer.Instance.PlayAudio(AudioClipName.Knock);
                            minCell.data.cellView.PlayClearEffect();
                            minCell.data.cellView.Destroy();
                            minCell.data.cellView.SetGoalActive(false);
                            CellDataHexagonMapManager.ClearCellData(minCell.row, minCell.col);
                        });
                }
            }
        }

        // Chain lengths equal to game options 1302, 1303, 1304 or 1305 dispatch MerageAgainTimes
        // with 2, 1, 3 or 4, tested in that order, so the first match wins. These branches do not
        // end the turn; ResetMerage waits for a MerageAgainTimesPlay event. Example: if only
        // option 1303 is 5 and the chain made five merges, the event carries 1.
        if (_merageAgainCount == StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt(1302))
        {
            this.dispatcher.Dispatch(GameEventType.MerageAgainTimes, 2);
        }
        else if (_merageAgainCount == StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt(1303))
        {
            this.dispatcher.Dispatch(GameEventType.MerageAgainTimes, 1);
        }
        else if (_merageAgainCount == StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt(1304))
        {
            this.dispatcher.Dispatch(GameEventType.MerageAgainTimes, 3);
        }
        else if (_merageAgainCount == StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt(1305))
        {
            this.dispatcher.Dispatch(GameEventType.MerageAgainTimes, 4);
        }
        else
        {
            ResetMerage();
        }
    }

    /// <summary>
    /// Re-enables the ad-plane button, then attaches the ad-plane click to the cell at _rewardPos
    /// when the mediator's time check and ADPlaneCheck both pass. Because of &amp;&amp;,
    /// ADPlaneCheck and its lazy option load do not run while the time check fails.
    /// </summary>
    private void BuildAirplane()
    {
        var changeButton = AdPlaneButton;
        if (changeButton != null)
        {
            changeButton.enabled = true;
        }

        if (HexagonGameMediator.AirPlaneTimeCheckPass && this.ADPlaneCheck())
        {
            CellData setPosCell = HexagonMapManager<CellData>.GetData((int) _rewardPos.x, (int) _rewardPos.y);
            setPosCell.cellView.AddAdPlaneClickFunction();
        }
    }

    /// <summary>
    /// 重置合并
    /// </summary>
    public void ResetMerage()
    {
        // MerageEnd, MerageAgainTimesPlay and a MerageAgainEnd without a milestone all finish the
        // turn through this call.
        LevelUpOrAccessGoal();
    }

    private void OnMerageAgainTimesPlayEvent(IEvent e)
    {
        ResetMerage();
    }

    /// <summary>
    /// Reached when the first follow-up after a Merage finds nothing, so a single-merge turn skips
    /// the rocket and milestone checks in OnMerageAgainEndEvent.
    /// </summary>
    private void OnMerageEndEvent(IEvent e)
    {
        _merageType = MerageType.MerageEnd;
        ResetMerage();
    }

    /// <summary>
    /// Does nothing when AccessGoalManager has no LevelUpAndAccessGoal record. A level-up
    /// dispatches PlayerEvent.LevelUp and returns, leaving the merge position, IsMerage and the
    /// cell group untouched.
    /// </summary>
    private void LevelUpOrAccessGoal()
    {
        if (AccessGoalManager.LevelUpAndAccessGoal != null)
        {
            if (AccessGoalManager.LevelUpAndAccessGoal.IsLevelUp)
            {
                dispatcher.Dispatch(PlayerEvent.LevelUp);
                return;
            }


            // Both goal coordinates differing from -1 means a mission goal position was recorded.
            // The mission manager receives AccessMissionGoal, IsMerage stays true, and no new cell
            // group is created here.
            if (AccessGoalManager.LevelUpAndAccessGoal.GoalPos.x != StrangeIocUtils.GetInstance<GameManager>().ResetGoalPos.x
                && AccessGoalManager.LevelUpAndAccessGoal.GoalPos.y != StrangeIocUtils.GetInstance<GameManager>().ResetGoalPos.y)
            {
                Debug.LogErrorFormat("派发通关");
                StrangeIocUtils.GetInstance<HexagonMissionManager>().dispatcher.Dispatch(HexagonMissionTypeEvent.AccessMissionGoal);
                GameManager.IsMerage = true;
                return;
            }
            // Normal end of turn: the ad plane may be attached at the last reward cell, and the
            // red gift quest state is requested. ClearMeragePos then resets _goalPos and the chain
            // counter, and the next cell group is built.
            BuildAirplane();
            dispatcher.Dispatch(RedGift.RedGiftEvents.CheckQuestStateReq);
            dispatcher.Dispatch(GameEventType.ClearMeragePos, ResetGoalPos);
            dispatcher.Dispatch(GameEventType.CreateCellGroup);
            GameManager.IsMerage = false;
        }
    }

    /// <summary>
    /// End-of-turn path for callers outside this class. It matches the normal branch of
    /// LevelUpOrAccessGoal but skips BuildAirplane, and it skips the red gift quest check when
    /// isLevelUp is true.
    /// </summary>
    public void ResetMerageInLevelOrAcessGoal(bool isLevelUp)
    {
        if (!isLevelUp)
        {
            dispatcher.Dispatch(RedGift.RedGiftEvents.CheckQuestStateReq);
        }

        dispatcher.Dispatch(GameEventType.ClearMeragePos, ResetGoalPos);
        dispatcher.Dispatch(GameEventType.CreateCellGroup);
        GameManager.IsMerage = false;
    }

    /// <summary>
    /// Handles ReturnGame: sets HexagonGameView.isPlayingAddOut before showing the interstitial ad,
    /// whose completion callback is empty.
    /// </summary>
    private void OnReturnGameEvent(IEvent e)
    {
        HexagonGameView.isPlayingAddOut = true;
        Debug.LogError($"防止下次失去焦点后顯示廣告");
        this.adsService.ShowInterstitialAd(EventSource.WatchAdGetGift, () => { });
    }

    /// <summary>
    /// Handles ExitGame. Unlike the other handlers, it writes the best score directly on PlayerData
    /// through SetBestCore, and it saves the last-game mission both before and after saving the
    /// player.
    /// </summary>
    private void OnExitGameEvent(IEvent e)
    {
        StrangeIocUtils.GetInstance<HexagonMissionManager>().SaveLastGameMission();
        if (StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.BestScore < StrangeIocUtils
            .GetInstance<HexagonPlayerManager>().PlayerData.Score)
        {
            StrangeIocUtils.GetInstance<HexagonPlayerManager>()
                .PlayerData.SetBestCore(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Score);
        }

        StrangeIocUtils.GetInstance<HexagonPlayerManager>().SavePlayer();
        StrangeIocUtils.GetInstance<HexagonMissionManager>().SaveLastGameMission();
        FirstGameManager.Instance.SetNotFirstEnterGame();
        Debug.Log("离开游戏");
    }

    /// <summary>
    /// 继续游戏
    /// </summary>
    /// <param name="e"></param>
    private void OnContinueGameEvent(IEvent e)
    {
        // Only hides the game-over panel; the board and score stay as they are.
        StrangeIocUtils.GetInstance<PopupMediator>().HidePanel(PanelKeys.HexagonGameOver);
    }

    /// <summary>
    /// 重新开始游戏
    /// </summary>
    /// <param name="e"></param>
    private void OnRestartGameEvent(IEvent e)
    {
        // A restart from the game-over flow reuses the late-access rebuild rather than going back
        // to the first mission.
        this.dispatcher.Dispatch(GameEventType.GameLateMissionAccess);
    }

    /// <summary>
    /// Handles MerageReward, which fires once every merged cell has finished animating. Score and
    /// experience are granted first, then MerageAgain continues the chain.
    /// </summary>
    private void OnMerageRewardEvent(IEvent e)
    {
        // Needs a cell at _rewardPos. Its number is the key for the reward definition: rewardExp
        // goes to the score and exp is tested for a level-up.
        int num = HexagonMapManager<CellData>.GetData((int) _rewardPos.x, (int) _rewardPos.y).num;
        var reward = StrangeIocUtils.GetInstance<GameDefManager>().GetRewardById(num);
        StrangeIocUtils.GetInstance<HexagonPlayerManager>().AddScore(reward.rewardExp);
        bool isLevelUp = StrangeIocUtils.GetInstance<HexagonPlayerManager>().JudgeRoleLevelUp(reward.exp);

        // With _goalPos at ResetGoalPos, no experience is collected. When the goal cell holds the
        // mission goal value and a level-up occurred, experience is collected at _goalPos. When it
        // holds the goal value without a level-up, AccessGoalManager records _goalPos and whether
        // it is the last mission's goal, reusing the existing record's IsLevelUp. Any other number
        // collects experience against ResetGoalPos.
        if (_goalPos != ResetGoalPos)
        {
            num = HexagonMapManager<CellData>.GetHexagonData((int) _goalPos.x, (int) _goalPos.y).data.num;
            if (StrangeIocUtils.GetInstance<HexagonMissionManager>().GoalValue == num && isLevelUp)
            {
                StrangeIocUtils.GetInstance<HexagonPlayerManager>().CollectExp(reward.exp, true,
                    new Vector2((int) _goalPos.x, (int) _goalPos.y));
            }
            else if (StrangeIocUtils.GetInstance<HexagonMissionManager>().GoalValue == num)
            {
                if (StrangeIocUtils.GetInstance<HexagonMissionManager>().GoalValue ==
                    StrangeIocUtils.GetInstance<GameDefManager>().GetAllMissionDef().Last().GoalValue)
                {
                    AccessGoalManager.SetLevelUpAndAccessGoal(_goalPos, AccessGoalManager.LevelUpAndAccessGoal.IsLevelUp, true);
                }
                else
                {
                    AccessGoalManager.SetLevelUpAndAccessGoal(_goalPos, AccessGoalManager.LevelUpAndAccessGoal.IsLevelUp, false);
                }
            }
            else if (isLevelUp)
            {
                StrangeIocUtils.GetInstance<HexagonPlayerManager>().CollectExp(reward.exp, false, ResetGoalPos);
            }
            else
            {
                StrangeIocUtils.GetInstance<HexagonPlayerManager>().CollectExp(reward.exp, false, ResetGoalPos);
            }
        }

        // Dispatched even when no experience was collected. If _goalPos is ResetGoalPos, the
        // follow-up handler does nothing.
        dispatcher.Dispatch(GameEventType.MerageAgain);
    }

    //帶到遊戲失敗彈窗實作方法
    private void OnGameFailEvent(IEvent payload)
    {
        // Handles GameFail: records the best score, saves the player and the failed mission, then
        // opens the game-over panel.
        if (StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Score >
            StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.BestScore)
        {
            StrangeIocUtils.GetInstance<HexagonPlayerManager>()
                .UpdateBestScore(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Score);
        }

        StrangeIocUtils.GetInstance<HexagonPlayerManager>().SavePlayer();
        //失敗後修改關卡
        StrangeIocUtils.GetInstance<HexagonMissionManager>().SaveGameFailedMission();
        ((HexagonGameOverView)StrangeIocUtils.GetInstance<PopupMediator>().OpenPanel(PanelKeys.HexagonGameOver)).ShowPage();
        Debug.LogError("游戏失败");
    }

    /// <summary>
    /// Handles CreateCellGroup: resets rotation state, builds a new group with
    /// BuildCellGroup(false) and re-enables the ad-plane button that OnPlaceEvent disabled.
    /// </summary>
    private void OnCreateCellGroupEvent(IEvent e)
    {
        RotateCellDataManager.Reset();
        StrangeIocUtils.GetInstance<HexagonViewFactory>().BuildCellGroup(false);
        var adButton = AdPlaneButton;
        if (adButton != null)
        {
            adButton.enabled = true;
        }
    }

    /// <summary>
    /// Points _goalPos at the other placed cell of a two-cell placement. In the both-mergeable case
    /// OnMerageEvent dispatches this after DispatchMerageAgainGoal, so it overrides the target
    /// MerageAgainGoal just set.
    /// </summary>
    private void OnMerageSortEvent(IEvent e)
    {
        _sortGoalPos = (Vector2) e.data;
        _goalPos = _sortGoalPos;
    }

    /// <summary>
    /// DispatchMerageAgainGoal also dispatches this event, so after each successful merge _goalPos
    /// normally equals _rewardPos until MerageSort or ClearMeragePos changes it.
    /// </summary>
    private void OnMerageAgainGoalEvent(IEvent e)
    {
        _goalPos = (Vector2) e.data;
    }

    /// <summary>
    /// Each finished merge animation reports here. When the count reaches the size of _merages, the
    /// counter resets, sound and a short haptic pulse play, and MerageReward fires. Example: a
    /// merge that pulled in three cells fires on the third event.
    /// </summary>
    private void OnAfterAnimationPlayEvent(IEvent e)
    {
        _playAnimationCount++;
        if (_playAnimationCount == _merages.Count)
        {
            _playAnimationCount = 0;
            AudioPlayer.Instance.PlayAudio(AudioClipName.Clear);
            MMVibrationManager.TransientHaptic(0.5f, 0.05f, false);
            dispatcher.Dispatch(GameEventType.MerageReward);
        }
    }

    /// <summary>
    /// Also zeroes the chain counter. _merageAgainCount therefore counts successful merges since
    /// the last ClearMeragePos, which single-cell placements, mismatched pairs and the normal
    /// turn-ending paths dispatch.
    /// </summary>
    private void OnClearMeragePosEvent(IEvent e)
    {
        _goalPos = (Vector2) e.data;
        _merageAgainCount = 0;
    }

    /// <summary>
    /// Presets the target for a same-number pair before Merage is dispatched, so OnMerageEvent
    /// takes its _goalPos branch. The chain counter is not reset here.
    /// </summary>
    private void OnGetMeragePosEvent(IEvent e)
    {
        _goalPos = (Vector2) e.data;
        Debug.LogFormat("刷新合并坐标Vector2({0},{1})", _goalPos.x, _goalPos.y);
    }

    private void OnClearEvent(IEvent e)
    {
    }

    /// <summary>
    /// Handles Merage with the placed positions as a List&lt;Vector2&gt; and picks the first merge
    /// cell. It uses a preset _goalPos, else the single placed cell, else for a pair the cells
    /// IsCanMerage2 reports as mergeable. Every path ends in DispatchMerageAgainGoal with isFirst
    /// true, so a failed first merge ends the turn at once. Other placement sizes with no preset
    /// target do nothing.
    /// </summary>
    private void OnMerageEvent(IEvent e)
    {
        IsMerage = true;
        _merageType = MerageType.Merage;
        List<Vector2> poses = e.data as List<Vector2>;
        int row;
        int col = 0;
        // Each placement starts with _preGoalPos and _firstGoalPos at ResetGoalPos; only the A3B2
        // branches below set _firstGoalPos.
        ResetPreGoalPos();
        ResetFirstGoalPos();
        if (_goalPos != ResetGoalPos)
        {
            row = (int) _goalPos.x;
            col = (int) _goalPos.y;
            Debug.LogFormat("两个数值相同合并目标 = Vector2({0},{1})", row, col);
            bool isMerage = MerageOperation(row, col, ref _merages, ref _merageFilters);

            DispatchMerageAgainGoal(_merageType, isMerage, row, col, true);
        }
        else
        {
            if (poses.Count == 1)
            {
                row = (int) poses[0].x;
                col = (int) poses[0].y;
                Debug.LogFormat("判断合并合并Vector2({0},{1})", row, col);

                bool isMerage = MerageOperation(row, col, ref _merages, ref _merageFilters);

                DispatchMerageAgainGoal(_merageType, isMerage, row, col, true);
            }
            else if (poses.Count == 2)
            {
                // Clearing _goalPos here leaves the later MerageSort and MerageAgainGoal
                // dispatches as the only sources of the next target.
                ResetGoalPosition();
                row = (int) poses[0].x;
                col = (int) poses[0].y;
                int row2 = (int) poses[1].x;
                int col2 = (int) poses[1].y;

                var data1 = CellDataHexagonMapManager.IsCanMerage2(row, col);
                var data2 = CellDataHexagonMapManager.IsCanMerage2(row2, col2);

                if (data1.Item1 && data2.Item1)
                {
                    // When both cells can merge, the cell with the smaller second value merges
                    // now; on a tie that is the first cell. MerageSort then moves _goalPos to the
                    // other cell, so the follow-up starts there while _rewardPos keeps the merged
                    // cell. Example: second values 4 and 2 merge the second cell.
                    if (data1.Item2 > data2.Item2)
                    {
                        bool isMerage = MerageOperation(row2, col2, ref _merages, ref _merageFilters);

                        Debug.LogFormat("isMerage = {0},Pos = Vector2({0},{1})", isMerage, row2, col2);
                        DispatchMerageAgainGoal(_merageType, isMerage, row2, col2, true);
                        Debug.LogFormat("MerageSort,Pos = Vector2({0},{1})", row, col);
                        dispatcher.Dispatch(GameEventType.MerageSort, new Vector2(row, col));
                    }
                    else
                    {
                        bool isMerage = MerageOperation(row, col, ref _merages, ref _merageFilters);

                        Debug.LogFormat("isMerage = {0},Pos = Vector2({0},{1})", isMerage, row2, col2);
                        DispatchMerageAgainGoal(_merageType, isMerage, row, col, true);
                        Debug.LogFormat("MerageSort,Pos = Vector2({0},{1})", row2, col2);
                        dispatcher.Dispatch(GameEventType.MerageSort, new Vector2(row2, col2));
                    }
                }
                else if (data1.Item1)
                {
                    // Only the first cell can merge, but the second passes IsCanMerage1. The first
                    // cell merges and is remembered in _firstGoalPos, and the state becomes
                    // MerageAThreeBTwo with the second cell as _rewardPos and _goalPos. When
                    // follow-ups there run out, OnMerageAgainEvent returns to _firstGoalPos.
                    if (CellDataHexagonMapManager.IsCanMerage1(row2, col2).Item1)
                    {
                        bool isMerage = MerageOperation(row, col, ref _merages, ref _merageFilters);

                        dispatcher.Dispatch(GameEventType.MerageSort, new Vector2(row2, col2));
                        _firstGoalPos = new Vector2(row, col);
                        _preGoalPos = new Vector2(row, col);
                        _merageType = MerageType.MerageAThreeBTwo;
                        Debug.LogFormat("BeforeAgainGoal == ({0},{1})", row2, col2);
                        DispatchMerageAgainGoal(_merageType, isMerage, row2, col2, true);
                    }
                    else
                    {
                        bool isMerage = MerageOperation(row, col, ref _merages, ref _merageFilters);

                        Debug.LogFormat("BeforeAgainGoal == ({0},{1})", row, col);
                        DispatchMerageAgainGoal(_merageType, isMerage, row, col, true);
                    }
                }
                else if (data2.Item1)
                {
                    // Mirror of the previous branch with the two cells' roles swapped.
                    if (CellDataHexagonMapManager.IsCanMerage1(row, col).Item1)
                    {
                        bool isMerage = MerageOperation(row2, col2, ref _merages, ref _merageFilters);
                        dispatcher.Dispatch(GameEventType.MerageSort, new Vector2(row, col));
                        _firstGoalPos = new Vector2(row2, col2);
                        _preGoalPos = new Vector2(row2, col2);
                        _merageType = MerageType.MerageAThreeBTwo;
                        Debug.LogFormat("BeforeAgainGoal == ({0},{1})", row, col);
                        DispatchMerageAgainGoal(_merageType, isMerage, row, col, true);
                    }
                    else
                    {
                        bool isMerage = MerageOperation(row2, col2, ref _merages, ref _merageFilters);

                        Debug.LogFormat("BeforeAgainGoal == ({0},{1})", row2, col2);
                        DispatchMerageAgainGoal(_merageType, isMerage, row2, col2, true);
                    }
                }
                else
                {
                    // Neither cell can merge, so the turn ends through the failure path of
                    // DispatchMerageAgainGoal.
                    Debug.LogFormat("BeforeAgainGoal == ({0},{1})", row2, col2);
                    DispatchMerageAgainGoal(_merageType, false, row2, col2, true);
                }
            }
        }
    }

    private void ResetPreGoalPos()
    {
        _preGoalPos = ResetGoalPos;
    }

    private void ResetFirstGoalPos()
    {
        _firstGoalPos = ResetGoalPos;
    }

    private void ResetGoalPosition()
    {
        _goalPos = ResetGoalPos;
    }

    /// <summary>
    /// Handles MerageAgain, the follow-up after each reward, and does nothing while _goalPos is
    /// ResetGoalPos. A failure right after Merage ends with MerageEnd. A failure in MerageAgain or
    /// MerageAgainFirstGoal ends with MerageAgainEnd. A failure in MerageAThreeBTwo first retries
    /// at _firstGoalPos.
    /// </summary>
    private void OnMerageAgainEvent(IEvent e)
    {
        IsMerage = true;
        if (_goalPos != ResetGoalPos)
        {
            bool isMerage = MerageAgainOperation((int) _goalPos.x, (int) _goalPos.y, ref _merages, ref _merageFilters);

            switch (_merageType)
            {
                case MerageType.Merage:
                    if (isMerage != false)
                    {
                        _merageType = MerageType.MerageAgain;
                    }
                    else
                    {
                        _merageType = MerageType.MerageEnd;
                        dispatcher.Dispatch(GameEventType.MerageEnd);
                    }

                    break;
                case MerageType.MerageAgain:
                    if (isMerage != false)
                    {
                        _merageType = MerageType.MerageAgain;
                    }
                    else
                    {
                        _merageType = MerageType.MerageAgainEnd;
                        dispatcher.Dispatch(GameEventType.MerageAgainEnd);
                    }

                    break;
                case MerageType.MerageAThreeBTwo:
                    if (isMerage != false)
                    {
                        _merageType = MerageType.MerageAThreeBTwo;
                    }
                    else
                    {
                        // The A3B2 chain at the second cell is exhausted. _goalPos moves back to
                        // _firstGoalPos, and a merge is tried there as MerageAgainFirstGoal, which
                        // keeps that cell out of the removal list. Success continues the chain
                        // from that cell; failure ends it.
                        _merageType = MerageType.MerageAgainFirstGoal;
                        dispatcher.Dispatch(GameEventType.MerageAgainGoal, _firstGoalPos);
                        bool isMerage2 =
                            MerageAgainOperation((int) _firstGoalPos.x, (int) _firstGoalPos.y, ref _merages,
                                ref _merageFilters);

                        if (isMerage2 != false)
                        {
                            DispatchMerageAgainGoal(_merageType, isMerage2, (int) _firstGoalPos.x,
                                (int) _firstGoalPos.y,
                                false);
                        }
                        else
                        {
                            _merageType = MerageType.MerageAgainEnd;
                            dispatcher.Dispatch(GameEventType.MerageAgainEnd);
                        }
                    }

                    break;
                case MerageType.MerageAgainFirstGoal:
                    if (isMerage != false)
                    {
                        _merageType = MerageType.MerageAgainFirstGoal;
                    }
                    else
                    {
                        _merageType = MerageType.MerageAgainEnd;
                        dispatcher.Dispatch(GameEventType.MerageAgainEnd);
                    }

                    break;
                default:
                    break;
            }

            // Successful merges in every state continue from here with a new reward position.
            // After the A3B2 failure branch isMerage is false, so the first-goal retry above is
            // the only dispatch.
            if (isMerage != false)
            {
                DispatchMerageAgainGoal(_merageType, isMerage, (int) _goalPos.x, (int) _goalPos.y, false);
            }
        }
    }

    /// <summary>
    /// Handles Place with a PlaceData. It moves each placed view under its map cell, writes its
    /// number into the map and destroys the dragged group object, then dispatches Merage.
    /// Placements of other than one or two cells only disable the button.
    /// </summary>
    private void OnPlaceEvent(IEvent e)
    {
        var changeButton = AdPlaneButton;
        if (changeButton != null)
        {
            changeButton.enabled = false;
        }

        PlaceData placeData = (PlaceData) e.data;
        int row;
        int col = 0;

        //单格类型
        if (placeData.CellViews.Count == 1)
        {
            // A single placed cell always starts with no preset target and a zeroed chain counter.
            dispatcher.Dispatch(GameEventType.ClearMeragePos, ResetGoalPos);
            row = (int) placeData.PlacePos[0].x;
            col = (int) placeData.PlacePos[0].y;
            placeData.CellViews[0].SetParent(HexagonMapManager<CellData>.GetData(row, col).parent);
            placeData.CellViews[0].RemoveButtonAllListener();
            placeData.CellViews[0].PlaceCellEffect(placeData);
            CellDataHexagonMapManager.UpdateCellData(row, col, placeData.CellViews[0], placeData.CellViews[0].num);
            UnityEngine.Object.Destroy(placeData.CellGroup);
            StrangeIocUtils.GetInstance<HexagonViewFactory>().SetCurrentGroupView(null);
            dispatcher.Dispatch(GameEventType.Merage, placeData.PlacePos);
        }

        //双格情况
        else if (placeData.CellViews.Count == 2)
        {
            for (int i = 0; i < placeData.CellViews.Count; i++)
            {
                row = (int) placeData.PlacePos[i].x;
                col = (int) placeData.PlacePos[i].y;
                placeData.CellViews[i].SetParent(HexagonMapManager<CellData>.GetData(row, col).parent);
                placeData.CellViews[i].RemoveButtonAllListener();
                placeData.CellViews[i]
                    .PlaceCellEffect(i == placeData.CellViews.Count - 1 ? placeData : null);
                CellDataHexagonMapManager.UpdateCellData(row, col, placeData.CellViews[i], placeData.CellViews[i].num);
            }

            UnityEngine.Object.Destroy(placeData.CellGroup);
            StrangeIocUtils.GetInstance<HexagonViewFactory>().SetCurrentGroupView(null);
            // Equal numbers: the first cell if it is flagged IsGoalPos, otherwise the second,
            // becomes _goalPos through GetMeragePos. Different numbers: the target is cleared so
            // OnMerageEvent evaluates both cells.
            if (placeData.CellViews[0].num == placeData.CellViews[1].num)
            {
                if (placeData.CellViews[0].IsGoalPos)
                {
                    StrangeIocUtils.GetInstance<GameManager>()
                        .dispatcher.Dispatch(GameEventType.GetMeragePos,
                            new Vector2(placeData.PlacePos[0].x, placeData.PlacePos[0].y));
                }
                else
                {
                    StrangeIocUtils.GetInstance<GameManager>()
                        .dispatcher.Dispatch(GameEventType.GetMeragePos,
                            new Vector2(placeData.PlacePos[1].x, placeData.PlacePos[1].y));
                }

                dispatcher.Dispatch(GameEventType.Merage, placeData.PlacePos);
            }
            else
            {
                dispatcher.Dispatch(GameEventType.ClearMeragePos, ResetGoalPos);
                dispatcher.Dispatch(GameEventType.Merage, placeData.PlacePos);
            }
        }
    }

    /// <summary>
    /// Publishes the outcome of each merge. On success it records _rewardPos, adds one to
    /// _merageAgainCount for any of the four merge types and dispatches MerageAgainGoal so _goalPos
    /// follows. On failure with isFirst true, the turn ends immediately.
    /// </summary>
    private void DispatchMerageAgainGoal(MerageType merageType, bool isMerage, int row, int col, bool isFirst)
    {
        if (isMerage)
        {
            _rewardPos = new Vector2(row, col);
            if (merageType == MerageType.MerageAgain)
            {
                _merageAgainCount++;
            }
            else if (merageType == MerageType.Merage)
            {
                _merageAgainCount++;
                _merageType = MerageType.Merage;
            }
            else if (merageType == MerageType.MerageAThreeBTwo)
            {
                _merageAgainCount++;
            }
            else if (merageType == MerageType.MerageAgainFirstGoal)
            {
                _merageAgainCount++;
            }

            dispatcher.Dispatch(GameEventType.MerageAgainGoal, _rewardPos);
        }
        else
        {
            if (isFirst)
            {
                dispatcher.Dispatch(GameEventType.ClearMeragePos, ResetGoalPos);
                dispatcher.Dispatch(GameEventType.CreateCellGroup);
                GameManager.IsMerage = false;
            }
        }
    }

    /// <summary>
    /// Runs the first merge at (row, col). On success, each cell in _merages animates toward the
    /// target's view over 0.5 seconds and is destroyed when that finishes. Its map data is cleared
    /// right away, so later map reads already see it empty. On failure, the ad-plane button is
    /// re-enabled.
    /// </summary>
    private bool MerageOperation(int row, int col, ref List<HexagonData<CellData>> merages,
        ref List<HexagonData<CellData>> merageFilters)
    {
        merages.Clear();
        merageFilters.Clear();
        bool isMerage = CellDataHexagonMapManager.Merage(row, col, ref merages, ref merageFilters);
        if (isMerage != false)
        {
            Vector3 targetPos = HexagonMapManager<CellData>.GetData(row, col).cellView.Position;
            for (int i = 0; i < _merages.Count; i++)
            {
                var cellData = HexagonMapManager<CellData>.GetData(_merages[i].row, _merages[i].col);
                cellData.cellView.PlayMerageAnimation(targetPos, 0.5f, cellData.cellView.Destroy);
                CellDataHexagonMapManager.ClearCellData(_merages[i].row, _merages[i].col);
            }

            GameManager_row = row;
            GameManager_col = col;
        }
        else
        {
            Debug.LogError("合并结束  恢复广告飞机的可点击---GameManager--858");
            var changeButton = AdPlaneButton;
            if (changeButton != null)
            {
                changeButton.enabled = true;
            }
        }

        return isMerage;
    }

    /// <summary>
    /// Allows an ad plane only when none is on and the board maximum is at least AdPlaneStartIndex.
    /// The board minimum must also be below the lowest number of the build group for the current
    /// maximum: the GM value when HexagonSetup._isGMOpen, else the player's MaxNum. Example: start
    /// index 64, board max 128, group minimum 8: a board min of 4 passes, 8 fails.
    /// </summary>
    private bool ADPlaneCheck()
    {
        //广告飞机上场则返回
        if (AdPlaneIsOn)
            return false;

        if (AdPlaneStartIndex == -1)
        {
            this.AdPlaneInit();
        }
        int maxValue = CellDataHexagonMapManager.GetMaxValue();
        //小於廣告飛機上場數值則退出
        if (maxValue < AdPlaneStartIndex)
            return false;

        int minNum = CellDataHexagonMapManager.GetMinValue();
        var defData = StrangeIocUtils.GetInstance<GameDefManager>();
        int panelMaxValue = 0;
        if (HexagonSetup._isGMOpen)
        {
            panelMaxValue = HexagonSetup._MaxValue;
        }
        else
        {
            panelMaxValue = StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.MaxNum;
        }
        UnityEngine.Debug.LogErrorFormat("生成飞机前最大值 = " + panelMaxValue);
        var build = defData.GetBuildNumberById(panelMaxValue);
        int groupLowNumber = defData.GetMinNumByGroupId(build.groupId);
        if (minNum >= groupLowNumber)
            return false;

        return true;
    }

    private void AdPlaneInit()
    {
        AdPlaneStartIndex = StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt(1401);
        UnityEngine.Debug.LogErrorFormat("场上最大数字大于等于{0}时，会触发飞机广告", AdPlaneStartIndex);
    }

    /// <summary>
    /// Follow-up merge at (row, col). In the MerageAThreeBTwo and MerageAgainFirstGoal states, the
    /// target cell is removed from _merages first, so it is neither animated away nor cleared.
    /// Unlike MerageOperation, a failure leaves the ad-plane button alone.
    /// </summary>
    private bool MerageAgainOperation(int row, int col, ref List<HexagonData<CellData>> merages,
        ref List<HexagonData<CellData>> merageFilters)
    {
        merages.Clear();
        merageFilters.Clear();
        bool isMerage = CellDataHexagonMapManager.MerageAgain(row, col, ref merages, ref merageFilters);
        if (_merageType == MerageType.MerageAThreeBTwo)
        {
            var data = HexagonMapManager<CellData>.GetHexagonData(row, col);
            if (merages.Contains(data))
            {
                merages.Remove(data);
            }
        }
        else if (_merageType == MerageType.MerageAgainFirstGoal)
        {
            var data = HexagonMapManager<CellData>.GetHexagonData(row, col);
            if (merages.Contains(data))
            {
                merages.Remove(data);
            }
        }

        if (isMerage != false)
        {
            Vector3 targetPos = HexagonMapManager<CellData>.GetData(row, col).cellView.Position;
            for (int i = 0; i < _merages.Count; i++)
            {
                var cellData = HexagonMapManager<CellData>.GetData(_merages[i].row, _merages[i].col);
                cellData.cellView.PlayMerageAnimation(targetPos, 0.5f, cellData.cellView.Destroy);
                CellDataHexagonMapManager.ClearCellData(_merages[i].row, _merages[i].col);
            }

            GameManager_row = row;
            GameManager_col = col;
        }

        return isMerage;
    }

    /// <summary>
    /// Looks up the flying red gift image under a RedGift object on first use and caches it. If
    /// RedGift is absent, it logs and returns, and the next call retries. needon switches raycasts
    /// on the image, which decides whether it takes clicks.
    /// </summary>
    public void SetFlyingRedPackageState(bool needon)
    {
        if (this.flyingRedPackage == null)
        {
            if (UnityEngine.GameObject.Find("RedGift") != null)
            {
                this.flyingRedPackage = UnityEngine.GameObject.Find("RedGift").transform.Find("FlyRedGift/CircleBtn").GetComponent<UnityEngine.UI.Image>();
            }
            else
            {
                UnityEngine.Debug.Log("没有对应的红包功能总结点，跳出求改红包的功能");
                return;
            }
        }

        this.flyingRedPackage.raycastTarget = needon;

    }

    /// <summary>
    /// Uses the same lazy lookup as SetFlyingRedPackageState, then applies the scale equally on all
    /// three axes.
    /// </summary>
    public void SetFlyingRedPackageScale(float scale)
    {
        if (this.flyingRedPackage == null)
        {
            if (UnityEngine.GameObject.Find("RedGift") != null)
            {
                this.flyingRedPackage = UnityEngine.GameObject.Find("RedGift").transform.Find("FlyRedGift/CircleBtn").GetComponent<UnityEngine.UI.Image>();
            }
            else
            {
                UnityEngine.Debug.Log("没有对应的红包功能总结点，跳出求改红包的功能");
                return;
            }
        }

        this.flyingRedPackage.transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
    }

    /// <summary>
    /// Removes layer 8 from the main camera's culling mask and keeps every other bit.
    /// </summary>
    public void ChangeCameraNotRenderEffect()
    {
        UnityEngine.Camera.main.cullingMask = UnityEngine.Camera.main.cullingMask &= ~(1 << 8);
    }

    /// <summary>
    /// -1 sets every bit, so the main camera renders all layers again, undoing any earlier
    /// exclusions.
    /// </summary>
    public void ChangeCameraRenderEffect()
    {
        UnityEngine.Camera.main.cullingMask = -1;
    }

    /// <summary>
    /// A negative layer restores full rendering; otherwise that layer's bit is cleared on top of
    /// bits already cleared. Example: layer 5 clears bit value 32, so a mask of -1 becomes -33.
    /// </summary>
    public void ChangeCameraRenderState(int layer)
    {
        if (layer < 0)
        {
            UnityEngine.Camera.main.cullingMask = -1;
            return;
        }
        UnityEngine.Camera.main.cullingMask = UnityEngine.Camera.main.cullingMask &= ~(1 << layer);
    }

    /// <summary>
    /// Chain states of a turn: Merage after the first merge, and MerageAgain while follow-ups
    /// succeed. MerageAThreeBTwo holds while the second cell of an A3B2 placement keeps merging,
    /// and MerageAgainFirstGoal applies after returning to _firstGoalPos. MerageEnd or
    /// MerageAgainEnd marks the stop.
    /// </summary>
    public enum MerageType
    {
        Merage = 0,
        MerageAgain = 1,
        MerageEnd = 2,
        MerageAgainEnd = 3,
        MerageAThreeBTwo = 4,
        MerageAgainFirstGoal = 5,
    }
}
