/// <summary>
/// Player events such as level up, game fail, mission goal and ad plane.
/// </summary>
public enum PlayerEvent
{
    LevelUpData,
    LevelUp,
    GameFail,
    AccessGoalMission,
    AdPlane
}
