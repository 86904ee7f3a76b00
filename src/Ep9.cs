/*
 * Runs a placement puzzle in which four flags and a plus and a minus stick move between six board
 * slots and the inventory. The save array ep9_flagNum holds one code per slot: 0 for empty, 1 to 4
 * for a flag, 5 for the plus stick and 6 for the minus stick. refreshStage turns each code into a
 * visible button sprite or a hidden button. Tapping an empty slot places the selected item through
 * putFlag or putStick, tapping a filled slot returns its item through getFlagSelecter, and each
 * tap handler then checks for the solved layout. The mallet and the sticks from the king button
 * are one-time pickups tracked in ep9_flags, and all of this save state is reset before the next
 * novel scene loads.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Ep9 : MonoBehaviour
{
    SaveManager saveManager;
    CustomSaveData saveObject;
    public GameObject EscapeObjectPrefab;
    EscapeMain EscapeMain;

    public GameObject backGroundPanel;
    public GameObject backGroundImage;

    public GameObject flagBtn1;
    public GameObject flagBtn2;
    public GameObject flagBtn3;
    public GameObject flagBtn4;
    public GameObject kingBtn;
    public GameObject plusStickBtn;
    public GameObject minusStickBtn;
    public GameObject malletBtn;

    public Sprite flagSpr1;
    public Sprite flagSpr2;
    public Sprite flagSpr3;
    public Sprite flagSpr4;
    public Sprite itemFlagSpr1;
    public Sprite itemFlagSpr2;
    public Sprite itemFlagSpr3;
    public Sprite itemFlagSpr4;
    public Sprite plusStickSpr;
    public Sprite minusStickSpr;
    public Sprite itemPlusStickSpr;
    public Sprite itemMinusStickSpr;
    public Sprite malletSpr1;
    public Sprite malletSpr2;
    public Sprite kingSpr1;

    /// <summary>
    /// Indexed by itemEnum and sized by its END member. Start fills every slot below END.
    /// </summary>
    public EscapeMain.ItemConfig[] itemConfig = new EscapeMain.ItemConfig[(int)itemEnum.END];

    public string NextNovelTitle;

    /// <summary>
    /// Set when the solved layout is reached. Both tap handlers return early once it is true, so
    /// the board cannot change during the two-second delay before leaving.
    /// </summary>
    bool clear;

    public GameObject TitleImage;
    public Sprite TitleSprite;

    // Start is called before the first frame update
    void Start()
    {
        TitleImage.GetComponent<Image>().sprite = TitleSprite;

        EscapeMain = EscapeObjectPrefab.GetComponent<EscapeMain>();

        Debug.Log("Ep9");

        saveManager = SaveManager.Instance;
        saveObject = saveManager.GetSaveData();

        //ItemConfigの登録。アイコン,調べた時に表示される文字
        itemConfig[(int)itemEnum.FLAG1] = new EscapeMain.ItemConfig(itemFlagSpr1, "目印の旗だ。\nA1と書いてある。", CustomSaveData.HAVE_ITEM.FLAG1);
        itemConfig[(int)itemEnum.FLAG2] = new EscapeMain.ItemConfig(itemFlagSpr2, "目印の旗だ。\nB2と書いてある。", CustomSaveData.HAVE_ITEM.FLAG2);
        itemConfig[(int)itemEnum.FLAG3] = new EscapeMain.ItemConfig(itemFlagSpr3, "目印の旗だ。\nC3と書いてある。", CustomSaveData.HAVE_ITEM.FLAG3);
        itemConfig[(int)itemEnum.FLAG4] = new EscapeMain.ItemConfig(itemFlagSpr4, "目印の旗だ。\nD4と書いてある。", CustomSaveData.HAVE_ITEM.FLAG4);
        itemConfig[(int)itemEnum.MALLET] = new EscapeMain.ItemConfig(malletSpr1, "ゲームに使うマレットだ。", CustomSaveData.HAVE_ITEM.EP9_MALLET);
        itemConfig[(int)itemEnum.MALLET2] = new EscapeMain.ItemConfig(malletSpr2, "裏になにか書いてあるね。", CustomSaveData.HAVE_ITEM.EP9_MALLET2);
        itemConfig[(int)itemEnum.PLUSSTICK] = new EscapeMain.ItemConfig(itemPlusStickSpr, "棒の先に「+」の記号がついている。", CustomSaveData.HAVE_ITEM.PLUSSTICK);
        itemConfig[(int)itemEnum.MINUSSTICK] = new EscapeMain.ItemConfig(itemMinusStickSpr, "棒の先に「-」の記号がついている。", CustomSaveData.HAVE_ITEM.MINUSSTICK);

        EscapeMain.SetItemConfig(itemConfig);

        refreshStage();

        AudioManager.Instance.PlayBGM(AUDIO.BGM_PLAYTIME_EP4, 0.9f);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void refreshStage()
    {
        // getFlagSpr returns null for an empty slot, and Unity's bool conversion on Object makes
        // null false, so the button is hidden. Any other code shows the matching sprite.
        if (getFlagSpr(0))
        {
            flagBtn1.SetActive(true);
            flagBtn1.GetComponent<Image>().sprite = getFlagSpr(0);
        }
        else
        {
            flagBtn1.SetActive(false);
        }
        if (getFlagSpr(1))
        {
            flagBtn2.SetActive(true);
            flagBtn2.GetComponent<Image>().sprite = getFlagSpr(1);
        }
        else
        {
            flagBtn2.SetActive(false);
        }
        if (getFlagSpr(2))
        {
            flagBtn3.SetActive(true);
            flagBtn3.GetComponent<Image>().sprite = getFlagSpr(2);
        }
        else
        {
            flagBtn3.SetActive(false);
        }
        if (getFlagSpr(3))
        {
            flagBtn4.SetActive(true);
            flagBtn4.GetComponent<Image>().sprite = getFlagSpr(3);
        }
        else
        {
            flagBtn4.SetActive(false);
        }
        // Stick buttons are resized to the placed sprite's native size, while flag buttons keep
        // their layout size.
        if (getFlagSpr(4))
        {
            plusStickBtn.SetActive(true);
            plusStickBtn.GetComponent<Image>().sprite = getFlagSpr(4);
            plusStickBtn.GetComponent<Image>().SetNativeSize();
        }
        else
        {
            plusStickBtn.SetActive(false);
        }
        if (getFlagSpr(5))
        {
            minusStickBtn.SetActive(true);
            minusStickBtn.GetComponent<Image>().sprite = getFlagSpr(5);
            minusStickBtn.GetComponent<Image>().SetNativeSize();
        }
        else
        {
            minusStickBtn.SetActive(false);
        }
        if (GetFlags(CustomSaveData.EP9_FLAGS.IS_GET_MALLET))
        {
            malletBtn.SetActive(false);
        }
        // Once the sticks are taken, the king button shows kingSpr1 and stops responding. Because
        // the flag is saved, this also holds after a reload.
        if (GetFlags(CustomSaveData.EP9_FLAGS.IS_GET_PULUSSTICK))
        {
            kingBtn.GetComponent<Image>().sprite = kingSpr1;
            kingBtn.GetComponent<Button>().enabled = false;
        }
        EscapeMain.RefreshItemView();
    }

    /// <summary>
    /// _flag is a slot index into ep9_flagNum. Tapping an empty slot here can place only flags, but
    /// tapping a filled slot returns whatever it holds, sticks included.
    /// </summary>
    public void onTapFlag(int _flag)
    {
        if (clear) return;
        //旗が置いてある場合は旗の獲得処理に移動
        if (GetFlagNum(_flag) == 0)
        {
            putFlag(_flag);
        }
        else
        {
            getFlagSelecter(_flag);
        }
        // In the solved layout, slots 0 to 3 hold flags 4, 3, 1 and 2, and slots 4 and 5 hold the
        // plus stick (5) and the minus stick (6). Starting from the reset layout 1, 2, 3, 4, every
        // flag has to move.
        int[] answer = new int[4] { 4, 3, 1, 2 };
        for (int i = 0; i < answer.Length; i++) {
            if (answer[i] != GetFlagNum(i))
            {
                return;
            }
        }
        if (GetFlagNum(4) != 5 || GetFlagNum(5) != 6)
        {
            return;
        }
        // clear blocks further taps, and the scene change follows two seconds later.
        clear = true;
        DOVirtual.DelayedCall(2f, () =>
        {
            MoveToNovelScene();
        });
    }

    /// <summary>
    /// Follows the same flow as onTapFlag, except that an empty slot accepts only the plus or minus
    /// stick. The solved check is a copy of the one in onTapFlag, and the two must stay the same.
    /// </summary>
    public void onTapStick(int _flag)
    {
        if (clear) return;
        //プラスの棒またはマイナスの棒が置いてある場合は棒の獲得処理に移動
        if (GetFlagNum(_flag) == 0)
        {
            putStick(_flag);
        }
        else
        {
            getFlagSelecter(_flag);
        }
        int[] answer = new int[4] { 4, 3, 1, 2 };
        for (int i = 0; i < answer.Length; i++)
        {
            if (answer[i] != GetFlagNum(i))
            {
                return;
            }
        }
        if (GetFlagNum(4) != 5 || GetFlagNum(5) != 6)
        {
            return;
        }
        clear = true;
        DOVirtual.DelayedCall(2f, () =>
        {
            MoveToNovelScene();
        });
    }

    public void OnTapMalletBtn()
    {
        // Acts only when SearchItem(NONE) returns true. The mallet flag is saved and the button
        // hidden only if ItemGet accepts the mallet.
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("EP9_マレット", () =>
            {
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.MALLET]))
                {
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0f);
                    SaveFlags(CustomSaveData.EP9_FLAGS.IS_GET_MALLET, true);
                    refreshStage();
                }
            }));
        }
    }
    public void onTapKingBtn()
    {
        // Checks with two NONE values, matching the two sticks handed over below. When the check
        // returns false, the full-inventory talk plays instead.
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE, CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("EP9_杭", () =>
            {
                // Both sticks are given and both flags are saved in one step. The MINUSSTICK flag
                // is the one GetHintString checks later.
                EscapeMain.ItemGet(itemConfig[(int)itemEnum.PLUSSTICK]);
                EscapeMain.ItemGet(itemConfig[(int)itemEnum.MINUSSTICK]);
                AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0f);
                SaveFlags(CustomSaveData.EP9_FLAGS.IS_GET_PULUSSTICK,true);
                SaveFlags(CustomSaveData.EP9_FLAGS.IS_GET_MINUSSTICK, true);
                refreshStage();
                kingBtn.GetComponent<Button>().enabled = false;
            }));
        }else
        {
            StartCoroutine(EscapeMain.Talk("荷物がいっぱい"));
        }
    }

    //選択したアイテムによって変わる
    void putFlag(int _flag)
    {
        // Each branch reads the selected item again. A selection that is not a flag matches no
        // branch, so the tap does nothing. A match stores code 1 to 4 in the slot and removes that
        // flag from the inventory.
        if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.FLAG1)
        {
            SaveFlagNum(_flag,1);
            EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.FLAG1);
            AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0f);
            refreshStage();
            EscapeMain.textUpdate("1番の旗を置いてみよう。");
        }
        if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.FLAG2)
        {
            SaveFlagNum(_flag,2);
            EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.FLAG2);
            AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0f);
            refreshStage();
            EscapeMain.textUpdate("2番の旗を置いてみよう。");
        }
        if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.FLAG3)
        {
            SaveFlagNum(_flag,3);
            EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.FLAG3);
            AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0f);
            refreshStage();
            EscapeMain.textUpdate("3番の旗を置いてみよう。");
        }
        if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.FLAG4)
        {
            SaveFlagNum(_flag,4);
            EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.FLAG4);
            AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0f);
            refreshStage();
            EscapeMain.textUpdate("4番の旗を置いてみよう。");
        }
    }
    void putStick(int _flag)
    {
        // The plus stick is stored as code 5 and the minus stick as 6. getFlagSpr and
        // getFlagSelecter decode these same codes.
        if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.PLUSSTICK)
        {
            SaveFlagNum(_flag, 5);
            EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.PLUSSTICK);
            AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0f);
            refreshStage();
            EscapeMain.textUpdate("プラスの棒を置いてみよう。");
        }
        if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.MINUSSTICK)
        {
            SaveFlagNum(_flag, 6);
            EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.MINUSSTICK);
            AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0f);
            refreshStage();
            EscapeMain.textUpdate("マイナスの棒を置いてみよう。");
        }
    }

    void getFlagSelecter(int _flag)
    {
        EscapeMain.ItemConfig itemconf;
        // Maps the slot code back to its item. Code 0 or an unknown code returns without changing
        // anything.
        switch (GetFlagNum(_flag))
        {
            case 1:
                itemconf = itemConfig[(int)itemEnum.FLAG1];
                break;
            case 2:
                itemconf = itemConfig[(int)itemEnum.FLAG2];
                break;
            case 3:
                itemconf = itemConfig[(int)itemEnum.FLAG3];
                break;
            case 4:
                itemconf = itemConfig[(int)itemEnum.FLAG4];
                break;
            case 5:
                itemconf = itemConfig[(int)itemEnum.PLUSSTICK];
                break;
            case 6:
                itemconf = itemConfig[(int)itemEnum.MINUSSTICK];
                break;
            default:
                return;
        }
        // The slot is emptied only if ItemGet accepts the item, so a refused pickup leaves the
        // piece on the board.
        if (EscapeMain.ItemGet(itemconf))
        {
            SaveFlagNum(_flag, 0);
            AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0f);
            refreshStage();
        }
    }

    /// <summary>
    /// Converts a slot code to its board sprite. 0 and unknown codes give null, which refreshStage
    /// treats as an empty slot.
    /// </summary>
    Sprite getFlagSpr(int _flagNum)
    {
        switch (GetFlagNum(_flagNum))
        {
            case 0:
                return null;
            case 1:
                return flagSpr1;
            case 2:
                return flagSpr2;
            case 3:
                return flagSpr3;
            case 4:
                return flagSpr4;
            case 5:
                return plusStickSpr;
            case 6:
                return minusStickSpr;
            default:
                return null;
        }
    }

    //マレットの画像は表と裏でボタンが違う
    public void BigItemTouchListener()
    {
        // Swaps the enlarged view between the mallet's two faces. Any other big item is left as it
        // is.
        if (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.EP9_MALLET)
        {
            EscapeMain.setBigItem(itemConfig[(int)itemEnum.MALLET2]);
        }else if(EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.EP9_MALLET2)
        {
            EscapeMain.setBigItem(itemConfig[(int)itemEnum.MALLET]);
        }

    }

    public void OnTapHintBtn()
    {
        var hintString = GetHintString();
        gameObject.transform.root.gameObject.GetComponent<GameScene>().ShowRewardVideo(hintString);
    }

    public string GetHintString()
    {
        // The hint key follows puzzle progress. Without the mallet it is hint 1. With the mallet
        // but flags not at 4, 3, 1, 2 it is hint 2. With the flags right but no sticks it is hint
        // 3, and otherwise hint 4. Sticks placed on the board are not checked.
        string hintStr = "test";

        if (!GetFlags(CustomSaveData.EP9_FLAGS.IS_GET_MALLET))
        {
            hintStr = "Ep9hint1";
        }
        else if (GetFlagNum(0) != 4 || GetFlagNum(1) != 3 || GetFlagNum(2) != 1 || GetFlagNum(3) != 2)
        {
            hintStr = "Ep9hint2";
        }
        else if (!GetFlags(CustomSaveData.EP9_FLAGS.IS_GET_MINUSSTICK))
        {
            hintStr = "Ep9hint3";
        }
        else
        {
            hintStr = "Ep9hint4";
        }

        return hintStr;
    }

    /// <summary>
    /// Each flag change is written at once with WriteSaveData.
    /// </summary>
    public void SaveFlags(CustomSaveData.EP9_FLAGS _flagID, bool _flag)
    {
        saveObject.ep9_flags[(int)_flagID] = _flag;
        SaveManager.Instance.WriteSaveData();
    }

    /// <summary>
    /// Writes a slot code and saves at once, so the board layout persists between sessions.
    /// </summary>
    public void SaveFlagNum(int flag,int num)
    {
        saveObject.ep9_flagNum[flag] = num;
        SaveManager.Instance.WriteSaveData();
    }

    public bool GetFlags(CustomSaveData.EP9_FLAGS _flagID)
    {
        return saveObject.ep9_flags[(int)_flagID];
    }
    /// <summary>
    /// flag must be a valid ep9_flagNum index.
    /// </summary>
    public int GetFlagNum(int flag)
    {
        return saveObject.ep9_flagNum[flag];
    }

    public void resetAllFlags()
    {
        EscapeMain.resetHaveItem();
        for (int i = 0; i < saveObject.ep9_flags.Length; i++)
        {
            saveObject.ep9_flags[i] = false;
        }
        for(int i = 0; i < saveObject.ep9_flagNum.Length; i++)
        {
            // Each slot gets i + 1, so slots 0 to 3 start with flags 1 to 4 in order. Slots 4 and
            // 5 are then set to empty, so the sticks must come from the king button. The array
            // needs at least six entries.
            saveObject.ep9_flagNum[i] = i + 1;
        }
        saveObject.ep9_flagNum[4] = 0;
        saveObject.ep9_flagNum[5] = 0;
        SaveManager.Instance.WriteSaveData();
    }

    public void MoveToNovelScene()
    {
        // The reset runs first, so the next visit to this stage starts from the default layout.
        resetAllFlags();
        gameObject.transform.root.gameObject.GetComponent<GameScene>().LoadNovelScene(NextNovelTitle);
    }

    /// <summary>
    /// The member order fixes the itemConfig indices. MALLET and MALLET2 are the two faces that
    /// BigItemTouchListener swaps between. END must stay last because it sizes the array.
    /// </summary>
    private enum itemEnum
    {
        FLAG1,
        FLAG2,
        FLAG3,
        FLAG4,
        MALLET,
        MALLET2,
        PLUSSTICK,
        MINUSSTICK,
        END
    }
}
