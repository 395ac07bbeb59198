/*
 * Plays the shop, the wheel of fortune, the settings panel and a board merge through the inherited
 * Run command strings ("click", "wait", "drag"). It then checks what the player would see, reading
 * UI text and sprite names found by scene path, alongside PlayerPrefs keys and the
 * HexagonPlayerData held by the injected HexagonPlayerManager. A wait follows each action whose
 * effect lands later, since coins are credited only after they have flown. Most tests end by
 * requiring that StandIn logged no exceptions.
 */
using System.Linq;
using AlvaVia;
using MoreMountains.NiceVibrations;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

// Shop, wheel of fortune, settings and the sounds of play, played through the Host's commands.
public class ShopWheelSettingTests : Play
{
    /// <summary>
    /// Path prefixes that child names are appended to, so each must end with a slash.
    /// </summary>
    const string Shop = "UIRoot/Shop/BG/";
    const string Wheel = "UIRoot/WheelOfFortune/BG/";
    const string Setting = "UIRoot/HexagonGameSetting/BG/";

    static HexagonPlayerData Player => StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData;
    /// <summary>
    /// Parses the on-screen coin label rather than Player.Coin, so it checks what is displayed;
    /// int.Parse throws if the label is not a plain number.
    /// </summary>
    static int Coins => int.Parse(TextOf("HexagonGamePanel/TopRight/CoinGroup/CoinText"));
    // What a new player starts with: option 1001.
    static int FirstCoins => StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt((int)ConfigType.FirstTimeGetCoin);
    static string SpriteOf(string path) => Find(path).GetComponent<Image>().sprite.name;
    /// <summary>
    /// Child 0 of itemList is skipped, since the range yields indexes 1 to childCount - 1. Only
    /// active cards are listed, each tagged "L" if its beLocked child is active and "S" if
    /// beSelected is, so "1001S,1002L" means 1001 is selected and 1002 is locked.
    /// </summary>
    static string Cards() => string.Join(",", Enumerable.Range(1, Find(Shop + "Center/itemList").transform.childCount - 1)
        .Select(i => Find(Shop + "Center/itemList").transform.GetChild(i)).Where(c => c.gameObject.activeSelf)
        .Select(c => c.name + (c.Find("beLocked").gameObject.activeSelf ? "L" : "") + (c.Find("beSelected").gameObject.activeSelf ? "S" : "")));

    /// <summary>
    /// The wait after each click lets that ad's coins be credited before the next click.
    /// </summary>
    static void WatchShopAd(int times = 1)
    {
        for (int i = 0; i < times; i++) { Run("click " + Shop + "Bottom/adAddCoin"); Run("wait 3"); }
    }

    /// <summary>
    /// An applied skin must reach PlayerPrefs and four sprites: for 1001 they are "1001",
    /// "1001_table", "1001_change" and "1001_back" on the second child of the board's Row3/Node3.
    /// </summary>
    static void AssertSkinApplied(int id)
    {
        Assert.AreEqual(id, PlayerPrefs.GetInt("HexagonShop_totalSelectID"));
        Assert.AreEqual(id.ToString(), SpriteOf("HexagonGamePanel/Bg"));
        Assert.AreEqual(id + "_table", SpriteOf("HexagonGamePanel/Chessboard"));
        Assert.AreEqual(id + "_change", SpriteOf("HexagonGamePanel/BottomCenter/Spawn"));
        Assert.AreEqual(id + "_back", Find("HexagonGamePanel/Chessboard/Table/Row3/Node3").transform.GetChild(1).GetComponent<Image>().sprite.name);
    }

    [Test]
    public void ShopBrowsesRefusesWithoutCoinsBuysASkinAndCloses()
    {
        Run("click HexagonGamePanel/BottomCenter/ShopButton");
        // A page holds six cards, and skins 1007 and 1008 fill the second page.
        Assert.AreEqual("1001S,1002L,1003L,1004L,1005L,1006L", Cards());
        Run("click " + Shop + "Center/selectArrow/right");
        Assert.AreEqual("1007L,1008L", Cards());
        Run("click " + Shop + "Center/selectArrow/left");
        Assert.AreEqual("1001S,1002L,1003L,1004L,1005L,1006L", Cards());

        Assert.AreEqual("100", TextOf(Shop + "Bottom/choujiang/num"));
        Run("click " + Shop + "Bottom/choujiang");
        Run("wait 2");
        Assert.AreEqual(FirstCoins, Coins);
        // The draw costs 100, and the starting coins alone leave both the coins and the cards
        // unchanged.
        Assert.AreEqual("1001S,1002L,1003L,1004L,1005L,1006L", Cards(), "too few coins, no skin");

        WatchShopAd();
        Run("click " + Shop + "Bottom/choujiang");
        Run("wait 2");
        // One ad plus a 100-coin draw ends back at FirstCoins, so here the ad reward equals the
        // price.
        Assert.AreEqual(FirstCoins, Coins);
        int drawn = PlayerPrefs.GetInt("HexagonShop_totalSelectID");
        Assert.AreEqual(1, PlayerPrefs.GetInt("HexagonShop_HaveSkinID_" + drawn));
        Assert.AreEqual(1, Cards().Split(',').Count(c => c.EndsWith("S")));
        StringAssert.Contains(drawn + "S", Cards());
        AssertSkinApplied(drawn);
        // After one skin is bought, the next draw costs 200.
        Assert.AreEqual("200", TextOf(Shop + "Bottom/choujiang/num"));

        // Clicking an owned card applies it without a draw.
        Run("click " + Shop + "Center/itemList/1001");
        AssertSkinApplied(1001);
        Run("click " + Shop + "Up/quit");
        Assert.IsFalse(Find("UIRoot/Shop").activeSelf);
        Assert.That(StandIn.Exceptions, Is.Empty);
    }

    [Test]
    public void RewardedAdInTheShopPaysTheCoinOptionToThePlayer()
    {
        Run("click HexagonGamePanel/BottomCenter/ShopButton");
        int reward = StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt(GameOption.WATCH_AD_FOR_COINS);
        Assert.AreEqual("+" + reward, TextOf(Shop + "Bottom/adAddCoin/num"));
        Run("click " + Shop + "Bottom/adAddCoin");
        // Read right after the click and before the wait.
        Assert.AreEqual(FirstCoins, Coins, "paid only when the coins have flown");
        Run("wait 3");
        Assert.AreEqual(FirstCoins + reward, Coins);
        Assert.AreEqual(FirstCoins + reward, Player.Coin);
        CollectionAssert.Contains(StandIn.AudioLog, "PlayOneShot Reward");
        Assert.IsTrue(Find(Shop + "Bottom/choujiang").GetComponent<Button>().interactable, "now the first skin can be bought");
    }

    // Rules the shop rests on once the skins fill two pages: one selected frame, no charge for a page with nothing
    // locked, and an owned card on a page without the selected one can be applied (also after a restart).
    [Test]
    public void ShopPagesKeepOneSelectionAndNeverChargeForNothing()
    {
        Run("click HexagonGamePanel/BottomCenter/ShopButton");
        // Three ads give FirstCoins + 300, and the draw happens on page two, so the first skin
        // comes from 1007 or 1008.
        WatchShopAd(3);
        Run("click " + Shop + "Center/selectArrow/right");
        Run("click " + Shop + "Bottom/choujiang");
        Run("wait 2");
        int first = PlayerPrefs.GetInt("HexagonShop_totalSelectID");
        Run("click " + Shop + "Center/selectArrow/left");
        Assert.AreEqual("1001,1002L,1003L,1004L,1005L,1006L", Cards(), "1001 is no longer the selected skin");
        Run("click " + Shop + "Center/selectArrow/right");
        Run("click " + Shop + "Bottom/choujiang");
        Run("wait 2");
        // 300 - 100 - 200 leaves exactly FirstCoins after the second draw, which owns the rest of
        // page two.
        Assert.AreEqual(FirstCoins, Coins);
        WatchShopAd(3);
        Run("click " + Shop + "Bottom/choujiang");
        Run("wait 2");
        Assert.AreEqual(FirstCoins + 300, Coins, "no locked skin on this page: nothing drawn, nothing paid");
        // The shop is still on page two, where first sits beside no selected frame after 1001 was
        // reapplied... the click must still apply it.
        Run("click " + Shop + "Center/itemList/" + first);
        AssertSkinApplied(first);
        Assert.That(StandIn.Exceptions, Is.Empty);

        // After the restart the shop opens on page one, so the test checks that owned skins
        // persisted and that applying across pages still works.
        Restart();
        Run("click HexagonGamePanel/BottomCenter/ShopButton");
        Run("click " + Shop + "Center/itemList/1001");
        AssertSkinApplied(1001);
        Run("click " + Shop + "Center/selectArrow/right");
        Run("click " + Shop + "Center/itemList/" + first);
        AssertSkinApplied(first);
        Assert.That(StandIn.Exceptions, Is.Empty);
    }

    // The prize of the slot the wheel stopped at (slot id = angle / 60 + 1): coins, hammer, refresh or, for a red packet, nothing.
    static void SpinAndCheckPrize()
    {
        // Counts are taken before the spin so that only its prize is measured.
        int coins = Player.Coin, hammers = Player.HammerCount, changes = Player.ChangeItemCount;
        Run("click " + Wheel + "Bottom/choujiang");
        // Six seconds lets the wheel come to rest before its angle is read.
        Run("wait 6");
        float z = Find(Wheel + "Center/wheel/wheel").transform.localEulerAngles.z;
        // The angle is wrapped into 0 to 360 and rounded to a sixth of a turn: z = 120 gives 2 and
        // slot 3, while z = 185 gives 3.08, rounded to 3, and slot 4.
        int id = (int)System.Math.Round(((z % 360 + 360) % 360) / 60) + 1;
        int number = (int)StrangeIocUtils.GetInstance<GameDefManager>().GetAllTurnTableDefs().First(d => d.id == id).Number;
        // Slots 3 and 5 pay coins, slot 2 pays hammers and slot 6 pays refresh items; slots 1 and
        // 4 change none of the three.
        Assert.AreEqual(coins + (id == 3 || id == 5 ? number : 0), Player.Coin, "slot " + id);
        Assert.AreEqual(hammers + (id == 2 ? number : 0), Player.HammerCount, "slot " + id);
        Assert.AreEqual(changes + (id == 6 ? number : 0), Player.ChangeItemCount, "slot " + id);
    }

    [Test]
    public void WheelGivesAFreeSpinThenAfterTheWaitASpinForAnAd()
    {
        Run("click HexagonGamePanel/BottomCenter/WheelButton");
        // The wheel's children are named 1 to 6, matching the slot ids that SpinAndCheckPrize
        // computes.
        Assert.AreEqual("0.3元,1,50,0.5元,100,1", string.Join(",", Enumerable.Range(1, 6).Select(i => TextOf(Wheel + "Center/wheel/wheel/" + i + "/Text"))));
        Assert.IsFalse(Find(Wheel + "Bottom/choujiang/video").activeSelf, "the first spin is free");
        SpinAndCheckPrize();

        // After the free spin the button shows a countdown, and a click during it must not raise
        // the spin count.
        StringAssert.StartsWith("00 ：0", TextOf(Wheel + "Bottom/choujiang/text"));
        Run("click " + Wheel + "Bottom/choujiang");
        Assert.AreEqual(1, PlayerPrefs.GetInt("HexagonWheelOfFortuneView_ChouJiangCount"), "no spin during the wait");
        Run("wait 5");
        Assert.IsTrue(Find(Wheel + "Bottom/choujiang/video").activeSelf, "the next spin is paid by an ad");
        SpinAndCheckPrize();
        Assert.AreEqual(2, PlayerPrefs.GetInt("HexagonWheelOfFortuneView_ChouJiangCount"));

        Run("click " + Wheel + "Up/exit");
        Assert.IsFalse(Find("UIRoot/WheelOfFortune").activeSelf);
        Assert.That(StandIn.Exceptions, Is.Empty);
    }

    [Test]
    public void SettingsToggleMusicAndVibration()
    {
        var audio = AudioPlayer.Instance;
        Run("click HexagonGamePanel/BottomCenter/SettingButton");
        Assert.AreEqual("音乐：开", TextOf(Setting + "music/Text"));
        // Turning music off mutes both the music and the effect sources.
        Run("click " + Setting + "music");
        Assert.AreEqual("音乐：关", TextOf(Setting + "music/Text"));
        Assert.AreEqual(0f, audio.MusicSource.volume);
        Assert.AreEqual(0f, audio.EffectSource.volume);
        Run("click " + Setting + "haptics");
        Assert.AreEqual("震动：关", TextOf(Setting + "haptics/Text"));
        Assert.IsFalse(MMVibrationManager.HapticsActive);
        Run("click " + Setting + "music");
        Run("click " + Setting + "haptics");
        // The second pair of clicks restores music volume to 1 and turns haptics back on.
        Assert.AreEqual(1f, audio.MusicSource.volume);
        Assert.IsTrue(MMVibrationManager.HapticsActive);
        Run("click " + Setting + "exit");
        Assert.IsFalse(Find("UIRoot/HexagonGameSetting").activeSelf);
        Assert.That(StandIn.Exceptions, Is.Empty);
    }

    [Test]
    public void AMergePlaysTheClearSoundAndAHaptic()
    {
        var table = Find("HexagonGamePanel/Chessboard/Table").transform;
        // Rows are tried from the centre outwards (3, 2, 4, 1, 5, 0, 6), each row's nodes in
        // order, and the first tray piece is dropped on each node until the score rises.
        var nodes = Enumerable.Range(0, 7).OrderBy(r => System.Math.Abs(r - 3))
            .SelectMany(r => Enumerable.Range(0, table.GetChild(r).childCount).Select(n => r + "/Node" + n));
        foreach (var node in nodes)
        {
            if (Player.Score > 0) break;
            // The clear sound must not play before the merge, so it cannot come from anything
            // earlier.
            CollectionAssert.DoesNotContain(StandIn.AudioLog, "PlayOneShot Clear");
            var piece = Find("HexagonGamePanel/BottomCenter/CellGroup").transform.GetChild(0);
            Run("drag HexagonGamePanel/BottomCenter/CellGroup/" + piece.name + " HexagonGamePanel/Chessboard/Table/Row" + node);
            Run("wait 3");
        }
        Assert.Greater(Player.Score, 0, "a merge happened");
        CollectionAssert.Contains(StandIn.AudioLog, "PlayOneShot Clear");
        // The vibration manager records each request, and a merge must request a transient haptic.
        Assert.That(MMVibrationManager.Requests, Has.Some.StartsWith("TransientHaptic"));
    }
}
