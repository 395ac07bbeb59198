/*
 * Carries the same values as HexagonPlayerData as plain public fields, including NextLevel,
 * NextMission and the three flags that class computes. Here they just hold whatever is assigned,
 * starting at 0 or false. Both timestamps take the local time when the object is created.
 */
using System;

public class HexagonPlayerDataModel
{
    public int Level = 0;

    public int NextLevel = 0;

    public int Exp = 0;

    public int MaxExp = 0;

    public int Score = 0;

    public int BestScore = 0;

    public int Mission = 0;

    public int MaxLevel = 0;
    
    public int IsCurrentMissionFailed = 0;

    public int NextMission = 0;
    public int MaxNum = 0;
    
    public int LastMission = 0;
    
    public int Coin = 0;
    
    public int HammerCount = 0;
    
    public int ChangeItemCount = 0;

    public bool IsMissionFailed = false;

    public bool IsLastMission = false;

    // 最高等级
    public bool IsMaxLevel = false;
    
    
    
    
    
    
    
    public System.DateTime CreateAT = System.DateTime.Now;
    public System.DateTime UpdateAT = System.DateTime.Now;
}
