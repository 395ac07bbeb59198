namespace Mmo
{
    /// <summary>
    /// Read access to the environment properties; null for a missing key.
    /// </summary>
    public interface IEnvironment
    {
        string this[string key] { get; }
    }
}
