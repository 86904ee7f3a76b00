// GameScene11: the front-yard room, on EscapeMain.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Layout;

public static partial class Rooms
{
    /// <summary>
    /// Builds the GameScene11 room on EscapeMain; each tap target is created inside its close-up,
    /// so it is reachable only while that close-up is shown.
    /// </summary>
    public static void Ep11(Room room)
    {
        var em = room.EscapeMain();
        var ep = room.Add<Ep11>();
        ep.EscapeObjectPrefab = em.gameObject;
        ep.kakudaiKadan = Closeup("kakudaiKadan", ep);
        ep.kakudaiKadan_grip = Tap("kakudaiKadan_grip", ep.kakudaiKadan);
        ep.kakudaiMilkBox = Closeup("kakudaiMilkBox", ep);
        ep.kakudaiMilkBox_Open = Closeup("kakudaiMilkBox_Open", ep);
        ep.kakudaiMilkBox_driversaki = Tap("kakudaiMilkBox_driversaki", ep.kakudaiMilkBox_Open);
        ep.kakudaiPost = Closeup("kakudaiPost", ep);
        ep.kakudaiPost_Open = Closeup("kakudaiPost_Open", ep);
        ep.kakudaiPost_memo = Tap("kakudaiPost_memo", ep.kakudaiPost_Open);
        ep.kakudaiBox = Closeup("kakudaiBox", ep);
        ep.kakudaiBoxOpen = Closeup("kakudaiBoxOpen", ep);
        // Dials puts Text and Button on one object, so the Text array on the next line is read
        // from these same dial objects; the box has three dials and the door has six, each
        // starting at "A".
        ep.kakudaiBox_Btn = Dials("kakudaiBox_Btn", ep.kakudaiBox, 3, "A");
        // Select keeps the order, so kakudaiBoxText[i] is the Text on kakudaiBox_Btn[i]; the door
        // arrays pair up the same way.
        ep.kakudaiBoxText = ep.kakudaiBox_Btn.Select(d => d.GetComponent<Text>()).ToArray();
        ep.kakudaiDoor = Closeup("kakudaiDoor", ep);
        ep.kakudaiDoor_Btn = Dials("kakudaiDoor_Btn", ep.kakudaiDoor, 6, "A");
        ep.kakudaiDoorText = ep.kakudaiDoor_Btn.Select(d => d.GetComponent<Text>()).ToArray();
    }
}
