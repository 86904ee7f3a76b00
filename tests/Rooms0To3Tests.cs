// Rooms 0-3 played through typed taps: each room from a fresh save to its novel label, and one
// harmless mistake each.
using System.Linq;
using Xunit;

public class Rooms0To3Tests : Play
{
    [Fact]
    public void Ep0_TutorialWalkCandleAndMatchLightTheRoom()
    {
        EnterRoom(0);
        // Room 0's first hint plays its first prologue hint label.
        Assert.Contains("scenario: プロローグヒント1", Hint("Ep0"));
        // Holding the right button for half a second walks the view across the room. Only after
        // the walk can the candle be taken, as the next test shows; then the match box and a match
        // are picked up, with tutorial popups closed between steps.
        var shown = Type("Ep0 closeTutorial",
            "EscapeMain onTouchBegan_RightBtn", "wait 0.5", "EscapeMain onTouchEnd_RightBtn", "Ep0 closeTutorial",
            "Ep0 GetCandle", "Ep0 closeTutorial", "Ep0 GetMatchBox", "Ep0 GetMatch");
        // The walk has slid the background more than 150 units to the left.
        Assert.True(Find<Ep0>("Ep0").backGroundPanel.transform.localPosition.x < -150f);
        var hint = Hint("Ep0");
        Assert.Contains("scenario: プロローグヒント3", hint);
        // The candle is tried on the stick, slot 2 is tapped twice to open it big, and slot 1 is
        // selected and touched onto it. The big view is closed, and the candle from slot 0 is used
        // on the stick again before the wait for the hand-back.
        shown = shown.Concat(hint).Concat(Type("Ep0 closeTutorial",
            "EscapeMain OnTouchItemBtn 0", "Ep0 OnTouchCandleStickBtn", "Ep0 closeTutorial",
            "EscapeMain OnTouchItemBtn 2", "EscapeMain OnTouchItemBtn 2", "EscapeMain OnTouchItemBtn 1",
            "Ep0 BigItemTouchListener", "Ep0 closeTutorial", "EscapeMain closeBigItem",
            "EscapeMain OnTouchItemBtn 0", "Ep0 OnTouchCandleStickBtn", "wait 3")).ToArray();
        // Every tutorial label from 2 to 6 appears somewhere in the combined output.
        for (int i = 2; i <= 6; i++) Assert.Contains("scenario: チュートリアル" + i, shown);
        Assert.Contains("text: 明るくなったぞ！", shown);
        // The hand-back uses the default label, clears every room 0 flag and the bag, and records
        // the tutorial as ended.
        AssertLeft(shown, 0, "Ep0.NextNovelTitle", Save.ep0_flags);
        Assert.Equal(CustomSaveData.tutorialState.end, Save.tutorial);
    }

    [Fact]
    public void Ep0_TakingTheCandleBeforeTheWalkDoesNothing()
    {
        EnterRoom(0);
        var shown = Type("Ep0 closeTutorial", "Ep0 GetCandle");
        // Before the walk, the candle tap prints neither a scenario nor a text line, and neither
        // the flag nor slot 0 changes.
        Assert.DoesNotContain(shown, l => l.StartsWith("scenario:") || l.StartsWith("text:"));
        Assert.False(Save.ep0_flags[(int)CustomSaveData.EP0_FLAGS.IS_GET_CANDLE]);
        Assert.Equal(CustomSaveData.HAVE_ITEM.NONE, Save.HaveItemSaveData[0]);
    }

    [Fact]
    public void Ep1_DialBoxSmallDoorColourBoxAndHeartDoor()
    {
        EnterRoom(1);
        Assert.Contains("scenario: ep1hint1", Hint("Ep1"));
        // The dial box opens after button 0 is pressed eight times, button 1 nine times and then
        // button 2 once.
        var shown = Type(new[] { "Ep1 touchKakudaiBox1" }
            .Concat(Times(8, "Ep1 touchRightBoxButton 0")).Concat(Times(9, "Ep1 touchRightBoxButton 1"))
            .Concat(new[] { "Ep1 touchRightBoxButton 2", "Ep1 smallKeyGet", "EscapeMain closeKakudaiImage" }).ToArray());
        Assert.Contains("text: 箱が開いたぞ！", shown);
        Assert.Contains("scenario: ep1hint2", Hint("Ep1"));
        // The small key is used on the small door's keyhole. Left-box button 1 pressed twice and
        // button 2 once then give the heart key, which is used on the heart door.
        shown = Type("EscapeMain OnTouchItemBtn 0", "Ep1 touchKakudaiSmallDoor", "Ep1 touchKakudaiSmallDoorKeyHole",
            "EscapeMain closeKakudaiImage", "Ep1 touchKakudaiLeftBox",
            "Ep1 touchLeftBoxButton 1", "Ep1 touchLeftBoxButton 1", "Ep1 touchLeftBoxButton 2",
            "Ep1 heartKeyGet", "EscapeMain closeKakudaiImage",
            "EscapeMain OnTouchItemBtn 0", "Ep1 touchKakudaiHeartDoor", "Ep1 touchKakudaiHeartDoorHole", "wait 3");
        Assert.Contains("text: 小さい扉の鍵が開いたよ！", shown);
        Assert.Contains("text: カギがあいたよ！", shown);
        AssertLeft(shown, 1, "Ep1.NextNovelTitle", Save.ep1_flags);
    }

    [Fact]
    public void Ep1_TheSmallDoorKeyholeWithoutTheKeyStaysLocked()
    {
        EnterRoom(1);
        var shown = Type("Ep1 touchKakudaiSmallDoor", "Ep1 touchKakudaiSmallDoorKeyHole");
        // Without the key only the locked-door text appears, with no scenario, and the key-use
        // flag stays false.
        Assert.Equal(new[] { "text: 小さいドアだ。\nカギがかかってる。" }, shown.Where(l => l.StartsWith("text:") || l.StartsWith("scenario:")));
        Assert.False(Save.ep1_flags[(int)CustomSaveData.EP1_FLAGS.IS_USE_SMALLDOOR_KEY]);
    }

    [Fact]
    public void Ep2_CupRopeBucketWellAndCleanCup()
    {
        EnterRoom(2);
        Assert.Contains("scenario: ep2hint1", Hint("Ep2"));
        // Table, rope and bucket are picked up before the fourth hint is asked for.
        Type("Ep2 OnTouchTableButton", "Ep2 OnRopeButton", "Ep2 OnBacketButton");
        Assert.Contains("scenario: ep2hint4", Hint("Ep2"));
        // Each combination follows one pattern: a slot tapped twice opens it big, another slot is
        // selected, and the big item is touched. The results are then used at the well and on the
        // table.
        var shown = Type("EscapeMain OnTouchItemBtn 2", "EscapeMain OnTouchItemBtn 2", "EscapeMain OnTouchItemBtn 1",
            "Ep2 BigItemTouchListener", "EscapeMain closeBigItem", "EscapeMain OnTouchItemBtn 1", "Ep2 OnIdoButton",
            "EscapeMain OnTouchItemBtn 1", "EscapeMain OnTouchItemBtn 1", "EscapeMain OnTouchItemBtn 0",
            "Ep2 BigItemTouchListener", "EscapeMain closeBigItem", "EscapeMain OnTouchItemBtn 0",
            "Ep2 OnTouchTableButton", "wait 3");
        // The four labels must all appear, one for each combining or using step in the sequence
        // above.
        foreach (var label in new[] { "EP2_バケツロープ", "EP2_水汲み", "EP2_カップ洗う", "EP2_カップ置く" })
            Assert.Contains("scenario: " + label, shown);
        AssertLeft(shown, 2, "Ep2.NextNovelTitle", Save.ep2_flags);
    }

    [Fact]
    public void Ep2_TheWellWithNothingSelectedIsOnlyLookedAt()
    {
        EnterRoom(2);
        // With nothing selected, the well only prints its description and plays no scenario.
        var shown = Type("Ep2 OnIdoButton");
        Assert.Contains("text: 井戸だ。\n結構深い・・・。", shown);
        Assert.DoesNotContain(shown, l => l.StartsWith("scenario:"));
    }

    // Which roses show black, as the player sees them.
    static bool[] Roses()
    {
        var ep = Find<Ep3>("Ep3");
        // A rose counts as black when its Image shows the blackRose sprite, so the test reads the
        // colours rather than assuming a layout.
        return ep.rose.Select(r => r.GetComponent<UnityEngine.UI.Image>().sprite == ep.blackRose).ToArray();
    }

    [Fact]
    public void Ep3_PaintingEveryBlackRoseRedEndsInTheRedChapter()
    {
        EnterRoom(3);
        Assert.Contains("scenario: ep3hint1", Hint("Ep3"));
        var shown = Type("Ep3 OnTouchInkRed", "EscapeMain OnTouchItemBtn 0");
        Assert.Contains("text: 赤いペンキを手に入れた！", shown);
        Assert.Contains("scenario: ep3hint1", Hint("Ep3"));
        // Only the roses that are black right now are tapped, each by its index.
        var black = Roses().Select((b, i) => (b, i)).Where(r => r.b).Select(r => "Ep3 OnTouchRoseButton " + r.i);
        shown = Type(black.Append("wait 3").ToArray());
        Assert.Contains("scenario: EP3_バラ", shown);
        Assert.Contains("scenario: EP3_最後", shown);
        // Room 3 hands back to the 3章赤 label instead of the default NextNovelTitle.
        AssertLeft(shown, 3, "3章赤", Save.ep3_flags);
    }

    [Fact]
    public void Ep3_ARoseTappedWithoutInkIsOnlyDescribed()
    {
        EnterRoom(3);
        bool black = Roses()[0];
        var shown = Type("Ep3 OnTouchRoseButton 0");
        Assert.Contains("scenario: EP3_バラ", shown);
        // Without ink the rose keeps its colour, so the expected text depends on the colour read
        // beforehand.
        Assert.Contains(black ? "text: 黒いバラだ。" : "text: 赤いバラだ。", shown);
        Assert.Equal(black, Roses()[0]);
    }
}
