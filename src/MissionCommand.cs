/*
 * Drives the mission quiz screen: entering a mission type, fetching and advancing questions,
 * submitting answers, retrying, restarting, and two rewarded-ad offers that add attempts or coins.
 * Handlers call MissionManager and then dispatch the resulting mission. Most of them end in
 * HandleMissionGetQuestionReq, the shared exit that sends MissionQuestionInfo.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

using Mmo;

public class MissionCommand : EventCommand
{
    [Inject] public GameOptions gameOptions { get; set; }
    [Inject] public PlayerManager playerManager { get; set; }
    [Inject] public MissionManager missionManager { get; set; }
    [Inject] public PopupMediator popupMediator { get; set; }
    [Inject] public AdsServiceLike adsService { get; set; }

    public override void Execute()
    {
        this.Retain();
        dispatcher.AddListener(NotificationType.MissionEnterReq, HandleMissionEnterReq);
        dispatcher.AddListener(NotificationType.MissionStartNew, HandleMissionStartAgain);
        dispatcher.AddListener(NotificationType.MissionGetQuestionReq, HandleMissionGetQuestionReq);
        dispatcher.AddListener(NotificationType.MissionSubmitAnswerReq, HandleMissionSubmitAnswer);
        dispatcher.AddListener(NotificationType.MissionAgainQuestionReq, HandleMissionAgainReq);
        dispatcher.AddListener(NotificationType.MissionAddDpReq, HandleMissionAddDpReq);
        dispatcher.AddListener(NotificationType.MissionAddCoinReq, HandleMissionAddCoinReq);
        Debug.Log($"[Mission] MissionCommand Initialized.");
    }

    private void HandleMissionAddDpReq()
    {
        Debug.Log($"[Mission] OnMissionAddDpReq.");
        // With no supply left the player only sees a toast, and no ad is offered.
        if (playerManager.player.dpSupply <= 0)
        {
            ToastUtils.ShowToast("剩余补充次数不足");
            return;
        }
        HexagonGameView.isPlayingAddOut = true;
        // Only after the ad rewards does the mission gain attempts and restart under the current
        // type, which also sends the new question.
        adsService.ShowRewarded(EventSource.AddDpAd, () =>
        {
            missionManager.AddRemainingTimes();
            HandleMissionStartAgain();
        });
    }

    private void HandleMissionAddCoinReq()
    {
        Debug.Log($"[Mission] OnMissionAddCoinReq.");
        HexagonGameView.isPlayingAddOut = true;
        adsService.ShowRewarded(EventSource.AddCoinAd, () =>
        {
            // Adds gameOptions.adAddCoin coins, then resends the current question so the view
            // refreshes.
            playerManager.AddCoin(gameOptions.adAddCoin, EventSource.AddCoinAd);
            HandleMissionGetQuestionReq();
        });
    }

    private void HandleMissionEnterReq(IEvent e)
    {
        Debug.Log($"[Mission] onMissionRequestEnter. {e.data}");
        // e.data must be a MissionType. It is stored on missionManager before the mission is
        // fetched, and HandleMissionStartAgain later restarts with it.
        var missionType = (MissionType)e.data;
        missionManager.currentMissionType = missionType;
        popupMediator.OpenPanel(PanelKeys.Mission);
        popupMediator.HidePanel(PanelKeys.Hall);
        var mission = missionManager.GetMission();
        dispatcher.Dispatch(NotificationType.MissionEntered, mission);
        HandleMissionGetQuestionReq();
    }

    private void HandleMissionStartAgain()
    {
        missionManager.StartNewMission(missionManager.currentMissionType);
        HandleMissionGetQuestionReq();
    }

    private void StartMission(MissionType missionType)
    {
        missionManager.currentMissionType = missionType;
        dispatcher.Dispatch(NotificationType.WindowOpenReq, PanelKeys.Mission);
        popupMediator.OpenPanel(PanelKeys.Mission);
        popupMediator.HidePanel(PanelKeys.Hall);
        HandleMissionGetQuestionReq();
    }

    private void HandleMissionGetQuestionReq()
    {
        Debug.Log($"[Mission] OnMissionGetQuestionReq.");
        var mission = missionManager.GetMission();
        // If the current question's state is Yes, the manager moves to the next question before
        // the mission is sent. A null mission or question skips this and is dispatched as it is.
        if (mission?.question?.state == QuestionState.Yes)
        {
            missionManager.NextAndGetQuestion();
        }
        dispatcher.Dispatch(NotificationType.MissionQuestionInfo, mission);
    }

    private void HandleMissionSubmitAnswer(IEvent e)
    {
        Debug.Log($"[Mission] onMissionSubmitAnswer. {e.data}");
        // e.data must be the chosen answer as an int; the result goes out as MissionAnswerResult.
        var answer = (int)e.data;
        var mission = missionManager.SubmitAnswer(answer);
        dispatcher.Dispatch(NotificationType.MissionAnswerResult, mission);
    }

    private void HandleMissionAgainReq()
    {
        Debug.Log($"[Mission] OnMissionAgainReq.");
        // Sets the mission up to answer again, then sends the question through the shared path.
        missionManager.AnswerAgain();
        HandleMissionGetQuestionReq();
    }
}
