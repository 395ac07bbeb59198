/*
 * Runs the main hexagon play screen. Init wires the buttons and three hidden numeric input fields,
 * pushes the player's saved values into the texts, progress bar and goal cell, and registers the
 * board rows and slots with CellDataHexagonMapManager. Button presses either dispatch Events
 * through eventDispatcher or open popups through PopupMediator. Hammer mode
 * (HammerFunctionStart/HammerFunctionEnd), the dimming mask (ShowMask/HideMask) and the
 * goal-reached animation in SetGoalNum(AccessMission) work on the same overlay, mask and
 * Chessboard/BottomCenter sibling order. ReStartGame rebuilds the board from a map snapshot, and
 * focus changes and quitting are reported to GameManager as ReturnGame and ExitGame.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using MoreMountains.NiceVibrations;
using RedGift;
using Object = UnityEngine.Object;

/// <summary>
/// Opened as a Panel; OnOpen re-checks whether the red-gift group may be shown each time the panel
/// opens.
/// </summary>
public class HexagonGameView : Panel
{
    /// <summary>
    /// Init dispatches ClickHammer, ClickRefresh, ClickSpawn and ClickRedGif through this view's
    /// eventDispatcher, while BottomChange goes through GameManager's dispatcher with a true
    /// payload when the background is tapped.
    /// </summary>
    public enum Events
    {
        ClickHammer,
        ClickRefresh,
        ClickSpawn,
        ClickShop,
        ClickSetting,
        ClickRedGif,BottomChange,Vibrates
    }

    public ProgressBar ProgressBar;
    public Button HammerButton;
    public Button RefreshButton;
    public Button ShopButton;
    public Button RedGiftButton;
    public Button FullLevelButton;
    public GameObject ExchangeIcon;
    public Button WheelButton;
    public Button SettingButton;
    /// <summary>
    /// 生成按钮
    /// </summary>
    public GameObject Spawn;

    public Text BeginLevelText;
    public Text EndLevelText;
    public Text CoinText;
    public Text BestScoreText;
    public Text ScoreText;
    /// <summary>
    /// Carries the CellView that displays the current goal number; the goal animation hides it
    /// together with its parent's Image and shows both again with the next goal.
    /// </summary>
    public GameObject GoalCell;

    public GameObject Table;
    //棋盤視圖
    public ChessboardView ChessboardView;
    [Inject] public AdsServiceLike adsService { get; set; }

    /// <summary>
    /// 物品獲得工廠
    /// </summary>
    [Inject]
    public HexagonViewFactory hexagonViewFactory { get; set; }

    /// <summary>
    /// 生成的物品集合
    /// </summary>
    public CellGroupView spawnCellGroup;
    //-----------------------------颤动---------------------
    public GameObject CellGroup;
    /// <summary>
    /// Reparented to UIRoot while PopTips plays, then returned to _tipsParent at the positions
    /// captured in Init.
    /// </summary>
    public RawImage MerageAgainTips;
    public GameObject MerageAgainDissparedPos;
    public Vector2 MerageAgainTipsOriginalPos { get; private set; }
    public Vector2 MerageAgainDissaperPosOriginal { get; private set; }
    [Inject] public AdsServiceLike ads { get; set; }

    //----------------------------锤子炸弹--------------------------------
    /// <summary>
    /// 是否正在选锤子
    /// </summary>
    public bool HammerSelecting = false;
    /// <summary>
    /// 选择锤子的背景
    /// </summary>
    public GameObject HammerSelectBgPrefab;
    /// <summary>
    /// 选择锤子的提示
    /// </summary>
    public GameObject HammerNoticeBg;
    /// <summary>
    /// Parent that MerageAgainTips and MerageAgainDissparedPos go back to once the PopTips sequence
    /// ends.
    /// </summary>
    public Transform _tipsParent;
    /// <summary>
    /// Set by ShowMask to the instantiated mask and cleared by HideMask after destroying it.
    /// </summary>
    public GameObject GameMask;

    private int _chessMaxRow = HexagonConsts.ChessMaxRow;
    private int _chessMaxCol = HexagonConsts.ChessMaxCol;
    private int[] _rowMaxVol = new int[] { 4, 5, 6, 7, -6, -5, -4 };

    public InputField inputField;
    /// <summary>
    /// 关卡离用户较近（直接手动输入进行升级）
    /// </summary>
    public InputField levelCtrlInputField;
    /// <summary>
    /// Found by the child name "levelUpInput" in Init, so Update's P-key handler needs Init to have
    /// run first.
    /// </summary>
    private InputField LevelUpInput;
    private float screenX;
    private float screenY;
    private RectTransform canvasR;
    /// <summary>
    /// Keyboard keys reveal the hidden input fields: Return shows inputField, P shows LevelUpInput
    /// and L shows levelCtrlInputField. Entering 0 hides inputField and LevelUpInput again;
    /// levelCtrlInputField stays visible after use.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            inputField.gameObject.SetActive(true);
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            LevelUpInput.gameObject.SetActive(true);
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            levelCtrlInputField.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The order matters: input listeners are added before the fields are hidden, the tip positions
    /// are captured before the tip is deactivated, RowView.Init runs before the slots are collected
    /// at the end, and ChangeBtn(false) starts the screen with the hammer and refresh buttons
    /// hidden.
    /// </summary>
    public void Init(HexagonPlayerData playerData)
    {
        //----------------獲取按鈕組建--------------------

        inputField.onEndEdit.AddListener((content) =>
        {
            // int.Parse throws on empty or non-numeric text, which aborts this handler. 0 clears
            // _isGMOpen and hides the field. 1 sets the flag, stores 1 in _MaxValue and builds a
            // new group. Any other number only stores _MaxValue and rebuilds, so entering 8 sets
            // _MaxValue to 8 and calls BuildCellGroup(true) while the flag keeps its value.
            int maxValue = int.Parse(content);
            if (maxValue == 0)
            {
                HexagonSetup._isGMOpen = false;
                inputField.gameObject.SetActive(false);
                Debug.Log(HexagonSetup._isGMOpen);
            }
            else if (maxValue == 1)
            {
                HexagonSetup._isGMOpen = true;
                Debug.Log(HexagonSetup._isGMOpen);
                HexagonSetup._MaxValue = maxValue;
                StrangeIocUtils.GetInstance<HexagonViewFactory>().BuildCellGroup(true);
            }
            else
            {
                HexagonSetup._MaxValue = maxValue;
                StrangeIocUtils.GetInstance<HexagonViewFactory>().BuildCellGroup(true);
            }
        });
        //--------------------------------------------------------------------

        levelCtrlInputField.onEndEdit.AddListener((content) =>
        {
            // SetLevel writes to the manager's PlayerData, but the two texts are refreshed from
            // the playerData captured by Init. They show the new level only when both refer to the
            // same object.
            int level = int.Parse(content);
            StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.SetLevel(level);
            SetBeginLevel(playerData.Level);
            SetEndLevel(playerData.NextLevel);
        });

        //-------------------------------------------
        inputField.gameObject.SetActive(false);
        levelCtrlInputField.gameObject.SetActive(false);

        // Both anchored positions are read while the objects sit in their layout place; PopTips
        // later restores MerageAgainTips from MerageAgainTipsOriginalPos after moving it.
        MerageAgainTipsOriginalPos = MerageAgainTips
            .transform
            .GetComponent<RectTransform>()
            .anchoredPosition;
        MerageAgainDissaperPosOriginal = MerageAgainDissparedPos
            .transform
            .GetComponent<RectTransform>()
            .anchoredPosition;
        MerageAgainTips.gameObject.SetActive(false);
        //-------------------------------------------------------------
        InitSlots();
        // The same button starts and cancels. Outside hammer mode it dispatches ClickHammer.
        // During hammer mode it calls HammerFunctionEnd(null), and the null means a cancel, which
        // gives the hammer back.
        HammerButton.onClick.AddListener(() =>
        {
            if (!HammerSelecting)
            {
                eventDispatcher.Dispatch(Events.ClickHammer);
            }
            else
            {
                HammerFunctionEnd(null);
            }
            
        });

        RefreshButton
            .onClick?
            .AddListener(() => eventDispatcher.Dispatch(Events.ClickRefresh));
        //-----------------------------------------
        ShopButton
            .onClick?
            .AddListener(() =>{
                                // The shop and the settings ignore clicks while
                                // GameManager.IsMerage is true. Before the shop opens,
                                // ChangeBtn(false) hides the hammer and refresh buttons and shows
                                // the red-gift group unless disRedGift is in force.
                                if (GameManager.IsMerage)
                                {
                                    return;
                                }
                                ChangeBtn(false);
                                //不需要锤子，显示红包图片
                                ((HexagonShopView)StrangeIocUtils
                                    .GetInstance<PopupMediator>()
                                    .OpenPanel(PanelKeys.Shop))
                                    .ShowShopPage();
                             });

        FullLevelButton
            .onClick?
            .AddListener(() =>
            {
                ((BoxFullLevelNowCoinUIView)StrangeIocUtils
                    .GetInstance<PopupMediator>()
                    .OpenPanel(PanelKeys.FullLevelUI))
                    .Show();
            });
        SettingButton
            .onClick?
            .AddListener(() =>
            {
                if (GameManager.IsMerage)
                {
                    return;
                }
                ((HexagonSettingView)StrangeIocUtils
                    .GetInstance<PopupMediator>()
                    .OpenPanel(PanelKeys.Setting))
                    .ShowPage();
            });
                
        WheelButton
            .onClick?
            .AddListener(() =>
            {
                // The wheel view is initialised again on every open, before ShowPage.
                var view = (HexagonWheelOfFortuneView)StrangeIocUtils
                    .GetInstance<PopupMediator>()
                    .OpenPanel(PanelKeys.Wheel);
                    view.Init();
                    view.ShowPage();
            });
                
        Spawn.GetComponent<Button>()?
            .onClick?
            .AddListener(() => eventDispatcher.Dispatch(Events.ClickSpawn));

        RedGiftButton
            .onClick?
            .AddListener(() =>
            {
                eventDispatcher.Dispatch(Events.ClickRedGif);
            });

        LevelUpInput = transform.Find("levelUpInput")
            .GetComponent<InputField>();
        LevelUpInput.onEndEdit.AddListener((content) =>
        {
            // Like inputField, 0 clears and 1 sets _isGMOpen, but 1 does not build a group here.
            // Any other number jumps straight to that mission: entering 5 sets Mission to 5 and
            // NextMission to 6, shows mission 5's GoalValue on GoalCell, then calls
            // UpdateMission(5) and SetGoalValue.
            int level = int.Parse(content);
            if (level == 0)
            {
                HexagonSetup._isGMOpen = false;
                LevelUpInput.gameObject.SetActive(false);
                Debug.Log(HexagonSetup._isGMOpen);
            }
            else if (level == 1)
            {
                HexagonSetup._isGMOpen = true;
                Debug.Log(HexagonSetup._isGMOpen);
            }
            else
            {
                StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Mission = level;
                StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.NextMission = level+1;
                int goalValue = StrangeIocUtils.GetInstance<GameDefManager>().GetMissionDefById(level).GoalValue;
                Debug.LogErrorFormat("下一关 = {0}，下一关目标值 = {1}", StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.NextMission, goalValue);
                // num is written before SetModel so the cell's stored number and its model agree.
                GoalCell.GetComponent<CellView>().num = goalValue;
                GoalCell.GetComponent<CellView>().SetModel(goalValue, true);

                StrangeIocUtils.GetInstance<HexagonPlayerManager>().UpdateMission(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Mission);
                StrangeIocUtils.GetInstance<HexagonMissionManager>().SetGoalValue();
            }
        });
        //---------------------------------------------------
        Debug.Log($"playerData == {playerData}");
        // The goal value of the player's current mission is used twice: once for the goal cell and
        // once as the StartMission payload.
        SetGoalNum(StrangeIocUtils.GetInstance<GameDefManager>().GetMissionDefById(playerData.Mission).GoalValue);
        SetScore(playerData.Score);
        SetBestScore(playerData.BestScore);
        SetCoin(playerData.Coin);
        SetBeginLevel(playerData.Level);
        SetEndLevel(playerData.NextLevel);
        SetExpRate(playerData.ExpRate());
        SetHammerCount(playerData.HammerCount);
        SetChangeItemCount(playerData.ChangeItemCount);
        StrangeIocUtils.GetInstance<HexagonMissionManager>().dispatcher.Dispatch(HexagonMissionTypeEvent.StartMission,
        StrangeIocUtils.GetInstance<GameDefManager>().GetMissionDefById(playerData.Mission).GoalValue);
        // Gives the factory the CellGroup transform, under which it places the groups that
        // BuildCellGroup creates.
        StrangeIocUtils.GetInstance<HexagonViewFactory>().SetCellGroup(CellGroup.transform);
        //-----------------------------帮助-----------------------------------
        ShowHelpPrefab();
        ChangeBtn(false);
        GetSlots();
        // Tapping the "Bg" child tells the bottom bar to toggle through GameManager's dispatcher.
        transform.Find("Bg").gameObject.GetComponent<Button>().onClick.AddListener(()=>
        {
            //向底部发送开关
            StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(Events.BottomChange, true);
        });
        ExchangeIcon.GetComponent<RedGift.ExchangeIcon>().Init();
        canvasR = GameObject.Find("CanvasUI").GetComponent<RectTransform>();
        CellDataHexagonMapManager.InitCheckPlaceParameter();
    }

    /// <summary>
    /// Hands every active Slot under this view, in hierarchy order, to CellDataHexagonMapManager as
    /// its slot list.
    /// </summary>
    private void GetSlots()
    {
        CellDataHexagonMapManager.InitSlots(GetComponentsInChildren<Slot>().ToList());
    }

    /// <summary>
    /// Runs Init on each active RowView; Init and ReStartGame call it before any cells are placed.
    /// </summary>
    private void InitSlots()
    {

        foreach (var r in GetComponentsInChildren<RowView>())
        {
            r.Init();
        }
    }
    
    /// <summary>
    /// Only CellViews under Table are destroyed; other CellViews in the view are left alone.
    /// </summary>
    public void DestroyHexagonCellViews()
    {
        foreach (var cell in Table.GetComponentsInChildren<CellView>())
        {
            cell.Destroy();
        }
    }


    //--------------------------------------------------
    public void ReStartGame(SortedDictionary<int, List<HexagonData<CellData>>> map,
                            HexagonPlayerData playerData,HexagonMissionData missionData,
                            Action FailedAction = null)
    {
        DestroyHexagonCellViews();
        //地图清空。插槽清空。RowView初始化。
        CellDataHexagonMapManager.ClearMapData();
        InitSlots();
        if (map != null)
        {
            CellDataHexagonMapManager.UpdateMapNum(map);
            foreach (var slot in Table.GetComponentsInChildren<Slot>())
            {
                slot.InsitiateCellView();
            }
        }
        RefreshUI(playerData, missionData);
        // A FailedAction replaces the usual new cell group, so a caller that passes one decides
        // what appears next.
        if (FailedAction != null)
        {
            FailedAction.Invoke();
        }
        else
        {
            CreateCellGroup();
        }
        GoalCell.gameObject.SetActive(true);
        GoalCell.transform.parent.GetComponent<Image>().enabled = true;
        // With the GM flag on, _MaxValue goes back to the id of the first mission definition.
        if (HexagonSetup._isGMOpen)
        {
            HexagonSetup._MaxValue = StrangeIocUtils.GetInstance<GameDefManager>().GetAllMissionDef().First().id;
        }
    }


    public void CreateCellGroup()
    {
        StrangeIocUtils.GetInstance<HexagonViewFactory>().BuildCellGroup(true);
    }
    //——————————————————界面信息重写———————————————————
    public void RefreshUI(HexagonPlayerData playerData, HexagonMissionData missionData)
    {
        if (playerData != null)
            {
                MissionDef defdata = StrangeIocUtils.GetInstance<GameDefManager>().GetMissionDefById(playerData.Mission);
                if (defdata != null)
                {
                    SetGoalNum(defdata.GoalValue);
                }
            }
        else
            {
                SetGoalNum(StrangeIocUtils.GetInstance<GameDefManager>().GetAllMissionDef().First().GoalValue);
                return;
            }
            SetCoin(playerData.Coin);
            SetBeginLevel(playerData.Level);
            SetEndLevel(playerData.NextLevel);
            SetExpRate(playerData.ExpRate());
            SetScore(playerData.Score);
            SetBestScore(playerData.BestScore);
    }

    private void SetSkinId(int skinId)
    {
    }
    /// <summary>
    /// Only the displayed number changes; the num field is left as it was.
    /// </summary>
    public void SetGoalNum(int num)
    {
        //GoalCell中的CellView类
        GoalCell.GetComponent<CellView>().SetNumber(num, true);
    }

    /// <summary>
    /// Plays the goal-reached sequence when a cell view sits at GoalPos; otherwise only
    /// GoalCell.num is updated. copyCat is the board cell's own GameObject, moved two parents up,
    /// not a clone. It flies toward the goal for 1.5 s while scaling to 2, pops to 2.2 in 0.4 s,
    /// snaps onto GoalCell in 0.2 s under the mask, and then either clears the board or ends the
    /// level, depending on GoalValue.
    /// </summary>
    public void SetGoalNum(AccessMission accessMission)
    {
        // GoalPos is a float pair truncated to ints to index the hexagon map.
        var endHexagon = HexagonMapManager<CellData>.GetHexagonData((int)accessMission.GoalPos.x, (int)accessMission.GoalPos.y).data.cellView;
        // On the last mission the RedGiftAccept child of the object named RedGift is scaled to
        // zero.
        if (accessMission.IsLastMission)
        {
            GameObject redGiftBtn = GameObject.Find("RedGift");
            if (redGiftBtn != null)
            {
                redGiftBtn.transform.Find("RedGiftAccept").localScale = Vector3.zero;
            }
        }

        if (endHexagon != null)
        {
            AccessGoalManager.ResetGoalPos();

            if (accessMission.IsLevelUp)
            {
                AccessGoalManager.ResetLevelUp();
            }

            // When the reached cell carries the ad airplane, the plane state is cleared in
            // GameManager, the airplane image is hidden and
            // HexagonGameMediator.AirPlaneTimeCheckPass is set.
            if (endHexagon.AirPlaneClickOn)
            {
                GameManager.AdPlaneIsOn = false;
                if (GameManager.AdPlaneButton != null)
                {
                    GameManager.AdPlaneButton.enabled = false;
                }
                GameManager.AdPlaneButton = null;
                endHexagon._airplaneImage.gameObject.SetActive(false);
                int returnTime = StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt(1402);
                Debug.LogFormat("为广告飞机时间检测回复时间",returnTime);
                HexagonGameMediator.AirPlaneTimeCheckPass = true;
            }

            // The ad-plane button stays disabled during the animation; each ending branch below
            // turns it back on.
            if (GameManager.AdPlaneButton != null)
            {
                GameManager.AdPlaneButton.enabled = false;
            }
            // The goal value is updated and the player saved before any tween starts, so the saved
            // state does not wait for the animation.
            StrangeIocUtils.GetInstance<HexagonMissionManager>().SetGoalValue();
            StrangeIocUtils.GetInstance<HexagonPlayerManager>().SavePlayer();
            //UI动画运动
            var copyCat = endHexagon.gameObject;
            copyCat.transform.SetParent(endHexagon.transform.parent.parent);
            // Pulling z back by 100 keeps the flying cell in front of the board while it travels.
            copyCat.transform.position = new Vector3(endHexagon.transform.position.x, endHexagon.transform.position.y, endHexagon.transform.position.z - 100);
            copyCat.transform.localScale = endHexagon.transform.localScale;

            //向上移动
            var subDisY = GoalCell.transform.position.y - copyCat.transform.position.y;
            var subDisX = GoalCell.transform.position.x - copyCat.transform.position.x;

            var toGoalMidX = subDisX > 0 ? copyCat.transform.position.x + subDisX * 0.5f - 30 :
                            copyCat.transform.position.x - Mathf.Abs(subDisX) * 0.5f + 30;
            // Only path[2] is used as the move target. It lands within 150 units of GoalCell on
            // the side the cell came from: when the goal is to the right (subDisX > 0), the x
            // offset is in [-150, 0), otherwise in [0, 150). The y offset is in [-150, 150).
            var path = new[] {
                                 copyCat.transform.position,
                                 new Vector3(toGoalMidX, copyCat.transform.position.y + subDisY * 0.75f,GoalCell.transform.position.z - 100)
                                 ,new Vector3(GoalCell.transform.position.x + (subDisX > 0 ? UnityEngine.Random.Range(-150,0) : UnityEngine.Random.Range(0,150)),
                                 GoalCell.transform.position.y + UnityEngine.Random.Range(-150,150),
                                 GoalCell.transform.position.z - 100)
                             };
            copyCat.transform.DOScale( 2f,1);
            copyCat.transform.DOMove(path[2], 1.5f).SetEase(Ease.OutSine).OnComplete(()=>
            {
                //放大再变小

                copyCat.transform.DOScale(2.2f, 0.4f).SetEase(Ease.OutBack)
             .OnComplete(() =>
             {
                 // The mask goes up just before the snap onto the goal; every ending branch calls
                 // HideMask.
                 ShowMask();
                 copyCat.transform.DOMove(new Vector3(GoalCell.transform.position.x,
                                                       GoalCell.transform.position.y,
                                                       GoalCell.transform.position.z - 100)
                                                       , 0.2f);
                 copyCat.transform.DOScale(GoalCell.transform.localScale, 0.2f).SetEase(Ease.OutBack)
                     .OnComplete(() =>
                     {
                         // GoalCell is hidden while the hebingJieshu effect (destroyed after 1 s)
                         // and the BoomEffect (destroyed after 2 s) play at its frame.
                         GoalCell.transform.parent.GetComponent<Image>().enabled = false;
                         GoalCell.gameObject.SetActive(false);
                         GameObject endEffect = Instantiate(Resources.Load("Prefabs/Hexagon/hebingJieshu")) as GameObject;
                         endEffect.transform.SetParent(GoalCell.transform.parent);
                         endEffect.transform.localPosition = new Vector3(0, 0, -200);
                         endEffect.transform.localScale = new Vector3(250, 250, 250);
                         endEffect.transform.localEulerAngles = new Vector3(90, 0, 0);
                         GameObject.Destroy(endEffect, 1);
                         // The burst colour comes from the reward definition for the reached
                         // cell's number, parsed as an HTML colour with a leading '#'.
                         RewardDef rewardDef = StrangeIocUtils.GetInstance<GameDefManager>().GetRewardById(endHexagon.num);
                         ColorUtility.TryParseHtmlString(("#" + rewardDef.color), out var color);

                         GameObject boomEffect = Instantiate(Resources.Load("Prefabs/Hexagon/BoomEffect")) as GameObject;
                         boomEffect.transform.SetParent(GoalCell.transform.parent);
                         boomEffect.transform.localScale = Vector3.one;
                         boomEffect.transform.localPosition = new Vector3(0, 0, -200);
                         boomEffect.transform.eulerAngles = new Vector3(-75, 0, 0);
                         boomEffect.transform.GetChild(0).GetComponent<Renderer>().material.SetColor("Albedo", color);
                         boomEffect.transform.GetChild(0).GetComponent<Renderer>().material.color = color;
                         GameObject.Destroy(boomEffect, 2f);
                         // A nonzero GoalValue takes the board-reset path. Zero re-enables the ad
                         // plane, removes the mask and, on the last mission, dispatches
                         // GameAccessRestart.
                         if (accessMission.GoalValue != 0)
                         {
                             MMVibrationManager.TransientHaptic(0.5f, 0.05f);
                             GoalCell.gameObject.SetActive(false);
                             // The reached cell's view is destroyed and its map entry at GoalPos
                             // cleared before the remaining cells are counted.
                             copyCat.GetComponent<CellView>().Destroy();
                             CellDataHexagonMapManager.ClearCellData((int)accessMission.GoalPos.x, (int)accessMission.GoalPos.y);
                             var allCell = CellDataHexagonMapManager.GetAllCellView();
                             // With nothing left on the board, only the overlay pulses for 1.5 s
                             // before the goal pops back with GoalValue. The overlay then finishes
                             // its 2 s fade, which removes the mask.
                             if (allCell.Count == 0)
                             {
                                 var HammerSelectBgPrefab = Instantiate(Resources.Load("Prefabs/Hexagon/HammerBGPrefab")) as GameObject;
                                 HammerSelectBgPrefab.transform.SetParent(transform);
                                 HammerSelectBgPrefab.transform.localScale = Vector3.one;
                                 HammerSelectBgPrefab.transform.localPosition = new Vector3(0, 42, 0);
                                 HammerSelectBgPrefab.transform.DOScale(1.05f, 1.5f).OnComplete(() =>
                                 {
                                     GoalCell.gameObject.SetActive(true);
                                     GoalCell.transform.parent.GetComponent<Image>().enabled = true;
                                     GoalCell.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                                     GoalCell.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
                                     GoalCell.GetComponent<CellView>().SetNumber(accessMission.GoalValue, true);

                                     var goalEffect = Instantiate(Resources.Load("Prefabs/Hexagon/hebingJieshu")) as GameObject;
                                     goalEffect.transform.SetParent(GoalCell.transform.parent);
                                     goalEffect.transform.localPosition = new Vector3(0, 0, -200);
                                     goalEffect.transform.localScale = new Vector3(250, 250, 250);
                                     goalEffect.transform.localEulerAngles = new Vector3(90, 0, 0);
                                     GameObject.Destroy(goalEffect, 1);

                                 });
                                 if (GameManager.AdPlaneButton != null)
                                 {
                                     GameManager.AdPlaneButton.enabled = true;
                                 }
                                 HammerSelectBgPrefab.transform.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0.2f), 2).OnComplete(() =>
                                 {
                                     HideMask();
                                     Destroy(HammerSelectBgPrefab);
                                 });
                             }
                             else
                             {
                                 // The first cell's Model scale serves as the resting scale that
                                 // every cell shrinks back to.
                                 var totalScale = allCell[0].Model.localScale;
                                 foreach (var cell in allCell)
                                 {
                                     // Each cell grows by a random whole amount in [-200, 2000) on
                                     // every axis. With a resting scale of 100 and a boost of 500,
                                     // it grows to 600 in 0.3 s, spins, and shrinks back to 100
                                     // over 0.6 s.
                                     var scaleBoost = UnityEngine.Random.Range(-200, 2000);
                                     cell.transform.DOLocalMoveZ(UnityEngine.Random.Range(-80, -60), 0.1f);
                                     cell.Model.DOScale(new Vector3(totalScale.x + scaleBoost, totalScale.y + scaleBoost, totalScale.z + scaleBoost), 0.3f).OnComplete(() =>
                                     {
                                         GameObject puff = Instantiate(Resources.Load("Prefabs/Hexagon/fasan")) as GameObject;
                                         puff.transform.SetParent(cell.transform);
                                         puff.transform.position = new Vector3(cell.transform.position.x, cell.transform.position.y, cell.transform.position.z - 50);
                                         puff.transform.localScale = new Vector3(300, 300, 300);
                                         puff.transform.localEulerAngles = new Vector3(90, 0, 0);
                                         GameObject.Destroy(puff, 1);
                                         // The spin is two incremental 360° turns of 0.25 s;
                                         // temoporaryTween keeps it so the 0.6 s shrink can kill
                                         // it afterward.
                                         cell.temoporaryTween = cell.Model.DOLocalRotate(new Vector3(cell.Model.localEulerAngles.x + 360, cell.Model.localEulerAngles.y, cell.Model.localEulerAngles.z), 0.25f, RotateMode.FastBeyond360)
                                         .SetEase(Ease.Linear).SetLoops(2, LoopType.Incremental);
                                         cell.Model.DOScale(totalScale, 0.6f).OnComplete(() =>
                                         {
                                             // Any Rigidbody2D on the cell is removed before its
                                             // transform, Bg rotation, number and model are reset.
                                             if (cell.transform.GetComponent<Rigidbody2D>() != null)
                                             {
                                                 Destroy(cell.transform.GetComponent<Rigidbody2D>());
                                             }

                                             cell.temoporaryTween.Kill();
                                             cell.temoporaryTween = null;
                                             cell.transform.localEulerAngles = Vector3.zero;
                                             cell.transform.localPosition = Vector3.zero;
                                             cell.transform.Find("Bg").localEulerAngles = Vector3.zero;
                                             cell.SetNumber(cell.num, false);
                                             cell.ResetModel(true);
                                         });
                                     });
                                 }

                                 var HammerSelectBgPrefab = Instantiate(Resources.Load("Prefabs/Hexagon/HammerBGPrefab")) as GameObject;
                                 HammerSelectBgPrefab.transform.SetParent(transform);
                                 HammerSelectBgPrefab.transform.localScale = Vector3.one;
                                 HammerSelectBgPrefab.transform.localPosition = new Vector3(0, 42, 0);
                                 HammerSelectBgPrefab.transform.DOScale(1.05f, 1.5f).OnComplete(() =>
                                 {
                                     GoalCell.gameObject.SetActive(true);
                                     GoalCell.transform.parent.GetComponent<Image>().enabled = true;
                                     GoalCell.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                                     GoalCell.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack);
                                     // On the last mission the new goal comes from the player's
                                     // current mission definition instead of
                                     // accessMission.GoalValue.
                                     if (accessMission.IsLastMission)
                                     {
                                         int mission = StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Mission;
                                         Debug.LogError("mission = " + mission);
                                         GoalCell.GetComponent<CellView>().SetNumber(StrangeIocUtils.GetInstance<GameDefManager>().GetMissionDefById(mission).GoalValue, true);
                                     }
                                     else
                                     {
                                         GoalCell.GetComponent<CellView>().SetNumber(accessMission.GoalValue, true);
                                     }

                                     var goalEffect = Instantiate(Resources.Load("Prefabs/Hexagon/hebingJieshu")) as GameObject;
                                     goalEffect.transform.SetParent(GoalCell.transform.parent);
                                     goalEffect.transform.localPosition = new Vector3(0, 0, -200);
                                     goalEffect.transform.localScale = new Vector3(250, 250, 250);
                                     goalEffect.transform.localEulerAngles = new Vector3(90, 0, 0);
                                     GameObject.Destroy(goalEffect, 1);
                                     // The cell positions are zeroed at 1.5 s and again at 2 s,
                                     // after the earlier DOLocalMoveZ moved them forward.
                                     foreach (var cell in allCell)
                                     {
                                         cell.transform.localPosition = Vector3.zero;
                                     }
                                 });
                                 //------------------------------------
                                 HammerSelectBgPrefab.transform.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0.2f), 2).OnComplete(() =>
                                 {
                                     foreach (var cell in allCell)
                                     {
                                         cell.transform.localPosition = Vector3.zero;
                                     }

                                     if (GameManager.AdPlaneButton != null)
                                     {
                                         GameManager.AdPlaneButton.enabled = true;
                                     }
                                     HideMask();
                                     Destroy(HammerSelectBgPrefab);


                                 });
                             }
                         }
                         else
                         {
                             if (GameManager.AdPlaneButton != null)
                             {
                                 GameManager.AdPlaneButton.enabled = true;
                             }
                             HideMask();
                             if (accessMission.IsLastMission)
                             {
                                 Debug.Log("最后一关");
                                 StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.GameAccessRestart);
                             }
                         }
                         // The Access sound plays in both branches. Except on the last mission,
                         // the in-level merge state is also reset through GameManager.
                         AudioPlayer.Instance.PlayAudio(AudioClipName.Access);
                         if (!(accessMission.IsLastMission))
                         {
                             Debug.Log("不是最后一关");
                             StrangeIocUtils.GetInstance<GameManager>().ResetMerageInLevelOrAcessGoal(false);
                         }
                     });
             });
            });
        }
        else
        {
            // No cell view at GoalPos: the goal number is stored without animation or save.
            GoalCell.GetComponent<CellView>().num = accessMission.GoalValue;
        }
    }


    /// <summary>
    /// Sets isPlayingAddOut before the interstitial shows, so the focus regained after the ad is
    /// not reported as a return to the game.
    /// </summary>
    public void PlayXPing()
    {

        isPlayingAddOut = true;
        adsService.ShowInterstitialAd(EventSource.RedGiftGiveUp, () => { });
    }

    /// <summary>
    /// Static, so every instance and OnApplicationFocus see the same flag; the next focus gain
    /// clears it.
    /// </summary>
    public static bool isPlayingAddOut = false;

    /// <summary>
    /// Any value is shown through string.Format("{0}"); SetScore and SetBestScore do the same.
    /// </summary>
    public void SetCoin(object value)
    {
        CoinText.text = string.Format("{0}", value);
    }

    public void SetScore(object value)
    {
        ScoreText.text = string.Format("{0}", value);
    }

    public void SetBestScore(object value)
    {
        BestScoreText.text = string.Format("{0}", value);
    }

    /// <summary>
    /// 设置第一个等级
    /// </summary>
    /// <param name="value"></param>
    public void SetBeginLevel(object value)
    {
        SetLevelValue(BeginLevelText, value);
    }

    /// <summary>
    /// 设置第二个等级
    /// </summary>
    public void SetEndLevel(object value)
    {
        SetLevelValue(EndLevelText, value);
    }

    public void SetExpRate(float value)
    {
        ProgressBar.value = value;
    }

    /// <summary>
    /// Reads the count from PlayerData.HammerCount rather than from value. The button's second
    /// child holds a count label (child 0) and an alternative (child 1): a count of 3 shows "X3",
    /// and 0 or less shows the alternative instead.
    /// </summary>
    public void SetHammerCount(object value)
    {
        if (StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.HammerCount <= 0)
        {
            HammerButton.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
            HammerButton.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            HammerButton.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            HammerButton.transform.GetChild(1).GetChild(0).GetComponent<Text>().text =
               "X" + StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.HammerCount;
            HammerButton.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);

        }
    }
    /// <summary>
    /// Same layout and rule as SetHammerCount, driven by PlayerData.ChangeItemCount.
    /// </summary>
    public void SetChangeItemCount(object value)
    {
        if (StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.ChangeItemCount <= 0)
        {
            RefreshButton.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
            RefreshButton.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);

        }
        else
        {
            RefreshButton.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            RefreshButton.transform.GetChild(1).GetChild(0).GetComponent<Text>().text =
              "X" + StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.ChangeItemCount;
            RefreshButton.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Shrinks longer level strings so they fit. One or two characters keep scale 1, three give
    /// 0.7, four or five give 0.6, and six or more give 0.4. For example, "1234" is drawn at 0.6. A
    /// destroyed or unassigned Text returns early.
    /// </summary>
    private void SetLevelValue(Text textObj, object value)
    {
        if (!textObj)
        {
            return;
        }
        int length = value.ToString()
            .Length;
        float scale = 1f;
        if (length >= 6)
        {
            scale = 0.4f;
        }
        else if (length > 5)
        {
            scale = 0.5f;
        }
        else if (length > 3)
        {
            scale = 0.6f;
        }
        else if (length > 2)
        {
            scale = 0.7f;
        }
        textObj.text = string.Format("{0}", value);
        textObj.transform.localScale = Vector3.one * scale;
    }
    public void SetSpawnCellGroup(GameObject groupObject)
    {
    }

    private void OnRefreshButtonClick()
    {
    }


    private void OnBuildChessButtonClick()
    {
    }


    private Vector2 GetCellPos(int rowIndex, int colIndex)
    {
        return Vector2.zero * new Vector2(50, 50);
    }
    private void UpdateVisuals()
    {
    }

    /// <summary>
    /// The flag is passed straight to the level-up popup's ShowPage.
    /// </summary>
    public void ShowUpdatePanel(bool isAccessGoal)
    {
        Debug.LogFormat("表进等待升级");
        ((HexagonLevelUpView)StrangeIocUtils
                .GetInstance<PopupMediator>()
                .OpenPanel(PanelKeys.LevelUp))
                .ShowPage(isAccessGoal);
    }
    public void ShowGameOverPanel()
    {
        ((HexagonGameOverView)StrangeIocUtils
               .GetInstance<PopupMediator>()
               .OpenPanel(PanelKeys.HexagonGameOver))
               .ShowPage();
    }
    /// <summary>
    /// The restart panel is shown by an event, not through PopupMediator.
    /// </summary>
    private void ShowRestartPanel()
    {
        eventDispatcher.Dispatch(HexagonRestartGamePanelView.Event.SHOW);
    }
    /// <summary>
    /// Set when focus is lost and cleared on the next focus gain, so ReturnGame can only follow a
    /// previous loss.
    /// </summary>
    private bool firstForcus = false;
    /// <summary>
    /// Losing focus dispatches ExitGame and arms firstForcus. On regaining it, ReturnGame fires
    /// only if no interstitial (isPlayingAddOut) and no video ad is running. Otherwise
    /// isPlayingAddOut is reset. For example, after PlayXPing the ad's focus loss sends ExitGame,
    /// and the return only clears the flag.
    /// </summary>
    private void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            Debug.LogFormat("獲得焦点--{0}，--{1}", isPlayingAddOut, firstForcus);
            if (firstForcus)
            {
                Debug.LogError("firstForcus");
                if (!isPlayingAddOut && !adsService.IsVideoAdPlaying())
                {
                    Debug.LogError("!isPlayingAddOut");
                    StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.ReturnGame);
                }
                else
                {
                    isPlayingAddOut = false;
                }
            }
            firstForcus = false;
        }
        else
        {
            Debug.LogError("失去焦点");
            firstForcus = true;
            StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.ExitGame);
        }
    }

    /// <summary>
    /// A times value of 0 returns at once and never invokes the callback. Otherwise times picks
    /// merageAgainSprites[times - 1], so 1 uses the first sprite. The sequence scales in (0.3 s),
    /// rises to the marker's y (0.3 s), waits 0.5 s and shrinks (0.3 s), then puts both objects
    /// back under _tipsParent and calls animationCallBack after about 1.4 s.
    /// </summary>
    public void PopTips(int times, Action animationCallBack)
    {
        if (times == 0)
        {
            return;
        }
        Transform _panelMianRoot = GameObject.Find("UIRoot").transform;
        MerageAgainTips.gameObject.SetActive(true);
        MerageAgainTips.gameObject.transform.localScale = Vector3.zero;
        MerageAgainTips.transform.localPosition = new Vector3(MerageAgainTips.transform.localPosition.x, MerageAgainTips.transform.localPosition.y, -300);
        // Moved under UIRoot so the tip draws above the panel's own children during the animation.
        MerageAgainTips.transform.SetParent(_panelMianRoot);
        MerageAgainDissparedPos.transform.SetParent(_panelMianRoot);
        MerageAgainTips.texture = HexagonSetup.instance.merageAgainSprites[times - 1];
        Sequence sequence = DOTween.Sequence();
        sequence.Append(MerageAgainTips.transform.DOScale(1f, 0.3f));
        sequence.Append(MerageAgainTips.transform.GetComponent<RectTransform>()
            .DOAnchorPosY(MerageAgainDissparedPos.transform.GetComponent<RectTransform>().anchoredPosition.y, 0.3f));
        sequence.AppendInterval(0.5f);
        sequence.Append(MerageAgainTips.transform.DOScale(Vector3.zero, 0.3f));
        sequence.AppendCallback(() =>
        {
            MerageAgainTips.transform.SetParent(_tipsParent);
            MerageAgainTips.transform.GetComponent<RectTransform>().anchoredPosition = MerageAgainTipsOriginalPos;
            MerageAgainDissparedPos.transform.SetParent(_tipsParent);
            MerageAgainTips.gameObject.SetActive(false);
            animationCallBack.Invoke();
        });
    }

    public GameObject HelpPrefab;

    /// <summary>
    /// Creates the help object only once; while HelpPrefab is set, later calls do nothing. Its
    /// second child bobs down 20 units every 1.5 s until DestroyHandPrefab removes it.
    /// </summary>
    public void ShowHelpPrefab()
    {
        if (HelpPrefab != null)
        {
            return;
        }
        HelpPrefab = Instantiate(Resources.Load("Prefabs/Hexagon/HelpPrefab")) as GameObject;
        HelpPrefab.transform.SetParent(transform);
        HelpPrefab.transform.localPosition = new Vector3(0, 0, -200);
        HelpPrefab.transform.localScale = Vector3.one;
        HelpPrefab.transform.localEulerAngles = Vector3.zero;
        HelpPrefab.transform.GetChild(1).DOLocalMoveY(-20, 1.5f).SetLoops(-1, LoopType.Restart);
    }

    public void DestroyHandPrefab()
    {
        if (HelpPrefab != null)
        {
            Destroy(HelpPrefab);
            HelpPrefab = null;
        }
    }

    /// <summary>
    /// Shakes Chessboard and Bg through the same ten random offsets with linear moves. The ranges
    /// shrink by 1 per step, from ±15/±12 at the first step to ±6/±3 at the last. Step durations
    /// start in [0.05, 0.07] and drift down by 0.002 per step. The board settles at (0, 10, 0),
    /// matching HideMask, and the background at the origin. One haptic pulse fires when the shake
    /// starts.
    /// </summary>
    public void vibratesDG()
    {
        Transform chessboard = transform.Find("Chessboard");
        Transform BG = transform.Find("Bg");
        List<Vector3> positions = new List<Vector3>();
        int rangeX = 15;
        int rangeY = 12;
        for (int i = 0; i < 10; i++)
        {
            positions.Add(new Vector3(UnityEngine.Random.Range(-rangeX, rangeX), UnityEngine.Random.Range(-rangeY, rangeY), 0));
            rangeX -= 1;
            rangeY -= 1;
        }

        List<float> times = new List<float>();
        float t = 0.05f;
        for (int i = 0; i < 10; i++)
        {
            times.Add(UnityEngine.Random.Range(t, t + 0.02f));
            t -= 0.002f;
        }

        Sequence sequence = DOTween.Sequence();
        sequence.Append(chessboard.DOLocalMove(positions[0], times[0]).SetEase(Ease.Linear));
        sequence.Append(chessboard.DOLocalMove(positions[1], times[1]).SetEase(Ease.Linear));
        sequence.Append(chessboard.DOLocalMove(positions[2], times[2]).SetEase(Ease.Linear));
        sequence.Append(chessboard.DOLocalMove(positions[3], times[3]).SetEase(Ease.Linear));
        sequence.Append(chessboard.DOLocalMove(positions[4], times[4]).SetEase(Ease.Linear));
        sequence.Append(chessboard.DOLocalMove(positions[5], times[5]).SetEase(Ease.Linear));
        sequence.Append(chessboard.DOLocalMove(positions[6], times[6]).SetEase(Ease.Linear));
        sequence.Append(chessboard.DOLocalMove(positions[7], times[7]).SetEase(Ease.Linear));
        sequence.Append(chessboard.DOLocalMove(positions[8], times[8]).SetEase(Ease.Linear));
        sequence.Append(chessboard.DOLocalMove(positions[9], times[9]).SetEase(Ease.Linear));
        sequence.Append(chessboard.DOLocalMove(new Vector3(0, 10, 0), 0.1f));
        Sequence sequence2 = DOTween.Sequence();
        sequence2.Append(BG.DOLocalMove(positions[0], times[0]).SetEase(Ease.Linear));
        sequence2.Append(BG.DOLocalMove(positions[1], times[1]).SetEase(Ease.Linear));
        sequence2.Append(BG.DOLocalMove(positions[2], times[2]).SetEase(Ease.Linear));
        sequence2.Append(BG.DOLocalMove(positions[3], times[3]).SetEase(Ease.Linear));
        sequence2.Append(BG.DOLocalMove(positions[4], times[4]).SetEase(Ease.Linear));
        sequence2.Append(BG.DOLocalMove(positions[5], times[5]).SetEase(Ease.Linear));
        sequence2.Append(BG.DOLocalMove(positions[6], times[6]).SetEase(Ease.Linear));
        sequence2.Append(BG.DOLocalMove(positions[7], times[7]).SetEase(Ease.Linear));
        sequence2.Append(BG.DOLocalMove(positions[8], times[8]).SetEase(Ease.Linear));
        sequence2.Append(BG.DOLocalMove(positions[9], times[9]).SetEase(Ease.Linear));
        sequence2.Append(BG.DOLocalMove(Vector3.zero, 0.1f));
        MMVibrationManager.TransientHaptic(0.5f, 0.05f);
    }

    //-------------------------------------锤子炸弹方法----------------------------------------
    public void HammerFunctionStart()
    {
        HammerSelecting = true;
        //生成背景图标
        HammerSelectBgPrefab = Instantiate(Resources.Load("Prefabs/Hexagon/HammerBGPrefab")) as GameObject;
        HammerSelectBgPrefab.transform.SetParent(transform);
        HammerSelectBgPrefab.transform.localScale = Vector3.one;
        HammerSelectBgPrefab.transform.localPosition = new Vector3(0, 42, 0);
        ShowMask();
        //无限循环动画
        HammerSelectBgPrefab.transform.DOScale(1.05f, 2).SetLoops(-1, LoopType.Yoyo);
        HammerSelectBgPrefab.transform.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0.2f), 2f).SetLoops(-1, LoopType.Yoyo);
        HammerSelectBgPrefab.GetComponent<Image>().raycastTarget = false;

        HammerButton.transform.Find("cancelBtn").gameObject.SetActive(true);
        HammerButton.transform.Find("countBg").gameObject.SetActive(false);
        //锤子按钮到最后
        HammerButton.transform.parent.SetAsLastSibling();
        HammerSelectBgPrefab.transform.SetAsLastSibling();
        Transform cellTable = transform.Find("Chessboard/Table");
        HammerNoticeBg = Instantiate(Resources.Load("Prefabs/Hexagon/HammerNotice")) as GameObject;
        HammerNoticeBg.transform.SetParent(transform);
        HammerNoticeBg.transform.localScale = Vector3.one;
        HammerNoticeBg.transform.localPosition = new Vector3(0, -375, -150);
        foreach (var cell in cellTable.GetComponentsInChildren<CellView>())
        {
            cell.addClickFunction();
        }
    }

    /// <summary>
    /// Leaves hammer mode. A null cellPressed means a cancel, which adds one hammer back before the
    /// count is redrawn. Every cell under Chessboard/Table then has its hammer click removed, with
    /// cellPressed passed in.
    /// </summary>
    public void HammerFunctionEnd(CellView cellPressed)
    {
        HammerSelecting = false;
        HammerButton.transform.Find("cancelBtn").gameObject.SetActive(false);
        HammerButton.transform.Find("countBg").gameObject.SetActive(true);
        HideMask();
        Transform cellTable = transform.Find("Chessboard/Table");
        if (HammerSelectBgPrefab != null)
        {
            HammerSelectBgPrefab.gameObject.SetActive(false);
            Destroy(HammerSelectBgPrefab);
            HammerSelectBgPrefab = null;
        }

        if (HammerNoticeBg != null)
        {
            HammerNoticeBg.gameObject.SetActive(false);
            Destroy(HammerNoticeBg);
            HammerNoticeBg = null;
        }
        if (cellPressed == null)
        { 
            StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.HammerCount += 1;
        }
        SetHammerCount(0);

        foreach (var cell in cellTable.GetComponentsInChildren<CellView>())
        {
            cell.removeClickFunciton(cellPressed);
        }
    }
    private bool curneedHammer = false;
    /// <summary>
    /// needHammer shows the hammer and refresh buttons and hides the red-gift group (exchange icon,
    /// full-level, red-gift and wheel buttons); false does the opposite. The red-gift group is left
    /// untouched while disRedGift is in force. The last request is kept for ShowRedGift.
    /// </summary>
    public void ChangeBtn(bool needHammer)
    {
        curneedHammer = needHammer;
        HammerButton.gameObject.SetActive(needHammer);
        RefreshButton.gameObject.SetActive(needHammer);
        if (!isDisRedGift)
        {
            if (needHammer)
            {
                ExchangeIcon.GetComponent<RedGift.ExchangeIcon>().onShow();
            }
            else
            {
                ExchangeIcon.GetComponent<RedGift.ExchangeIcon>().onHide();
            }
            FullLevelButton.gameObject.SetActive(!needHammer);
            RedGiftButton.gameObject.SetActive(!needHammer);
            WheelButton.gameObject.SetActive(!needHammer);
        }
    }

    /// <summary>
    /// Set by disRedGift and cleared by ShowRedGift; while true, ChangeBtn only changes the hammer
    /// and refresh buttons.
    /// </summary>
    bool isDisRedGift = false;
    public void disRedGift()
    {
        isDisRedGift = true;
        ExchangeIcon.GetComponent<RedGift.ExchangeIcon>().onHide();
        FullLevelButton.gameObject.SetActive(false);
        RedGiftButton.gameObject.SetActive(false);
        WheelButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the block and reapplies the last ChangeBtn choice, so the red-gift group reappears
    /// only when hammer mode was not requested.
    /// </summary>
    public void ShowRedGift()
    {
        isDisRedGift = false;
        ChangeBtn(curneedHammer);
    }
    /// <summary>
    /// Each call instantiates a new mask and places it last, then moves Chessboard after it so the
    /// board draws above the mask, pulled forward to z -50. The children of the object named
    /// RedGift are scaled to zero while the mask is up.
    /// </summary>
    public void ShowMask()
    {
        //锤子预制体改为背景遮罩
        GameMask = Instantiate(Resources.Load("Prefabs/Hexagon/HexagonGamemask")) as GameObject;
        GameMask.transform.SetParent(transform);
        GameMask.transform.localPosition = new Vector3(0, 0, -50);
        GameMask.transform.SetAsLastSibling();
        transform.Find("Chessboard").SetAsLastSibling();
        transform.Find("Chessboard").transform.localPosition = new Vector3(0, 10, -50);
        if (GameObject.Find("RedGift") != null)
        {
            Transform goRedGift = GameObject.Find("RedGift").transform;
            for (int i = 0; i < goRedGift.childCount; i++)
            {
                goRedGift.GetChild(i).localScale = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Undoes ShowMask: it restores the RedGift children's scale, puts the board back at (0, 10,
    /// 0), destroys the mask and moves BottomCenter to the front.
    /// </summary>
    public void HideMask()
    {
        if (GameObject.Find("RedGift") != null)
        {
            Transform goRedGift = GameObject.Find("RedGift").transform;
            for (int i = 0; i < goRedGift.childCount; i++)
            {
                goRedGift.GetChild(i).localScale = Vector3.one;
            }
        }
        transform.Find("Chessboard").transform.localPosition = new Vector3(0, 10, 0);
        if (GameMask != null)
        {
            Destroy(GameMask);
        }

        transform.Find("BottomCenter").SetAsLastSibling();
        GameMask = null;
    }

    /// <summary>
    /// Quitting sends the same ExitGame event as losing focus.
    /// </summary>
    private void OnApplicationQuit()
    {
        StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.ExitGame);
    }

    protected override void OnOpen()
    {
        UpdataRedCheck();
    }

    /// <summary>
    /// When RedGiftManager.isShowGift is false the red-gift group is hidden and locked; otherwise
    /// the lock is lifted and the last button layout restored.
    /// </summary>
    public void UpdataRedCheck()
    {
        if (!RedGiftManager.isShowGift)
        {
            disRedGift();
            return;
        }

        ShowRedGift();
    }
}
