/// <summary>
/// Backed by int; values run 0 to 3 in declared order.
/// </summary>
public enum HexagonMissionTypeEvent : int
{
    StartMission, //开始mission
    AccessMissionGoal, //完成mission
    NextMission, //切换下一mission
    MissionChanged, //mission变化
}
