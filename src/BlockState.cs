/// <summary>
/// Block animation states; Idle is 0 and so the default value.
/// </summary>
public enum BlockState
{
    Idle,
    Normal,
    Wave
}
