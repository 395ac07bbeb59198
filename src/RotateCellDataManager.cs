/*
 * Holds static state shared across the game. AccessGoalManager wraps one LevelUpAndAccessGoal that
 * HexagonPlayerManager.CollectExp fills and HexagonMissionManager reads when a goal is passed.
 * RotateCellDataManager keeps click, drag and enter flags and a click counter.
 */
using UnityEngine;

public class LevelUpData
{
    public bool IsLevelUp { get; private set; }
    public bool IsAccessGoal { get; private set; }
    
    public LevelUpData(bool isLevelUp,bool isAccessGoal)
    {
        IsLevelUp = isLevelUp;
        IsAccessGoal = isAccessGoal;
    }

    public void ResetData()
    {
        IsLevelUp = false;
        IsAccessGoal = false;
    }
}

public class AccessGoalManager
{
    /// <summary>
    /// Created by the static initializer from GameManager's ResetGoalPos, so GameManager must be
    /// resolvable the first time AccessGoalManager is used.
    /// </summary>
    private static LevelUpAndAccessGoal _levelUpAndAccessGoal = new LevelUpAndAccessGoal(StrangeIocUtils.GetInstance<GameManager>()
                                                                                         .ResetGoalPos,
                                                                                         false,
                                                                                         false);

    public static LevelUpAndAccessGoal LevelUpAndAccessGoal { 
        get 
        {
            return _levelUpAndAccessGoal;
        }
    }

    public static void SetLevelUpAndAccessGoal(Vector2 goalPos,bool isLevelUp,bool isLastMission)
    {
        _levelUpAndAccessGoal.SetGoalPos(goalPos);
        _levelUpAndAccessGoal.SetLevelUp(isLevelUp);
        _levelUpAndAccessGoal.SetLastMission(isLastMission);
    }

    /// <summary>
    /// Unlike ResetLevelUp and ResetGoalPos, this also clears the last-mission flag.
    /// </summary>
    public static void Reset()
    {
        if (_levelUpAndAccessGoal != null)
        {
            _levelUpAndAccessGoal.Reset();
            _levelUpAndAccessGoal.SetLastMission(false);
        }
    }

    public static void ResetLevelUp()
    {
        _levelUpAndAccessGoal.ResetLevelUp();
    }

    public static void ResetGoalPos()
    {
        _levelUpAndAccessGoal.ResetGoalPos();
    }
}

public class RotateCellDataManager
{
    public static bool isClick = false;
    public static bool isDrag = false;
    public static bool isEnter = false;

    public static int _clickNumber;
    
    /// <summary>
    /// Clears the click and drag flags and zeroes the counter; isEnter is left as it is.
    /// </summary>
    public static void Reset()
    {
        isClick = false;
        _clickNumber = 0;
        isDrag = false;
    }

    /// <summary>
    /// Leaves the click counter and isEnter unchanged.
    /// </summary>
    public static void ResetDrag()
    {
        isClick = false;
        isDrag = false;
    }
}
