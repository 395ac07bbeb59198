/// <summary>
/// Song row: options show its name, and questions match songs by its id.
/// </summary>
public class SongDef : BasedDef
{
    public string name;
    public string resPath;
}
