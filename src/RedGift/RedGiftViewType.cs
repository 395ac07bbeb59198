namespace RedGift {
    /// <summary>
    /// Payload of the context ViewClosing event: which main panel was closed.
    /// </summary>
    public enum RedGiftViewType {
        Rewarded,
        ExchangeGem,
    }
}
