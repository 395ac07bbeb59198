namespace RedGift {
    /// <summary>
    /// Remote (GPV) game options received from the game server.
    /// </summary>
    public interface IGpvOptionManager {
        T GetValue<T>(string name);
    }
}
