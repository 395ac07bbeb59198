/*
 * NUnit play tests of the red gift screens: packets offered after merges, the exchange form and
 * its history, WeChat binding and the server's options. SetUp captures the game's log from stderr
 * after Play's start, so that Logged can count toasts and ad calls. TearDown restores stderr and
 * fails the test on any exception. The packet tests replay fixed deals with Place, and FirstOffer
 * has to come before NextOffer because the second merge uses the pieces dealt after the first.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using NUnit.Framework;
using RedGift;
using UnityEngine;

// Red gift jobs played through the Host's commands: packets, exchange and history, WeChat binding, and the remote switch.
public class RedGiftTests : Play
{
    const string Gem = "RedGift/ExchangeGemView/";
    const string Input = "RedGift/ExchangeInputView/";
    const string Option = Gem + "OptionGroup/GemOption(Clone)"; // the first option: 0.30元
    /// <summary>
    /// Kept so that TearDown can put stderr back.
    /// </summary>
    TextWriter stderr;
    StringWriter log;

    [SetUp]
    public void ReadTheLog()
    {
        stderr = Console.Error;
        log = new StringWriter();
        Console.SetError(log);
        StandIn.LogToConsole = true;
    }

    [TearDown]
    public void StopReadingTheLog()
    {
        StandIn.LogToConsole = false;
        Console.SetError(stderr);
        Assert.That(StandIn.Exceptions, Is.Empty);
    }

    /// <summary>
    /// Counts literal occurrences in the captured log. Regex.Escape makes the brackets in "[Toast]"
    /// match as plain text.
    /// </summary>
    int Logged(string text) => Regex.Matches(log.ToString(), Regex.Escape(text)).Count;

    /// <summary>
    /// Unlike BoardPlay.Shown, nothing is caught here, so the path has to exist.
    /// </summary>
    static bool Shown(string path) => Find(path).activeInHierarchy;

    // The tray lifts a dragged piece 80 units above the pointer, so the pointer stops 80 units below the node.
    static void Place(int group, int row, int node)
    {
        // Unlike BoardPlay.Drop, no first-cell offset is used. The pointer goes straight to the
        // node's whole-unit position, and the piece is picked by its group prefab's name.
        var p = Find("HexagonGamePanel/Chessboard/Table/Row" + row + "/Node" + node).transform.position;
        Run($"drag HexagonGamePanel/BottomCenter/CellGroup/CellGroup{group}(Clone) {(int)p.x} {(int)p.y - 80}");
        Run("wait 1");
    }

    // Seed 1 deals 3-3, 4, 2, 1, 5, 3-1: the third 3 merges at row 3 (about 7 s of play).
    static void FirstMerge()
    {
        Place(2, 3, 3); Place(1, 6, 0); Place(1, 6, 3); Place(1, 0, 0); Place(1, 6, 1); Place(3, 3, 2);
    }

    // Then 3-3, 1, 3: three 3s merge at row 1.
    static void SecondMerge()
    {
        Place(3, 1, 3); Place(1, 0, 1); Place(1, 1, 2);
    }

    // A chain ends after 15 s, so the game asks the server, which offers a packet; give-up shows after 2 s.
    static void FirstOffer()
    {
        // The 15 s pass before the merge because a chain that ends sooner gets no packet, as the
        // rules test checks. The 3 s after it cover the delay before give-up shows.
        Run("wait 15");
        FirstMerge();
        Run("wait 3");
    }

    static void NextOffer()
    {
        // The second merge continues the deal order left by the first, so this follows FirstOffer
        // or FirstMerge.
        Run("wait 10");
        SecondMerge();
        Run("wait 3");
    }

    static void OpenPacket()
    {
        Run("click RedGift/RedGiftAccept/openButton");
        Run("wait 1");
    }

    [Test]
    public void RedGiftButtonOpensTheExchangeScreenAndTheFlyGiftTheWaitingPacket()
    {
        // The 3 s let sign-in finish; a click before that gets only the not-signed-in toast, as
        // the rules test shows.
        Run("wait 3");
        Run("click HexagonGamePanel/BottomCenter/RedGiftButton");
        Run("wait 0.5");
        Assert.AreEqual("0.00", TextOf(Gem + "Balance"));
        // The show command's dump lists the first option, 0.30元 marked Newbie, followed by a
        // 20.00元 option.
        StringAssert.Contains("0.30元\"\n    Newbie\n  GemOption(Clone) [ ]\n    Text: \"20.00元", Run("show " + Gem + "OptionGroup"));
        Run("click " + Gem + "CloseButton");
        Assert.IsFalse(Shown(Gem + "Balance"));

        FirstOffer();
        Assert.IsTrue(Shown("RedGift/RedGiftAccept") && Shown("RedGift/FlyRedGift") && Shown("RedGift/WaitingIcon"));
        // Once a piece was dragged the bottom bar shows the tools and the balance icon, not the red gift button.
        Run("click HexagonGamePanel/BottomCenter/ExchangeIcon");
        Assert.IsTrue(Shown(Gem + "Balance"));
        Assert.IsFalse(Shown("RedGift/RedGiftAccept"));
        Run("click " + Gem + "CloseButton");
        // The fly gift reopens the waiting packet and hides itself.
        Run("click RedGift/FlyRedGift/CircleBtn");
        Assert.IsTrue(Shown("RedGift/RedGiftAccept"));
        Assert.IsFalse(Shown("RedGift/FlyRedGift"));
    }

    [Test]
    public void FirstPacketOpensFreeTheNextAfterARewardedAd()
    {
        FirstOffer();
        Assert.IsTrue(Shown("RedGift/RedGiftAccept/FirstMask"), "no balance yet: the first packet is free");
        OpenPacket();
        // With no balance, the first packet opens without a rewarded video for 0.30. The second
        // packet plays one and adds 0.05, which makes 0.35, also shown on the exchange icon.
        Assert.AreEqual(0, Logged("show rewarded video"));
        Assert.AreEqual("0.30元", TextOf("RedGift/RewardedView/RewardAmount"));
        Assert.AreEqual("当前余额0.30元", TextOf("RedGift/RewardedView/BalanceAmount"));
        Run("click RedGift/RewardedView/CloseButton");

        NextOffer();
        Assert.IsFalse(Shown("RedGift/RedGiftAccept/FirstMask"));
        OpenPacket();
        Assert.AreEqual(1, Logged("show rewarded video for OpenRedGift"));
        Assert.AreEqual("0.05元", TextOf("RedGift/RewardedView/RewardAmount"));
        Assert.AreEqual("当前余额0.35元", TextOf("RedGift/RewardedView/BalanceAmount"));
        Assert.AreEqual("0.35", TextOf("RedGift/ExchangeIcon/Balance"));
    }

    [Test]
    public void GivingUpOpensNothingAndEverySecondGiveUpShowsAnInterstitial()
    {
        FirstOffer();
        // The first give-up shows no interstitial and closes every red gift view. The second shows
        // one, and neither adds to the balance.
        Run("click RedGift/RedGiftAccept/giveUpButton");
        Run("wait 1");
        Assert.AreEqual(0, Logged("show interstitial"));
        Assert.IsFalse(Shown("RedGift/RedGiftAccept") || Shown("RedGift/RewardedView") || Shown("RedGift/FlyRedGift"));

        NextOffer();
        Run("click RedGift/RedGiftAccept/giveUpButton");
        Run("wait 1");
        Assert.AreEqual(1, Logged("show interstitial for RedGiftGiveUp"));
        Assert.AreEqual("0.00", TextOf("RedGift/ExchangeIcon/Balance"));
    }

    [Test]
    public void ExchangeWithAccountNameAndPhoneSucceedsAndAppearsInTheHistory()
    {
        FirstOffer();
        OpenPacket();
        // The 0.30 from the packet goes to the exchange. The first option needs the rules toggle
        // on, and the form then asks for account, real name and phone.
        Run("click RedGift/RewardedView/ExchangeButton");
        Run("wait 0.5");
        Run("click " + Option);
        Run("click " + Gem + "RuleToggle");
        Run("click " + Gem + "SubmitButton");
        Assert.AreEqual("提现金额：0.30元", TextOf(Input + "Amount"));
        Run("type " + Input + "AccountInput someone@example.com");
        Run("type " + Input + "RealNameInput 张三");
        Run("type " + Input + "PhoneInput 13800000000");
        Run("click " + Input + "SubmitButton");
        Run("wait 1");

        // A finished exchange closes the form and shows an order number starting with LOCAL-, with
        // the account marked bound. The balance drops from 0.30 to 0.00, and the history lists the
        // order with its amount.
        Assert.IsFalse(Shown(Input + "Amount"));
        string order = TextOf("RedGift/ExchangeSuccView/OrderNum");
        StringAssert.StartsWith("LOCAL-", order);
        Assert.AreEqual("someone@example.com(已绑定)", TextOf("RedGift/ExchangeSuccView/Account"));
        Assert.AreEqual("0.00", TextOf(Gem + "Balance"));

        Run("click RedGift/ExchangeSuccView/CloseButton");
        Run("click " + Gem + "HistoryButton");
        Run("wait 1");
        Assert.AreEqual("订单号:" + order, TextOf("RedGift/ExchangeHistoryView/ItemGroup/ExchangeHistoryItem(Clone)/OrderNum"));
        Assert.AreEqual("金额:0.30", TextOf("RedGift/ExchangeHistoryView/ItemGroup/ExchangeHistoryItem(Clone)/Amount"));
        Assert.IsFalse(Shown("RedGift/ExchangeHistoryView/EmptyHistory"));
    }

    [Test]
    public void ExchangeOverTheBalanceIsRefusedWithItsMessage()
    {
        Run("wait 3");
        Run("click HexagonGamePanel/BottomCenter/RedGiftButton");
        Run("wait 0.5");
        // With a 0.00 balance, the 0.30 option is refused with the balance toast and the form
        // never opens.
        Run("click " + Option);
        Run("click " + Gem + "RuleToggle");
        Run("click " + Gem + "SubmitButton");
        Assert.AreEqual(1, Logged("[Toast] 余额不足"));
        Assert.IsFalse(Shown(Input + "Amount"));
        Assert.AreEqual("0.00", TextOf(Gem + "Balance"));
    }

    [Test]
    public void WechatBindingShowsTheLinkedNickname()
    {
        Run("wait 3");
        Run("click HexagonGamePanel/BottomCenter/RedGiftButton");
        // There is no nickname before binding. The connect goes through the WeChat client, which
        // answers on a later frame, so 1 s passes before the nickname from the user info shows.
        Assert.AreEqual("", TextOf(Gem + "WechatView/Nickname"));
        Run("click " + Gem + "WechatView/ConnectButton");
        Run("wait 1");
        Assert.AreEqual("微信用户", TextOf(Gem + "WechatView/Nickname"));
    }

    [Test]
    public void RemoteOptionsAfterSignInTurnTheGiftOffAndKeepTheLocalOptions()
    {
        // The server's options are set before sign-in so that they send 1601 as 0, and until the 4
        // s sign-in ends the local option still shows the gift. After it, 1601 reads 0, 1508 keeps
        // its local 2, and the gift, wheel and full-level buttons are hidden.
        StrangeIocUtils.GetInstance<Ball2kMessageSender>().gpvOptions["1601"] = "0";
        Assert.IsTrue(Shown("HexagonGamePanel/BottomCenter/RedGiftButton"), "the local option shows the gift");
        Run("wait 4");
        var options = StrangeIocUtils.GetInstance<GameDefManager>();
        Assert.AreEqual(0, options.GetGameOptionInt(1601));
        Assert.AreEqual(2, options.GetGameOptionInt(1508), "an option the server does not send keeps its local value");
        foreach (var button in new[] { "RedGiftButton", "WheelButton", "FullLevelButton" })
            Assert.IsFalse(Shown("HexagonGamePanel/BottomCenter/" + button), button);
    }

    [Test]
    public void RulesPacketsWaitFor15sAndTheExchangeNeedsSignInTheRulesAndAFilledForm()
    {
        // Before sign-in, the red gift button only shows the not-signed-in toast.
        Run("click HexagonGamePanel/BottomCenter/RedGiftButton");
        Assert.AreEqual(1, Logged("[Toast] 账号未登录，请稍后再试"));
        Assert.IsFalse(Shown(Gem + "Balance"));

        // FirstMerge runs without the 15 s wait, so its chain ends too early for a packet, and
        // NextOffer brings the first, free one.
        FirstMerge();
        Run("wait 3");
        Assert.IsFalse(Shown("RedGift/RedGiftAccept"), "no packet is asked for in the first 15 s");
        NextOffer();
        OpenPacket();

        Run("click RedGift/RewardedView/ExchangeButton");
        Run("wait 0.5");
        Run("click " + Option);
        // Submitting with the rules toggle off keeps the form closed. Once the toggle is on, an
        // empty form gives the account toast, then a missing name gives the name toast, and a
        // 7-digit phone gives the phone toast. No exchange happens, and the 0.30 stays.
        Run("click " + Gem + "SubmitButton");
        Assert.IsFalse(Shown(Input + "Amount"), "the rules toggle is off");
        Run("click " + Gem + "RuleToggle");
        Run("click " + Gem + "SubmitButton");
        Run("click " + Input + "SubmitButton");
        Assert.AreEqual(1, Logged("[Toast] 请输入支付宝账号"));
        Run("type " + Input + "AccountInput someone@example.com");
        Run("click " + Input + "SubmitButton");
        Assert.AreEqual(1, Logged("[Toast] 请输入真实姓名"));
        Run("type " + Input + "RealNameInput 张三");
        Run("type " + Input + "PhoneInput 1380000");
        Run("click " + Input + "SubmitButton");
        Run("wait 1");
        Assert.AreEqual(1, Logged("[Toast] 请输入正确的手机号"));
        Assert.IsFalse(Shown("RedGift/ExchangeSuccView"));
        Assert.AreEqual("0.30", TextOf(Gem + "Balance"));
    }
}
