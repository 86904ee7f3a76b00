// GameScene01: the door room (dial box, colour box, small door, heart door), on EscapeMain.
using UnityEngine;
using UnityEngine.UI;
using static Layout;

public static partial class Rooms
{
    public static void Ep1(Room room)
    {
        var em = room.EscapeMain();
        var ep = room.Add<Ep1>();
        ep.EscapeObjectPrefab = em.gameObject;
        GameObject Close(string name) => Hidden(Obj(name, ep));
        ep.kakudaiBox = Close("kakudaiBox");
        ep.kakudaiBox_OPEN = Close("kakudaiBox_OPEN");
        ep.kakudaiLeftBox = Close("kakudaiLeftBox");
        ep.kakudaiLeftBox_OPEN = Close("kakudaiLeftBox_OPEN");
        ep.kakudaiSmallDoor = Close("kakudaiSmallDoor");
        ep.kakudaiSmallDoor_OPEN = Close("kakudaiSmallDoor_OPEN");
        ep.kakudaiHeartDoor = Close("kakudaiHeartDoor");
        ep.kakudaiWindow = Close("kakudaiWindow");
        ep.kakudaiDoor1 = Close("kakudaiDoor1");
        ep.kakudaiDoor2 = Close("kakudaiDoor2");
        ep.kakudaiDoor3 = Close("kakudaiDoor3");
        ep.kakudaiDoor4 = Close("kakudaiDoor4");
        ep.kakudaiDoor5 = Close("kakudaiDoor5");
        ep.Button_kakudaiBox_SmallDoor_KEY = Obj("Button_kakudaiBox_SmallDoor_KEY", ep.kakudaiBox_OPEN, typeof(Button));
        ep.Button_kakudaiLeftBox_HeartDoor_KEY = Obj("Button_kakudaiLeftBox_HeartDoor_KEY", ep.kakudaiLeftBox_OPEN, typeof(Button));
        ep.box1Button = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            ep.box1Button[i] = Obj("box1Button" + i, ep.kakudaiBox, typeof(Button));
            Add<Text>("Text", ep.box1Button[i]).text = "0";
        }
        ep.leftBoxButton = new GameObject[3];
        for (int i = 0; i < 3; i++) ep.leftBoxButton[i] = Obj("leftBoxButton" + i, ep.kakudaiLeftBox, typeof(Image), typeof(Button));
    }
}
