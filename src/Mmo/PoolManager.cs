namespace Mmo
{
    /// <summary>
    /// Object pool of the framework; the game only names it in a using alias.
    /// </summary>
    public class PoolManager
    {
    }
}
