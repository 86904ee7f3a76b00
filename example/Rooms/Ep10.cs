// GameScene10: the tea party (queen, rabbit, chair and the bird box), on EscapeMain.
using UnityEngine;
using UnityEngine.UI;
using static Layout;

public static partial class Rooms
{
    public static void Ep10(Room room)
    {
        var em = room.EscapeMain();
        var ep = room.Add<Ep10>();
        ep.EscapeObjectPrefab = em.gameObject;
        ep.queenBtn2 = Hidden(Obj("queenBtn2", ep, typeof(Image), typeof(Button)));
        // Close-ups share one parent: ShowKakudaiImage sends the one shown before to the new one's parent.
        ep.kakudaiChair = Closeup("kakudaiChair", ep);
        ep.kakudaiHankachiBtn = Tap("kakudaiHankachiBtn", ep.kakudaiChair);
        ep.kakudaiSpuitBtn = Tap("kakudaiSpuitBtn", ep.kakudaiChair);
        ep.kakudaiABC = Closeup("kakudaiABC", ep);
        ep.kakudaiBox = Closeup("kakudaiBox", ep);
        ep.kakudaiBoxBtn = new GameObject[4];
        ep.kakudaiBoxText = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            ep.kakudaiBoxBtn[i] = Obj("kakudaiBoxBtn" + i, ep.kakudaiBox, typeof(Image), typeof(Button));
            ep.kakudaiBoxText[i] = Obj("kakudaiBoxText" + i, ep.kakudaiBoxBtn[i], typeof(Text));
            ep.kakudaiBoxText[i].GetComponent<Text>().text = "A";
        }
        ep.kakudaiBoxOpen = Closeup("kakudaiBoxOpen", ep);
        ep.kakudaiBoxBirdBtn = Obj("kakudaiBoxBirdBtn", ep.kakudaiBoxOpen, typeof(Image), typeof(Button), typeof(CanvasGroup));
    }
}
