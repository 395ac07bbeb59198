/*
 * Holds the goal number's position plus the level-up and last-mission flags, set by the
 * constructor or the setters. The reset methods restore GoalPos from GameManager.ResetGoalPos.
 */
using UnityEngine;
using strange.extensions.mediation.view;

public class LevelUpAndAccessGoal
{
    public Vector2 GoalPos { private set; get; }   //最高级数字的位置
    public bool IsLevelUp { private set; get; }    //是否需要提升级数
    public bool IsLastMission { private set; get; }
    public void SetGoalPos(Vector2 goalPos)
    {
        GoalPos = goalPos;
    }

    public void SetLevelUp(bool isLevelUp)
    {
        IsLevelUp = isLevelUp;
    }

    public void SetLastMission(bool isLastMission)
    {
        IsLastMission = isLastMission;
    }

    public LevelUpAndAccessGoal(Vector2 goalPos, bool isLevelUp,bool isLastMission)
    {
        GoalPos = goalPos;
        IsLevelUp = isLevelUp;
        IsLastMission = isLastMission;
    }

    /// <summary>
    /// Clears the level-up flag and restores the goal position but leaves IsLastMission unchanged.
    /// </summary>
    public void Reset()
    {
        GoalPos = StrangeIocUtils.GetInstance<GameManager>().ResetGoalPos;
        IsLevelUp = false;
    }

    public void ResetLevelUp()
    {
        IsLevelUp = false;
    }

    public void ResetGoalPos()
    {
        GoalPos = StrangeIocUtils.GetInstance<GameManager>().ResetGoalPos;
    }
}
