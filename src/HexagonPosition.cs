/// <summary>
/// Neighbour directions of a hexagon cell; None is the last value, 6.
/// </summary>
public enum HexagonPosition
{
    LeftTop,
    RightBottom,
    LeftBottom,
    RightTop,
    Left,
    Right,
    None
}
