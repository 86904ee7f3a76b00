// GameScene13: the room of hats and cards, on EscapeReal.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Layout;

public static partial class Rooms
{
    /// <summary>
    /// Builds the GameScene13 room on EscapeReal.
    /// </summary>
    public static void Ep13(Room room)
    {
        var er = room.EscapeReal();
        var ep = room.Add<Ep13>();
        ep.EscapeObjectPrefab = er.gameObject;
        // Row makes n objects named name plus index, for example kakudai4btn0 to kakudai4btn3,
        // under parent with the given components; unlike Dials, it sets no text.
        GameObject[] Row(string name, GameObject parent, int n, params Type[] types) =>
            Enumerable.Range(0, n).Select(i => Obj(name + i, parent, types)).ToArray();
        // Bsabun gets four null slots; Layout.Fill later fills each null GameObject element with a
        // tap placeholder under the Ep13 object, named Bsabun0 to Bsabun3.
        ep.Bsabun = new GameObject[4];
        ep.kakudai1 = Closeup("kakudai1", ep);
        ep.kakudai1sabun = Tap("kakudai1sabun", ep.kakudai1);
        ep.kakudai2 = Closeup("kakudai2", ep);
        // Seven dials whose Text starts at "0".
        ep.kakudai2btn = Dials("kakudai2btn", ep.kakudai2, 7, "0");
        ep.kakudai3 = Closeup("kakudai3", ep);
        ep.kakudai3sabun = Tap("kakudai3sabun", ep.kakudai3);
        ep.kakudai4 = Closeup("kakudai4", ep);
        // The images and buttons of kakudai4 are separate sibling rows, so image i and button i
        // are different objects.
        ep.kakudai4sabun = Row("kakudai4sabun", ep.kakudai4, 4, typeof(Image));
        ep.kakudai4btn = Row("kakudai4btn", ep.kakudai4, 4, typeof(Button));
        ep.kakudai5 = Closeup("kakudai5", ep);
        ep.kakudai5sabun = Tap("kakudai5sabun", ep.kakudai5);
        ep.kakudai6 = Closeup("kakudai6", ep);
        ep.kakudai6btn = Row("kakudai6btn", ep.kakudai6, 2, typeof(Button));
        // The kakudai6 images start hidden through Select(Hidden), while the two buttons above
        // stay active.
        ep.kakudai6sabun = Row("kakudai6sabun", ep.kakudai6, 2, typeof(Image)).Select(Hidden).ToArray();
        ep.kakudai7 = Closeup("kakudai7", ep);
        ep.kakudai7sabun = Tap("kakudai7sabun", ep.kakudai7);
        ep.kakudai8 = Closeup("kakudai8", ep);
        ep.kakudai9 = Closeup("kakudai9", ep);
        ep.kakudai9btn = Dials("kakudai9btn", ep.kakudai9, 2, "0");
        ep.kakudai10 = Closeup("kakudai10", ep);
        ep.kakudai10sabun = Tap("kakudai10sabun", ep.kakudai10);
    }
}
