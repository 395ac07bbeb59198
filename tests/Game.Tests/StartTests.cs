using NUnit.Framework;
using UnityEngine;

public class StartTests : Play
{
    [Test]
    public void FirstScreenShowsTheBoardFromMetadata()
    {
        string screen = Run("show HexagonGamePanel");
        StringAssert.Contains("Table", screen);
        Assert.That(StandIn.Exceptions, Is.Empty);
    }
}
