/*
 * Keeps the band book: every band member listed in the game defs, with its unlock state and its
 * row by member type. On first load, states saved in PlayerPrefs are matched to defs by id. Each
 * GetBandBook call then re-derives states from player progress and makes a member active in rows
 * that lack one. UnlockMember and SetUsed change states on request, announce changed members on
 * the context dispatcher and write all states back to PlayerPrefs. BandBook, BandBookRow and
 * BandMember are the in-memory shapes, with rows built lazily from the flat member list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Mmo;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class BandManager
{
    [Inject] public GameDefManager gameDefManager { get; set; }
    [Inject] public PlayerManager playerManager { get; set; }
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher contextDispatcher { get; set; }

    /// <summary>
    /// Null until the first GetBandBook, and again briefly during DeleteAllGm.
    /// </summary>
    private BandBook _bandBook;

    /// <summary>
    /// Loads only once, but re-evaluates every member on each call, so progress earned since the
    /// last call is reflected.
    /// </summary>
    public BandBook GetBandBook()
    {
        if (_bandBook == null) _bandBook = LoadBand();
        RefreshBand();
        return _bandBook;
    }

    private void RefreshBand()
    {
        foreach (var member in _bandBook.numbers)
        {
            RefreshMember(member);
        }
        // Any row with no InUse member promotes its first NotUsed member, so a row with an
        // unlocked member always shows one as active.
        foreach (var row in _bandBook.rows)
        {
            var member = row.GetInUseMember();
            if (member == null)
            {
                foreach (var rowMember in row.members)
                {
                    if (rowMember.state == BandMemberState.NotUsed)
                    {
                        rowMember.state = BandMemberState.InUse;
                        break;
                    }
                }
            }
        }
    }

    private void RefreshMember(BandMember member)
    {
        if (member == null) return;
        // 刷新不可解锁状态
        if (member.state == BandMemberState.Null && member.def.enabled == 1)
        {
            member.state = BandMemberState.DoNotUnlock;
        }
        // 无状态的不刷新
        if (member.state == BandMemberState.Null) return;
        // 刷新可解锁状态
        if (member.state == BandMemberState.DoNotUnlock)
        {
            //0：无；1：训练场通关任务（编号）；2：通关死亡任务（次数）；3:5场广告（次数）; 4:10分钟免费
            var progress = 0;
            var player = playerManager.player;
            // Progress is compared with def.unlockParam. For example, an ads member with
            // unlockParam 5 becomes CanBeUnlocked once RewardedVideoNumber reaches 5. A free
            // member, or one with an unknown unlockType, keeps progress 0 and qualifies only if
            // unlockParam is 0 or less.
            if (member.def.unlockType == DalrorenConsts.UnlockMission)
            {
                progress = player.GetMission(MissionType.Training)?.level ?? 0;
            }
            else if (member.def.unlockType == DalrorenConsts.UnlockDeath)
            {
                progress = player.GetStatNumber(PlayerStatType.DeathMissionSuccessNumber);
            }
            else if (member.def.unlockType == DalrorenConsts.UnlockAds)
            {
                progress = player.GetStatNumber(PlayerStatType.RewardedVideoNumber);
            }else if (member.def.unlockType == DalrorenConsts.UnlockFree)
            {
                progress = 0;
            }
            if (progress >= member.def.unlockParam)
            {
                member.state = BandMemberState.CanBeUnlocked;
            }
        }
        //刷新免费状态
        if (member.state == BandMemberState.CanBeUnlocked && member.def.freeUnlock == 1)
        {
            // Members flagged freeUnlock skip the ad step and are unlocked at once, including ones
            // that just reached CanBeUnlocked above.
            member.state = BandMemberState.NotUsed;
        }
    }

    /// <summary>
    /// Only a CanBeUnlocked member changes and is announced; the book is saved either way.
    /// </summary>
    public void UnlockMember(BandMember bandMember)
    {
        if (bandMember.state == BandMemberState.CanBeUnlocked)
        {
            bandMember.state = BandMemberState.NotUsed;
            contextDispatcher.Dispatch(NotificationType.BandMemberInfo, bandMember);
        }
        SaveBand();
    }

    public void SetUsed(BandMember bandMember)
    {
        // Locked members are ignored. Any InUse member of the same row is demoted first, so a row
        // keeps at most one InUse. Every row member is then dispatched so views can redraw the
        // whole row.
        if (!bandMember.IsUnLocked) return;
        // GetRow reads the cached rows array directly, which LoadBand builds when the book is
        // loaded.
        var bandBookRow = _bandBook.GetRow(bandMember.rowIndex);
        foreach (var member in bandBookRow)
        {
            if (member.state == BandMemberState.InUse)
            {
                member.state = BandMemberState.NotUsed;
            }
        }
        bandMember.state = BandMemberState.InUse;
        foreach (var member in bandBookRow)
        {
            contextDispatcher.Dispatch(NotificationType.BandMemberInfo, member);
        }
        SaveBand();
    }

    /// <summary>
    /// Works on the cached book, so GetBandBook must have run first. Every member with a state
    /// becomes NotUsed, then RefreshBand makes the first of each row InUse.
    /// </summary>
    public void UnlockAllGm()
    {
        foreach (var number in _bandBook.numbers)
        {
            if (number.state != BandMemberState.Null)
            {
                number.state = BandMemberState.NotUsed;
            }
        }
        RefreshBand();
    }

    private BandBook LoadBand()
    {
        // Saved entries are keyed by defId. Defs with no saved entry start as Null, so
        // RefreshMember decides their state.
        var dataMap = LoadBandData().ToMap(input => input.defId);
        var bandBook = new BandBook();
        foreach (var def in gameDefManager.bandMemberDefs)
        {
            var type = EnumUtils.Parse(def.type, BandMemberType.暮光男孩);
            BandMemberData bandData;
            if (dataMap.ContainsKey(def.id))
            {
                bandData = dataMap[def.id];
            }
            else
            {
                bandData = new BandMemberData()
                {
                    defId = def.id,
                    stateCode = (int)BandMemberState.Null,
                };
            }
            var member = new BandMember()
            {
                state = EnumUtils.Parse(bandData.stateCode, BandMemberState.DoNotUnlock),
                type = type,
                def = def,
            };
            bandBook.AddNumber(member);
        }
        // Reading rows here builds and caches them and sets each member's rowIndex and
        // columnIndex, which GetRow and SetUsed depend on.
        var rows = bandBook.rows;
        return bandBook;
    }

    private const string TagBandData = "BandData";
    /// <summary>
    /// Writes each member as a defId and integer state pair into one JSON array under a single
    /// PlayerPrefs key. Does nothing before the book is loaded.
    /// </summary>
    private void SaveBand()
    {
        if (_bandBook == null) return;
        var bandDataArray = new List<BandMemberData>();
        foreach (var number in _bandBook.numbers)
        {
            bandDataArray.Add(new BandMemberData()
            {
                defId = number.def.id,
                stateCode = (int)number.state,
            });
        }
        var json = JsonMapper.ToJson(bandDataArray.ToArray());
        Debug.Log($"[Band] Save {json}");
        PlayerPrefs.SetString(TagBandData, json);
    }

    /// <summary>
    /// Missing, blank or unparsable data yields an empty array, so every member starts from Null. A
    /// parse failure is only logged as a warning.
    /// </summary>
    private BandMemberData[] LoadBandData()
    {
        var rawData = PlayerPrefs.GetString(TagBandData);
        BandMemberData[] bandDataArray = null;
        if (!string.IsNullOrWhiteSpace(rawData))
        {
            try
            {
                bandDataArray = JsonMapper.ToObject<BandMemberData[]>(rawData);
            }
            catch (Exception e)
            {
                Debug.LogWarning($"[Band] Load Band data error {e.Message}");
            }
        }
        Debug.LogFormat("[Band] Load \nrawData: {0} \ndecodeData: {1}", rawData, bandDataArray);
        if (bandDataArray == null) bandDataArray = new BandMemberData[0];
        return bandDataArray;
    }

    /// <summary>
    /// Clears the saved states and rebuilds the book from the defs, so every member is re-derived
    /// from Null.
    /// </summary>
    public void DeleteAllGm()
    {
        PlayerPrefs.DeleteKey(TagBandData);
        _bandBook = null;
        GetBandBook();
    }
}

public class BandBook
{
    private readonly IList<BandMember> _numbers = new List<BandMember>();
    private BandBookRow[] _rows;

    public bool HasCanBeUnlocked
    {
        get
        {
            foreach (var member in _numbers)
            {
                if (member.state == BandMemberState.CanBeUnlocked)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public IList<BandMember> numbers { get { return _numbers; } }

    /// <summary>
    /// Built once on first access and cached; members added through AddNumber afterwards do not
    /// appear in rows.
    /// </summary>
    public BandBookRow[] rows
    {
        get
        {
            if (_rows == null)
            {
                _rows = ToRows();
            }
            return _rows;
        }
    }

    /// <summary>
    /// Has one entry per row type, with null where the row has no InUse member.
    /// </summary>
    public IDictionary<BandMemberType, BandMember> inUseBandMembers
    {
        get
        {
            var rows = this.rows;
            var members = new Dictionary<BandMemberType, BandMember>();
            foreach (var row in rows)
            {
                var member = row.GetInUseMember();
                members[row.type] = member;
            }
            return members;
        }
    }

    /// <summary>
    /// Makes one row per BandMemberType value in enum order, including types with no members.
    /// rowIndex is the type's position in that order and columnIndex the member's position within
    /// its row. For example, the second member of the third type gets row 2, column 1.
    /// </summary>
    private BandBookRow[] ToRows()
    {
        var numbers = _numbers;
        if (numbers == null) return new BandBookRow[0];
        IList<BandBookRow> rows = new List<BandBookRow>();
        var allTypes = (BandMemberType[])Enum.GetValues(typeof(BandMemberType));
        for (var i = 0; i < allTypes.Length; i++)
        {
            var type = allTypes[i];
            var rowMembers = numbers.FindAll(member => member.type == type);
            var row = new BandBookRow() {
                type = type,
                members = rowMembers,
            };
            rows.Add(row);
            foreach (var member in rowMembers)
            {
                member.rowIndex = i;
                member.columnIndex = rowMembers.IndexOf(member);
            }
        }
        return rows.ToArray();
    }

    public void AddNumber(BandMember item)
    {
        _numbers.Add(item);
    }

    public override string ToString()
    {
        return _numbers.ToStringReflection();
    }

    public BandBookRow GetRow(int index)
    {
        // Takes a rowIndex and needs the rows property to have been read first.
        return this._rows[index];
    }
}

public class BandBookRow : IEnumerable<BandMember>
{
    public BandMemberType type { get; set; }

    public List<BandMember> members { get; set; }

    public BandMember GetInUseMember()
    {
        return members.Find(member => member.state == BandMemberState.InUse);
    }

    public IEnumerator<BandMember> GetEnumerator()
    {
        return members.GetEnumerator();
    }

    public override string ToString()
    {
        return this.ToStringReflection();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
}

public class BandMember
{
    public BandMemberState state { get; set; }

    public BandMemberType type { get; set; }

    public BandMemberDef def { get; set; }

    public string resId { get { return def.resId; } }

    public int rowIndex = 0;

    public int columnIndex = 0;

    /// <summary>
    /// NotUsed and InUse both count as unlocked, which is what SetUsed checks.
    /// </summary>
    public bool IsUnLocked
    {
        get { return state == BandMemberState.NotUsed || state == BandMemberState.InUse; }
    }

    public override string ToString()
    {
        return this.ToStringReflection();
    }
}
