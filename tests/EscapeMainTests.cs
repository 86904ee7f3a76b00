/*
 * Each test enters a room of episode 4 or 5 through the Play helpers, sends commands with Type,
 * and checks what Type returns for printed text or scenarios. It then reads EscapeMain's fields,
 * the save data and each slot's child objects to see what the player would face.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using HAVE = CustomSaveData.HAVE_ITEM;

// EscapeMain's own jobs, on the stage of Ep4 (flags to pick up) or Ep5 (close-ups).
public class EscapeMainTests : Play
{
    static EscapeMain EM => Find<EscapeMain>("EscapeMain");
    static GameObject Slot(int i, string part) => EM.itemBtn[i].transform.Find(part).gameObject;

    [Fact]
    public void WalkingScrollsTheBackgroundBetweenItsEnds()
    {
        EnterRoom(4);
        Transform panel = EM.backGroundPanel.transform;
        Assert.False(EM.leftBtn.activeSelf);
        Type("EscapeMain onTouchBegan_RightBtn");
        // The tolerance of 1 is there because the walk is still under way: with no further tap,
        // wait 3 carries the panel to the right end at -1280, where the right button hides.
        Assert.Equal(-400f, panel.localPosition.x, 1f);
        Assert.Equal(1f, EM.character.transform.localScale.x);
        Type("wait 3");
        Assert.Equal(-1280f, panel.localPosition.x);
        Assert.False(EM.rightBtn.activeSelf);
        Type("EscapeMain onTouchBegan_LeftBtn");
        // From -1280 the left tap moves 400, as the right tap did, to -880 and turns the character
        // (scale x -1); between the two ends both buttons show.
        Assert.Equal(-880f, panel.localPosition.x, 1f);
        Assert.Equal(-1f, EM.character.transform.localScale.x);
        Assert.True(EM.leftBtn.activeSelf && EM.rightBtn.activeSelf);
        Type("wait 3");
        Assert.Equal(0f, panel.localPosition.x);
        Assert.False(EM.leftBtn.activeSelf);
    }

    [Fact]
    public void SlotTapSelectsThenEnlargesAndAnEmptySlotDoesNothing()
    {
        EnterRoom(4);
        Type("Ep4 onTapFlag 0");
        // The first tap on a held item only selects it and prints its description; a second tap on
        // the same slot opens the big item panel.
        Assert.Contains("text: 目印の旗だ。\nA1と書いてある。", Type("EscapeMain OnTouchItemBtn 0"));
        Assert.True(Slot(0, "Image-Select").activeSelf);
        Assert.False(EM.bigItemPanel.activeSelf);
        Type("EscapeMain OnTouchItemBtn 0");
        Assert.True(EM.bigItemPanel.activeSelf);
        Assert.Equal(HAVE.FLAG1, EM.showBigItem.itemEnum);
        // Slot 1 is empty, so the tap gives no output and slot 0 stays selected.
        Assert.Empty(Type("EscapeMain OnTouchItemBtn 1"));
        Assert.True(Slot(0, "Image-Select").activeSelf);
    }

    [Fact]
    public void SeventhItemIsNotTaken()
    {
        Type("Title OnTapFirst", "Title OnTapContinue", "wait 2");
        // Five BALL entries fill slots 0 to 4 before the room loads, so the first flag lands in
        // slot 5 and the second would be a seventh item.
        for (int i = 0; i < 5; i++) Save.HaveItemSaveData[i] = HAVE.BALL;
        Type("UtageResieveMessage LoadGameScene 4", "wait 2", "Ep4 onTapFlag 0");
        Assert.Equal(HAVE.FLAG1, Save.HaveItemSaveData[5]);
        // The full-inventory scenario plays and FLAG2 is not added, while ep4_flagNum[1] is still
        // expected at 2.
        Assert.Contains("scenario: 荷物がいっぱい", Type("Ep4 onTapFlag 1"));
        Assert.Equal(2, Save.ep4_flagNum[1]);
        Assert.DoesNotContain(HAVE.FLAG2, EM.haveItem);
    }

    [Fact]
    public void ItemDeleteAndSearchItem()
    {
        EnterRoom(4);
        Type("Ep4 onTapFlag 0", "Ep4 onTapFlag 1");
        Assert.True(EM.SearchItem(HAVE.FLAG2));
        Assert.True(EM.SearchItem(HAVE.FLAG1, HAVE.FLAG2));
        // False because only one FLAG1 is held, even though FLAG1 is asked for twice.
        Assert.False(EM.SearchItem(HAVE.FLAG1, HAVE.FLAG1));
        EM.ItemDelete(HAVE.FLAG1);
        Assert.False(EM.SearchItem(HAVE.FLAG1));
        Assert.False(EM.SearchItem(HAVE.FLAG1, HAVE.FLAG2));
        // After the delete, slot 0 holds NONE, so a search for NONE succeeds and the slot's item
        // image is hidden.
        Assert.True(EM.SearchItem(HAVE.NONE));
        Assert.Equal(HAVE.NONE, Save.HaveItemSaveData[0]);
        Assert.False(Slot(0, "Image-Item").activeSelf);
    }

    [Fact]
    public void CloseUpGoesBackWhereItWas()
    {
        EnterRoom(5);
        GameObject chair = Find<Ep5>("Ep5").kakudaiChair;
        Transform home = chair.transform.parent;
        // The close-up moves the chair under kakudaiImage; closing must put it back under its
        // first parent, hidden, and hide the close-up panel.
        Type("Ep5 OnTouchChairButton");
        Assert.Equal(EM.kakudaiImage.transform, chair.transform.parent);
        Assert.True(chair.activeInHierarchy);
        Type("EscapeMain closeKakudaiImage");
        Assert.Equal(home, chair.transform.parent);
        Assert.False(chair.activeSelf);
        Assert.False(EM.kakudaiPanel.activeSelf);
    }

    [Fact]
    public void HeldItemsComeBackAfterARestart()
    {
        EnterRoom(5);
        Type("Ep5 OnTouchMugcupButton");
        // After Start() the room is loaded again, and the saved mug must come back in slot 0 with
        // its pickup button still hidden.
        Start();
        Type("UtageResieveMessage LoadGameScene 5", "wait 2");
        Assert.Equal(HAVE.EP5_MUG1, EM.haveItem[0]);
        Assert.True(Slot(0, "Image-Item").activeSelf);
        Assert.False(Find<Ep5>("Ep5").MugcupButton.activeSelf);
    }
}
