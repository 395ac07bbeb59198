/// <summary>
/// Prop kinds starting at 1: Coin 1, DrawCount 2, RefreshCount 3.
/// </summary>
public enum PropType
{
    Coin = 1,
    DrawCount,
    RefreshCount
}
