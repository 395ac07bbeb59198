// Stand-in for the game server link (client) and the server behind it: no connection is opened; each
// request is answered from this object's own in-memory account a frame later. Balances are play
// money of this account only: nothing is ever paid out.
using System;
using System.Collections.Generic;

public class Ball2kMessageSender {
    private const double FirstPacketAmount = 0.3;
    private const double PacketAmount = 0.05;

    private List<object> _pending = new List<object>();
    private List<object> _ready = new List<object>();
    private string _accessToken;
    private double _balance;
    private int _nextId;
    private readonly Dictionary<int, string> _packetTokens = new Dictionary<int, string>();
    private readonly List<PsRedGiftGemOrder> _orders = new List<PsRedGiftGemOrder>();
    private readonly List<PsSocialUserConnection> _connections = new List<PsSocialUserConnection>();

    /// <summary>The GPV game options this server sends, by option id; a caller may change them.</summary>
    public readonly Dictionary<string, string> gpvOptions = new Dictionary<string, string> { { "1601", "1" } };

    /// <summary>Where the server would be; recorded only.</summary>
    public string serverAddress { get; set; }

    /// <summary>Every server message (Sc*, or PsRedGiftBag for the bag) as it arrives, on the main thread.</summary>
    public event Action<object> OnMessage;

    public Ball2kMessageSender() {
        UnityEngine.StandIn.OnFrame += Deliver;
        UnityEngine.StandIn.OnReset += Drop;
    }

    // The scene is gone after a reset: this link goes with it.
    private void Drop() {
        UnityEngine.StandIn.OnFrame -= Deliver;
        UnityEngine.StandIn.OnReset -= Drop;
    }

    /// <summary>Replies queued before the previous frame's delivery go out now, so none arrives within its request's frame.</summary>
    private void Deliver() {
        List<object> ready = _ready;
        _ready = _pending;
        _pending = new List<object>();
        foreach (object message in ready) {
            OnMessage?.Invoke(message);
        }
    }

    private void Reply(object message) {
        _pending.Add(message);
    }

    private string NextId(string prefix) {
        _nextId++;
        return prefix + _nextId;
    }

    public void CsAccountSignInSocial(string providerId, string providerToken) {
        // Anonymous: each new link signs in a new account.
        if (_accessToken == null) {
            _accessToken = NextId("local-token-");
        }
        Reply(new ScAccountSignInSocial { accessToken = _accessToken });
    }

    public void CsSystemKeepAlive(string timeMillis, string interval) {
        // The server only notes that the client is alive; nothing comes back.
    }

    public void CsRedGiftBag() {
        Reply(new PsRedGiftBag {
            balance = _balance,
            withdrawalOpts = new List<PsRedGiftGoodsOpt> {
                new PsRedGiftGoodsOpt { type = 1, amount = 0.3 },
                new PsRedGiftGoodsOpt { type = 0, amount = 20 },
                new PsRedGiftGoodsOpt { type = 0, amount = 50 },
            }
        });
    }

    public void CsRedGiftQuestState(int redPacketType, int arg) {
        // A packet always waits; its token stays the same until it is opened or given up.
        if (!_packetTokens.ContainsKey(redPacketType)) {
            _packetTokens[redPacketType] = NextId("packet-");
        }
        Reply(new ScRedGiftQuestState { redPacketType = redPacketType, redPacketToken = _packetTokens[redPacketType], stateCode = 0 });
    }

    public void CsRedGiftOpenReward(string token, int giveUp) {
        int type = -1;
        foreach (KeyValuePair<int, string> item in _packetTokens) {
            if (item.Value == token) {
                type = item.Key;
            }
        }
        if (type < 0) {
            return;
        }
        _packetTokens.Remove(type);
        double amount = 0;
        if (giveUp == 0) {
            amount = _balance == 0 ? FirstPacketAmount : PacketAmount;
            _balance = Math.Round(_balance + amount, 2);
        }
        Reply(new ScRedGiftOpenReward { giveUpFlag = giveUp, redPacketAmount = amount, wallet = new PsRedGiftWallet { balance = _balance } });
        CsRedGiftBag();
    }

    public void CsRedGiftExchangeHistory() {
        Reply(new ScRedGiftExchangeHistory { orders = new List<PsRedGiftGemOrder>(_orders) });
    }

    public void CsAccountGetSocialConnections() {
        Reply(new ScAccountGetSocialConnections { connections = new List<PsSocialUserConnection>(_connections) });
    }

    public void SendMessage(object message) {
        if (message is CsSystemGetGpvGameOptions) {
            List<PsGpvGameOption> items = new List<PsGpvGameOption>();
            foreach (KeyValuePair<string, string> option in gpvOptions) {
                items.Add(new PsGpvGameOption { optionId = option.Key, value1 = option.Value });
            }
            Reply(new ScSystemGetGpvGameOptions { items = items });
        } else if (message is CsRedGiftExchange exchange) {
            Exchange(exchange);
        } else if (message is CsAccountConnectSocial connect) {
            _connections.RemoveAll(item => item.providerId == connect.providerId);
            _connections.Add(new PsSocialUserConnection { providerId = connect.providerId, displayName = connect.nickname, imageUrl = connect.imageUrl });
            Reply(new ScAccountConnectSocial { resultCode = 0 });
        }
    }

    private void Exchange(CsRedGiftExchange request) {
        // 1: no such amount in this account (over the balance, or not a positive amount).
        if (request.amount <= 0 || request.amount > _balance) {
            Reply(new ScRedGiftExchange { resultCode = 1 });
            return;
        }
        _balance = Math.Round(_balance - request.amount, 2);
        PsRedGiftGemOrder order = new PsRedGiftGemOrder {
            id = NextId("LOCAL-"),
            amount = request.amount,
            createdAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm"),
            alipayAccount = request.alipayAccount
        };
        _orders.Add(order);
        Reply(new ScRedGiftExchange { resultCode = 0, withdrawalOrder = order });
        CsRedGiftBag();
    }
}
