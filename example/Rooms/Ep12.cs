// GameScene12: the bedroom of cards, on EscapeReal.
using UnityEngine;
using UnityEngine.UI;
using static Layout;

public static partial class Rooms
{
    public static void Ep12(Room room)
    {
        // Builds the GameScene12 room on EscapeReal, the four-wall framework, instead of
        // EscapeMain.
        var er = room.EscapeReal();
        var ep = room.Add<Ep12>();
        ep.EscapeObjectPrefab = er.gameObject;
        ep.dropPanel = Closeup("dropPanel", ep);
        ep.curtainYure = Closeup("curtainYure", ep);
        // The drop cards are plain active objects rather than close-ups, and the next line sets
        // their CanvasGroup alpha to 0, so they start invisible while staying active.
        ep.dropCard1 = Obj("dropCard1", ep, typeof(Image), typeof(CanvasGroup));
        ep.dropCard2 = Obj("dropCard2", ep, typeof(Image), typeof(CanvasGroup));
        ep.dropCard1.GetComponent<CanvasGroup>().alpha = ep.dropCard2.GetComponent<CanvasGroup>().alpha = 0;
        ep.kakudai2 = Closeup("kakudai2", ep);
        ep.kakudai2sabun = Tap("kakudai2sabun", ep.kakudai2);
        ep.kakudai3 = Closeup("kakudai3", ep);
        ep.kakudai3sabun = Tap("kakudai3sabun", ep.kakudai3);
        ep.kakudai6 = Closeup("kakudai6", ep);
        ep.kakudai6sabun = Tap("kakudai6sabun", ep.kakudai6);
        ep.kakudai8 = Closeup("kakudai8", ep);
        ep.kakudai8sabun = Tap("kakudai8sabun", ep.kakudai8);
        ep.kakudai9 = Closeup("kakudai9", ep);
        ep.kakudai9sabun = Tap("kakudai9sabun", ep.kakudai9);
        ep.kakudai10 = Closeup("kakudai10", ep);
        ep.kakudai10sabun = Tap("kakudai10sabun", ep.kakudai10);
        ep.kakudai11 = Closeup("kakudai11", ep);
        // kakudai11makuraUP is hidden on its own inside kakudai11, and kakudai11sabun sits under
        // it, so that tap is active only when both kakudai11 and makuraUP are shown.
        ep.kakudai11makuraUP = Hidden(Tap("kakudai11makuraUP", ep.kakudai11));
        ep.kakudai11sabun = Tap("kakudai11sabun", ep.kakudai11makuraUP);
        ep.kakudai7 = Closeup("kakudai7", ep);
        ep.kakudai12 = Closeup("kakudai12", ep);
        ep.kakudai13 = Closeup("kakudai13", ep);
        ep.kakudaiBoxOpen = Closeup("kakudaiBoxOpen", ep);
        ep.kakudai5 = Closeup("kakudai5", ep);
        // The chained assignment gives both fields the same array, so buttons and texts are read
        // from the same four dial objects, and a change to an element through one field shows
        // through the other.
        ep.kakudaiShelfBtn = ep.kakudaiShelfText = Dials("kakudaiShelfBtn", ep.kakudai5, 4, "A");
        ep.kakudaiBox = Closeup("kakudaiBox", ep);
        ep.kakudaiBoxBtn = ep.kakudaiBoxText = Dials("kakudaiBoxBtn", ep.kakudaiBox, 6, "A");
        // The pen case object starts hidden and has an Image only; its four dials start at "0"
        // rather than "A".
        ep.pencaseBtn = Hidden(Obj("pencaseBtn", ep, typeof(Image)));
        ep.pencaseKakudaiBtn = ep.pencaseKakudaiText = Dials("pencaseKakudaiBtn", ep.pencaseBtn, 4, "0");
    }
}
