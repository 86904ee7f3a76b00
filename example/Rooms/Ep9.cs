// GameScene09: the flag and stick board, on EscapeMain.
using UnityEngine;
using UnityEngine.UI;
using static Layout;

public static partial class Rooms
{
    public static void Ep9(Room room)
    {
        var em = room.EscapeMain();
        var ep = room.Add<Ep9>();
        ep.EscapeObjectPrefab = em.gameObject;
        // The six spots stay tappable while refreshStage hides the piece standing on them.
        var pieces = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            int spot = i;
            var target = Add<Button>("spot" + i, ep);
            target.onClick.AddListener(() => { if (spot < 4) ep.onTapFlag(spot); else ep.onTapStick(spot); });
            pieces[i] = Obj(i < 4 ? "flagBtn" + (i + 1) : i == 4 ? "plusStickBtn" : "minusStickBtn", target, typeof(Image));
        }
        ep.flagBtn1 = pieces[0]; ep.flagBtn2 = pieces[1]; ep.flagBtn3 = pieces[2]; ep.flagBtn4 = pieces[3];
        ep.plusStickBtn = pieces[4]; ep.minusStickBtn = pieces[5];
    }
}
