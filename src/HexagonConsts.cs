/// <summary>
/// Fixed layout of the seven-row hexagon board: per-row cell counts 4 to 7 and back, start offsets,
/// and signed counts.
/// </summary>
public class HexagonConsts
{
    public  const int ChessMaxRow = 7;
    public const int ChessMaxCol = 7;
    // 每行最大个数
    public static readonly int[] RowMaxVol = { 4, 5, 6, 7 ,-6,-5,-4};
    // 每行开始坐标
    public static readonly int[] RowStarts = { 0, 0, 0, 0, 1, 2, 3 };
    // 每行实际个数
    public static readonly int[] RowVols = { 4, 5, 6, 7, 6, 5, 4 };
}
