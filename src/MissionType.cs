/// <summary>
/// Mission kinds: Training is 0, Death is 1.
/// </summary>
public enum MissionType
{
    Training,
    Death
}
