/*
 * NUnit play tests for the hexagon merge board. Each test runs on a game that Play starts fresh
 * and is driven only by typed Host commands and scene lookups. BoardPlay gathers the shared steps:
 * LoadBoard writes a full seven-row map into the mission data and replays the game's continue
 * path, DealSingle rerolls the tray through the GM input until it holds one wanted number, and
 * Drop drags the tray's piece so its first cell lands on a slot. Readers such as At, Cells, Piece
 * and Goal query the live scene on each use, so they follow the latest frame run. A typical test
 * loads a board, deals, drops, waits for the animations, then checks cells, texts and panels.
 */
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using UnityEngine;

// The board jobs, played through the Host's commands. A board is prepared through the game's own load
// path (the mission data's last map, read by ContinueLastGame as at start); a piece through the GM
// input (Return) that deals a new one; level and mission through the GM inputs (L, P); experience and
// score through HexagonPlayerManager.
public abstract class BoardPlay : Play
{
    /// <summary>
    /// Scene paths: Table holds the slots as Row{row}/Node{col}, Tray holds the dealt piece, and
    /// Bottom holds buttons such as Spawn, the tools and Settings.
    /// </summary>
    protected const string Panel = "HexagonGamePanel", Table = Panel + "/Chessboard/Table",
        Tray = Panel + "/BottomCenter/CellGroup", Bottom = Panel + "/BottomCenter";
    /// <summary>
    /// Slots per row of the hexagonal board, top to bottom: 4+5+6+7+6+5+4 = 37 slots, the count a
    /// full board shows in GameOverTests. Row 3 is the widest, so (3,3) is its middle slot.
    /// </summary>
    protected static readonly int[] Cols = { 4, 5, 6, 7, 6, 5, 4 };

    /// <summary>
    /// Resolves the game's managers from the StrangeIoc container of the running game.
    /// </summary>
    protected static T Get<T>() => StrangeIocUtils.GetInstance<T>();

    // Cells as (row, col, num); every other slot is empty.
    protected static void LoadBoard(params (int row, int col, int num)[] cells)
    {
        // Every row gets one SaveData per column, with num 0 where no cell is given, so the map
        // covers every slot, and the SortedDictionary keeps the rows in order 0 to 6. For
        // LoadBoard((3, 2, 2)), row 3 gets seven entries: col 2 with num 2 and the rest 0. A (row,
        // col) given twice keeps its first number, and LoadBoard() gives an all-empty board.
        var map = new SortedDictionary<int, List<SaveData>>();
        for (int r = 0; r < 7; r++)
            map[r] = Enumerable.Range(0, Cols[r]).Select(c => new SaveData
                { row = r, col = c, num = cells.Where(x => x.row == r && x.col == c).Select(x => x.num).FirstOrDefault() }).ToList();
        // The map goes in as the last game's map, and ContinueLastGame then loads it as a start
        // with a saved board would, replacing the board on screen.
        Get<HexagonMissionManager>().MissionData.SetLastGameMapData(map);
        Get<GameManager>().dispatcher.Dispatch(GameEventType.ContinueLastGame);
        // One frame is run so that the loaded board is in the scene before the caller reads it or
        // drops on it.
        StandIn.Frame();
    }

    protected static string Node(int row, int col) => Table + "/Row" + row + "/Node" + col;

    /// <summary>
    /// Gives 0 when no CellView sits under the node, so an empty slot reads as 0.
    /// </summary>
    protected static int At(int row, int col) => Find(Node(row, col)).GetComponentInChildren<CellView>()?.num ?? 0;

    /// <summary>
    /// Counts every cell on the board, so 0 means empty and 37 means full.
    /// </summary>
    protected static int Cells => Find(Table).GetComponentsInChildren<CellView>().Length;

    /// <summary>
    /// The numbers of the dealt piece in child order. Index 0 is the cell that Drop aims at the
    /// slot, and an empty array means nothing is dealt, as while the level-up panel is up.
    /// </summary>
    protected static int[] Piece => Find(Tray).GetComponentsInChildren<CellView>().Select(c => c.num).ToArray();

    /// <summary>
    /// The name of the piece's object tells its shape, as in "CellGroup2(Clone)", which
    /// BoardRuleTests matches on.
    /// </summary>
    protected static string PiecePath => Tray + "/" + Find(Tray).transform.GetChild(0).name;

    protected static void DealSingle(int num)
    {
        // Return opens the GM input, and each typed 2 deals another piece, up to 300 times, until
        // the tray holds exactly one cell with num. Typing 0 then hides the input, as
        // GmInputsSetTheMissionTheLevelAndTheDeal checks. If 300 deals never give that single
        // cell, the assert fails the test.
        Run("key Return");
        for (int i = 0; i < 300 && !Piece.SequenceEqual(new[] { num }); i++) Run("type " + Panel + "/GmInput 2");
        Run("type " + Panel + "/GmInput 0");
        Assert.That(Piece, Is.EqualTo(new[] { num }));
    }

    // Drags the piece so that its first cell lands on the slot (the piece rides 80 units above the pointer).
    protected static void Drop(int row, int col, float wait = 4)
    {
        // The drag offset is the slot's position minus the first cell's local offset in the piece,
        // then 80 lower. With the slot at (100, 200) and the first cell at local (-30, 0), the
        // drag is 130 by 120. The default 4 s wait lets placement, any merge chain and its popups
        // finish; a wait of 0 leaves a popup at its start for PopInAFrameOn.
        var slot = Find(Node(row, col)).transform.position;
        var first = Find(Tray).GetComponentsInChildren<CellView>()[0].transform.localPosition;
        Run($"drag {PiecePath} {slot.x - first.x} {slot.y - first.y - 80}");
        Run("wait " + wait);
    }

    protected static bool Shown(string path)
    {
        // A path that Find rejects with ArgumentException counts as not shown instead of failing
        // the test.
        try { return Find(path).activeInHierarchy; } catch (System.ArgumentException) { return false; }
    }

    /// <summary>
    /// The number the current mission asks for. In these tests mission n asks for n + 4: 5 on the
    /// first mission, 7 on mission 3.
    /// </summary>
    protected static int Goal => Find(Panel + "/TopCenter/Goal/GoalCell").GetComponent<CellView>().num;

    // Runs the popup's showing to where its continue button starts to pop in (scale zero), then one frame more:
    // the scale the button has grown to from zero.
    protected static float PopInAFrameOn(string popup)
    {
        // Advances frame by frame, at most 150 frames, until the continue button is active with
        // scale x exactly 0, then runs one frame more and reads the scale. Callers expect under
        // 0.5, which holds only if the button restarted its pop-in from zero. If zero is never
        // seen, the loop stops at 150 frames and the scale at that point is returned.
        for (int i = 0; i < 150 && !(Shown(popup + "/continueBtn") && Find(popup + "/continueBtn").transform.localScale.x == 0); i++)
            StandIn.Frame();
        StandIn.Frame();
        return Find(popup + "/continueBtn").transform.localScale.x;
    }
}

/// <summary>
/// Unless a test calls LoadBoard, it starts on the empty board of a fresh data folder.
/// </summary>
public class PlaceAndMergeTests : BoardPlay
{
    [Test]
    public void DraggingThePieceOntoTheBoardPlacesItAndDealsTheNext()
    {
        // The piece is read before the drop because the tray is dealt anew after it. Cells equal
        // to the piece's length shows that every cell landed on the empty board.
        int[] piece = Piece;
        Drop(3, 3);
        Assert.That(At(3, 3), Is.EqualTo(piece[0]));
        Assert.That(Cells, Is.EqualTo(piece.Length));
        Assert.That(Piece, Is.Not.Empty);
        Assert.That(StandIn.Exceptions, Is.Empty);
    }

    [Test]
    public void TappingSpawnRotatesThePair()
    {
        Run("key Return");
        // Deals until the piece has two cells with different numbers, so that a swap can be seen.
        // With [3, 5] dealt, Spawn turns it, and the 5 is the cell that lands on (3,3).
        for (int i = 0; i < 300 && (Piece.Length != 2 || Piece[0] == Piece[1]); i++) Run("type " + Panel + "/GmInput 2");
        int[] piece = Piece;
        Run("click " + Bottom + "/Spawn");
        Run("wait 1");
        Drop(3, 3);
        Assert.That((At(3, 3), Cells), Is.EqualTo((piece[1], 2)), "the cells swapped sides");
    }

    [Test]
    public void APieceDroppedOffTheBoardGoesBack()
    {
        // A drag of 0 by -700 moves the pointer far below the board, so no slot takes the piece
        // and it returns to the tray's origin.
        Run($"drag {PiecePath} 0 -700");
        Run("wait 1");
        Assert.That(Cells, Is.Zero);
        Assert.That(Find(PiecePath).transform.localPosition, Is.EqualTo(Vector3.zero));
    }

    [Test]
    public void ThreeEqualNumbersMergeIntoTheNextAndScore()
    {
        // The two 2s beside (3,3) and the dealt 2 make three equal numbers. They merge into a 3 on
        // the dropped slot and the neighbours empty. The merge is worth 30 points and 3
        // experience, which is 0.3 of the first level's bar of 10.
        LoadBoard((3, 2, 2), (3, 4, 2));
        DealSingle(2);
        Drop(3, 3);
        Assert.That((At(3, 2), At(3, 3), At(3, 4)), Is.EqualTo((0, 3, 0)));
        Assert.That(TextOf(Panel + "/TopCenter/Score"), Is.EqualTo("30"));
        Assert.That(Find(Panel + "/TopLeft/ExpBar").GetComponent<ProgressBar>().value, Is.EqualTo(0.3f).Within(1e-4));
        Assert.That(Piece, Is.Not.Empty);
    }

    [Test]
    public void AMergedNumberMergesAgainAlongEqualNeighbours()
    {
        // 2+2+2 makes a 3 at (3,3), which joins the 3s at (2,2) and (1,1) into a 4.
        LoadBoard((3, 2, 2), (3, 4, 2), (2, 2, 3), (1, 1, 3));
        DealSingle(2);
        Drop(3, 3);
        // Only the 4 is left, and the score adds 30 for the 3 and 40 for the 4, 70 in all.
        Assert.That(At(3, 3), Is.EqualTo(4));
        Assert.That(Cells, Is.EqualTo(1));
        Assert.That(TextOf(Panel + "/TopCenter/Score"), Is.EqualTo("70"));
    }
}

public class LevelAndMissionTests : BoardPlay
{
    /// <summary>
    /// The level-up popup, a root object beside the game panel.
    /// </summary>
    const string LevelUp = "HexagonGameUpDatePanel";

    [Test]
    public void EnoughExperienceOpensTheLevelUpPanelAndContinueDealsAPiece()
    {
        // 8 experience plus the merge's 3 passes level 1's 10, so the drop opens the level-up
        // panel. While the panel is up the tray stays empty. Continue closes it, the level label
        // moves to 2, and a piece is dealt.
        Get<HexagonPlayerManager>().UpdateExp(8);
        LoadBoard((3, 2, 2), (3, 4, 2));
        DealSingle(2);
        Drop(3, 3);
        Assert.That(TextOf(LevelUp + "/title/Level"), Is.EqualTo("LV.2"));
        Assert.That(Piece, Is.Empty);
        Run("click " + LevelUp + "/continueBtn");
        Run("wait 1");
        Assert.That(Shown(LevelUp), Is.False);
        Assert.That(TextOf(Panel + "/TopLeft/BeginLevel"), Is.EqualTo("2"));
        Assert.That(Piece, Is.Not.Empty);
    }

    [Test]
    public void TheLevelUpPanelShownAgainPopsItsButtonInFromZero()
    {
        // This is a second level-up after the first panel was closed: 18 more experience plus the
        // merge's 3 lifts the player to level 3. Drop waits 0 so that PopInAFrameOn sees the panel
        // from its start and can check that the button grows from zero again instead of keeping
        // its scale from the first showing.
        Get<HexagonPlayerManager>().UpdateExp(8);
        LoadBoard((3, 2, 2), (3, 4, 2));
        DealSingle(2);
        Drop(3, 3);
        Run("click " + LevelUp + "/continueBtn");
        Run("wait 1");
        Get<HexagonPlayerManager>().UpdateExp(18);
        LoadBoard((3, 2, 2), (3, 4, 2));
        DealSingle(2);
        Drop(3, 3, 0);
        Assert.That(PopInAFrameOn(LevelUp), Is.LessThan(0.5f), "the button pops in from zero");
        Assert.That(TextOf(LevelUp + "/title/Level"), Is.EqualTo("LV.3"));
    }

    [Test]
    public void ReachingTheGoalGivesTheNextMission()
    {
        // Three 4s merge into the first mission's goal 5, and the extra 4 s let the mission change
        // finish. Afterwards the goal is 6, its frame image is enabled again, the board is empty,
        // a piece is dealt and GameManager.IsMerage is back to false.
        LoadBoard((3, 2, 4), (3, 4, 4));
        DealSingle(4);
        Drop(3, 3);
        Run("wait 4");
        Assert.That(Goal, Is.EqualTo(6));
        Assert.That(Find(Panel + "/TopCenter/Goal").GetComponent<UnityEngine.UI.Image>().enabled, Is.True, "the goal frame is back");
        Assert.That(Cells, Is.Zero);
        Assert.That(Piece, Is.Not.Empty);
        Assert.That(GameManager.IsMerage, Is.False);
    }

    [Test]
    public void AfterTheGoalRecordIsResetBetweenGamesTheGoalStillGivesTheNextMission()
    {
        // This is the same goal merge, but AccessGoalManager.Reset is called first, so the goal
        // check has to work from the reset record.
        AccessGoalManager.Reset();
        LoadBoard((3, 2, 4), (3, 4, 4));
        DealSingle(4);
        Drop(3, 3);
        Run("wait 4");
        Assert.That((Goal, Cells), Is.EqualTo((6, 0)));
        Assert.That(Piece, Is.Not.Empty);
    }

    [Test]
    public void ALevelUpEarlyInAChainThatEndsOnTheGoalOpensTheLevelUpPanel()
    {
        // 2+2+2 levels up (8 + 3 of 10 exp), its 3 joins the 3s into a 4, and that 4 the 4s into the goal 5.
        Get<HexagonPlayerManager>().UpdateExp(8);
        // The 4 made at (3,3) meets the 4s at (4,3) and (5,3). The level-up panel shows first.
        // After continue, the 8 s wait covers the rest of the chain and the mission change, which
        // leave goal 6 and an empty board.
        LoadBoard((3, 2, 2), (3, 4, 2), (2, 2, 3), (1, 1, 3), (4, 3, 4), (5, 3, 4));
        DealSingle(2);
        Drop(3, 3);
        Run("wait 4");
        Assert.That(TextOf(LevelUp + "/title/Level"), Is.EqualTo("LV.2"));
        Run("click " + LevelUp + "/continueBtn");
        Run("wait 8");
        Assert.That((Goal, Cells), Is.EqualTo((6, 0)));
        Assert.That(Piece, Is.Not.Empty);
    }

    // 10 is the last level of the level table, the player's max level: the goal brings no level-up there.
    [Test]
    public void AtTheMaxLevelTheGoalGivesNoLevelUpAlsoAfterARelaunch()
    {
        // Key L opens the level input and 10 sets the level. Restart then relaunches on the same
        // data, so the max level has to come back from the save. At levels 1 and 3, 9 experience
        // plus the goal merge levels up, as the next test shows. At 10 no panel opens, the level
        // stays 10 and the next mission still starts.
        Run("key L");
        Run("type " + Panel + "/LevelCtrlInput 10");
        Restart();
        Get<HexagonPlayerManager>().UpdateExp(9);
        LoadBoard((3, 2, 4), (3, 4, 4));
        DealSingle(4);
        Drop(3, 3);
        Run("wait 4");
        Assert.That(Shown(LevelUp), Is.False);
        Assert.That((Goal, TextOf(Panel + "/TopLeft/BeginLevel")), Is.EqualTo((6, "10")));
        Assert.That(Piece, Is.Not.Empty);
    }

    // Interstitials start at level 3 (option 1505) and come every 3rd popup (option 1507).
    [TestCase(1, 0), TestCase(3, 0), TestCase(3, 2)]
    public void ALevelUpTogetherWithTheGoalGoesOnToTheNextMissionAfterContinue(int level, int popupsBefore)
    {
        // ShowXpingIntervalTimes is set to the number of earlier popups, so the case (3, 2) makes
        // this level-up the third popup at level 3, which brings an interstitial, while (1, 0) and
        // (3, 0) bring none. In every case the level-up and the goal come from one drop. After
        // continue the game still has to reach goal 6 with a piece dealt and IsMerage cleared.
        HexagonLevelUpMediator.ShowXpingIntervalTimes = popupsBefore;
        Run("key L");
        Run("type " + Panel + "/LevelCtrlInput " + level);
        Get<HexagonPlayerManager>().UpdateExp(9);
        LoadBoard((3, 2, 4), (3, 4, 4));
        DealSingle(4);
        Drop(3, 3);
        Run("click " + LevelUp + "/continueBtn");
        Run("wait 8");
        Assert.That(Goal, Is.EqualTo(6));
        Assert.That(Piece, Is.Not.Empty);
        Assert.That(GameManager.IsMerage, Is.False);
    }
}

public class ToolTests : BoardPlay
{
    const string Hammer = Bottom + "/HammerButton", Refresh = Bottom + "/RefreshButton";

    /// <summary>
    /// The Bg of the cell on a slot, where the hammer and the ad plane are clicked. The slot has to
    /// hold a cell, because the cell's name is read.
    /// </summary>
    static string CellBg(int row, int col) => Node(row, col) + "/" + Find(Node(row, col)).GetComponentInChildren<CellView>().name + "/Bg";

    [Test]
    public void TheHammerKnocksOutACellAndRefillsByAd()
    {
        // Four cells on row 0 give the hammer its targets. Pressing the hammer twice cancels it,
        // so the count stays X3, and then each of the three uses empties one slot.
        LoadBoard((0, 0, 1), (0, 1, 2), (0, 2, 3), (0, 3, 4));
        Run("click " + Panel + "/Bg");
        Run("click " + Hammer);
        Run("click " + Hammer);
        Assert.That(TextOf(Hammer + "/countBg/count"), Is.EqualTo("X3"), "pressed twice: cancelled and given back");
        for (int col = 0; col < 3; col++)
        {
            Run("click " + Hammer);
            Run("click " + CellBg(0, col));
            Run("wait 1");
            Assert.That(At(0, col), Is.Zero);
        }
        // With no uses left, the plus shows. Pressing the hammer then plays a rewarded ad that
        // gives one use, so the count reads X1 and only the cell at (0,3) remains.
        Assert.That(Shown(Hammer + "/countBg/plus"), Is.True);
        Run("click " + Hammer);
        Assert.That(TextOf(Hammer + "/countBg/count"), Is.EqualTo("X1"), "a rewarded ad gives option 1101");
        Assert.That(Cells, Is.EqualTo(1));
    }

    [Test]
    public void RefreshDealsAnotherShapeAndRefillsByAd()
    {
        Run("click " + Panel + "/Bg");
        // Each of the three refreshes has to give a piece under another object name, that is,
        // another shape. At zero the plus shows, and a rewarded ad gives one more.
        for (int i = 3; i > 0; i--)
        {
            string before = Find(PiecePath).name;
            Run("click " + Refresh);
            Assert.That(Find(PiecePath).name, Is.Not.EqualTo(before));
        }
        Assert.That(Shown(Refresh + "/countBg/plus"), Is.True);
        Run("click " + Refresh);
        Assert.That(TextOf(Refresh + "/countBg/count"), Is.EqualTo("X1"));
    }

    [Test]
    public void TheAdPlaneRocketsTheTwoSmallestCells()
    {
        // Key P and 4 put the game on mission 4, whose goal is 8, so the 6 made here is not a
        // goal. Clicking the new 6 sends the ad plane, which removes the two smallest cells, the 1
        // at (0,0) and the 2 at (6,3), and leaves only the 6.
        Run("key P");
        Run("type " + Panel + "/levelUpInput 4");
        LoadBoard((3, 2, 5), (3, 4, 5), (0, 0, 1), (6, 3, 2));
        DealSingle(5);
        Drop(3, 3);
        Assert.That(At(3, 3), Is.EqualTo(6));
        Run("click " + CellBg(3, 3));
        Run("wait 3");
        Assert.That((At(0, 0), At(6, 3), Cells), Is.EqualTo((0, 0, 1)));
        // After the shake, the background is at zero and the chessboard at (0, 10, 0).
        Assert.That((Find(Panel + "/Bg").transform.localPosition, Find(Panel + "/Chessboard").transform.localPosition),
            Is.EqualTo((Vector3.zero, new Vector3(0, 10, 0))), "the shake ends with the background and the board at rest");
    }
}

public class GameOverTests : BoardPlay
{
    const string Over = "HexagonGameGameOver";

    // Every slot but (3,3) holds a 9: the piece (1..5) fills the hole without a merge, and no empty slot is left.
    void FillTheBoard()
    {
        // There is one entry per slot, 37 in all, so LoadBoard sets every slot. The drop then uses
        // the piece dealt at start, aimed at the hole.
        LoadBoard(Enumerable.Range(0, 7).SelectMany(r => Enumerable.Range(0, Cols[r]).Select(c => (r, c, r == 3 && c == 3 ? 0 : 9))).ToArray());
        Drop(3, 3);
    }

    // The GM key F revives without an ad and leaves the panel up.
    [TestCase("click " + Over + "/continueBtn", false), TestCase("key F", true)]
    public void AFullBoardEndsTheGameAndAnAdRevivesIt(string revive, bool panelStays)
    {
        // The game-over panel shows with all 37 cells in place. After a revive and 2 s, three
        // cells are gone (37 to 34) and a piece is dealt. The continue click closes the panel,
        // while F leaves it up.
        FillTheBoard();
        Assert.That(Shown(Over), Is.True);
        Assert.That(Cells, Is.EqualTo(37));
        Run(revive);
        Run("wait 2");
        Assert.That(Shown(Over), Is.EqualTo(panelStays));
        Assert.That(Cells, Is.EqualTo(34), "option 1201 smallest cells removed");
        Assert.That(Piece, Is.Not.Empty);
    }

    [Test]
    public void RestartAfterGameOverClearsTheBoardAndScore()
    {
        // The score is set to 120 before the board fills. Restart then clears the board and the
        // score, and the best score keeps 120.
        Get<HexagonPlayerManager>().UpdateScore(120);
        FillTheBoard();
        Run("click " + Over + "/restart");
        Run("wait 1");
        Assert.That((Cells, TextOf(Panel + "/TopCenter/Score"), TextOf(Panel + "/TopCenter/BestScore")), Is.EqualTo((0, "0", "120")));
        Assert.That(Piece, Is.Not.Empty);
    }

    // A closed popup leaves the board as it was: all layers drawn, the flying red gift shown.
    static void AssertBoardUncovered()
    {
        // A culling mask of -1 has every bit set, so the camera draws all layers.
        Assert.That(Camera.main.cullingMask, Is.EqualTo(-1));
        Assert.That(Find("RedGift/FlyRedGift/CircleBtn").transform.localScale.x, Is.EqualTo(1f));
    }

    [Test]
    public void RestartFromTheSettingsGoesThroughTheGameOverPanel()
    {
        // Restart in the settings first opens the restart panel, and closing it has to hide it and
        // uncover the board. When it is opened again, its button has to pop in from zero. Its
        // continue then leads to the game-over panel, whose restart empties the board.
        LoadBoard((0, 0, 1), (0, 1, 2));
        Run("click " + Bottom + "/SettingButton");
        Run("click HexagonGameSetting/BG/restart");
        Run("wait 1");
        Run("click HexagonGameRestartPanel/closeBtn");
        Assert.That(Shown("HexagonGameRestartPanel"), Is.False);
        AssertBoardUncovered();
        Run("click " + Bottom + "/SettingButton");
        Run("click HexagonGameSetting/BG/restart");
        Assert.That(PopInAFrameOn("HexagonGameRestartPanel"), Is.LessThan(0.5f), "the button pops in from zero");
        Run("wait 1");
        Run("click HexagonGameRestartPanel/continueBtn");
        Run("wait 1");
        Run("click " + Over + "/restart");
        Run("wait 1");
        Assert.That(Cells, Is.Zero);
        AssertBoardUncovered();
    }
}

public class AccessAndSaveTests : BoardPlay
{
    const string Access = "HexagonGameAccessPanel";

    [Test]
    public void ClearingTheGameShowsTheBoxPanelAndRestartsOnTheFirstMissionKeepingTheScore()
    {
        // Key P and 8 move the game to mission 8, and key A clears the game. The box panel shows
        // while the board is kept, with goal 5 and its two cells. Continue starts again on the
        // first mission with an empty board, the 300 score kept and IsMerage false.
        Run("key P");
        Run("type " + Panel + "/levelUpInput 8");
        Get<HexagonPlayerManager>().UpdateScore(300);
        LoadBoard((0, 0, 1), (0, 1, 2));
        Run("key A");
        Run("wait 2");
        Assert.That(TextOf(Access + "/title/Text"), Is.EqualTo("恭喜通关"));
        Assert.That((Goal, Cells), Is.EqualTo((5, 2)), "the board kept as the late-access board");
        Run("click " + Access + "/continueBtn");
        Run("wait 2");
        Assert.That((Cells, TextOf(Panel + "/TopCenter/Score"), Goal), Is.EqualTo((0, "300", 5)));
        Assert.That(Piece, Is.Not.Empty);
        Assert.That(GameManager.IsMerage, Is.False);
    }

    [Test]
    public void ClearingTheGameAgainShowsTheBoxPanelAfreshAndContinueRestartsOnce()
    {
        // The game is cleared, continued, then cleared again, and the second box panel's button
        // has to grow from zero with its title shown. LogOf records the continue click and the 2 s
        // after it. Split gives one part more than the text's count, so exactly one restart means
        // two parts.
        Run("key A");
        Run("wait 2");
        Run("click " + Access + "/continueBtn");
        Run("wait 2");
        Run("key A");
        Assert.That(PopInAFrameOn(Access), Is.LessThan(0.5f), "the button pops in from zero");
        Assert.That(Shown(Access + "/title/Text"), Is.True, "the title shown again");
        Run("wait 1");
        string log = LogOf("click " + Access + "/continueBtn", "wait 2");
        Assert.That(log.Split("游戏重新开始").Length - 1, Is.EqualTo(1), "one restart");
        Assert.That((Cells, Goal), Is.EqualTo((0, 5)));
        Assert.That(Piece, Is.Not.Empty);
    }

    [Test]
    public void KeyRReturnsToTheLateAccessBoardAlsoAfterARelaunch()
    {
        // The board is kept at the clear. Restart then relaunches and a piece is dropped, and key
        // R has to bring back the two kept cells without the new one.
        LoadBoard((0, 0, 1), (0, 1, 2));
        Run("key A");
        Run("wait 2");
        Restart();
        Drop(3, 3);
        Run("key R");
        Run("wait 1");
        Assert.That((At(0, 0), At(0, 1), Cells), Is.EqualTo((1, 2, 2)));
    }

    [Test]
    public void QuittingAndComingBackRestoresTheBoardAndThePlayer()
    {
        // A merge leaves a 3 at (3,3) beside a lone 7. After Restart, both cells and the score of
        // 30 come back.
        LoadBoard((3, 2, 2), (3, 4, 2), (6, 0, 7));
        DealSingle(2);
        Drop(3, 3);
        Restart();
        Assert.That((At(3, 3), At(6, 0), Cells), Is.EqualTo((3, 7, 2)));
        Assert.That(TextOf(Panel + "/TopCenter/Score"), Is.EqualTo("30"));
        Assert.That(Piece, Is.Not.Empty);
    }

    // A saved player cut off in the middle starts the game with a new player.
    [Test]
    public void ASavedPlayerThatCannotBeReadStartsANewPlayer()
    {
        // Restart quits once, which leaves a player under PlayerDataKey. The save is cut to half,
        // and Scene.Load starts a new run without a quit, so nothing rewrites it first. Loading
        // must not throw, and it gives level 1 and score 0 with a piece that can still be dropped.
        Restart();
        string saved = PlayerPrefs.GetString("PlayerDataKey");
        PlayerPrefs.SetString("PlayerDataKey", saved.Substring(0, saved.Length / 2));
        Scene.Load(dataPath, 2);
        Assert.That(StandIn.Exceptions, Is.Empty);
        Assert.That((TextOf(Panel + "/TopLeft/BeginLevel"), TextOf(Panel + "/TopCenter/Score")), Is.EqualTo(("1", "0")));
        Drop(3, 3);
        Assert.That((Cells > 0, Piece.Length > 0), Is.EqualTo((true, true)));
    }

    // A board save cut off in the middle starts the game on an empty board.
    [Test]
    public void ASavedBoardThatCannotBeReadStartsAnEmptyBoard()
    {
        LoadBoard((3, 2, 2));
        Restart();
        // Restart leaves the board in the file at HexagonMissionManager.SavePath. The file is cut
        // to half its bytes and loaded in the same way, which gives an empty board with a piece
        // dealt.
        byte[] saved = System.IO.File.ReadAllBytes(HexagonMissionManager.SavePath);
        System.IO.File.WriteAllBytes(HexagonMissionManager.SavePath, saved.Take(saved.Length / 2).ToArray());
        Scene.Load(dataPath, 2);
        Assert.That(StandIn.Exceptions, Is.Empty);
        Assert.That((Cells, Piece.Length > 0), Is.EqualTo((0, true)));
    }

    // Killed, not quit: what the 10 s autosave or the Escape key wrote comes back; B drops the saved player.
    [TestCase("wait 11", null), TestCase("key Escape", "30"), TestCase("key Escape\nkey B", "0")]
    public void SavedWithoutQuitting(string keys, string score)
    {
        LoadBoard((3, 2, 2), (3, 4, 2));
        DealSingle(2);
        Drop(3, 3);
        // After the merge (a 3 on (3,3), one cell) the keys run, and Scene.Load then starts again
        // without StandIn.Quit. "wait 11" passes the 10 s autosave, "key Escape" saves at once,
        // and Escape then B saves but drops the player, so the score reads 0 while the board comes
        // back. The null case checks only the board.
        foreach (var key in keys.Split('\n')) Run(key);
        Scene.Load(dataPath, 2);
        Assert.That((At(3, 3), Cells), Is.EqualTo((3, 1)));
        if (score != null) Assert.That(TextOf(Panel + "/TopCenter/Score"), Is.EqualTo(score));
    }

    // Killed after leaving for another app: losing focus saved the board and the player.
    [Test]
    public void LeavingForAnotherAppSavesAndComingBackShowsAnInterstitial()
    {
        LoadBoard((3, 2, 2), (3, 4, 2));
        DealSingle(2);
        Drop(3, 3);
        // Losing focus saves, and getting focus back logs the interstitial for WatchAdGetGift. A
        // load without a quit then has to show the merged 3 and the score of 30.
        StringAssert.Contains("[DemoAds] show interstitial for WatchAdGetGift", LogOf("focus off", "wait 1", "focus on", "wait 1"));
        Scene.Load(dataPath, 2);
        Assert.That((At(3, 3), Cells, TextOf(Panel + "/TopCenter/Score")), Is.EqualTo((3, 1, "30")));
    }

    [Test]
    public void ARestoredBoardHoldingTheGoalChecksTheNextGoal()
    {
        // The 5 at (0,0) is the first-mission goal: the load takes it and moves on to mission 2 (goal 6).
        LoadBoard((0, 0, 5), (3, 2, 5), (3, 4, 5));
        Assert.That((Goal, At(0, 0)), Is.EqualTo((6, 0)));
        // The dealt 5 joins the two 5s into a 6, which is mission 2's goal, so the game moves on
        // to goal 7 and clears the board.
        DealSingle(5);
        Drop(3, 3);
        Run("wait 4");
        Assert.That((Goal, Cells), Is.EqualTo((7, 0)));
    }
}

public class PanelAndGmTests : BoardPlay
{
    [Test]
    public void TheFullLevelBoxPanelTellsTheRewardAndGrantsNothingYet()
    {
        // The box panel states the full-level reward. Its get button only logs the not-yet toast,
        // the coins stay at a new player's 20, and GoOn closes the panel.
        Run("click " + Bottom + "/FullLevelButton");
        const string Box = "FullLevelUI/ScreenAdaption_FullLevelNowCoinUI_Center";
        Assert.That(TextOf(Box + "/NowCoinText"), Is.EqualTo("满级可领取1000金币"));
        StringAssert.Contains("[Toast] 尚未满级，继续努力", LogOf("click " + Box + "/GetBtn"));
        Assert.That(TextOf(Panel + "/TopRight/CoinGroup/CoinText"), Is.EqualTo("20"), "a new player's coins");
        Run("click " + Box + "/GoOnBtn");
        Assert.That(Shown("FullLevelUI"), Is.False);
    }

    [Test]
    public void GmInputsSetTheMissionTheLevelAndTheDeal()
    {
        // Mission 3 asks for 7, and level 5 shows 5 to 6 on the level bar. In the GM input, 1
        // turns GM on, each 12 deals from the group of build 12, whose numbers all lie in 3 to 7,
        // and 0 hides the input.
        Run("key P");
        Run("type " + Panel + "/levelUpInput 3");
        Assert.That(Goal, Is.EqualTo(7));
        Run("key L");
        Run("type " + Panel + "/LevelCtrlInput 5");
        Assert.That((TextOf(Panel + "/TopLeft/BeginLevel"), TextOf(Panel + "/TopLeft/EndLevel")), Is.EqualTo(("5", "6")));
        Run("key Return");
        Run("type " + Panel + "/GmInput 1");
        for (int i = 0; i < 10; i++)
        {
            Run("type " + Panel + "/GmInput 12");
            Assert.That(Piece, Is.All.InRange(3, 7), "GM on: dealt from the group of build number 12");
        }
        Run("type " + Panel + "/GmInput 0");
        Assert.That(Shown(Panel + "/GmInput"), Is.False);
        Assert.That(StandIn.Exceptions, Is.Empty);
    }
}

public class BoardRuleTests : BoardPlay
{
    // Every shape dropped with its first cell on every slot of an empty board: it lands on the two slots
    // under its cells exactly when both are on the board, and goes back otherwise.
    [Test]
    public void APairLandsOnTheTwoSlotsUnderItExactlyWhenBothAreOnTheBoard([Values(2, 3, 4)] int shape)
    {
        // All 37 (row, col) slots in Cols order.
        var slots = Enumerable.Range(0, 7).SelectMany(r => Enumerable.Range(0, Cols[r]).Select(c => (r, c))).ToList();
        foreach (var (r, c) in slots)
        {
            // Each slot starts on an empty board. The GM input rerolls until the tray holds the
            // CellGroup{shape}(Clone) piece, then closes.
            LoadBoard();
            Run("key Return");
            for (int i = 0; i < 300 && Find(PiecePath).name != "CellGroup" + shape + "(Clone)"; i++) Run("type " + Panel + "/GmInput 2");
            Run("type " + Panel + "/GmInput 0");
            var cells = Find(Tray).GetComponentsInChildren<CellView>();
            // The second cell's expected spot is the target slot plus the offset between the two
            // cells' anchors, and under holds every slot within 55 units of that spot. One such
            // slot means the pair must land on both slots; none, or more than one, means it must
            // go back to the tray.
            var second = Find(Node(r, c)).transform.position + (Vector3)(cells[1].GetAnchorPosition() - cells[0].GetAnchorPosition());
            var under = slots.Where(s => Vector3.Distance(Find(Node(s.r, s.c)).transform.position, second) <= 55).ToList();
            Drop(r, c);
            if (under.Count == 1)
                Assert.That((At(r, c) > 0, At(under[0].r, under[0].c) > 0, Cells), Is.EqualTo((true, true, 2)), $"first cell on ({r},{c})");
            else
                Assert.That(Cells, Is.Zero, $"first cell on ({r},{c})");
        }
    }

    [Test]
    public void TwoEqualNumbersStayApart()
    {
        LoadBoard((3, 2, 2));
        DealSingle(2);
        // Only two equal numbers meet at (3,3), one short of a merge, so both 2s stay and nothing
        // scores.
        Drop(3, 3);
        Assert.That((At(3, 2), At(3, 3), TextOf(Panel + "/TopCenter/Score")), Is.EqualTo((2, 2, "0")));
        Assert.That(Piece, Is.Not.Empty);
    }

    // The merge checks answer as the merges do: a first merge needs two equal neighbours, a chained merge one.
    [Test]
    public void TheMergeChecksAnswerAsTheMergesDo()
    {
        LoadBoard((3, 2, 2), (0, 0, 3));
        DealSingle(2);
        Drop(3, 3);
        Assert.That((At(3, 2), At(3, 3)), Is.EqualTo((2, 2)), "the two 2s stayed apart");
        // (3,3) has one equal neighbour: IsCanMerage answers false for it and IsCanAgainMerage
        // true. The lone 3 at (0,0) has no equal neighbour and (6,3) is empty, so both of those
        // answer false. Three 2s in a row make IsCanMerage true at the middle one.
        Assert.That((CellDataHexagonMapManager.IsCanMerage(3, 3), CellDataHexagonMapManager.IsCanAgainMerage(3, 3)), Is.EqualTo((false, true)));
        Assert.That((CellDataHexagonMapManager.IsCanAgainMerage(0, 0), CellDataHexagonMapManager.IsCanAgainMerage(6, 3)), Is.EqualTo((false, false)), "a lone 3, an empty slot");
        LoadBoard((3, 2, 2), (3, 3, 2), (3, 4, 2));
        Assert.That(CellDataHexagonMapManager.IsCanMerage(3, 3), Is.True);
    }
}

public class TimerTests : Play
{
    // The 10 s autosave waits while all timers are paused and runs once they continue.
    [Test]
    public void PausedTimersHoldTheAutosaveUntilTheyContinue()
    {
        // A fresh data folder has no PlayerDataKey yet, so its absence after 11 s shows that the
        // paused autosave did not run. Once the timers continue, another 11 s write it.
        TimerManagerService.Instance.PauseAll();
        Run("wait 11");
        Assert.That(PlayerPrefs.HasKey("PlayerDataKey"), Is.False);
        TimerManagerService.Instance.ContinueAll();
        Run("wait 11");
        Assert.That(PlayerPrefs.HasKey("PlayerDataKey"), Is.True);
    }

    [Test]
    public void ATimedMethodThatSchedulesItselfAgainKeepsRunning()
    {
        int calls = 0;
        // tick is declared before it is assigned so that the lambda can name itself and schedule
        // the next call 1 s later. Over 3.5 s it runs at 1, 2 and 3 s, which makes three calls.
        MethodExeTool.InvokeHandler.Handler tick = null;
        tick = () => { calls++; MethodExeTool.Invoke(tick, 1); };
        MethodExeTool.Invoke(tick, 1);
        Run("wait 3.5");
        Assert.That(calls, Is.EqualTo(3));
        Assert.That(StandIn.Exceptions, Is.Empty);
    }
}
