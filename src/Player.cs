using System;
using System.Collections.Generic;
using Mmo;

/// <summary>
/// Runtime player model; saving maps it to PlayerData. Static members are session-only and never
/// saved.
/// </summary>
public class Player
{
    
    /// <summary>
    /// Static flag shared across the session.
    /// </summary>
    public static bool playing { get; set; } = false;
    
    /// <summary>
    /// 放弃的次数
    /// </summary>
    public static int giveUpTimes { get; set; } = 0;
    /// <summary>
    /// 是否展示过升级view
    /// </summary>
    public static bool isShowLvupView = false;
    /// <summary>
    /// 是否改变手机震动状态
    /// </summary>
    public static bool isHapticChanged { get; set; } = true;
    
    
    public string id;
    public string nickname;
    public int level;
    public double exp;
    public double maxExp;
    
    /// <summary>
    /// 投币券数量
    /// </summary>
    public int coin;

    /// <summary>
    /// 投币券最大持有量
    /// </summary>
    public int maxCoin;
    /// <summary>
    /// 下个币恢复时间
    /// </summary>
    public DateTime coinRecoveryReadyAt;
    
    /// <summary>
    ///死亡模式 每日分配机会的更新时间
    /// </summary>
    public DateTime dpDailyUpdatedAt;
    
    /// <summary>
    /// 死亡模式 剩余数量机会
    /// </summary>
    public int dp;

    /// <summary>
    /// 死亡模式 每日补充 数量机会
    /// </summary>
    public int dpSupply;
    /// <summary>
    /// 创建时间
    /// </summary>
    public DateTime createdAt = DateTime.Now;
    /// <summary>
    /// 修改时间
    /// </summary>
    public DateTime updatedAt = DateTime.Now;
    /// <summary>
    /// Keys are enum values; stats are saved as int pairs.
    /// </summary>
    private IDictionary<PlayerStatType, int> _stats = new Dictionary<PlayerStatType, int>();
    /// <summary>
    /// One mission per type; adding again replaces the old one.
    /// </summary>
    private IDictionary<MissionType, Mission> _missions = new Dictionary<MissionType, Mission>();
    
    /// <summary>
    /// 声音值
    /// </summary>
    public float soundMusicVolume;
    
    /// <summary>
    /// 当前关卡类型
    /// </summary>
    public MissionType currentMissionType { get; set; }
    /// <summary>
    /// 玩家状态
    /// </summary>
    public IDictionary<PlayerStatType, int> stats
    {
        // Returns the live dictionary, so callers can change it directly.
        get { return this._stats; }
    }

    /// <summary>
    /// 关卡集合
    /// </summary>
    public ICollection<Mission> missions
    {
        // Live view of the values, in dictionary order.
        get { return this._missions.Values; }
    }
    /// <summary>
    /// 硬币是否达到最大值
    /// </summary>
    public bool IsMaxCoin => coin >= maxCoin;
    
    /// <summary>
    /// 获取玩家某个状态的值
    /// </summary>
    /// <param name="statType"></param>
    /// <returns></returns>
    public int GetStatNumber(PlayerStatType statType)
    {
        // Missing stats read as 0.
        var result = 0;
        if (this._stats.ContainsKey(statType))
        {
            result = this._stats[statType];
            
        }
        return result;
    }
    /// <summary>
    /// 增加玩家某个的状态 deltaVal为差值
    /// </summary>
    /// <param name="statType"></param>
    /// <returns></returns>
    public int AddStatNumber(PlayerStatType statType, int deltaVal)
    {
        // Missing stats start at 0. The result can go negative with a negative delta.
        var lastNumber = 0;
        if (this._stats.ContainsKey(statType))
        {
            lastNumber = this._stats[statType];
        }

        var currNumber = lastNumber + deltaVal;
        this._stats[statType] = currNumber;
        return currNumber;
    }

    /// <summary>
    /// 获取Type获取关卡
    /// </summary>
    /// <param name="missionType"></param>
    /// <returns></returns>
    public Mission GetMission(MissionType missionType)
    {
        if (this._missions.ContainsKey(missionType))
        {
            return this._missions[missionType];
        }

        return null;
    }

    /// <summary>
    /// 增加新的关卡
    /// </summary>
    /// <param name="mission"></param>
    public void AddMission(Mission mission)
    {
        // Replaces any mission of the same type.
        this._missions[mission.type] = mission;
    }
    
    public override string ToString()
    {
        return ObjectUtils.ToStringReflection(this);
    }
}
