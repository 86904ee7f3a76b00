// GameScene06: the star door room, on EscapeMain.
using UnityEngine;
using static Layout;

public static partial class Rooms
{
    public static void Ep6(Room room)
    {
        var em = room.EscapeMain();
        var ep = room.Add<Ep6>();
        ep.EscapeObjectPrefab = em.gameObject;
        ep.kakudaiStarDoor = Closeup("kakudaiStarDoor", ep);
        // The overlay has only a CanvasGroup: alpha 0 makes it invisible, and blocksRaycasts false
        // keeps it from catching taps aimed at the door buttons.
        ep.kakudaiStarDoorMoya = Obj("kakudaiStarDoorMoya", ep.kakudaiStarDoor, typeof(CanvasGroup));
        ep.kakudaiStarDoorMoya.GetComponent<CanvasGroup>().alpha = 0;
        ep.kakudaiStarDoorMoya.GetComponent<CanvasGroup>().blocksRaycasts = false;
        // Both door buttons sit inside the star door close-up, so they are active only while it is
        // shown.
        ep.LeftDoorButton = Obj("LeftDoorButton", ep.kakudaiStarDoor, typeof(UnityEngine.UI.Button));
        ep.RightDoorButton = Obj("RightDoorButton", ep.kakudaiStarDoor, typeof(UnityEngine.UI.Button));
    }
}
