// GameScene03: the rose garden (fourteen roses painted red or black), on EscapeMain.
public static partial class Rooms
{
    public static void Ep3(Room room)
    {
        var em = room.EscapeMain();
        room.Add<Ep3>().EscapeObjectPrefab = em.gameObject;
    }
}
