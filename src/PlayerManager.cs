/*
 * Owns the single Player object. The player is loaded once from a JSON string in PlayerPrefs,
 * turned from PlayerData into model objects, then repaired, given its daily Death-mode reset and
 * saved back. Each change to coins, dp or dpSupply dispatches PlayerDataChanged and calls
 * SavePlayer, which converts the model back to PlayerData and writes the JSON. Initialize
 * registers a repeating tick for coin recovery and listeners that count Death-mode wins and
 * rewarded videos. The conversions copy a fixed set of fields: maxLevel, maxCoin and
 * currentMissionType are not stored, so the load path rebuilds only maxCoin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Mmo;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class PlayerManager
{
    /// <summary>
    /// A single PlayerPrefs key holds the whole serialized player.
    /// </summary>
    private const string PlayerDataKey = "PlayerData";

    /// <summary>
    /// 玩家数据
    /// </summary>
    private Player _player;

    /// <summary>
    /// 游戏配置
    /// </summary>
    [Inject] 
    public GameOptions gameOptions { get; set; }

    /// <summary>
    /// 消息调度
    /// </summary>
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }
    

    /// <summary>
    /// 玩家数据
    /// </summary>
    public Player player
    {
        // Every read goes through getPlayer, so the first access triggers loading, repairing and
        // saving.
        get { return this.getPlayer(); }
    }

    /// <summary>
    /// Used to turn saved song ids back into SongDef objects when a mission's question is rebuilt.
    /// </summary>
    [Inject] 
    public GameDefManager gameDefManager { get; set; }


    /// <summary>
    /// Runs after injection, so gameOptions and dispatcher are already set when the listeners and
    /// the timer are registered.
    /// </summary>
    [PostConstruct]
    public void Initialize()
    {
        Loom.AddInterval(this.OnTick); // 每秒一次的定时器
        dispatcher.AddListener(NotificationType.MissionDeathSuccess, this.OnMissionDeathSuccess);
        dispatcher.AddListener(NotificationType.AdsCommonEvent, this.OnAdsCommonEvent);
    }


    /// <summary>
    /// 每秒触发一次的定时器
    /// </summary>
    private void OnTick()
    {
        // The tick fires even before the player is loaded. RecoverCoinOnTime guards against that.
        this.RecoverCoinOnTime();
    }

    /// <summary>
    /// 死亡模式通关事件监听
    /// </summary>
    private void OnMissionDeathSuccess()
    {
        this.player.AddStatNumber(PlayerStatType.DeathMissionSuccessNumber, 1);
        this.SavePlayer();
    }
    
    /// <summary>
    /// 广告平台回调监听
    /// </summary>
    private void OnAdsCommonEvent(IEvent e)
    {
        // The event data is cast directly. Data of another type throws InvalidCastException, and
        // null data throws when it is read on the next line.
        AdsEvent adsEvent = (AdsEvent) e.data;
        // Only a rewarded video that actually granted its reward is counted.
        if (adsEvent.IsRewardedVideo && adsEvent.ActionType == AdsActionType.Rewarded)
        {
            this.player.AddStatNumber(PlayerStatType.RewardedVideoNumber, 1);
            this.SavePlayer();
        }
    }
    /// <summary>
    /// 恢复硬币
    /// </summary>

    private void RecoverCoinOnTime()
    {
        // Uses _player rather than player, so the timer never forces a load. The recovery step is
        // not saved here; it reaches storage with the next SavePlayer.
        if (this._player != null && this.AddCoinRecovery(this._player))
        {
            dispatcher.Dispatch(NotificationType.PlayerDataChanged, this._player);
        }
    }

    /// <summary>
    /// 添加恢复硬币
    /// </summary>
    /// <param name="mPlayer"></param>
    /// <returns></returns>
    private bool AddCoinRecovery(Player mPlayer)
    {
        // 判断能否恢复
        if (mPlayer.coinRecoveryReadyAt <= DateTime.Now)
        {
            // The step is capped by the room left under coinMax and by coinRecoveryValue. Example:
            // coinMax 50, coin 48, value 1 gives 2, capped to 1, so 49.
            int deltaCoin = this.gameOptions.coinMax - mPlayer.coin;
            if (deltaCoin > gameOptions.coinRecoveryValue)
            {
                deltaCoin = gameOptions.coinRecoveryValue;
            }

            // Coin can exceed coinMax through AddCoin. Then the gap is negative (55 gives -5) and
            // is clamped to 0 instead of removing coins.
            if (deltaCoin < 0)
            {
                deltaCoin = 0;
            }

            // The next time is measured from now, not from the old ready time. Periods missed
            // while the game was closed therefore yield a single step. The method returns true
            // every period, even at full coins, so PlayerDataChanged fires then too.
            mPlayer.coinRecoveryReadyAt = DateTime.Now + TimeSpan.FromSeconds(gameOptions.coinRecoveryPeriodTime);
            mPlayer.coin = mPlayer.coin +deltaCoin;

            Debug.LogFormat("[Player] AddCoinRecovery {0}", mPlayer);
            return true;
        }

        return false;
    }

    /// <summary>
    /// 增加投币券
    /// </summary>
    /// <param name="coinVal"></param>
    public bool AddCoin(int coinVal, EventSource source = EventSource.Null)
    {
        // Amounts of 0 or less are ignored and return false. Nothing caps the result at coinMax.
        if (coinVal <= 0)
        {
            return false;
        }
        
        int lastCoin = this.player.coin;
        var currCoin = lastCoin + coinVal;
        this.player.coin = currCoin;
        dispatcher.Dispatch(NotificationType.PlayerDataChanged, this.player);
        this.SavePlayer();
        return true;
    }

    /// <summary>
    /// 消费投币券 coinVal 消费数量
    /// </summary>
    /// <param name="coinVal"></param>
    public bool CostCoin(int coinVal, EventSource source = EventSource.Null)
    {
        if (coinVal <= 0)
        {
            return false;
        }

        int lastCoin = this.player.coin;
        var currCoin = lastCoin - coinVal;
        // An amount larger than the balance is refused, and coin stays unchanged.
        if (currCoin < 0)
        {
            return false;
        }
        this.player.coin = currCoin;
        dispatcher.Dispatch(NotificationType.PlayerDataChanged, this.player);
        this.SavePlayer();
        return true;
    }
    
    /// <summary>
    /// 增加死亡模式尝试次数
    /// </summary>
    /// <param name="delta"></param>
    public void AddDp(int delta)
    {
        if (delta <= 0)
        {
            return;
        }

        int last = this.player.dp;
        int curr = last + delta;
        this.player.dp = curr;
        dispatcher.Dispatch(NotificationType.PlayerDataChanged, this.player);
        this.SavePlayer();
    }

    /// <summary>
    ///  通过死亡模式，次数-1
    /// </summary>
    public bool CostDp(int costVal)
    {
        // Amounts of 0 or less are refused. Unlike CostCoin there is no balance check: dp 0 minus
        // 1 becomes -1, and the method returns true.
        if (costVal <= 0)
        {
            return false;
        }
        
        int last = this.player.dp;
        int curr = last - costVal;
        this.player.dp = curr;
        dispatcher.Dispatch(NotificationType.PlayerDataChanged, this.player);
        this.SavePlayer();


        return true;
    }
    
    /// <summary>
    /// 增加双出剩余数量
    /// </summary>
    /// <param name="delta"></param>
    public void AddDpSupply(int delta)
    {
        if (delta <= 0)
        {
            return;
        }

        int last = this.player.dpSupply;
        int curr = last + delta;
        this.player.dpSupply = curr;
        dispatcher.Dispatch(NotificationType.PlayerDataChanged, this.player);
        this.SavePlayer();
    }

    /// <summary>
        /// 增加死亡模式尝试次数
        /// </summary>
    public void AddDpRemaining()
    {
        // Turns one supply unit into one attempt. With no supply left it does nothing and does not
        // save.
        if (player.dpSupply > 0)
        {
            player.dpSupply--;
            player.dp++;
            dispatcher.Dispatch(NotificationType.PlayerDataChanged, this.player);
            this.SavePlayer();
        }
    }

    /// <summary>
    /// 创建新玩家数据
    /// </summary>
    /// <returns></returns>
    private Player CreateNewPlayerData()
    {
        Player player = new Player();
        // The id is the prefix "Test_" plus the current time in milliseconds.
        player.id = "Test_" + DateUtils.CurrentTimeMillis();
        player.coin = gameOptions.firstCoin;
        player.level = 1;
        // dp, dpSupply and the recovery time stay at their defaults here. RepairPlayerData's daily
        // check fills in the Death-mode counts.
        player.coin = gameOptions.firstCoin;

        Debug.LogFormat("[Player] CreateNewPlayerData {0}", player);
        return player;
    }

    /// <summary>
    /// 获取玩家数据，如果为 null 则创建
    /// </summary>
    /// <returns></returns>
    private Player getPlayer()
    {
        if (this._player == null)
        {
            // Loaded once and cached. Later calls return the same object, which all the coin and
            // dp methods change directly.
            this._player = this.LoadPlayer();
        }

        return this._player;
    }

    /// <summary>
    /// 从本地加载玩家数据
    /// </summary>
    /// <returns></returns>
    private Player LoadPlayer()
    {
        PlayerData playerEntity = this.LoadPlayerData();
        Player result = null;
        try
        {
            result = this.ConvertPlayerEntityToModel(playerEntity);
        }
        catch (Exception e)
        {
            Debug.LogFormat("[Player] ConvertPlayerEntityToModel error: {0}", e.Message);
        }

        if (result == null)
        {
            result = this.CreateNewPlayerData();
        }

        this.RepairPlayerData(result);
        // maxCoin is not stored, so it is taken from the options on every load.
        result.maxCoin = this.gameOptions.coinMax;
        
        // Saving right away stores the repaired or newly created player.
        this.SavePlayer(result);
        return result;
    }

    public PlayerData LoadPlayerData()
    {
        string encodedData = PlayerPrefs.GetString(PlayerDataKey);
        PlayerData playerEntity = null;
        // A missing key, an empty string or whitespace yields null, which makes LoadPlayer create
        // a new player.
        if (!string.IsNullOrWhiteSpace(encodedData))
        {
            try
            {
                // Malformed JSON is logged and also yields null.
                playerEntity = JsonMapper.ToObject<PlayerData>(encodedData);
            }
            catch (Exception e)
            {
                Debug.LogWarningFormat("Load player data error {0}", e.Message);
            }
        }

        Debug.LogFormat("[Player] Load \nrawData: {0} \ndecodeData: {1}", encodedData, playerEntity);
        return playerEntity;
    }

    /// <summary>
    /// 修复玩家数据
    /// </summary>
    /// <param name="mPlayer"></param>
    private void RepairPlayerData(Player mPlayer)
    {
        if (mPlayer == null)
        {
            return;
        }

        // Negative stored values are clamped: coin to 0 and level to 1.
        if (mPlayer.coin < 0)
        {
            mPlayer.coin = 0; 
        }

        if (mPlayer.level < 1)
        {
            mPlayer.level = 1; 
        }

        // 每日重置死亡模式次数
        if (!DateUtils.IsToday(mPlayer.dpDailyUpdatedAt))
        {
            // The daily reset overwrites dp and dpSupply rather than adding to them, so attempts
            // left over from a previous day are discarded.
            mPlayer.dpDailyUpdatedAt = DateTime.Now;
            mPlayer.dp = gameOptions.dpDailyTimes;
            mPlayer.dpSupply = gameOptions.dpDailySupplyTimes;
        }
        
        // Applies at most one recovery step at load, without dispatching an event. Its result is
        // saved by LoadPlayer right after.
        AddCoinRecovery(mPlayer);
    }

    /// <summary>
    /// 将数据模型转换成  玩家数据模型
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    private Player ConvertPlayerEntityToModel(PlayerData source)
    {
        if (source == null)
        {
            return null;
        }

        // Fields not copied here, such as maxCoin, exp, soundMusicVolume and currentMissionType,
        // start at their defaults after every load.
        Player result = new Player();
        result.id = source.id;
        result.nickname = source.nickname;
        result.coin = source.coin;
        result.coinRecoveryReadyAt = source.coinRecoveryReadyAt;
        result.level = source.level;
        result.dpDailyUpdatedAt = source.dpDailyUpdatedAt;
        result.dp = source.dp;
        result.dpSupply = source.dpSupply;
        result.createdAt = source.createdAt;
        result.updatedAt = source.updatedAt;


        if (source.stats != null)
        {
            foreach (EntryData entry in source.stats)
            {
                // Stored values are cast to int. AddStatNumber adds, so two entries with the same
                // key are summed.
                result.AddStatNumber((PlayerStatType)entry.key, (int)entry.value);
            }
        }

        if (source.missions != null)
        {
            foreach (MissionData missionEntity in source.missions)
            {
                // Missions are stored by type, so if the saved data repeats a type, the later
                // entry replaces the earlier one.
                result.AddMission(this.ConvertMissionEntityToModel(missionEntity));
            }
        }

        return result;
    }

    /// <summary>
    /// 将 关卡数据模型，转换为 实体模型
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    private Mission ConvertMissionEntityToModel(MissionData source)
    {
        var result = new Mission()
        {
            type = source.type,
        };
        
        result.setHistoryAnswerIds(source.historySongs);
        result.level = source.level;
        result.bestLevel = source.bestLevel;
        result.state = source.state;

        Question question = null;
        // A question is rebuilt only when an answer id is not 0 and option ids exist. Otherwise it
        // stays null, and GetMission generates a new one.
        if (source.answerSongId != 0 && source.optionSongIds != null)
        {
            // The looked-up songs are later checked by IsValidQuestion in GetMission. A null
            // answer, or any option without a song, there leads to a regenerated question.
            question = new Question()
            {
                answerSong = this.gameDefManager.getSongDefById(source.answerSongId),
                optionSongs = this.gameDefManager.getSongDefs(source.optionSongIds),
                state = source.questionState,
            };
        }

        result.question = question;
        return result;
    }

    /// <summary>
    /// 保存当前玩家数据
    /// </summary>
    public void SavePlayer()
    {
        this.SavePlayer(this.player);
    }
    
    /// <summary>
    /// 保存玩家数据 转化成  数据模型
    /// </summary>
    /// <param name="mPlayer"></param>
    public void SavePlayer(Player mPlayer)
    {
        // updatedAt is stamped on every save, including the one made right after loading.
        mPlayer.updatedAt = DateTime.Now;
        string encodedData = JsonMapper.ToJson(this.ConvertPlayerModelToEntity(mPlayer));
        Debug.LogFormat("[Player] Save encodedData: {0}", encodedData);
        PlayerPrefs.SetString(PlayerDataKey, encodedData);
    }

    /// <summary>
    /// 将玩家数据转换为实体数据模型进行保存
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    private PlayerData ConvertPlayerModelToEntity(Player source)
    {
        PlayerData result = new PlayerData();
        result.id = source.id;
        result.nickname = source.nickname;
        result.level = source.level;
        result.coin = source.coin;
        result.coinRecoveryReadyAt = source.coinRecoveryReadyAt;
        result.dpDailyUpdatedAt = source.dpDailyUpdatedAt;
        result.dp = source.dp;
        result.dpSupply = source.dpSupply;
        result.createdAt = source.createdAt;
        result.updatedAt = source.updatedAt;

        IDictionary<PlayerStatType, int> playerStats = source.stats;
        if (playerStats != null)
        {
            List<EntryData> entries = new List<EntryData>();
            // Each stat becomes a (key, value) entry, with the enum stored as its integer.
            foreach (PlayerStatType key in playerStats.Keys)
            {
                entries.Add(new EntryData()
                {
                    key = (int)key,
                    value = playerStats[key],
                });
            }
            result.stats = entries.ToArray();
        }
        
        // 保存用户关卡数据
        if (source.missions != null)
        {
            // Each mission is converted with ConvertMissionModelToEntity.
            var missionEntities = source.missions.Collect(this.ConvertMissionModelToEntity);
            
            result.missions = missionEntities.ToArray();
        }
        return result;
    }
    /// <summary>
    /// 将关卡数据模型 转为保存的关卡实体
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    private MissionData ConvertMissionModelToEntity(Mission source)
    {
        // maxLevel and question validity are not stored. GetMission recomputes the first and
        // checks the second after every load.
        var result = new MissionData();
        result.type = source.type;
        result.historySongs = source.historyAnswerIds?.ToArray();
        result.level = source.level;
        result.bestLevel = source.bestLevel;
        result.state = source.state;

        Question question = source.question;
        if (question != null)
        {
            result.questionState = question.state;
            // answerSongId is 0 when there is no answer song, and ConvertMissionEntityToModel then
            // skips rebuilding the question.
            result.answerSongId = question.answerSongId;
            result.optionSongIds = question.optionSongIds;
        }

        return result;
    }
}
