// GameScene04: the flag board, on EscapeMain.
using UnityEngine.UI;
using static Layout;

public static partial class Rooms
{
    public static void Ep4(Room room)
    {
        var em = room.EscapeMain();
        var ep = room.Add<Ep4>();
        ep.EscapeObjectPrefab = em.gameObject;
        // Each spot is a tap target (onTapFlag 0..3) that stays active; the flag picture in it hides when the spot is empty.
        ep.flagBtn1 = Obj("flagBtn1", Obj("flagSpot0", ep, typeof(Button)), typeof(Image));
        ep.flagBtn2 = Obj("flagBtn2", Obj("flagSpot1", ep, typeof(Button)), typeof(Image));
        ep.flagBtn3 = Obj("flagBtn3", Obj("flagSpot2", ep, typeof(Button)), typeof(Image));
        ep.flagBtn4 = Obj("flagBtn4", Obj("flagSpot3", ep, typeof(Button)), typeof(Image));
    }
}
