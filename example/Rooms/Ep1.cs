// GameScene01: the door room (dial box, colour box, small door, heart door), on EscapeMain.
using UnityEngine;
using UnityEngine.UI;
using static Layout;

public static partial class Rooms
{
    /// <summary>
    /// Builds the GameScene01 room on an EscapeMain framework, which is created first so that
    /// EscapeObjectPrefab can point at its GameObject; Layout.Fill runs afterwards, so placeholders
    /// only go to fields left unset here.
    /// </summary>
    public static void Ep1(Room room)
    {
        var em = room.EscapeMain();
        var ep = room.Add<Ep1>();
        ep.EscapeObjectPrefab = em.gameObject;
        // Each Closeup is a hidden Image under the Ep1 object, and the room code shows them; the
        // plain and _OPEN versions are separate sibling objects.
        ep.kakudaiBox = Closeup("kakudaiBox", ep);
        ep.kakudaiBox_OPEN = Closeup("kakudaiBox_OPEN", ep);
        ep.kakudaiLeftBox = Closeup("kakudaiLeftBox", ep);
        ep.kakudaiLeftBox_OPEN = Closeup("kakudaiLeftBox_OPEN", ep);
        ep.kakudaiSmallDoor = Closeup("kakudaiSmallDoor", ep);
        ep.kakudaiSmallDoor_OPEN = Closeup("kakudaiSmallDoor_OPEN", ep);
        ep.kakudaiHeartDoor = Closeup("kakudaiHeartDoor", ep);
        ep.kakudaiWindow = Closeup("kakudaiWindow", ep);
        ep.kakudaiDoor1 = Closeup("kakudaiDoor1", ep);
        ep.kakudaiDoor2 = Closeup("kakudaiDoor2", ep);
        ep.kakudaiDoor3 = Closeup("kakudaiDoor3", ep);
        ep.kakudaiDoor4 = Closeup("kakudaiDoor4", ep);
        ep.kakudaiDoor5 = Closeup("kakudaiDoor5", ep);
        // The key buttons sit inside the open close-ups, so they are active only while that
        // close-up is active.
        ep.Button_kakudaiBox_SmallDoor_KEY = Obj("Button_kakudaiBox_SmallDoor_KEY", ep.kakudaiBox_OPEN, typeof(Button));
        ep.Button_kakudaiLeftBox_HeartDoor_KEY = Obj("Button_kakudaiLeftBox_HeartDoor_KEY", ep.kakudaiLeftBox_OPEN, typeof(Button));
        // Four box dials, each a Button with a child object named "Text" that starts at "0";
        // unlike Layout.Dials, the Text is not on the button's own object.
        ep.box1Button = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            ep.box1Button[i] = Obj("box1Button" + i, ep.kakudaiBox, typeof(Button));
            Add<Text>("Text", ep.box1Button[i]).text = "0";
        }
        ep.leftBoxButton = new GameObject[3];
        // Three left-box buttons with Image and Button but no Text.
        for (int i = 0; i < 3; i++) ep.leftBoxButton[i] = Obj("leftBoxButton" + i, ep.kakudaiLeftBox, typeof(Image), typeof(Button));
    }
}
