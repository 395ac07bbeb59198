namespace RedGift {
    /// <summary>
    /// Access token issued by the game server at sign-in; blank until then, which keeps
    /// RedGiftManager retrying the sign-in.
    /// </summary>
    public static class AccessTokenHolder {
        public static string accessToken;
    }
}
