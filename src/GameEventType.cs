/// <summary>
/// Game events for placing, merging, clearing, failing, restarting, continuing and reviving; values
/// run from 0 in declaration order, so reordering changes stored numbers.
/// </summary>
public enum GameEventType
{
    Place,
    GetMeragePos,
    ClearMeragePos,
    Merage,
    AfterAnimationPlay,
    MerageAgainGoal,
    MerageAgain,
    MerageSort,
    MerageReward,
    CreateCellGroup,
    Clear,
    GameFail,
    RestartGame,
    ContinueGame,
    ExitGame,
    ReturnGame,
    MerageAgainTimes,
    MerageAgainTimesPlay,
    MerageEnd,
    MerageAgainEnd,
    GameLateMissionAccess,
    ContinueLastGame,
    GameRevival,
    GameAccessRestart,
    GameReStart
}
