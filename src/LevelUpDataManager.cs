/// <summary>
/// Holds one static level-up flag shared by all callers; SetLevelUp writes it and Reset clears it
/// to false.
/// </summary>
public class LevelUpDataManager
{
    private static bool _isLevelUp;
    public static bool IsLevelUp => _isLevelUp;
    
    
    public static void SetLevelUp(bool isLevelUp)
    {
        _isLevelUp = isLevelUp;
    }
    public static void Reset()
    {
        _isLevelUp = false;
    }
}
