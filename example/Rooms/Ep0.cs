// GameScene00: the prologue (candle and match, with the tutorial), on EscapeMain.
using static Layout;

public static partial class Rooms
{
    public static void Ep0(Room room)
    {
        var em = room.EscapeMain();
        var ep = room.Add<Ep0>();
        ep.EscapeObjectPrefab = em.gameObject;
        ep.backGroundPanel = em.backGroundPanel;
        ep.backGroundImage = em.backGroundImage;
        ep.tutorialPanel = Hidden(Obj("tutorialPanel", ep));
    }
}
