/*
 * Owns the player's runtime HexagonPlayerData and defines the AccessMission payload sent when a
 * goal is passed. After injection, Initialize loads the player from a JSON string in PlayerPrefs.
 * On first entry, or when the stored string is blank or unreadable, it builds a new player from
 * GameDefManager definitions instead. Most mutators change one field and dispatch
 * HexagonPlayerDataChanged with the shared data object; CostHammer, CostChangeItem, UpdateMaxNum
 * and SetCurrentMissionFailed change data without dispatching. CollectExp applies level-ups and
 * records the goal position and flags in AccessGoalManager for HexagonMissionManager to read.
 * SavePlayer stamps the update time and writes the JSON back.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Linq;
using System;
using LitJson;

/// <summary>
/// Immutable MissionChanged payload: where the goal was reached, the next goal value (0 after the
/// final mission), and whether the player levelled up or finished the last mission.
/// </summary>
public class AccessMission
{
    public Vector2 GoalPos { get; private set; }
    public int GoalValue { get; private set; }
    public bool IsLevelUp { get; private set; }
    public bool IsLastMission { get; private set; }

    public AccessMission(Vector2 goalPos, int goalValue, bool isLevelUp, bool isLastMission)
    {
        GoalPos = goalPos;
        GoalValue = goalValue;
        IsLevelUp = isLevelUp;
        IsLastMission = isLastMission;
    }
}

public class HexagonPlayerManager
{
    private HexagonPlayerData _playerData;
    public HexagonPlayerData PlayerData
    {
        get { return _playerData; }
        private set { }
    }

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    [PostConstruct]
    public void Initialize()
    {
        // Loading runs here, so GameDefManager must be resolvable when this manager is injected.
        LoadPlayer();
    }

    /// <summary>
    /// 加金币
    /// </summary>
    /// <param name="coin">金币数量</param>
    /// <returns>成功:true 失败:false</returns>
    public bool AddCoin(int coin)
    {
        // Zero or negative amounts are refused with no change or event. For example, Coin 50 plus
        // 20 stores 70 and notifies listeners.
        if (coin <= 0) { return false; }
        int curCoin = _playerData.Coin + coin;
        _playerData.SetCoin(curCoin);
        dispatcher.Dispatch(NotificationType.HexagonPlayerDataChanged, _playerData);
        return true;
    }

    public void UpdateMaxNum(int num)
    {
        // Sets the value directly and dispatches no change event.
        _playerData.MaxNum = num;
        Debug.LogError("_playerData.MaxNum = " + _playerData.MaxNum);
    }

    /// <summary>
    /// 加锤子
    /// </summary>
    /// <param name="hammer">锤子数量</param>
    /// <returns>成功:true 失败:false</returns>
    public bool AddHammer(int hammer)
    {
        if (hammer <= 0) { return false; }
        int hammerCount = _playerData.HammerCount + hammer;
        _playerData.SetHammer(hammerCount);
        dispatcher.Dispatch(NotificationType.HexagonPlayerDataChanged, _playerData);
        return true;
    }

    /// <summary>
    /// 花费锤子
    /// </summary>
    /// <returns>成功:true 失败:false</returns>
    public bool CostHammer()
    {
        // Spends exactly one hammer and fails at 0. Listeners are not notified.
        if (_playerData.HammerCount <= 0) { return false; }
        int hammerCount = _playerData.HammerCount - 1;
        _playerData.SetHammer(hammerCount);
        return true;
    }

    /// <summary>
    /// 加换建/交换
    /// </summary>
    /// <param name="changeItem">换建数量</param>
    /// <returns>成功:true 失败:false</returns>
    public bool AddChangeItem(int changeItem)
    {
        if (changeItem <= 0) { return false; }
        int curChangeItem = _playerData.ChangeItemCount + changeItem;
        _playerData.SetChangeItem(curChangeItem);
        dispatcher.Dispatch(NotificationType.HexagonPlayerDataChanged, _playerData);
        return true;
    }

    /// <summary>
    /// 花费换建
    /// </summary>
    /// <returns>成功:true 失败:false</returns>
    public bool CostChangeItem()
    {
        // Spends exactly one change item and fails at 0, with no event.
        if (_playerData.ChangeItemCount <= 0) { return false; }
        int changeItemCount = _playerData.ChangeItemCount - 1;
        _playerData.SetChangeItem(changeItemCount);
        return true;
    }

    /// <summary>
    /// 花费金币
    /// </summary>
    /// <param name="coin">花费金币的数量</param>
    /// <returns>成功:true 失败:false</returns>
    public bool CostCoin(int coin)
    {
        // A negative cost is refused, while 0 succeeds and still dispatches. A cost above the
        // balance fails, for example Coin 30 minus 50 gives -20, and nothing is changed.
        if (coin < 0) { return false; }
        int curCoin = _playerData.Coin - coin;
        if (curCoin < 0) { return false; }
        _playerData.SetCoin(curCoin);
        dispatcher.Dispatch(NotificationType.HexagonPlayerDataChanged, _playerData);
        return true;
    }

    /// <summary>
    /// 设置是否当前关卡通关失败
    /// </summary>
    public void SetCurrentMissionFailed(int failed)
    {
        _playerData.SetMissionIsFailed(failed);
    }

    /// <summary>
    /// 设置当前关卡
    /// </summary>
    public void UpdateMission(int mission)
    {
        _playerData.SetMission(mission);
        dispatcher.Dispatch(NotificationType.HexagonPlayerDataChanged, _playerData);
    }

    /// <summary>
    /// 加分
    /// </summary>
    public void AddScore(int score)
    {
        // Any sign is accepted, so a negative score lowers the total.
        UpdateScore(_playerData.Score + score);
    }

    public void UpdateScore(int score)
    {
        _playerData.SetScore(score);
        dispatcher.Dispatch(NotificationType.HexagonPlayerDataChanged, _playerData);
    }

    public void UpdateBestScore(int score)
    {
        _playerData.SetBestCore(score);
        dispatcher.Dispatch(NotificationType.HexagonPlayerDataChanged, _playerData);
    }

    /// <summary>
    /// 判断加经验值时角色是否升级
    /// </summary>
    public bool JudgeRoleLevelUp(int exp)
    {
        // Only predicts and changes nothing. It reports false at max level; otherwise it is true
        // once Exp plus exp reaches MaxExp, for example Exp 80 plus 30 against MaxExp 100.
        if (_playerData.IsMaxLevel) { return false; }
        if (_playerData.Exp + exp >= _playerData.MaxExp) { return true; }
        return false;
    }

    /// <summary>
    /// 收集经验
    /// </summary>
    /// <param name="exp">经验</param>
    /// <param name="isAccessGoal">是否过关</param>
    public void CollectExp(int exp, bool isAccessGoal, Vector2 goalPos)
    {
        // Example: Exp 80, MaxExp 100, exp 30 gives tempExp 110. The level goes up by one, MaxExp
        // becomes the new level's LevelUpExp and Exp becomes the 10 of overflow. Each call adds at
        // most one level.
        var tempExp = _playerData.Exp + exp;
        if (tempExp >= _playerData.MaxExp)
        {
            var level = _playerData.Level + 1;
            var overflowExp = tempExp - _playerData.MaxExp;
            //  角色升级
            UpdateLevel(level);
            // MaxExp is set before UpdateExp so that the event UpdateExp dispatches already
            // carries the new level's threshold.
            _playerData.SetMaxExp((int)StrangeIocUtils.GetInstance<GameDefManager>().GetPlayerLevelDefByLevel(level).LevelUpExp);
            UpdateExp(overflowExp);
            if (isAccessGoal)
            {
                // When a goal is passed, the last-mission flag is set only if the current goal
                // equals the goal of the final mission definition. AccessGoalManager is written
                // only on a level-up.
                if (StrangeIocUtils.GetInstance<HexagonMissionManager>().GoalValue == StrangeIocUtils.GetInstance<GameDefManager>().GetAllMissionDef().Last().GoalValue)
                {
                    AccessGoalManager.SetLevelUpAndAccessGoal(goalPos, true, true);
                }
                else
                {
                    AccessGoalManager.SetLevelUpAndAccessGoal(goalPos, true, false);
                }
            }
            else
            {
                AccessGoalManager.SetLevelUpAndAccessGoal(goalPos, true, false);
            }
        }
        else
        {
            UpdateExp(tempExp);
        }
    }

    /// <summary>
    /// 更新经验值
    /// </summary>
    public void UpdateExp(int exp)
    {
        _playerData.SetExp(exp);
        dispatcher.Dispatch(NotificationType.HexagonPlayerDataChanged, _playerData);
    }

    /// <summary>
    /// 更新角色等级
    /// </summary>
    public void UpdateLevel(int level)
    {
        _playerData.SetLevel(level);
        dispatcher.Dispatch(NotificationType.HexagonPlayerDataChanged, _playerData);
    }

    public void UpdateMaxExp(int maxExp)
    {
        _playerData.SetMaxExp(maxExp);
        dispatcher.Dispatch(NotificationType.HexagonPlayerDataChanged, _playerData);
    }

    public void SavePlayer()
    {
        // Stamps UpdateAT, turns a flat model into JSON with LitJson and stores it under
        // PlayerDataKey.
        _playerData.UpdateAT = DateTime.Now;
        var json = JsonMapper.ToJson(ConvertPlayerToModel(_playerData));
        Debug.LogFormat("[Player] 保存玩家数据: {0}", json);

        PlayerPrefs.SetString(GameConst.PlayerDataKey, json);
    }

    /// <summary>
    /// Field-by-field copy. A new HexagonPlayerData field must be added here and in
    /// ConvertPlayerModelToEntity, or it is not saved.
    /// </summary>
    public HexagonPlayerDataModel ConvertPlayerToModel(HexagonPlayerData playerData)
    {
        return new HexagonPlayerDataModel
        {
            BestScore = playerData.BestScore,
            ChangeItemCount = playerData.ChangeItemCount,
            Coin = playerData.Coin,
            CreateAT = playerData.CreateAT,
            Exp = playerData.Exp,
            HammerCount = playerData.HammerCount,
            IsCurrentMissionFailed = playerData.IsCurrentMissionFailed,
            IsLastMission = playerData.IsLastMission,
            IsMaxLevel = playerData.IsMaxLevel,
            IsMissionFailed = playerData.IsMissionFailed,
            LastMission = playerData.LastMission,
            Level = playerData.Level,
            MaxExp = playerData.MaxExp,
            MaxLevel = playerData.MaxLevel,
            Mission = playerData.Mission,
            NextLevel = playerData.NextLevel,
            NextMission = playerData.NextMission,
            Score = playerData.Score,
            UpdateAT = playerData.UpdateAT,
            MaxNum = playerData.MaxNum,
        };
    }

    public HexagonPlayerData ConvertPlayerModelToEntity(HexagonPlayerDataModel playerData)
    {
        // The constructor takes level, exp, max exp, score, best score, mission, last mission and
        // max level; the other fields are assigned afterwards.
        return new HexagonPlayerData(playerData.Level, playerData.Exp, playerData.MaxExp, playerData.Score, playerData.BestScore, playerData.Mission, playerData.LastMission, playerData.MaxLevel)
        {
            ChangeItemCount = playerData.ChangeItemCount,
            Coin = playerData.Coin,
            CreateAT = playerData.CreateAT,
            HammerCount = playerData.HammerCount,
            IsCurrentMissionFailed = playerData.IsCurrentMissionFailed,
            IsLastMission = playerData.IsLastMission,
            IsMissionFailed = playerData.IsMissionFailed,
            NextLevel = playerData.NextLevel,
            NextMission = playerData.NextMission,
            UpdateAT = playerData.UpdateAT,
            MaxNum = playerData.MaxNum,
        };
    }

    private void LoadPlayer()
    {
        // On first entry a new player is always created, even if a stored string exists.
        if (!FirstGameManager.Instance.IsFirstEnterGame())
        {
            LoadPlayerData();
        }
        else
        {
            CreatePlayerData();
        }

    }
    private void LoadPlayerData()
    {
        var rawData = PlayerPrefs.GetString(GameConst.PlayerDataKey);
        // Blank, whitespace-only or unparsable JSON all fall back to a new player.
        if (!string.IsNullOrWhiteSpace(rawData))
        {
            try
            {
                var playerModel = JsonMapper.ToObject<HexagonPlayerDataModel>(rawData);
                _playerData = ConvertPlayerModelToEntity(playerModel);
            }
            catch (Exception ex)
            {
                Debug.LogWarningFormat("Load player data error {0}", ex.Message);
                CreatePlayerData();
            }
        }
        else
        {
            CreatePlayerData();
        }
        Debug.LogFormat("[Player] Load \nrawData: {0} \ndecodeData: {1}", rawData, _playerData);
    }

    public void CreatePlayerData()
    {
        // 从配置文件读取
        PlayerLevelDef levelDef = StrangeIocUtils.GetInstance<GameDefManager>().GetPlayerLevelDefByLevel(1);
        var maxExp = levelDef.LevelUpExp;

        // A new player starts at level 1 with 0 exp, MaxExp from level 1's definition, both scores
        // at 0 and mission 1. The last mission and max level come from GameDefManager, and the
        // starting coins, hammers and change items come from game options.
        _playerData = new HexagonPlayerData(1, 0, (int)maxExp, 0, 0, 1, StrangeIocUtils.GetInstance<GameDefManager>().LastMission(), StrangeIocUtils.GetInstance<GameDefManager>().HighPlayerLevel());

        _playerData.CreateAT = DateTime.Now;
        _playerData.SetCoin(StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt((int)ConfigType.FirstTimeGetCoin));
        _playerData.SetHammer(StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt((int)GameOpionType.OpionHammer));
        _playerData.SetChangeItem(StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt((int)GameOpionType.OpionExchange));
        ResetMaxNum();
        Debug.LogFormat("[Player] CreateNewPlayerData {0}", _playerData);
    }

    public void ResetMaxNum()
    {
        // MaxNum starts as the groupId of the first build-number definition; First throws if there
        // are none.
        _playerData.MaxNum = StrangeIocUtils.GetInstance<GameDefManager>().GetAllBuildNumberDefs().ToArray().First().groupId;
    }
}
