/// <summary>
/// Mission outcome states; Idle is 0 and so the default value.
/// </summary>
public enum MissionState
{
    Idle,
    Success,
    Fail
}
