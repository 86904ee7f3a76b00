// GameScene08: the two rose beds, on EscapeMain.
using UnityEngine;

public static partial class Rooms
{
    public static void Ep8(Room room)
    {
        var em = room.EscapeMain();
        var ep = room.Add<Ep8>();
        ep.EscapeObjectPrefab = em.gameObject;
        ep.leftRose = new GameObject[16];
        ep.rightRose = new GameObject[16];
    }
}
