using Mmo;

/// <summary>
/// shapes 形状表
/// </summary>
public class BuildShapeDef : BasedDef
{
    public int shapeId;
    /// <summary>
    /// Relative weight for GetRandomShape; a zero weight presumably makes the shape never picked.
    /// </summary>
    public int weight;
}
