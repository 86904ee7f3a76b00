// GameScene11: the front-yard room, on EscapeMain.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Layout;

public static partial class Rooms
{
    public static void Ep11(Room room)
    {
        var em = room.EscapeMain();
        var ep = room.Add<Ep11>();
        ep.EscapeObjectPrefab = em.gameObject;
        GameObject Close(string name) => Hidden(Obj(name, ep, typeof(Image)));
        GameObject In(string name, GameObject parent) => Obj(name, parent, typeof(Image), typeof(Button));
        ep.kakudaiKadan = Close("kakudaiKadan");
        ep.kakudaiKadan_grip = In("kakudaiKadan_grip", ep.kakudaiKadan);
        ep.kakudaiMilkBox = Close("kakudaiMilkBox");
        ep.kakudaiMilkBox_Open = Close("kakudaiMilkBox_Open");
        ep.kakudaiMilkBox_driversaki = In("kakudaiMilkBox_driversaki", ep.kakudaiMilkBox_Open);
        ep.kakudaiPost = Close("kakudaiPost");
        ep.kakudaiPost_Open = Close("kakudaiPost_Open");
        ep.kakudaiPost_memo = In("kakudaiPost_memo", ep.kakudaiPost_Open);
        ep.kakudaiBox = Close("kakudaiBox");
        ep.kakudaiBoxOpen = Close("kakudaiBoxOpen");
        ep.kakudaiBox_Btn = Dials("kakudaiBox_Btn", ep.kakudaiBox, 3, "A");
        ep.kakudaiBoxText = ep.kakudaiBox_Btn.Select(d => d.GetComponent<Text>()).ToArray();
        ep.kakudaiDoor = Close("kakudaiDoor");
        ep.kakudaiDoor_Btn = Dials("kakudaiDoor_Btn", ep.kakudaiDoor, 6, "A");
        ep.kakudaiDoorText = ep.kakudaiDoor_Btn.Select(d => d.GetComponent<Text>()).ToArray();
    }
}
