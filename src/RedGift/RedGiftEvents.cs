namespace RedGift {
    /// <summary>
    /// Event keys of the red gift module, used on the context dispatcher and on the views' local
    /// dispatchers.
    /// </summary>
    public enum RedGiftEvents {
        CommandSetup,

        // 请求
        BagInfoReq,
        CheckQuestStateReq,
        CheckQuestAndShowReq,
        AcceptReq,
        GiveUpReq,
        ExchangeGemOnlyAmountReq,
        ExchangeGemReq,
        ExchangeHistoryReq,
        SocialConnectReq,
        SocialAuthorizeReq,

        // 界面
        ExchangeGemOpenReq,
        ExchangeRuleLinkOpenReq,
        AcceptOpenReq,
        ExchangeInputOpenReq,
        ExchangeOpenHistoryReq,
        ShowQuestState,
        ViewShow,
        ViewClosing,
        Notice,
        ShowFlyGift,
        HideFlyGift,
        NativeAdShowReq,
        NativeAdHideReq,

        // 服务器结果
        SignInSuccess,
        BagInfo,
        QuestState,
        QuestRewarded,
        ExchangeResult,
        ExchangeHistory,
        SocialConnectResult,
        SocialUserConnections,
        GpvGameOptions,

        // 派生
        SocialUserConnectionInfo,
        GpvGameOptionsProperties,
        UpdateRemoteProperties,
    }
}
