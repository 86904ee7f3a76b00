// GameScene07: the tea party, on EscapeMain.
using UnityEngine;
using UnityEngine.UI;
using static Layout;

public static partial class Rooms
{
    public static void Ep7(Room room)
    {
        var em = room.EscapeMain();
        var ep = room.Add<Ep7>();
        ep.EscapeObjectPrefab = em.gameObject;
        // Close-ups, hidden until shown, all under one parent; the buttons the code hides sit inside them.
        ep.KakudaiLeftTable = Closeup("KakudaiLeftTable", ep);
        ep.LeftTableSconeButton = Tap("LeftTableSconeButton", ep.KakudaiLeftTable);
        ep.LeftTableCupButton = Tap("LeftTableCupButton", ep.KakudaiLeftTable);
        ep.KakudaiRightTable = Closeup("KakudaiRightTable", ep);
        ep.RightTableKnifeButton = Tap("RightTableKnifeButton", ep.KakudaiRightTable);
        ep.RightTableMemoButton = Tap("RightTableMemoButton", ep.KakudaiRightTable);
        ep.KakudaiUnderTable = Closeup("KakudaiUnderTable", ep);
        ep.UnderTableCupButton = Tap("UnderTableCupButton", ep.KakudaiUnderTable);
        ep.KakudaiPot = Closeup("KakudaiPot", ep);
        ep.PotCupButton = Tap("PotCupButton", ep.KakudaiPot);
        ep.KakudaiCup = Closeup("KakudaiCup", ep);
        ep.CupCupButton = Tap("CupCupButton", ep.KakudaiCup);
        ep.KakudaiShelf = Closeup("KakudaiShelf", ep);
        // The code reads the digit's Text and Button on the same object; each digit starts at 0.
        ep.ShelfButton = Dials("ShelfButton", ep.KakudaiShelf, 4, "0");
        ep.KakudaiShelfOpen = Closeup("KakudaiShelfOpen", ep);
        ep.ShelfOpenBondoButton = Tap("ShelfOpenBondoButton", ep.KakudaiShelfOpen);
    }
}
