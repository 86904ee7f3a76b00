// GameScene13: the room of hats and cards, on EscapeReal.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Layout;

public static partial class Rooms
{
    public static void Ep13(Room room)
    {
        var er = room.EscapeReal();
        var ep = room.Add<Ep13>();
        ep.EscapeObjectPrefab = er.gameObject;
        GameObject Close(string name) => Hidden(Obj(name, ep, typeof(Image)));
        GameObject In(string name, GameObject parent) => Obj(name, parent, typeof(Image), typeof(Button));
        GameObject[] Row(string name, GameObject parent, int n, params Type[] types) =>
            Enumerable.Range(0, n).Select(i => Obj(name + i, parent, types)).ToArray();
        ep.Bsabun = new GameObject[4];
        ep.kakudai1 = Close("kakudai1");
        ep.kakudai1sabun = In("kakudai1sabun", ep.kakudai1);
        ep.kakudai2 = Close("kakudai2");
        ep.kakudai2btn = Dials("kakudai2btn", ep.kakudai2, 7, "0");
        ep.kakudai3 = Close("kakudai3");
        ep.kakudai3sabun = In("kakudai3sabun", ep.kakudai3);
        ep.kakudai4 = Close("kakudai4");
        ep.kakudai4sabun = Row("kakudai4sabun", ep.kakudai4, 4, typeof(Image));
        ep.kakudai4btn = Row("kakudai4btn", ep.kakudai4, 4, typeof(Button));
        ep.kakudai5 = Close("kakudai5");
        ep.kakudai5sabun = In("kakudai5sabun", ep.kakudai5);
        ep.kakudai6 = Close("kakudai6");
        ep.kakudai6btn = Row("kakudai6btn", ep.kakudai6, 2, typeof(Button));
        ep.kakudai6sabun = Row("kakudai6sabun", ep.kakudai6, 2, typeof(Image)).Select(Hidden).ToArray();
        ep.kakudai7 = Close("kakudai7");
        ep.kakudai7sabun = In("kakudai7sabun", ep.kakudai7);
        ep.kakudai8 = Close("kakudai8");
        ep.kakudai9 = Close("kakudai9");
        ep.kakudai9btn = Dials("kakudai9btn", ep.kakudai9, 2, "0");
        ep.kakudai10 = Close("kakudai10");
        ep.kakudai10sabun = In("kakudai10sabun", ep.kakudai10);
    }
}
