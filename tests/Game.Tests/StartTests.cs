/*
 * Opens on the game panel and checks its starting labels, the first mission's goal and a non-empty
 * piece tray. Run("show ...") returns a text dump of the panel, which is searched for the goal's
 * number sprite.
 */
using NUnit.Framework;
using UnityEngine;

public class StartTests : Play
{
    const string Panel = "HexagonGamePanel";

    [Test]
    public void TheFirstScreenShowsTheGameFromTheMetadataWithAPieceInTheTray()
    {
        string screen = Run("show " + Panel);
        Assert.That(TextOf(Panel + "/TopLeft/BeginLevel"), Is.EqualTo("1"));
        Assert.That(TextOf(Panel + "/TopLeft/EndLevel"), Is.EqualTo("2"));
        Assert.That(TextOf(Panel + "/TopCenter/Score"), Is.EqualTo("0"));
        Assert.That(TextOf(Panel + "/TopCenter/BestScore"), Is.EqualTo("0"));
        // A new player starts with option 1001's coins, 20 in metadata.json.
        Assert.That(TextOf(Panel + "/TopRight/CoinGroup/CoinText"), Is.EqualTo("20"));
        // The first mission's goal in metadata.json is 5.
        StringAssert.Contains("NumberSprite <5>", screen);
        // A piece in the tray means a CellView exists under CellGroup, which is the same tray the
        // merge test drags from.
        Assert.That(Find(Panel + "/BottomCenter/CellGroup").GetComponentsInChildren<CellView>(), Is.Not.Empty);
        Assert.That(StandIn.Exceptions, Is.Empty);
    }
}
