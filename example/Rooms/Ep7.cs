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
        GameObject Kakudai(string name) => Hidden(Obj(name, ep));
        GameObject Btn(string name, GameObject parent) => Obj(name, parent, typeof(Button));
        ep.KakudaiLeftTable = Kakudai("KakudaiLeftTable");
        ep.LeftTableSconeButton = Btn("LeftTableSconeButton", ep.KakudaiLeftTable);
        ep.LeftTableCupButton = Btn("LeftTableCupButton", ep.KakudaiLeftTable);
        ep.KakudaiRightTable = Kakudai("KakudaiRightTable");
        ep.RightTableKnifeButton = Btn("RightTableKnifeButton", ep.KakudaiRightTable);
        ep.RightTableMemoButton = Btn("RightTableMemoButton", ep.KakudaiRightTable);
        ep.KakudaiUnderTable = Kakudai("KakudaiUnderTable");
        ep.UnderTableCupButton = Btn("UnderTableCupButton", ep.KakudaiUnderTable);
        ep.KakudaiPot = Kakudai("KakudaiPot");
        ep.PotCupButton = Btn("PotCupButton", ep.KakudaiPot);
        ep.KakudaiCup = Kakudai("KakudaiCup");
        ep.CupCupButton = Btn("CupCupButton", ep.KakudaiCup);
        ep.KakudaiShelf = Kakudai("KakudaiShelf");
        // The code reads the digit's Text and Button on the same object; each digit starts at 0.
        ep.ShelfButton = Dials("ShelfButton", ep.KakudaiShelf, 4, "0");
        ep.KakudaiShelfOpen = Kakudai("KakudaiShelfOpen");
        ep.ShelfOpenBondoButton = Btn("ShelfOpenBondoButton", ep.KakudaiShelfOpen);
    }
}
