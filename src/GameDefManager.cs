/*
 * Loads a JSON metadata text resource into typed definition tables and serves id lookups and
 * weighted random picks over them. Initialize reads the resource, parseRawMetadataLib maps it onto
 * raw records and attaches each record's own JSON node, and the per-table initializers copy those
 * nodes onto new definition objects. Game options come from local option rows merged with remote
 * properties that arrive later through UpdateRemoteProperties. Reflection then writes the merged
 * values into GameOptions fields tagged with GameOptionAttr. Lookups need Initialize to have
 * loaded a resource first, since every table field is null until then.
 */
using System.Collections.Generic;
using Mmo;
using UnityEngine;
using System;
using System.Text;
using System.Linq;
using System.Reflection;
using LitJson;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Object = UnityEngine.Object;


public class GameDefManager
{
	/// <summary>
	/// Overwritten by each constructor call, so it holds the most recently constructed manager.
	/// </summary>
	private static GameDefManager _sharedInstance;

	/// <summary>
	/// The whole parsed library, kept so GetStringItems can return its string rows; null until a
	/// resource loads.
	/// </summary>
	private RawDefMetadataLib _rawDefMetadataLib;

	/// <summary>
	/// Each table is replaced wholesale by its initializer during Initialize and is null before
	/// that.
	/// </summary>
	private IList<MissionDef> _missionDefs;
	private IList<SkinDef> _skinDefs;
	private IList<ShopItemDef> _shopItemDefs;
	private IList<ShopPriceDef> _shopPriceDefs;
	private IList<TurnTableDef> _turnTableDefs;
    
	/// <summary>
	/// Merged view that option lookups read, rebuilt from the local and remote sets on every
	/// refresh.
	/// </summary>
	private IDictionary<string, string> _gameOptionPairs;
	/// <summary>
	/// Option rows from the metadata file, keyed by the option id written as decimal text.
	/// </summary>
	private IDictionary<string, string> _localProperties;
	/// <summary>
	/// Properties last passed to UpdateRemoteProperties; empty until the first such call.
	/// </summary>
	private IDictionary<string, string> _remoteProperties;
	/// <summary>
	/// Created once per InitializeGameOption; refreshes change its fields in place, so anyone
	/// holding the reference sees the new values.
	/// </summary>
	private GameOptions _gameOptions;
	private IList<BallDef> _ballDefs;
	/// <summary>
	/// Smallest and largest keys of the level table, set only when the table has rows; otherwise
	/// both keep their previous values, 0 at first.
	/// </summary>
	private int _lowPlayerLevel;
	private int _highPlayerLevel;
    /// <summary>
    /// A sorted dictionary keyed by level id, which is what lets First and Last give the lowest and
    /// highest levels.
    /// </summary>
    private IDictionary<int , PlayerLevelDef> _playerLevelDefs ;

	/// <summary>
	/// Never filled or read.
	/// </summary>
	private IDictionary<int, IntWeightGroupRandom<int>> _missionStartBallRandomMap = new Dictionary<int, IntWeightGroupRandom<int>>();

	/// <summary>
	/// Registers itself as the shared instance; every table stays null until Initialize runs.
	/// </summary>
	public GameDefManager ()
	{
		_sharedInstance = this;
	}
	
	//localSongs 成员
	private IList<SongDef> _songDefs;
	private IList<BandMemberDef> _bandMemberDefs;
	
	//奖励
	private IList<RewardDef> _rewardDefs;
	
	//数字
	private IList<BuildNumberDef> _buildNumberDefs;
    //形状
    private IList<BuildShapeDef> _buildShapeDefs;
	//组
	private IList<GroupDef> _groupDefs;
	//记录每组随机值
	private IDictionary<int, IntWeightGroupRandom<int>> _hexagonGroupRandomMap = new Dictionary<int, IntWeightGroupRandom<int>>();
	/// <summary>
	/// Ascending size factors, not referenced by any method.
	/// </summary>
	private float[] _ballSizeFactorsAsc = new float[] {0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 1f};

	/// <summary>
	/// Resources path without an extension; set it before Initialize, which reads it once per call.
	/// </summary>
	private string _resourceLocation = "Config/metadata";

	/// <summary>
	/// 元数据库根目录
	/// </summary>
	public string resourceLocation {
		get { return _resourceLocation; }
		set { _resourceLocation = value; }
	}
    

	/// <summary>
	/// Returns the stored list itself, not a copy, unlike the GetAll methods further down.
	/// </summary>
	public IList<SongDef> songDefs {
		get { return _songDefs; }
	}

	public IList<BandMemberDef> bandMemberDefs {
		get { return _bandMemberDefs; }
	}

	public IList<RewardDef> rewardDefs
	{
		get { return _rewardDefs; }
	}

	public IList<BuildNumberDef> buildNumberDefs
	{
		get { return _buildNumberDefs;}
	}

	public IList<BuildShapeDef> buildShapeDefs
	{
		get { return _buildShapeDefs;}
	}

	public IList<GroupDef> groupDefs
	{
		get { return _groupDefs; }
	}

	/// <summary>
	/// UpdateRemoteProperties dispatches through this, so it must be injected before remote
	/// properties arrive.
	/// </summary>
	[Inject(ContextKeys.CONTEXT_DISPATCHER)]
	public IEventDispatcher dispatcher { get; set; }

	/// <summary>
	/// The same object across refreshes; only its field values change.
	/// </summary>
	public GameOptions gameOptions {
		get { return _gameOptions; }
	}

	/// <summary>
	/// Option keys are stored as decimal text, so the int id is converted before the lookup; a
	/// missing id logs a warning and yields null.
	/// </summary>
	public string GetGameOptionString (int optionIdInt)
	{
		string optionId = optionIdInt.ToString ();

		if (_gameOptionPairs.ContainsKey (optionId)) {
			return _gameOptionPairs [optionId];
		}

		Debug.LogWarning ("[Metadata] Not found GameOption:" + optionId);
		// cannot find the record
		return null;
	}

	/// <summary>
	/// A missing option reaches the converter as null, so the result for it is whatever
	/// ConvertUtils gives for null.
	/// </summary>
	public int GetGameOptionInt (int optionId)
	{
		string optionVal = GetGameOptionString (optionId);
		return ConvertUtils.ConvertTo<int> (optionVal);
	}

	/// <summary>
	/// Ids below the table's lowest level are raised to it, e.g. with rows 1 to 30, level 0 returns
	/// row 1. Configured levels return the shared table object. Any other level, such as 45 in that
	/// example, gets a new def with that id and level 1's LevelUpExp, and this new def is not
	/// stored.
	/// </summary>
	public PlayerLevelDef GetPlayerLevelDefByLevel (int playerLevel)
	{
		if (playerLevel < _lowPlayerLevel) {
			//按照最低等级获取
			playerLevel = _lowPlayerLevel;
		}
		if (_playerLevelDefs.ContainsKey(playerLevel))
		{
			return _playerLevelDefs [playerLevel];
		}
		//未配置的等级沿用1级的升级经验
		PlayerLevelDef pd = new PlayerLevelDef{id = playerLevel };
		 // Goes back through this method, so level 1 is clamped and looked up the same way.
		 pd.LevelUpExp = GetPlayerLevelDefByLevel(1).LevelUpExp;
		 return pd;
	}

	/// <summary>
	/// The highest level in the player level table: the player's max level.
	/// </summary>
	public int HighPlayerLevel ()
	{
		return _highPlayerLevel;
	}

	/// <summary>
	/// Null when no metadata resource has been loaded.
	/// </summary>
	public IEnumerable<RawDefStrings> GetStringItems ()
	{
		if (_rawDefMetadataLib != null)
		{
			return _rawDefMetadataLib.strings;
		}

		return null;
	}

	/// <summary>
	/// 根据Id获取歌曲
	/// </summary>
	/// <param name="songId"></param>
	/// <returns></returns>
	public SongDef getSongDefById(int songId) {
		// Linear scan in file order; the first matching id wins and an absent id gives null.
		foreach (var def in _songDefs) {
			if(def.id == songId) {
				return def;
			}
		}
		return null;
	}

	/// <summary>
	/// 根据Id获取歌曲
	/// </summary>
	/// <param name="songIds"></param>
	/// <returns></returns>
	public SongDef[] getSongDefs(int[] songIds) {
		if(songIds == null) {
			return null;
		}
		// The output keeps the input order and length, and ids with no song leave null slots, e.g.
		// {3, 99} with no song 99 gives {song 3, null}.
		SongDef[] defs = new SongDef[songIds.Length];
		for(int i = 0; i < defs.Length; i++) {
			defs[i] = getSongDefById(songIds[i]);
		}
		return defs;
	}

	#region --获取rewards表数据---

	/// <summary>
	/// 获取rewards表所有数据
	/// </summary>
	/// <returns>The all reward defs.</returns>
	public List<RewardDef> GetAllRewardDefs(){
		// ToList builds a new list, so callers can use Find or change the list without touching
		// the stored table; the definition objects themselves are shared.
		return _rewardDefs.ToList();
	}

	/// <summary>
	/// 根据Id获取rewards表单条数据
	/// </summary>
	/// <returns>The reward by identifier.</returns>
	/// <param name="id">Identifier.</param>
	public RewardDef GetRewardById(int id){
		// Copies the whole table on every call before a linear search, so each lookup costs a copy
		// plus a scan.
		RewardDef rewardDef = GetAllRewardDefs ().Find (p => p.id == id);
		if(rewardDef == null){
			Debug.LogErrorFormat ("rewards表中不存在该id为{0}的数据", id);
			return null;
		}
		return rewardDef;
	}

	public RewardDef GetRewardByValue(int value){
		// Matches on the value field rather than id, and repeated values return the earliest row.
		RewardDef rewardDef = GetAllRewardDefs ().Find (p => p.value == value);
		if(rewardDef == null){
			Debug.LogErrorFormat ("rewards表中不存在该value为{0}的数据",value);
			return null;
		}
		return rewardDef;
	}

	#endregion

	#region --获取BuildNumber---

	/// <summary>
	/// 获取BuildNumberDef所有数据
	/// </summary>
	/// <returns>The all build number defs.</returns>
	public List<BuildNumberDef> GetAllBuildNumberDefs(){
		return _buildNumberDefs.ToList();
	}

	/// <summary>
	/// 根据Id获取BuildNumberDef表单条数据
	/// </summary>
	/// <returns>The build number by identifier.</returns>
	/// <param name="id">Identifier.</param>
	public BuildNumberDef GetBuildNumberById(int id){
		// A missing id logs at normal level, not as an error as the reward lookups do, and returns
		// null.
		BuildNumberDef buildNumberDef = GetAllBuildNumberDefs ().Find (p => p.id == id);
		if(buildNumberDef == null){
			Debug.LogFormat ("buildNumbers配置表中不存在该id == {0}的数据", id);
			return null;
		}
		return buildNumberDef;
	}

    #endregion
    #region --获取BuildShapes---

    /// <summary>
    /// 获取BuildShapeDefs所有数据
    /// </summary>
    /// <returns>The all build shape defs.</returns>
    public List<BuildShapeDef> GetAllBuildShapeDefs()
    {
        return _buildShapeDefs.ToList();
    }

    /// <summary>
    /// 根据Id获取 shape 表单条数据
    /// </summary>
    /// <returns>The build shape by identifier.</returns>
    /// <param name="id">Identifier.</param>
    public BuildShapeDef GetBuildShapeById(int id)
    {
        // Searches by row id; a missing shape logs at normal level and returns null.
        BuildShapeDef buildShapeDef = GetAllBuildShapeDefs().Find(p => p.id == id);
        if (buildShapeDef == null)
        {
            Debug.LogFormat("buildShapes表中没有该id为{0}的数据", id);
            return null;
        }
        return buildShapeDef;
    }

    /// <summary>
    /// 获取随机shape Id
    /// </summary>
    public int GetRandomShape()
    {
        // A new picker is built on each call from every shape row's weight and row id, so the
        // result is a row id, not the row's shapeId.
        List<BuildShapeDef> buildShapeDefs = GetAllBuildShapeDefs();
        IntWeightGroupRandom<int> rgs = new IntWeightGroupRandom<int>();
        foreach (var buildShapeDef in buildShapeDefs)
        {
            rgs.AddItem(buildShapeDef.weight, buildShapeDef.id);
        }
        return rgs.Next();
    }
#endregion

    #region --获取Groups---

    /// <summary>
    /// 获取GroupDefs所有数据
    /// </summary>
    /// <returns>The all group defs.</returns>
    public List<GroupDef> GetAllGroupDef()
    {
        return _groupDefs.ToList();
    }

    /// <summary>
    /// 根据GroupId获取GroupDef表单条数据
    /// </summary>
    /// <returns>The group by identifier.</returns>
    /// <param name="groupId">Group identifier.</param>
    public GroupDef GetGroupByGroupId(int groupId)
    {
        // Matches the group's row id; GroupDef has no separate group key in this lookup.
        GroupDef groupDef = GetAllGroupDef().Find(p => p.id == groupId);
        if (groupDef == null)
        {
            Debug.LogFormat("groups表中不存在该groupId == {0}的数据", groupId);
            return null;
        }
        return groupDef;
    }

    /// <summary>
    /// 根据groupId 获取随机数
    /// </summary>
    /// <param name="groupId">Group identifier.</param>
    public int GetRandomNumByGroupId(int groupId)
    {
        // A picker is built once per group and then cached, so it outlives a later Initialize that
        // reloads the group table.
        if (!_hexagonGroupRandomMap.ContainsKey(groupId)) {
			IntWeightGroupRandom<int> rgs = new IntWeightGroupRandom<int>();
			GroupDef def = GetGroupByGroupId (groupId);
			// Reads six value and weight field pairs by name through reflection, public fields
			// only; pairs that GroupDef lacks are skipped, so a GroupDef with only value_1 to
			// value_4 gives four entries. The fields must hold ints for the unboxing casts.
			for (int i = 1; i <= 6; i++) {
				FieldInfo weight = typeof(GroupDef).GetField("value_" + i.ToString() + "_weight");
				FieldInfo value = typeof(GroupDef).GetField("value_" + i.ToString());
				if (weight != null && value != null) 
                {
                    int weightValue = (int)weight.GetValue(def);
                    int valueValue = (int)value.GetValue(def);
                    rgs.AddItem(weightValue, valueValue);
				}
			}
			// Stored before drawing, so the next call for this group takes the cached branch
			// below.
			this._hexagonGroupRandomMap[groupId] = rgs;
			return this._hexagonGroupRandomMap[groupId].Next();
        }
        return this._hexagonGroupRandomMap[groupId].Next();
    }

    /// <summary>
    /// 获取groupId第一个值
    /// </summary>
    /// <param name="groupId">Group identifier.</param>
    public int GetMinNumByGroupId(int groupId)
    {
		// Returns the group's value_1 as is, without comparing it to the other values or using its
		// weight. If GroupDef has no such public fields, it logs an error and returns 0, and it
		// also caches an empty picker for the group, which later GetRandomNumByGroupId calls then
		// use.
		IntWeightGroupRandom<int> rgs = new IntWeightGroupRandom<int>();
        GroupDef def = GetGroupByGroupId(groupId);

        FieldInfo weight = typeof(GroupDef).GetField("value_1_weight");
        FieldInfo value = typeof(GroupDef).GetField("value_1");
        if (weight != null && value != null)
        {
            int weightValue = (int)weight.GetValue(def);
            return (int)value.GetValue(def);
        }
        this._hexagonGroupRandomMap[groupId] = rgs;
        Debug.LogError("获取最小值失败");
        return 0;
    }
    #endregion

#region 关卡数据
    /// <summary>
    /// 获取所有关卡数据
    /// </summary>
    /// <returns>The all mission defs.</returns>
	public List<MissionDef> GetAllMissionDef(){
		return _missionDefs.ToList ();
	}

	/// <summary>
	/// 获取关卡数据中最后一条的id值
	/// </summary>
	public int LastMission ()
	{
		// Gives the id of the last row in file order, which is not always the largest id; an empty
		// mission table makes Last throw.
		return GetAllMissionDef ().Last().id;
	}

    /// <summary>
    /// 根据id获取关卡数据
    /// </summary>
    /// <returns>The mission def by identifier.</returns>
    /// <param name="id">Identifier.</param>
	public MissionDef GetMissionDefById(int id){
		// Missing ids log at normal level and return null.
		MissionDef missionDef = GetAllMissionDef ().Find (p => p.id == id);
		if(missionDef == null){
Debug.LogFormat ("missions表中不存在该id == {0}的数据", id);
			return null;
		}
		return missionDef;
	}
	#endregion

	#region Skin
	/// <summary>
	/// 获取皮肤数据
	/// </summary>
	/// <returns>The all skin def.</returns>
	public List<SkinDef> GetAllSkinDefs()
	{
		return _skinDefs.ToList();
	}
	/// <summary>
	/// Gets the skin by ID.
	/// </summary>
	/// <returns>The skin by ID.</returns>
	/// <param name="id">Identifier.</param>
	public SkinDef GetSkinByID(int id)
	{
		// First row with the id; a missing skin logs at normal level and returns null.
		SkinDef skinDef = GetAllSkinDefs().Find(p => p.id == id);
		if(skinDef == null){
            Debug.LogFormat("skins表中不存在该id == {0}的数据", id);
			return null;
		}
		return skinDef;
	}
	#endregion
	#region shopItem
	/// <summary>
	/// Gets all shop item defs.
	/// </summary>
	/// <returns>The all shop item defs.</returns>
	public List<ShopItemDef> GetAllShopItemDefs()
	{
		return _shopItemDefs.ToList();
	}

	public ShopItemDef GetShopItemDefByID(int id)
	{
		// First row with the id; a missing item logs at normal level and returns null.
		ShopItemDef shopItemDef = GetAllShopItemDefs().Find(p => p.id == id);
		if (shopItemDef == null)
		{
			Debug.LogFormat("shopItems表中不存在该id == {0}的数据", id);
			return null;
		}
		return shopItemDef;
	}

	/// <summary>
	/// Gets all shop price defs.
	/// </summary>
	/// <returns>The all shop price defs.</returns>
	public List<ShopPriceDef> GetAllShopPriceDefs()
	{
		return _shopPriceDefs.ToList();
	}

	public ShopPriceDef GetShopPriceDefByBuyCount(int buyCount)
	{
		// Matches on BuyCount rather than id, so each buy count should appear once; the first
		// match is returned.
		ShopPriceDef shopPriceDef = GetAllShopPriceDefs().Find(p => p.BuyCount == buyCount);
		if (shopPriceDef == null)
		{
			Debug.LogFormat("shopPrices表中不存在该BuyCount == {0}的数据", buyCount);
			return null;
		}
		return shopPriceDef;
	}
	#endregion

	#region TurnTable
	/// <summary>
	/// Gets all turn table defs.
	/// </summary>
	/// <returns>The all turn table defs.</returns>
	public List<TurnTableDef> GetAllTurnTableDefs()
	{
		return _turnTableDefs.ToList();
	}

	public TurnTableDef GetTurnTableDefById(int id)
	{
		// First row with the id; a missing row logs at normal level and returns null.
		TurnTableDef turnTableDef = GetAllTurnTableDefs().Find(p => p.id == id);
		if (turnTableDef == null)
		{
			Debug.LogFormat("turnTable表中不存在该id == {0}的数据", id);
			return null;
		}
		return turnTableDef;
	}

	public int GetRandomTurnTableId()
	{
		// Rebuilt on each call from every row's Weight and row id, in the same way as
		// GetRandomShape.
		List<TurnTableDef> turnTableDefs = GetAllTurnTableDefs();
		IntWeightGroupRandom<int> rgs = new IntWeightGroupRandom<int>();
		foreach (var turnTableDef in turnTableDefs)
		{
			rgs.AddItem(turnTableDef.Weight,turnTableDef.id);
		}
		return rgs.Next();
	}
 
	#endregion


	/// <summary>
	/// Nothing is initialized when the resource is missing, so earlier tables stay as they were.
	/// Each initializer replaces its table, so a second call rebuilds every table from the file but
	/// keeps the cached group pickers.
	/// </summary>
	public void Initialize(){
		// Null when no asset exists at the path or when it is not a TextAsset, because of the as
		// cast.
		var textAsset = Resources.Load (_resourceLocation) as TextAsset;
		if(textAsset!=null)
		{
			var text = textAsset.ToString(); 
			var rawDefMetadataLib = parseRawMetadataLib (text);
			_rawDefMetadataLib = rawDefMetadataLib;

			//读取游戏全局配置
			InitializeGameOption (rawDefMetadataLib.options);

			//玩家等级
			InitializePlayerLevels (rawDefMetadataLib.playerLevels);

			//歌曲
			InitializeSongs (rawDefMetadataLib.songs);

			//成员
			InitializeBandMembers (rawDefMetadataLib.bandMembers);
			//奖励
			InitializeRewardDefs (rawDefMetadataLib.rewards);
			//数字
			InitializeBuildNumberDefs (rawDefMetadataLib.buildNumbers);
            //形状
            InitializeBuildShapeDefs(rawDefMetadataLib.buildShapes);

			// Group rows feed GetRandomNumByGroupId and GetMinNumByGroupId.
			InitializeBuildGroupDefs(rawDefMetadataLib.groups);

			//关卡数据
			InitializeMissions (rawDefMetadataLib.missions);
 
			//皮肤数据
			InitializeSkinDefs (rawDefMetadataLib.skins);

			//道具数据
			InitializeShopItemDefs (rawDefMetadataLib.shopItems);

			//道具购买价格数据
			InitializeShopPriceDefs (rawDefMetadataLib.shopPrices);

			//Turn Table rewards;
			InitializeTurnTableDefs (rawDefMetadataLib.turnTable);
            
		}
		// Runs even when no resource loaded; it writes output only in debug builds.
		dump ();
	}
    

	private void InitializePlayerLevels (List<RawDefBased> rawItems)
	{

		// Copies each record's attached JSON node, set earlier by appendSourceData, onto a new
		// def.
		IList<PlayerLevelDef> playerLevelDefs = rawItems.Collect (delegate(RawDefBased srcItem) {
			PlayerLevelDef playerLevelDef = new PlayerLevelDef ();
			LitJsonUtils.CopyProperties (srcItem.__SourceData__, playerLevelDef, true);
			return playerLevelDef;
		});
        
		var srtDic = new SortedDictionary<int ,  PlayerLevelDef>();

		foreach (var playerLevelDef in playerLevelDefs)
		{
            // Add throws on a repeated level id, so the level table must not repeat ids.
            srtDic.Add(playerLevelDef.id, playerLevelDef);
		}
		_playerLevelDefs = srtDic;
		
		// An empty table leaves the low and high levels at their previous values.
		if (_playerLevelDefs.Count > 0)
		{
			_lowPlayerLevel = _playerLevelDefs.First ().Key;
			_highPlayerLevel = _playerLevelDefs.Last ().Key;
		}

	}

    private void InitializeGameOption(List<RawDefOption> rawOptions)
    {
	    var gameOptionPairs = new Dictionary<string, string>();

	    foreach (var option in rawOptions)
	    {
		    // Stored as text keyed by the id's text, so typed reads convert it back later; a
		    // repeated id keeps its last row.
		    gameOptionPairs[option.id.ToString()] = Convert.ToString(option.value);
	    }

	    _localProperties = gameOptionPairs;
	    // Starts empty, so the first refresh uses local values only.
	    _remoteProperties = new Dictionary<string, string>();//从服务器拉取
	    _gameOptions = new GameOptions ();

	    // Builds the merged pairs and fills the new GameOptions from them.
	    RefreshGameOptions ();
    }

    /// <summary>
    /// 更新远程配置，覆盖本地配置
    /// </summary>
    public void UpdateRemoteProperties (IDictionary<string, string> properties)
    {
	    Debug.Log ("[Metadata] UpdateRemoteProperties. " + ObjectUtils.NullSafeToString (properties, true));
        
	    // Replaces earlier remote properties instead of merging with them, so a key dropped here
	    // falls back to its local value on refresh.
	    _remoteProperties = properties;
	    RefreshGameOptions ();

	    // dispatch update event
	    dispatcher.Dispatch(RedGift.RedGiftEvents.UpdateRemoteProperties);
    }

    /// <summary>
    /// 刷新properties,复制到gameOptions以及更新gameOptions字段值
    /// </summary>
    private void RefreshGameOptions ()
    {
	    IDictionary<string, string> mergedProperties = new Dictionary<string, string> ();
	    // Order sets precedence: the remote entries are applied after the local ones.
	    mergedProperties.AddAll (_localProperties);
	    mergedProperties.AddAll (_remoteProperties);
	    _gameOptionPairs = mergedProperties;
	    // Writes into the existing GameOptions object instead of replacing it.
	    UpdateGameOptionValues (_gameOptions, mergedProperties);
	    Debug.Log ("[Metadata] GameOptionPairs Update: \n " + ObjectUtils.NullSafeToString (mergedProperties, true));
	    Debug.Log (string.Format ("[Metadata] GameOption Update: \n {0}", _gameOptions));
    }

    private void UpdateGameOptionValues (GameOptions gameOptionsObj, IDictionary<string, string> properties)
	{
		if (gameOptionsObj == null) {
			return;
		}

		// GetFields without flags returns only public fields, so tagged private fields or
		// properties are never set.
		FieldInfo[] fields = typeof(GameOptions).GetFields ();
		foreach (FieldInfo field in fields) {
			GameOptionAttr[] attrs = (GameOptionAttr[])field.GetCustomAttributes (typeof(GameOptionAttr), false);
			if (attrs.Length < 1) {
				// Not Specified Attr, Ignore.
				continue;
			}
			// Only the first attribute counts, and its id becomes text to match the option keys,
			// e.g. Id 12 looks up key "12".
			string optionId = attrs [0].Id.ToString();
			object oldPropValue = field.GetValue(gameOptionsObj);
			// A field whose id is absent keeps its current value, including a value set by an
			// earlier refresh.
			if (properties.ContainsKey (optionId)) {
				// ConvertUtils turns the text into the field's type, and the field is written only
				// when the converted value differs from the old one.
				object newPropValue = ConvertUtils.ConvertTo(properties[optionId], field.FieldType);
				if (!ObjectUtils.NullSafeEquals(oldPropValue, newPropValue))
				{
					field.SetValue (gameOptionsObj, newPropValue);
				}
			}
		}
	} 

    /// <summary>
    /// 初始化本地歌曲配置
    /// </summary>
    /// <param name="srcSongs"></param>
    private void InitializeSongs(List<RawDefBased> srcSongs) {
        // Each song record's JSON node is copied onto a new SongDef, in file order.
        IList<SongDef> songDefs = srcSongs.Collect(delegate (RawDefBased srcItem) {
            SongDef spd = new SongDef();
            LitJsonUtils.CopyProperties(srcItem.__SourceData__, spd, true);
            return spd;
        });
        _songDefs = songDefs;
    }

	private void InitializeBandMembers(List<RawDefBased> srcItems) {
		// Same copy pattern as songs: one BandMemberDef per record, in file order.
		IList<BandMemberDef> defs = srcItems.Collect(delegate (RawDefBased srcItem) {
			BandMemberDef def = new BandMemberDef();
			LitJsonUtils.CopyProperties(srcItem.__SourceData__, def, true);
			return def;
		});
		_bandMemberDefs = defs;
	}

	/// <summary>
	/// 初始化奖励
	/// </summary>
	/// <param name="srcItems">Source items.</param>
	private void InitializeRewardDefs(List<RawDefBased> srcItems) {
		// One RewardDef per record; GetRewardById and GetRewardByValue search this list.
		IList<RewardDef> rewardDefs = srcItems.Collect(delegate (RawDefBased srcItem) {
			RewardDef rewardDef = new RewardDef();
			LitJsonUtils.CopyProperties(srcItem.__SourceData__, rewardDef, true);
			return rewardDef;
		});
		this._rewardDefs = rewardDefs;
	}

	/// <summary>
	/// 初始化数字表
	/// </summary>
	/// <param name="srcItems">Source items.</param>
	private void InitializeBuildNumberDefs(List<RawDefBased> srcItems) {
		IList<BuildNumberDef> buildNumberDefs = srcItems.Collect(delegate (RawDefBased srcItem) {
			BuildNumberDef buildNumberDef = new BuildNumberDef();
			LitJsonUtils.CopyProperties(srcItem.__SourceData__, buildNumberDef, true);
			return buildNumberDef;
		});
		this._buildNumberDefs = buildNumberDefs;
	}
    /// <summary>
    /// 初始化形状表
    /// </summary>
    /// <param name="srcItems">Source items.</param>
    private void InitializeBuildShapeDefs(List<RawDefBased> srcItems)
    {
        IList<BuildShapeDef> buildShapeDefs = srcItems.Collect(delegate (RawDefBased srcItem) {
            BuildShapeDef buildShapeDef = new BuildShapeDef();
            LitJsonUtils.CopyProperties(srcItem.__SourceData__, buildShapeDef, true);
            return buildShapeDef;
        });
        this._buildShapeDefs = buildShapeDefs;
    }

	private void InitializeBuildGroupDefs(List<RawDefBased> srcItems)
	{
		// One GroupDef per record; the value and weight fields are later read by name through
		// reflection.
		IList<GroupDef> groupDefs = srcItems.Collect(delegate (RawDefBased srcItem) {
			GroupDef buildGroupDef = new GroupDef();
			LitJsonUtils.CopyProperties(srcItem.__SourceData__, buildGroupDef, true);
			return buildGroupDef;
		});
		this._groupDefs = groupDefs;
	}



	/// <summary>
	/// 初始化关卡数据
	/// </summary>
	/// <param name="srcItems">Source items.</param>
	private void InitializeMissions(List<RawDefBased> srcItems) {
		IList<MissionDef> missionDefs = srcItems.Collect(delegate (RawDefBased srcItem) {
			MissionDef missionDef = new MissionDef();
			LitJsonUtils.CopyProperties(srcItem.__SourceData__, missionDef, true);
			return missionDef;
		});
		this._missionDefs = missionDefs;
	}
	/// <summary>
	/// 初始化皮肤数据
	/// </summary>
	/// <param name="srcItems">Source items.</param>
	private void InitializeSkinDefs(List<RawDefBased> srcItems) {
		IList<SkinDef> defs = srcItems.Collect(delegate (RawDefBased srcItem) {
			SkinDef def = new SkinDef();
			LitJsonUtils.CopyProperties(srcItem.__SourceData__, def, true);
			return def;
		});
		this._skinDefs = defs;
	}
	/// <summary>
	/// 初始化Shopitem道具数据
	/// </summary>
	/// <param name="srcItems">Source items.</param>
	private void InitializeShopItemDefs(List<RawDefBased> srcItems) {
		IList<ShopItemDef> defs = srcItems.Collect(delegate (RawDefBased srcItem) {
			ShopItemDef def = new ShopItemDef();
			LitJsonUtils.CopyProperties(srcItem.__SourceData__, def, true);
			return def;
		});
		this._shopItemDefs = defs;
	}
	/// <summary>
	/// 初始化ShopPrice道具价格数据(个数)
	/// </summary>
	/// <param name="srcItems">Source items.</param>
	private void InitializeShopPriceDefs(List<RawDefBased> srcItems) {
		IList<ShopPriceDef> defs = srcItems.Collect(delegate (RawDefBased srcItem) {
			ShopPriceDef def = new ShopPriceDef();
			LitJsonUtils.CopyProperties(srcItem.__SourceData__, def, true);
			return def;
		});
		this._shopPriceDefs = defs;
	}
	/// <summary>
	/// 初始化TurnTableDef
	/// </summary>
	/// <param name="srcItems">Source items.</param>
	private void InitializeTurnTableDefs(List<RawDefBased> srcItems)
	{
		IList<TurnTableDef> defs = srcItems.Collect(delegate (RawDefBased srcItem) {
			TurnTableDef def = new TurnTableDef();
			LitJsonUtils.CopyProperties(srcItem.__SourceData__, def, true);
			return def;
		});
		this._turnTableDefs = defs;
	}


	private RawDefMetadataLib parseRawMetadataLib(string text)
	{
		// The text is parsed twice: once as a generic JSON tree to supply per-record nodes, and
		// once mapped onto RawDefMetadataLib to give the typed record lists.
		var rawData = LitJson.JsonMapper.ToObject (text);
		var lib = LitJson.JsonMapper.ToObject<RawDefMetadataLib>(text);
		lib.__SourceData__ = rawData;
		//赋值原始数据对象
		appendSourceData (rawData ["options"], lib.options);
		// Each call pairs a JSON array with the typed list mapped from that same array.
		appendSourceData (rawData ["missions"], lib.missions);
		appendSourceData (rawData ["playerLevels"], lib.playerLevels);
		appendSourceData (rawData ["skins"], lib.skins);
		appendSourceData (rawData ["shopItems"], lib.shopItems);
		appendSourceData (rawData ["shopPrices"], lib.shopPrices);
		appendSourceData (rawData ["turnTable"], lib.turnTable);
		appendSourceData (rawData ["rewardBox"], lib.rewardBox);
		appendSourceData (rawData ["songs"], lib.songs);
		appendSourceData (rawData ["bandMembers"], lib.bandMembers);
		appendSourceData (rawData ["rewards"], lib.rewards);
		appendSourceData (rawData ["buildNumbers"], lib.buildNumbers);
        appendSourceData(rawData["buildShapes"], lib.buildShapes);

        appendSourceData(rawData["groups"], lib.groups);
		return lib;
	}

	/// <summary>
	/// Pairs the i-th JSON node with the i-th typed record, so both must come from the same array
	/// in the same order. When the counts differ, it returns before attaching anything, and those
	/// records get no node to copy from later.
	/// </summary>
	private void appendSourceData<T> (LitJson.JsonData jsonItems , IList<T> items) where T:RawDefBased
	{
		if(jsonItems == null && items == null) return;

		if (jsonItems != null && jsonItems.Count != items.Count) {
			return;
		}
		for (int i = 0; i < jsonItems.Count; i++) {
			items[i].__SourceData__ = jsonItems[i];
		}

	}

	/// <summary>
	/// Sorted by id; Add throws on a repeated id.
	/// </summary>
	private IDictionary<int ,  E> AsMap<E> (IEnumerable<E> inputCollection) where E : BasedDef
	{
		IDictionary<int , E> dictData = new SortedDictionary<int, E>();
		foreach (var item in inputCollection) {
			dictData.Add( item.id , item);
		}
		return dictData;
	}

	private void dump ()
	{
		// Skipped outside debug builds, so building the dump costs nothing there.
		if (!Debug.isDebugBuild) {
			return;
		}
		StringBuilder sb = new StringBuilder ();
		sb.Append ("[Metadata] Dump \n");

		sb.Append ("#################  GameOptions Value ################# \n");
		// Each table is written one entry per line under its heading.
		sb.Append (_gameOptionPairs.ToString ("\n"));
		sb.Append ("\n\n");

		sb.Append ("#################  GameOptions Obj ################# \n");
		sb.Append (ObjectUtils.ToStringReflection (_gameOptions));
		sb.Append ("\n\n");

		//Songs
		sb.Append ("#################  Songs ################# \n");
		sb.Append (_songDefs.ToString ("\n"));
		sb.Append ("\n\n");

		//Band Members
		sb.Append ("#################  Band Members ################# \n");
		sb.Append (_bandMemberDefs.ToString ("\n"));
		sb.Append ("\n\n");

		//RewardDefs
		sb.Append ("#################  RewardDefs ################# \n");
		sb.Append (_rewardDefs.ToString ("\n"));
		sb.Append ("\n\n");

		//BuildNumberDefs
		sb.Append ("#################  BuildNumberDefs ################# \n");
		sb.Append (_buildNumberDefs.ToString ("\n"));
		sb.Append ("\n\n");

		//BuildShapeDefs
		sb.Append ("#################  BuildShapeDefs ################# \n");
		sb.Append (_buildShapeDefs.ToString ("\n"));
		sb.Append ("\n\n");

		sb.Append ("#################  Groups ################# \n");
		sb.Append (_groupDefs.ToString ("\n"));
		sb.Append ("\n\n");

		//Missions
		sb.Append ("#################  Missions ################# \n");
		sb.Append (_missionDefs.ToString ("\n"));
		sb.Append ("\n\n");
		//Skin
		sb.Append ("#################  Skins ################# \n");
		sb.Append (_skinDefs.ToString ("\n"));
		sb.Append ("\n\n");
		//Item
		sb.Append ("#################  ShopItemDefs ################# \n");
		sb.Append (_shopItemDefs.ToString ("\n"));
		sb.Append ("\n\n");
		//ShopPrices
		sb.Append ("#################  ShopPriceDefs ################# \n");
		sb.Append (_shopPriceDefs.ToString ("\n"));
		sb.Append ("\n\n");
		//TurnTable
		sb.Append ("#################  TurnTableDefs ################# \n");
		sb.Append (_turnTableDefs.ToString ("\n"));
		sb.Append ("\n\n");
		// The whole dump goes out as a single log entry.
		Debug.Log (sb);
	}
}
