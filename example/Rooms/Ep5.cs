// GameScene05: the room with the box, on EscapeMain.
using UnityEngine;
using UnityEngine.UI;
using static Layout;

public static partial class Rooms
{
    public static void Ep5(Room room)
    {
        var em = room.EscapeMain();
        var ep = room.Add<Ep5>();
        ep.EscapeObjectPrefab = em.gameObject;
        // Close-ups, hidden until shown; all share one parent, as ShowKakudaiImage puts the last one back there.
        ep.kakudaiChair = Closeup("kakudaiChair", ep);
        ep.kakudaiPaper = Closeup("kakudaiPaper", ep);
        ep.kakudaiBox = Closeup("kakudaiBox", ep);
        ep.kakudaiBoxOpen = Hidden(Obj("kakudaiBoxOpen", ep, typeof(Button)));
        ep.kakudaiNum1 = Closeup("kakudaiNum1", ep);
        ep.kakudaiNum8 = Closeup("kakudaiNum8", ep);
        ep.kakudaiNum0 = Closeup("kakudaiNum0", ep);
        ep.ChairPaperButton = Obj("ChairPaperButton", ep.kakudaiChair, typeof(Button));
        ep.PaperPaperButton = Obj("PaperPaperButton", ep.kakudaiPaper, typeof(Button));
        ep.KakudaiBoxButton = new GameObject[3];
        for (int i = 0; i < 3; i++) ep.KakudaiBoxButton[i] = Obj("KakudaiBoxButton" + i, ep.kakudaiBox, typeof(Image), typeof(Button));
    }
}
