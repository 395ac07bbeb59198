/// <summary>
/// Game lifecycle states, from Idle (0) through Ready, Begin and Playing to End.
/// </summary>
public enum HexagonGameState
{
    Idle,
    Ready,
    Begin,
    Playing,
    End
}
