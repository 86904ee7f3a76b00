// GameScene12: the bedroom of cards, on EscapeReal.
using UnityEngine;
using UnityEngine.UI;
using static Layout;

public static partial class Rooms
{
    public static void Ep12(Room room)
    {
        var er = room.EscapeReal();
        var ep = room.Add<Ep12>();
        ep.EscapeObjectPrefab = er.gameObject;
        GameObject Close(string name) => Hidden(Obj(name, ep, typeof(Image)));
        GameObject In(string name, GameObject parent) => Obj(name, parent, typeof(Image), typeof(Button));
        ep.dropPanel = Close("dropPanel");
        ep.curtainYure = Close("curtainYure");
        ep.dropCard1 = Obj("dropCard1", ep, typeof(Image), typeof(CanvasGroup));
        ep.dropCard2 = Obj("dropCard2", ep, typeof(Image), typeof(CanvasGroup));
        ep.dropCard1.GetComponent<CanvasGroup>().alpha = ep.dropCard2.GetComponent<CanvasGroup>().alpha = 0;
        ep.kakudai2 = Close("kakudai2");
        ep.kakudai2sabun = In("kakudai2sabun", ep.kakudai2);
        ep.kakudai3 = Close("kakudai3");
        ep.kakudai3sabun = In("kakudai3sabun", ep.kakudai3);
        ep.kakudai6 = Close("kakudai6");
        ep.kakudai6sabun = In("kakudai6sabun", ep.kakudai6);
        ep.kakudai8 = Close("kakudai8");
        ep.kakudai8sabun = In("kakudai8sabun", ep.kakudai8);
        ep.kakudai9 = Close("kakudai9");
        ep.kakudai9sabun = In("kakudai9sabun", ep.kakudai9);
        ep.kakudai10 = Close("kakudai10");
        ep.kakudai10sabun = In("kakudai10sabun", ep.kakudai10);
        ep.kakudai11 = Close("kakudai11");
        ep.kakudai11makuraUP = Hidden(In("kakudai11makuraUP", ep.kakudai11));
        ep.kakudai11sabun = In("kakudai11sabun", ep.kakudai11makuraUP);
        ep.kakudai7 = Close("kakudai7");
        ep.kakudai12 = Close("kakudai12");
        ep.kakudai13 = Close("kakudai13");
        ep.kakudaiBoxOpen = Close("kakudaiBoxOpen");
        ep.kakudai5 = Close("kakudai5");
        ep.kakudaiShelfBtn = ep.kakudaiShelfText = Dials("kakudaiShelfBtn", ep.kakudai5, 4, "A");
        ep.kakudaiBox = Close("kakudaiBox");
        ep.kakudaiBoxBtn = ep.kakudaiBoxText = Dials("kakudaiBoxBtn", ep.kakudaiBox, 6, "A");
        ep.pencaseBtn = Hidden(Obj("pencaseBtn", ep, typeof(Image)));
        ep.pencaseKakudaiBtn = ep.pencaseKakudaiText = Dials("pencaseKakudaiBtn", ep.pencaseBtn, 4, "0");
    }
}
