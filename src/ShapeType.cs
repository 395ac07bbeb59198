/// <summary>
/// Piece shapes numbered from 1: Single 1 through TwoMid 4.
/// </summary>
public enum ShapeType
{
    Single = 1,
    TwoLeft,
    TwoRight,
    TwoMid
}
