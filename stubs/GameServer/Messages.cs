// Stand-in for the game server protocol's generated message classes (Cs* requests, Sc* replies, Ps* parts).
using System.Collections.Generic;

public class CsRedGiftExchange {
    public double amount;
    public string alipayAccount;
    public string realName;
    public string mobilePhone;
}

public class CsAccountConnectSocial {
    public string providerId;
    public string accessToken;
    public string refreshToken;
    public string providerUserId;
    public string nickname;
    public string imageUrl;
    public string unionId;
}

public class CsSystemGetGpvGameOptions {
    public string gameId;
    public string runtimePlatform;
    public string versionName;
}

public class ScAccountSignInSocial {
    public string accessToken;
}

public class ScAccountGetSocialConnections {
    public List<PsSocialUserConnection> connections;
}

public class ScAccountConnectSocial {
    public int resultCode;
}

public class ScSystemGetGpvGameOptions {
    public List<PsGpvGameOption> items;
}

public class ScRedGiftQuestState {
    public int redPacketType;
    public string redPacketToken;
    public int stateCode;
}

public class ScRedGiftOpenReward {
    public int giveUpFlag;
    public double redPacketAmount;
    public PsRedGiftWallet wallet;
}

public class ScRedGiftExchange {
    public int resultCode;
    public PsRedGiftGemOrder withdrawalOrder;
}

public class ScRedGiftExchangeHistory {
    public List<PsRedGiftGemOrder> orders;
}

public class PsRedGiftBag {
    public double balance;
    public List<PsRedGiftGoodsOpt> withdrawalOpts;
}

public class PsRedGiftGoodsOpt {
    public int type;
    public double amount;
}

public class PsRedGiftWallet {
    public double balance;
}

public class PsRedGiftGemOrder {
    public string id;
    public double amount;
    public string createdAt;
    public string alipayAccount;
}

public class PsSocialUserConnection {
    public string providerId;
    public string displayName;
    public string imageUrl;
}

public class PsGpvGameOption {
    public string optionId;
    public string value1;
    public string value2;
}

namespace v2 {
    /// <summary>The RedGift views import this protocol package; nothing in it is named by the code.</summary>
    public static class ProtocolVersion {
    }
}
