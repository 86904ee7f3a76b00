// GameScene02: the well room (cup, rope, bucket), on EscapeMain.
public static partial class Rooms
{
    public static void Ep2(Room room)
    {
        var em = room.EscapeMain();
        room.Add<Ep2>().EscapeObjectPrefab = em.gameObject;
    }
}
