/*
 * Plays rooms 8, 9 and 10 through the Play helpers. Each test enters a room and passes Type a list
 * of commands, each an object name, a method name and sometimes an argument. It then checks the
 * lines Type returns, the room's save flags and scene objects. Hint returns a room's current hint.
 * AssertLeft checks that a room was cleared and left, given its number and flag array. Each room
 * has one full winning path and at least one refused action.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Rooms8To10Tests : Play
{
    /// <summary>
    /// Builds one command per argument by appending it to the shared prefix: Taps("Ep8
    /// OnTouchLeftRose", 0, 2) gives "Ep8 OnTouchLeftRose 0" and "Ep8 OnTouchLeftRose 2".
    /// </summary>
    static string[] Taps(string line, params int[] args) => args.Select(a => line + " " + a).ToArray();

    // Ep8's hint is a sentence, not a label: GameScene jumps to it as a scenario label all the same.
    const string Ep8Hint = "scenario: 色を塗ろうとした上下と左右も色が塗れてしまうのか・・・。\n手当たり次第試してみよう。";

    [Fact]
    public void Ep8RedPaintTurnsTheLeftBedBlackAndTheRightBedRed()
    {
        EnterRoom(8);
        Assert.Contains(Ep8Hint, Hint("Ep8"));
        // The paint counts as held only after the pick-up and the tap on inventory slot 0; the
        // next test shows a rose tap with the paint not selected returns no lines.
        Assert.Contains("text: 変な色のペンキを手に入れた！", Type("Ep8 OnTouchInkRed", "EscapeMain OnTouchItemBtn 0"));
        Assert.True(Save.ep8_flags[(int)CustomSaveData.EP8_FLAGS.IS_GET_INK_RED]);
        // The hint is the same before and after the paint is picked up.
        Assert.Contains(Ep8Hint, Hint("Ep8"));
        // The left bed alone all black does not clear: the right bed must be all red too.
        Assert.Contains("scenario: EP8_バラ", Type(Taps("Ep8 OnTouchLeftRose", 0, 2, 5, 7, 12)));
        // The trailing wait comes before the success sound and the closing scenario are checked,
        // as both arrive after the last tap.
        var shown = Type(Taps("Ep8 OnTouchRightRose", 0, 2, 3, 7, 10).Append("wait 3").ToArray());
        Assert.Contains("sound: Audio/SE/success (volume 1)", shown);
        Assert.Contains("scenario: EP8_最後", shown);
        AssertLeft(shown, 8, flags: Save.ep8_flags);
    }

    [Fact]
    public void Ep8RoseTappedWithThePaintNotSelectedShowsNothing()
    {
        EnterRoom(8);
        Type("Ep8 OnTouchInkRed");
        Assert.Empty(Type("Ep8 OnTouchLeftRose 0"));
    }

    [Fact]
    public void Ep9FlagsAndSticksSetOutAs4312PlusMinusOpenTheWay()
    {
        EnterRoom(9);
        // The hint moves from the first to the second label once the mallet is tapped.
        Assert.Contains("scenario: Ep9hint1", Hint("Ep9"));
        Type("Ep9 OnTapMalletBtn");
        Assert.Contains("scenario: Ep9hint2", Hint("Ep9"));
        Assert.Contains("scenario: EP9_杭", Type("Ep9 onTapKingBtn"));
        // The stick spots are empty, their pictures hidden; the spots themselves take the taps.
        Type("EscapeMain OnTouchItemBtn 1", "spot4 OnPointerClick", "EscapeMain OnTouchItemBtn 2", "spot5 OnPointerClick",
            "spot0 OnPointerClick", "spot3 OnPointerClick", "EscapeMain OnTouchItemBtn 2", "spot0 OnPointerClick",
            "spot1 OnPointerClick", "EscapeMain OnTouchItemBtn 2", "spot3 OnPointerClick",
            "spot2 OnPointerClick", "EscapeMain OnTouchItemBtn 2", "spot1 OnPointerClick");
        // After these moves the six-slot number array reads 4, 3, 0, 2, 5, 6; the final placement
        // below completes the room.
        Assert.Equal(new[] { 4, 3, 0, 2, 5, 6 }, Save.ep9_flagNum);
        var shown = Type("EscapeMain OnTouchItemBtn 1", "spot2 OnPointerClick", "wait 3");
        AssertLeft(shown, 9, flags: Save.ep9_flags);
        // Leaving the room restores the array to 1, 2, 3, 4, 0, 0, the same values a reset gives
        // in SaveTests.
        Assert.Equal(new[] { 1, 2, 3, 4, 0, 0 }, Save.ep9_flagNum);
    }

    [Fact]
    public void Ep9KingWithOneFreeSlotSaysTheBagIsFull()
    {
        EnterRoom(9);
        // After the mallet and four spot taps, the king answers with the full-bag scenario.
        Type("Ep9 OnTapMalletBtn", "spot0 OnPointerClick", "spot1 OnPointerClick", "spot2 OnPointerClick", "spot3 OnPointerClick");
        Assert.Contains("scenario: 荷物がいっぱい", Type("Ep9 onTapKingBtn"));
        Assert.False(Save.ep9_flags[(int)CustomSaveData.EP9_FLAGS.IS_GET_PULUSSTICK]);
        // The plus stick flag stays false and kingBtn stays enabled, so the king can be tapped
        // again later.
        Assert.True(Find<UnityEngine.UI.Button>("kingBtn").enabled);
    }

    [Fact]
    public void Ep10TeaForTheQueenAfterTheBirdOpensTheDoor()
    {
        EnterRoom(10);
        Assert.Contains("scenario: Ep10hint1", Hint("Ep10"));
        Type("Ep10 OnTouchCupBtn", "Ep10 OnTouchTeapotBtn", "EscapeMain OnTouchItemBtn 0", "EscapeMain OnTouchItemBtn 0",
            "EscapeMain OnTouchItemBtn 1", "Ep10 BigItemTouchListener", "EscapeMain closeBigItem",
            "Ep10 OnTouchWaterPotBtn", "Ep10 OnTouchChairKakudaiBtn", "Ep10 OnTouchKakudaiHankachiBtn",
            "Ep10 OnTouchKakudaiSpuitBtn", "EscapeMain closeKakudaiImage",
            "EscapeMain OnTouchItemBtn 1", "EscapeMain OnTouchItemBtn 1", "EscapeMain OnTouchItemBtn 3", "Ep10 BigItemTouchListener",
            "Ep10 OnTouchRabbitBtn", "EscapeMain OnTouchItemBtn 3", "EscapeMain OnTouchItemBtn 3", "EscapeMain OnTouchItemBtn 2",
            "Ep10 BigItemTouchListener", "EscapeMain closeBigItem");
        // After the long sequence the first three inventory slots hold the second-stage cup,
        // dropper and clock, in that order.
        Assert.Equal(new[] { CustomSaveData.HAVE_ITEM.EP10_CUP2, CustomSaveData.HAVE_ITEM.EP10_SPUIT2, CustomSaveData.HAVE_ITEM.EP10_CLOCK2 },
            Save.HaveItemSaveData.Take(3));
        Assert.Contains("scenario: Ep10hint6", Hint("Ep10"));
        Assert.Contains("scenario: EP10_箱", Type("Ep10 OnTouchBoxBtn"));
        // Tap counts per dial: 3 on dial 0, 14 on dial 1, 11 each on dials 2 and 3; Times repeats
        // one command the given number of times.
        var dials = Times(3, "Ep10 OnTouchKakudaiBoxBtn 0").Concat(Times(14, "Ep10 OnTouchKakudaiBoxBtn 1"))
            .Concat(Times(11, "Ep10 OnTouchKakudaiBoxBtn 2")).Concat(Times(11, "Ep10 OnTouchKakudaiBoxBtn 3"));
        var shown = Type(dials.Append("wait 1").ToArray());
        Assert.Contains("scenario: EP10_箱開け", shown);
        // The bird line is the very last line shown once the box opens.
        Assert.Equal("text: ！？！？\n中に小鳥が！！", shown.Last());
        // FadeBird and QueenScale are messages the scenario sends during the talk.
        Assert.Contains("scenario: EP10_小鳥スポイト", Type("EscapeMain OnTouchItemBtn 1", "Ep10 OnTouchKakudaiBoxBirdBtn", "Ep10 FadeBird", "wait 2"));
        // After FadeBird the bird button's CanvasGroup alpha is exactly 0.
        Assert.Equal(0f, Find<Ep10>("Ep10").kakudaiBoxBirdBtn.GetComponent<CanvasGroup>().alpha);
        Assert.Contains("scenario: EP10_女王紅茶", Type("EscapeMain closeKakudaiImage", "EscapeMain OnTouchItemBtn 0", "Ep10 OnTouchQueenBtn", "Ep10 QueenScale", "wait 1"));
        Assert.True(GameObject.Find("queenBtn2").activeSelf);
        shown = Type("Ep10 OnTouchDoor", "wait 3");
        // AssertLeft also gets the door scenario label here, as room 10 is left through the door.
        AssertLeft(shown, 10, "EP10_ドア", Save.ep10_flags);
    }

    [Fact]
    public void Ep10DoorBeforeTheTeaSaysNotToRun()
    {
        EnterRoom(10);
        // Touching the door before anything is solved returns exactly one line and nothing else.
        Assert.Equal(new[] { "text: まだ何も解決していない！\n逃げちゃダメだ！" }, Type("Ep10 OnTouchDoor"));
    }
}
