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
        GameObject Kakudai(string name) => Hidden(Obj(name, ep));
        ep.kakudaiChair = Kakudai("kakudaiChair");
        ep.kakudaiPaper = Kakudai("kakudaiPaper");
        ep.kakudaiBox = Kakudai("kakudaiBox");
        ep.kakudaiBoxOpen = Hidden(Obj("kakudaiBoxOpen", ep, typeof(Button)));
        ep.kakudaiNum1 = Kakudai("kakudaiNum1");
        ep.kakudaiNum8 = Kakudai("kakudaiNum8");
        ep.kakudaiNum0 = Kakudai("kakudaiNum0");
        ep.ChairPaperButton = Obj("ChairPaperButton", ep.kakudaiChair, typeof(Button));
        ep.PaperPaperButton = Obj("PaperPaperButton", ep.kakudaiPaper, typeof(Button));
        ep.KakudaiBoxButton = new GameObject[3];
        for (int i = 0; i < 3; i++) ep.KakudaiBoxButton[i] = Obj("KakudaiBoxButton" + i, ep.kakudaiBox, typeof(Image), typeof(Button));
    }
}
