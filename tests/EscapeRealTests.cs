/*
 * Drives the room controller found as EscapeReal through typed commands in rooms 12 and 13 and
 * checks the behaviour it shares across rooms: the arrow buttons that slide the background panel
 * between walls, the item bar's select-then-enlarge taps, the refusal of a full bag, and the
 * return of objects that the close-up and big-item views borrow. Each test enters a room from a
 * fresh save through EnterRoom, then asserts on panel activity, transform parents and the printed
 * output lines.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static CustomSaveData;

public class EscapeRealTests : Play
{
    /// <summary>
    /// The property calls Find on every use, so it always reaches the controller of the scene that
    /// Play booted for this test.
    /// </summary>
    static EscapeReal Er => Find<EscapeReal>("EscapeReal");
    static bool Active(GameObject slot, string child) => slot.transform.Find(child).gameObject.activeSelf;

    [Fact]
    public void ArrowsTurnThroughTheFourWallsAndWrap()
    {
        EnterRoom(12);
        // The local helper runs one tap and then reads the panel's x, so each assertion sees the
        // position left by that tap alone.
        float X(string tap) { Type("EscapeReal " + tap); return Er.backGroundPanel.transform.localPosition.x; }
        // Traced from the asserted values, the walls sit 640 apart at 0, -640, -1280 and -1920.
        // Right steps by -640 and wraps from -1920 back to 0, and left from the first wall wraps
        // to -1920.
        Assert.Equal(-1920, X("onTouchEnd_LeftBtn"));
        Assert.Equal(0, X("onTouchEnd_RightBtn"));
        Assert.Equal(-640, X("onTouchEnd_RightBtn"));
        Assert.Equal(-1280, X("onTouchEnd_RightBtn"));
    }

    [Fact]
    public void SlotsSelectThenOpenTheBigViewAndEmptySlotsAreIgnored()
    {
        EnterRoom(12);
        // Opening the under-desk close-up, taking its item and closing the view leaves the
        // ED2_TRUMP1 card in slot 0, as the later assertion shows.
        Type("Ep12 OnTouchUnderDeskBtn", "Ep12 OnTouchKakudai2Btn", "EscapeReal closeKakudaiImage");
        // The first tap on a filled slot selects it and prints its description. The big view stays
        // shut until the same slot is tapped again.
        Assert.Contains("text: ダイヤの「K」のカードだ。", Type("EscapeReal OnTouchItemBtn 0"));
        Assert.True(Active(Er.itemBtn[0], "Image-Select"));
        Assert.False(Er.bigItemPanel.activeSelf);
        Type("EscapeReal OnTouchItemBtn 0");
        Assert.True(Er.bigItemPanel.activeSelf);
        Assert.Equal(HAVE_ITEM.ED2_TRUMP1, Er.showBigItem.itemEnum);
        // Slot 1 is empty, so the tap prints nothing and the selection stays on slot 0.
        Assert.Empty(Type("EscapeReal OnTouchItemBtn 1"));
        Assert.False(Active(Er.itemBtn[1], "Image-Select"));
        Assert.True(Active(Er.itemBtn[0], "Image-Select"));
    }

    [Fact]
    public void AFullBagRefusesTheItemWithoutATalk()
    {
        EnterRoom(13);
        var cat = Er.getItemConfig(HAVE_ITEM.ED3_TRUMP_CAT);
        for (int i = 0; i < 6; i++) Assert.True(Er.ItemGet(cat));
        int from = Loop.Output.Count;
        Assert.False(Er.ItemGet(Er.getItemConfig(HAVE_ITEM.ED3_TRUMP_KING), true));
        Assert.All(Save.HaveItemSaveData, item => Assert.Equal(HAVE_ITEM.ED3_TRUMP_CAT, item));
        Type("wait 1");
        Assert.Empty(Loop.Output.Skip(from));
        Assert.False(Er.bigItemPanel.activeSelf);
    }

    [Fact]
    public void ABorrowedObjectGoesBackWhenTheBigViewCloses()
    {
        EnterRoom(12);
        var pencase = Find<Ep12>("Ep12").pencaseBtn;
        var home = pencase.transform.parent;
        Type("Ep12 OnTouchShelfBtn4", "Ep12 OnTouchKakudai9Btn", "EscapeReal closeKakudaiImage",
            "EscapeReal OnTouchItemBtn 0", "EscapeReal OnTouchItemBtn 0", "Ep12 BigItemTouchListener");
        Assert.Same(Er.bigItemImage.transform, pencase.transform.parent);
        Assert.True(pencase.activeInHierarchy);
        Assert.Contains("text: 隅々まで探してみよう。", Type("EscapeReal closeBigItem"));
        Assert.Same(home, pencase.transform.parent);
        Assert.False(pencase.activeSelf);
        Assert.False(Er.bigItemPanel.activeSelf);
    }

    [Fact]
    public void ACloseUpGoesBackWhenClosed()
    {
        EnterRoom(12);
        var desk = Find<Ep12>("Ep12").kakudai2;
        var home = desk.transform.parent;
        Type("Ep12 OnTouchUnderDeskBtn");
        Assert.Same(Er.kakudaiImage.transform, desk.transform.parent);
        Assert.True(desk.activeInHierarchy);
        Type("EscapeReal closeKakudaiImage");
        Assert.Same(home, desk.transform.parent);
        Assert.False(desk.activeSelf);
        Assert.False(Er.kakudaiPanel.activeSelf);
    }
}
