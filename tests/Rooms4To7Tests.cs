/*
 * Plays rooms 4 to 7 through to their hand-back and, for each room, one mistaken move that must
 * leave the state unchanged. Taps are typed as commands. State is read from the save: the bag's
 * HaveItemSaveData, each room's flag array and, for room 4, the flag number placed at each spot.
 * Hints are asked for at fixed points and their labels checked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using HAVE = CustomSaveData.HAVE_ITEM;

public class Rooms4To7Tests : Play
{
    [Fact]
    public void Ep4FlagsReadFourTwoOneThree()
    {
        EnterRoom(4);
        Assert.Contains("scenario: ep4hint1", Hint("Ep4"));
        var shown = Type("Ep4 onTapBallBtn", "Ep4 onTapKingBtn", "Ep4 onTapFlag 0", "Ep4 onTapFlag 2", "Ep4 onTapFlag 3",
            "EscapeMain OnTouchItemBtn 4", "Ep4 onTapFlag 0");
        Assert.Contains("scenario: EP4_ボール", shown);
        Assert.Contains("scenario: EP4_マレット", shown);
        // Each spot holds a flag number, with 0 meaning empty. After these taps, spot 0 holds 4
        // and spot 1 holds 2.
        Assert.Equal(new[] { 4, 2, 0, 0 }, Save.ep4_flagNum);
        Assert.Contains("scenario: ep4hint4", Hint("Ep4"));
        shown = Type("EscapeMain OnTouchItemBtn 2", "Ep4 onTapFlag 2", "EscapeMain OnTouchItemBtn 3", "Ep4 onTapFlag 3", "wait 2");
        Assert.Contains("scenario: EP4_最後", shown);
        AssertLeft(shown, 4);
        // All four spots filled as 1, 2, 3, 4 complete the room.
        Assert.Equal(new[] { 1, 2, 3, 4 }, Save.ep4_flagNum);
        Assert.DoesNotContain(true, Save.ep4_flags);
    }

    [Fact]
    public void Ep4EmptySpotWithNoFlagChosenStaysEmpty()
    {
        EnterRoom(4);
        Type("Ep4 onTapFlag 0");
        // With no flag chosen, the second tap on an empty spot only prompts. The spot stays 0 and
        // FLAG1 stays in slot 0.
        Assert.Contains("text: 0番の旗を置いてみよう。", Type("Ep4 onTapFlag 0"));
        Assert.Equal(0, Save.ep4_flagNum[0]);
        Assert.Equal(HAVE.FLAG1, Save.HaveItemSaveData[0]);
    }

    [Fact]
    public void Ep5MemoOnTheMugGivesTheBoxColours()
    {
        EnterRoom(5);
        Assert.Contains("scenario: ep5hint1", Hint("Ep5"));
        Type("Ep5 OnTouchChairButton", "Ep5 OnTouchKakudaiChairPaper", "Ep5 OnTouchpaperButton", "Ep5 OnTouchKakudaiPaperPaper",
            "EscapeMain closeKakudaiImage", "Ep5 OnTouchMugcupButton", "Ep5 OnTouchPotButton");
        // Pick-up order fills the first four slots: two memos, the mug and the pot.
        Assert.Equal(new[] { HAVE.EP5_MEMO1, HAVE.EP5_MEMO2, HAVE.EP5_MUG1, HAVE.EP5_POT }, Save.HaveItemSaveData.Take(4));
        Assert.Contains("scenario: ep5hint5", Hint("Ep5"));
        // Each combination uses the same pattern: a slot tapped twice opens big, another slot is
        // selected, and the big item is touched. The three combinations are pot onto mug, memo
        // onto memo, and mug onto the combined memo.
        var shown = Type("EscapeMain OnTouchItemBtn 2", "EscapeMain OnTouchItemBtn 2", "EscapeMain OnTouchItemBtn 3", "Ep5 BigItemTouchListener",
            "EscapeMain OnTouchItemBtn 0", "EscapeMain OnTouchItemBtn 0", "EscapeMain OnTouchItemBtn 1", "Ep5 BigItemTouchListener",
            "EscapeMain OnTouchItemBtn 0", "EscapeMain OnTouchItemBtn 0", "EscapeMain OnTouchItemBtn 2", "Ep5 BigItemTouchListener");
        Assert.Equal(new[] { "scenario: EP5_マグカップに水", "scenario: EP5_メモ合わせ", "scenario: EP5_マグカップにメモ" },
            shown.Where(line => line.StartsWith("scenario: EP5_")));
        // The combined memo ends up in slot 0.
        Assert.Equal(HAVE.EP5_MEMO4, Save.HaveItemSaveData[0]);
        shown = Type("EscapeMain closeBigItem", "Ep5 OnTouchboxButton", "Ep5 OnTouchKakudaiButton 1", "Ep5 OnTouchKakudaiButton 2",
            "Ep5 OnTouchKakudaiButton 2", "Ep5 OnTouchKakudaiBoxOpen", "wait 4");
        Assert.Contains("scenario: EP5_箱開け", shown);
        Assert.Contains("text: ！！？？\n小鳥が！！", shown);
        AssertLeft(shown, 5);
        Assert.DoesNotContain(true, Save.ep5_flags);
        // The open box's tap leaves a second time: NovelScene, the last scene, stays.
        Assert.Equal("scenario: Ep5.NextNovelTitle", shown.Last(line => line.StartsWith("scenario:")));
        Assert.True(SceneManager.GetSceneByName("NovelScene").isLoaded);
        Type("MainGame OnTapConfig", "MenuWindow OnTapBackTitleFade", "wait 2");
        Assert.NotNull(GameObject.Find("Title"));
    }

    [Fact]
    public void Ep5WrongColoursOnlyClick()
    {
        EnterRoom(5);
        Type("Ep5 OnTouchboxButton");
        // A wrong colour button only plays the click at volume 1, and the text label keeps the
        // box's description.
        Assert.Equal(new[] { "sound: Audio/SE/kachi (volume 1)" }, Type("Ep5 OnTouchKakudaiButton 0"));
        Assert.Equal("箱にボタンがついている。\n色が変わるみたいだけど・・・。", Find<UnityEngine.UI.Text>("textLabel").text);
    }

    [Fact]
    public void Ep6RightRightLeftRightLeft()
    {
        EnterRoom(6);
        Assert.Contains("scenario: ep6hint1", Hint("Ep6"));
        // As the left-first test shows, each step takes two taps of a door button: the first
        // prompts and the second goes through. The taps here therefore give right, right, left,
        // and the later ones right, left.
        var shown = Type("Ep6 OnTouchStarDoor", "Ep6 OnTouchDoorButton 2", "Ep6 OnTouchDoorButton 2",
            "Ep6 OnTouchDoorButton 2", "Ep6 OnTouchDoorButton 2", "Ep6 OnTouchDoorButton 1", "Ep6 OnTouchDoorButton 1");
        Assert.Contains("scenario: EP6_右ドア", shown);
        Assert.Contains("scenario: EP6_左ドア", shown);
        Assert.Contains("scenario: ep6hint1", Hint("Ep6"));
        shown = Type("Ep6 OnTouchDoorButton 2", "Ep6 OnTouchDoorButton 2", "Ep6 OnTouchDoorButton 1", "Ep6 OnTouchDoorButton 1", "wait 3");
        AssertLeft(shown, 6);
    }

    [Fact]
    public void Ep6LeftFirstFadesBackToBothDoors()
    {
        EnterRoom(6);
        Type("Ep6 OnTouchStarDoor");
        var shown = Type("Ep6 OnTouchDoorButton 1", "Ep6 OnTouchDoorButton 1", "wait 0.5");
        Assert.Equal(new[] { "text: 左のドアを開いてみよう。", "text: 左に進んでみよう。", "scenario: EP6_左ドア" },
            shown.Where(line => line.StartsWith("text:") || line.StartsWith("scenario:")));
        // A wrong first step fades back, and both doors are offered again with the left button
        // active.
        Assert.True(Find<Ep6>("Ep6").LeftDoorButton.activeSelf);
    }

    [Fact]
    public void Ep7MendedCupEndsTheTeaParty()
    {
        EnterRoom(7);
        Assert.Contains("scenario: ep7hint1", Hint("Ep7"));
        Type("Ep7 OnTouchUnderTable", "Ep7 OnTouchUnderTableCupButton", "Ep7 OnTouchLeftTable", "Ep7 OnTouchOnDishCupButton",
            "Ep7 OnTouchPotButton", "Ep7 OnTouchInPotCup", "Ep7 OnTouchRightTable", "Ep7 OnTouchCupButton", "Ep7 OnTouchInCupCupButton",
            "Ep7 OnTouchSconeButton", "Ep7 OnTouchKnifeButton", "Ep7 OnTouchMemoButton");
        Assert.Equal(new[] { HAVE.EP7_CUP_KAKERA, HAVE.EP7_SCONE, HAVE.EP7_KNIFE, HAVE.EP7_MEMO }, Save.HaveItemSaveData.Take(4));
        Assert.Contains("scenario: ep7hint7", Hint("Ep7"));
        // Slot 1 opens big and slot 2 is touched onto it, which yields a cup shard.
        var shown = Type("EscapeMain OnTouchItemBtn 1", "EscapeMain OnTouchItemBtn 1", "EscapeMain OnTouchItemBtn 2", "Ep7 BigItemTouchListener");
        Assert.Contains("text: スコーンの中からカップのかけらが出てきた！", shown);
        // The shelf lock's buttons 0 to 3 are pressed 1, 8, 6 and 5 times to open the drawer.
        Type("Ep7 OnTouchShelf", "Ep7 OnTouchShelfButton 0");
        Type(Times(8, "Ep7 OnTouchShelfButton 1"));
        Type(Times(6, "Ep7 OnTouchShelfButton 2"));
        shown = Type(Times(5, "Ep7 OnTouchShelfButton 3").Append("wait 1").ToArray());
        Assert.Contains("text: 引き出しがあいたぞ！", shown);
        shown = Type("Ep7 OnTouchBondo", "EscapeMain OnTouchItemBtn 0");
        // At this point the shard description reports five pieces.
        Assert.Contains("text: カップのかけらだ。\n今は5個あるね。", shown);
        shown = Type("EscapeMain OnTouchItemBtn 0", "EscapeMain OnTouchItemBtn 1", "Ep7 BigItemTouchListener", "wait 3");
        Assert.Contains("text: ティーカップが直せたよ！", shown);
        Assert.Contains("scenario: EP7_最後", shown);
        AssertLeft(shown, 7);
        Assert.DoesNotContain(true, Save.ep7_flags);
    }

    [Fact]
    public void Ep7KnifeShownWithSconeChosenDoesNothing()
    {
        EnterRoom(7);
        Type("Ep7 OnTouchSconeButton", "Ep7 OnTouchKnifeButton", "EscapeMain OnTouchItemBtn 1", "EscapeMain OnTouchItemBtn 1");
        var shown = Type("EscapeMain OnTouchItemBtn 0", "Ep7 BigItemTouchListener");
        // With the knife open big and the scone chosen, the touch only plays the choice sound and
        // describes the scone. Both items stay in their slots.
        Assert.Equal(new[] { "sound: Audio/SE/choice (volume 1)", "text: スコーンだ。\n固くなっちゃってる・・・。" }, shown);
        Assert.Equal(new[] { HAVE.EP7_SCONE, HAVE.EP7_KNIFE }, Save.HaveItemSaveData.Take(2));
    }
}
