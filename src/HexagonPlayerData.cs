/*
 * Holds the player's progress: level and experience, score and best score, mission position, coins
 * and item counts. NextLevel and NextMission are always one above Level and Mission. Their
 * setters, like those of IsMissionFailed and IsLastMission, discard whatever is written. The
 * remaining flags are computed from stored values, so changing Level, Mission or
 * IsCurrentMissionFailed changes them at once.
 */
using System;
using UnityEngine;

public class HexagonPlayerData 
{
    public int Level { get; set; } = 0;

    public int NextLevel { get => Level +1 ;
        set { } }

    public int Exp { get; set; } = 0;

    public int MaxExp { get; set; } = 0;

    public int Score { get; set; } = 0;

    public int MaxNum { get; set; } = 0;

    public int BestScore { get; set; } = 0;

    public int Mission { get; set; } = 0;

    public int MaxLevel { get; set; } = 0;

    public int IsCurrentMissionFailed { get; set; } = 0;

    public int NextMission { get => Mission + 1 ;
        set { } }
    
    public int LastMission { get; set; } = 0;

    public int Coin { get; set; }
    
    public int HammerCount { get; set; }
    
    public int ChangeItemCount { get; set; }
    
    /// <summary>
    /// Exp as a share of MaxExp, clamped to 0..1: Exp 50 with MaxExp 200 gives 0.25, and MaxExp 0
    /// gives 0 instead of dividing by zero.
    /// </summary>
    public float ExpRate()
    {
        if (MaxExp == 0)
        {
            return 0;
        }
        return Mathf.Clamp((float)Exp / MaxExp , 0,1);
    }
    
    


    /// <summary>
    /// Both timestamps take the local time when the object is created.
    /// </summary>
    public System.DateTime CreateAT = System.DateTime.Now;
    public System.DateTime UpdateAT = System.DateTime.Now;

    /// <summary>
    /// Coin, HammerCount, ChangeItemCount, MaxNum and IsCurrentMissionFailed are not parameters and
    /// start at 0; bestCore fills BestScore.
    /// </summary>
    public HexagonPlayerData(int level , int exp , int maxExp , int score , int bestCore , int mission , int lastMission ,int maxLevel)
    {
        Level = level;
        Exp = exp;
        Score = score;
        BestScore = bestCore;
        Mission = mission;
        MaxExp = maxExp;
        LastMission = lastMission;
        MaxLevel = maxLevel;

    }

    public void SetMissionIsFailed(int isFailed)
    {
        IsCurrentMissionFailed = isFailed;
    }

    /// <summary>
    /// Only -1 counts as failed; 0 and every other value read as not failed.
    /// </summary>
    public bool IsMissionFailed
    {
        get
        {
            if (IsCurrentMissionFailed == 0)
            {
                return false;
            }
            if (IsCurrentMissionFailed == -1)
            {
                return true;
            }
            
            return false;
            
        }
        set { }
    }

    public bool IsLastMission
    {
        get => Mission == LastMission;
        set { }
    }

    // 最高等级
    public bool IsMaxLevel
    {
        get => Level == MaxLevel;
    }
    public void SetLevel(int level )
    {
        Level = level;
    }
    public void SetExp(int exp )
    {
        Exp = exp;
    }
    public void SetScore(int score )
    {
        Score = score;
    }

    public void SetBestCore(int bestCore )
    {
         BestScore= bestCore;
    }

    public void SetMission(int mission )
    {
        Mission = mission;
    }

    public void SetMaxExp(int maxExp)
    {
        MaxExp = maxExp;
    }

    public void SetCoin(int coin)
    {
        Coin = coin;
    }
    
    public void SetHammer(int hammerCount)
    {
        HammerCount = hammerCount;
    }
    
    public void SetChangeItem(int changeItemCount)
    {
        ChangeItemCount = changeItemCount;
    }
}
