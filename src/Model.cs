/*
 * Plain data shapes for saved game state: a mission's progress and current question, the player's
 * profile, coins and stats, a generic key-value entry, and a band member's saved state. Each
 * prints itself through ToStringReflection.
 */
using System;

using Mmo;

public class MissionData
{
    public MissionType type;

    public int[] historySongs;

    public int level;

    public int bestLevel;

    public MissionState state;

    /// <summary>
    /// Derived on every read from dailyUpdatedAtMillis, which is the field that holds the data.
    /// </summary>
    public System.DateTime dailyUpdatedAt { get { return DateUtils.FromTimeMillis(dailyUpdatedAtMillis); } }

    ///<summary>JSON：“QuestionState”，goOn，代表是否显示继续猜题按钮；\n 值0，第一次挑战，显示“你能坚持到第几关”；\n 值1，说明上一道题回答错误，显示“回答错误，有机会继续”和“再答一题”按钮；\n 值2：说明上一道题回答正确，显示“回答正确，难度提升”和“再答一题”按钮；\n 其他，异常，删除数据重新随机</summary>
    public QuestionState questionState;

    ///<summary>JSON：“OptionSongIds”，当前4首题目的歌曲defId。</summary>
    public int[] optionSongIds;

    ///<summary>JSON：“AnswerSongId”，当前4首题目正确答案的歌曲defId。</summary>
    public int answerSongId;

    public long dailyUpdatedAtMillis;

    public int remainingTimes;

    public int remainingSupplyTimes;

    public override string ToString()
    {
        return this.ToStringReflection();
    }
}

public class PlayerData
{
    public string id;

    public string nickname;

    public int level;

    public int coin;

    public DateTime coinRecoveryReadyAt;

    public DateTime dpDailyUpdatedAt;

    public int dp;

    public int dpSupply;

    public DateTime createdAt;

    public DateTime updatedAt;

    public EntryData[] stats;

    public MissionData[] missions;

    public BandMemberData[] members;

    public override string ToString()
    {
        return this.ToStringReflection();
    }
}

public class EntryData
{
    public object key;

    public object value;

    public override string ToString()
    {
        return this.ToStringReflection();
    }
}

/// <summary>
/// stateCode holds a BandMemberState as its int value. BandManager saves these pairs as JSON and
/// matches them back to defs by defId.
/// </summary>
public class BandMemberData
{
    public int defId;

    public int stateCode;

    public override string ToString()
    {
        return this.ToStringReflection();
    }
}
