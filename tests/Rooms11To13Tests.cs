/*
 * Plays rooms 11, 12 and 13 from a fresh save through to their hand-back, plus one refused action
 * in each room. Lines flattens single commands and command lists into one array for Type. Dial
 * turns press counts into repeated taps of a lock's numbered buttons, so a combination is written
 * as presses per dial. Hints are requested at set points and their labels checked, and each clear
 * ends with AssertLeft and every room flag false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Xunit;
using static CustomSaveData;

public class Rooms11To13Tests : Play
{
    /// <summary>Lines from commands and lists of commands, in order.</summary>
    static string[] Lines(params object[] parts) =>
        parts.SelectMany(p => p as IEnumerable<string> ?? new[] { (string)p }).ToArray();

    /// <summary>Dial i of a lock pressed presses[i] times.</summary>
    static IEnumerable<string> Dial(string tap, params int[] presses) =>
        presses.SelectMany((n, i) => Enumerable.Repeat(tap + " " + i, n));

    [Fact]
    public void Ep11_FrontYard_ScrewdriverMailboxBoxAndDoor()
    {
        EnterRoom(11);
        Assert.Contains("scenario: ED1_ヒント1", Hint("Ep11"));
        Type("Ep11 OnTouchKadan", "Ep11 OnTouchGrip", "EscapeMain closeBigItem", "EscapeMain closeKakudaiImage",
            "Ep11 OnTouchMilkBox", "Ep11 OnTouchKakudaiMilkBox", "Ep11 OnTouchMilkBox_driversaki");
        Assert.Contains("scenario: ED1_ヒント3", Hint("Ep11"));
        var shown = Type(Lines("EscapeMain OnTouchItemBtn 0", "Ep11 BigItemTouchListener", "EscapeMain closeBigItem", "EscapeMain closeKakudaiImage",
            "Ep11 OnTouchPost", "EscapeMain OnTouchItemBtn 0", "Ep11 OnTouchNeji", "Ep11 OnTouchMemo", "EscapeMain closeBigItem", "EscapeMain closeKakudaiImage",
            "Ep11 OnTouchBox", Dial("Ep11 OnTouchBox_Btn", 1, 3, 4), "wait 1", "EscapeMain closeKakudaiImage",
            "Ep11 OnTouchDoor", Dial("Ep11 OnTouchDoorBtn", 9, 0, 1, 1, 3, 10), "wait 3"));
        Assert.Contains("text: ドライバーを組み合わせたぞ！", shown);
        Assert.Contains("scenario: ED1_ドアあけ", shown);
        // No label is given, so the default Ep11.NextNovelTitle label is expected.
        AssertLeft(shown, 11);
        Assert.All(Save.ep11_flags, Assert.False);
    }

    [Fact]
    public void Ep11_ScrewWithoutTheScrewdriverDoesNothing()
    {
        EnterRoom(11);
        Type("Ep11 OnTouchPost");
        // Without the screwdriver the screw tap prints nothing, and the text label still shows the
        // post's description.
        Assert.Empty(Type("Ep11 OnTouchNeji"));
        Assert.Equal("蓋がネジで止められているね。", Find<Text>("textLabel").text);
        Assert.False(Save.ep11_flags[(int)EP11_FLAGS.IS_OPEN_POST]);
    }

    [Fact]
    public void Ep12_CardRoom_CardsPencaseAndPresent()
    {
        EnterRoom(12);
        Assert.Contains("scenario: ED2_ヒント1", Hint("Ep12"));
        const string close = "EscapeReal closeKakudaiImage";
        Type(Lines("Ep12 OnTouchUnderDeskBtn", "Ep12 OnTouchKakudai2Btn", close,
            Enumerable.Repeat("Ep12 OnTouchKaten", 6), "wait 3",
            "Ep12 OnTouchUnderChairBtn", "Ep12 OnTouchKakudai3Btn", close,
            "Ep12 OnTouchUnderBedBtn", "Ep12 OnTouchKakudai10Btn", close,
            "Ep12 OnTouchShelfBtn2", "Ep12 OnTouchKakudai8Btn", close,
            "Ep12 OnTouchShelfBtn1", Dial("Ep12 OnTouchKakudaiShelfBtn", 10, 0, 12, 11), "wait 1",
            "Ep12 OnTouchKakudai6Btn", close, "Ep12 OnTouchShelfBtn4", "Ep12 OnTouchKakudai9Btn", close));
        Assert.Contains("scenario: ED2_ヒント6", Hint("Ep12"));
        var shown = Type(Lines("Ep12 OnTouchBedBtn", "Ep12 OnTouchKakudai11Btn", "Ep12 OnTouchKakudai11ItemGetBtn", close,
            "EscapeReal OnTouchItemBtn 2", "EscapeReal OnTouchItemBtn 2", "EscapeReal OnTouchItemBtn 0", "Ep12 BigItemTouchListener",
            "EscapeReal OnTouchItemBtn 1", "EscapeReal OnTouchItemBtn 1", "Ep12 BigItemTouchListener",
            Dial("Ep12 OnTouchPencaseBtn", 1, 1, 2, 6), "wait 1", "EscapeReal closeBigItem",
            "Ep12 OnTouchPresentBtn", Dial("Ep12 OnTouchKakudaiBoxBtn", 7, 8, 4, 6, 5, 4), "wait 1",
            "Ep12 OnTouchPresentOpenBtn", "wait 3"));
        Assert.Contains("scenario: ED2_メモに鉛筆", shown);
        Assert.Contains("text: アルミのペンケースだ。\n中に何か書いてあるね。", shown);
        Assert.Contains("text: ん？　これは......。", shown);
        AssertLeft(shown, 12);
        Assert.All(Save.ep12_flags, Assert.False);
    }

    [Fact]
    public void Ep12_TheDoorStaysShut()
    {
        EnterRoom(12);
        // The door tap prints exactly one line.
        Assert.Equal(new[] { "text: ドアが開かない・・・。" }, Type("Ep12 OnTouchDoorBtn"));
    }

    [Fact]
    public void Ep13_HatRoom_FourCardsAndTheBox()
    {
        EnterRoom(13);
        Assert.Contains("scenario: ED3_ヒント1", Hint("Ep13"));
        const string close = "EscapeReal closeKakudaiImage", closeBig = "EscapeReal closeBigItem";
        // Arrows pressed seven times before the rabbit card is held count for nothing.
        Type(Lines("Ep13 OnTouchShelf2", Times(7, "Ep13 OnTouchKakudai6Btn 1"), close));
        Type(Lines("Ep13 OnTouchTable", "Ep13 OnTouchKakudai1Btn", closeBig, close,
            "Ep13 OnTouchShelf4", Dial("Ep13 OnTouchKakudai9Btn", 1, 2), "wait 1", "Ep13 OnTouchKakudai10Btn", closeBig, close));
        Assert.Contains("scenario: ED3_ヒント3", Hint("Ep13"));
        // The arrow buttons in the order 1, 2, 2, 2, 1, 1 now take effect, unlike the seven
        // presses made earlier.
        var shown = Type(Lines("Ep13 OnTouchShelf2", new[] { 1, 2, 2, 2, 1, 1 }.Select(b => "Ep13 OnTouchKakudai6Btn " + b), "wait 1",
            "Ep13 OnTouchKakudai7Btn", closeBig, close,
            "Ep13 OnTouchShelfTop", new[] { 0, 2, 1, 3 }.Select(h => "Ep13 OnTouchKakudai4Btn " + h), "wait 1",
            "Ep13 OnTouchKakudai5Btn", closeBig, close,
            "Ep13 OnTouchBox", Dial("Ep13 OnTouchKakudai2Btn", 1, 2, 7, 1, 2, 1, 3), "wait 1",
            "Ep13 OnTouchKakudai3Btn", "wait 3"));
        Assert.Contains("text: 中になにかある！", shown);
        Assert.Contains("scenario: ED3_トランプキング", shown);
        Assert.Contains("text: ん？　これは......。", shown);
        Assert.Contains("scenario: ED3_クリア", shown);
        AssertLeft(shown, 13);
        Assert.All(Save.ep13_flags, Assert.False);
    }

    [Fact]
    public void Ep13_TheHatDrawerIsLockedBeforeThePuzzle()
    {
        EnterRoom(13);
        Assert.Contains("scenario: ED3_棚1", Type("Ep13 OnTouchShelf1"));
        // The first tap plays the shelf label, and a second tap prints only the locked text.
        Assert.Equal(new[] { "text: カギがかかっているみたい。" }, Type("Ep13 OnTouchShelf1"));
    }
}
