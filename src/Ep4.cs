/*
 * Runs the fourth stage, a flag-ordering puzzle on four slots. Each slot in the save data's
 * ep4_flagNum holds 0 for empty or 1 to 4 for the flag standing there. Tapping a filled slot moves
 * its flag into the inventory through EscapeMain, and tapping an empty slot plants the selected
 * flag. After every tap the slots are compared with the order 4, 2, 1, 3, and a match ends the
 * stage. The ball and the king's mallet are side items whose enlarged views flip between two
 * faces, and ep4_flags records which of them were collected for refreshStage and the hints.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class Ep4 : MonoBehaviour
{
    /// <summary>
    /// Held in memory; once the order is solved, further flag taps are ignored while the closing
    /// talk plays.
    /// </summary>
    bool clear = false;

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
    public GameObject ballBtn;
    public GameObject kingBtn;

    public Sprite flagSpr1;
    public Sprite flagSpr2;
    public Sprite flagSpr3;
    public Sprite flagSpr4;
    public Sprite itemFlagSpr1;
    public Sprite itemFlagSpr2;
    public Sprite itemFlagSpr3;
    public Sprite itemFlagSpr4;

    public Sprite ballSpr1;
    public Sprite ballSpr2;
    public Sprite malletSpr1;
    public Sprite malletSpr2;
    public Sprite kingSpr1;

    public string NextNovelTitle;

    public GameObject TitleImage;
    public Sprite TitleSprite;

    enum itemEnum
    {
        FLAG1,
        FLAG2,
        FLAG3,
        FLAG4,
        BALL,
        BALL2,
        MALLET,
        MALLET2,
        END,
    }

    /// <summary>
    /// Eight entries, one per itemEnum member before END; the two extra faces, BALL2 and MALLET2,
    /// are used only by BigItemTouchListener.
    /// </summary>
    public EscapeMain.ItemConfig[] itemConfig = new EscapeMain.ItemConfig[(int)itemEnum.END];

    // Use this for initialization
    void Start()
    {
        TitleImage.GetComponent<Image>().sprite = TitleSprite;

        EscapeMain = EscapeObjectPrefab.GetComponent<EscapeMain>();

        Debug.Log("Ep4");
        //はじめに必要なデータを初期化する。
        saveManager = SaveManager.Instance;
        saveObject = saveManager.GetSaveData();


        itemConfig[(int)itemEnum.FLAG1] = new EscapeMain.ItemConfig(itemFlagSpr1, "目印の旗だ。\nA1と書いてある。", CustomSaveData.HAVE_ITEM.FLAG1);
        itemConfig[(int)itemEnum.FLAG2] = new EscapeMain.ItemConfig(itemFlagSpr2, "目印の旗だ。\nB2と書いてある。", CustomSaveData.HAVE_ITEM.FLAG2);
        itemConfig[(int)itemEnum.FLAG3] = new EscapeMain.ItemConfig(itemFlagSpr3, "目印の旗だ。\nC3と書いてある。", CustomSaveData.HAVE_ITEM.FLAG3);
        itemConfig[(int)itemEnum.FLAG4] = new EscapeMain.ItemConfig(itemFlagSpr4, "目印の旗だ。\nD4と書いてある。", CustomSaveData.HAVE_ITEM.FLAG4);
        itemConfig[(int)itemEnum.BALL] = new EscapeMain.ItemConfig(ballSpr1, "ゲームに使うボールだ。", CustomSaveData.HAVE_ITEM.BALL);
        itemConfig[(int)itemEnum.BALL2] = new EscapeMain.ItemConfig(ballSpr2, "裏になにか書いてあるね。", CustomSaveData.HAVE_ITEM.BALL2);
        itemConfig[(int)itemEnum.MALLET] = new EscapeMain.ItemConfig(malletSpr1, "ゲームに使うマレットだ。", CustomSaveData.HAVE_ITEM.EP4_MALLET);
        itemConfig[(int)itemEnum.MALLET2] = new EscapeMain.ItemConfig(malletSpr2, "裏になにか書いてあるね。", CustomSaveData.HAVE_ITEM.EP4_MALLET2);

        EscapeMain.SetItemConfig(itemConfig);

        refreshStage();

        AudioManager.Instance.PlayBGM(AUDIO.BGM_PLAYTIME_EP4);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Unlike the pickups, the flag buttons are switched both on and off each time, because a slot
    /// can be emptied and refilled.
    /// </summary>
    public void refreshStage()
    {
        //flagの番号に合った画像がついてなかったら非表示に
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

        //ボールを取っていたら非表示に
        if (GetFlags(CustomSaveData.EP4_FLAGS.IS_GET_BALL))
        {
            ballBtn.SetActive(false);
        }

        //マレットを受け取っていたら王様の画像を変更
        if (GetFlags(CustomSaveData.EP4_FLAGS.IS_GET_MALLET))
        {
            // The king keeps the changed sprite and a disabled Button after the mallet is taken,
            // so it cannot be handed out twice, including after a reload.
            kingBtn.GetComponent<Image>().sprite = kingSpr1;                
            kingBtn.GetComponent<Button>().enabled = false;
        }

        EscapeMain.RefreshItemView();
    }
    //旗をタップしたら分岐
    public void onTapFlag(int _flag)
    {
        // Stops a second solve from starting another closing talk.
        if(clear)
        {
            return;
        }

        // 0 marks an empty slot; any value from 1 to 4 is a planted flag.
        if (GetFlagNum(_flag) == 0)
        {
            //誰もいない場合は置く
            putFlag(_flag);
        }
        else
        {
            //誰か旗をたてていたら、選んで回収
            getFlagSelecter(_flag);
        }

        //画像の旗の順序に合ってかクリア
        int[] answer = { 4, 2, 1, 3 };
        // answer[i] is the flag number required in slot i. For example, slots holding 4, 2, 1, 3
        // pass all four checks, while the starting 1, 2, 3, 4 fails at slot 0.
        for (int i = 0; i < answer.Length; i++)
        {
            if (answer[i] != GetFlagNum(i))
            {
                return;
            }
        }
        // Set before the talk starts so that taps made during it return at the top.
        clear = true;

        StartCoroutine(EscapeMain.Talk("EP4_最後", () =>
        {
            MoveToNovelScene();
        }));
    }

    //ボールを受け取る
    public void onTapBallBtn()
    {
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("EP4_ボール", () =>
            {
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.BALL]))
                {
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                    SaveFlags(CustomSaveData.EP4_FLAGS.IS_GET_BALL, true);
                    refreshStage();
                }
            }));
        }

    }

    //マレットを受け取る
    public void onTapKingBtn()
    {
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("EP4_マレット", () =>
            {
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.MALLET]))
                {
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                    SaveFlags(CustomSaveData.EP4_FLAGS.IS_GET_MALLET, true);
                    refreshStage();
                    //受け取った後はボタンを押せないようにする。
                    kingBtn.GetComponent<Button>().enabled = false;
                }
            }));
        }
    }

    //旗を置く
    void putFlag(int _flag)
    {
        //アイテム持ってたら持ってるアイテム分けて処理
        if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.FLAG1)
        {
            // Each branch writes the flag number into the slot and removes that flag from the
            // inventory. If no flag is selected, the slot stays empty and only the text below
            // appears.
            SaveFlagNum(_flag, 1);
            EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.FLAG1);
            AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
            refreshStage();
        }
        if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.FLAG2)
        {
            SaveFlagNum(_flag, 2);
            EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.FLAG2);
            AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
            refreshStage();
        }
        if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.FLAG3)
        {
            SaveFlagNum(_flag, 3);
            EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.FLAG3);
            AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
            refreshStage();
        }
        if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.FLAG4)
        {
            SaveFlagNum(_flag, 4);
            EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.FLAG4);
            AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
            refreshStage();
        }

        // _flag is the zero-based slot index, so the first slot is shown as 0.
        EscapeMain.textUpdate(_flag + "番の旗を置いてみよう。");
    }
    //旗を取る
    void getFlagSelecter(int _flag)
    {
        EscapeMain.ItemConfig ec;
        // Maps the slot's stored number to that flag's item definition; an empty or out-of-range
        // value returns without doing anything.
        switch (GetFlagNum(_flag))
        {
            case 1:
                ec = itemConfig[(int)itemEnum.FLAG1];
                break;
            case 2:
                ec = itemConfig[(int)itemEnum.FLAG2];
                break;
            case 3:
                ec = itemConfig[(int)itemEnum.FLAG3];
                break;
            case 4:
                ec = itemConfig[(int)itemEnum.FLAG4];
                break;
            default:
                return;
        }
        //回収できないときは処理しない。持っている数の制限もある。
        if (EscapeMain.ItemGet(ec))
        {
            //フラグの場所のデータを０に。
            SaveFlagNum(_flag, 0);
            // Reached only when ItemGet succeeds, so if the inventory cannot take the flag it
            // stays planted in its slot.
            AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
            refreshStage();
        }

    }

    //旗の番号を画像に変換
    Sprite getFlagSpr(int _flagNum)
    {
        // Converts the number stored in a slot, not the slot index, into its sprite; 0 and unknown
        // values give null, which hides the button.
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
            default:
                return null;
        }
    }


    /// <summary>
    /// Tapping the enlarged ball or mallet swaps it for its other face and back again. The else-if
    /// chain makes only one branch run per tap, so a face is never flipped and then flipped
    /// straight back.
    /// </summary>
    public void BigItemTouchListener()
    {
        //大画像をタップした時に、ボールだったらボール２に変更
        if (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.BALL)
        {
            EscapeMain.setBigItem(itemConfig[(int)itemEnum.BALL2]);
        }
        //マレットならマレット２に変更
        else if (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.EP4_MALLET)
        {
            EscapeMain.setBigItem(itemConfig[(int)itemEnum.MALLET2]);
        }
        //ボール２だったらボールに戻る
        else if (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.BALL2)
        {
            EscapeMain.setBigItem(itemConfig[(int)itemEnum.BALL]);
        }
        //マレット２ならマレットに
        else if (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.EP4_MALLET2)
        {
            EscapeMain.setBigItem(itemConfig[(int)itemEnum.MALLET]);
        }

    }

    //ヒント表示
    public void OnTapHintBtn()
    {
        //表示するヒントの文章を決める
        var hintString = GetHintString(); 
        transform.root.gameObject.GetComponent<GameScene>()
            .ShowRewardVideo(hintString);
    }

    /// <summary>
    /// Checks the ball, then the mallet, then slot 0 against 4, then slot 3 against 3, and returns
    /// the first hint whose step is unmet. For example, with both items taken and slot 0 holding 4
    /// but slot 3 holding 1, the result is "ep4hint4". Slots 1 and 2 are never checked.
    /// </summary>
    public string GetHintString()
    {
        string hintString = "test";
        if (!GetFlags(CustomSaveData.EP4_FLAGS.IS_GET_BALL))
        {
            hintString = "ep4hint1";
        }else if(!GetFlags(CustomSaveData.EP4_FLAGS.IS_GET_MALLET))
        {
            hintString = "ep4hint2";
        }else if (GetFlagNum(0) != 4)
        {
            hintString = "ep4hint3";
        }else if (GetFlagNum(3) != 3)
        {
            hintString = "ep4hint4";
        }
        else
        {
            hintString = "ep4hint5";
        }
        return hintString;
    }

    public void SaveFlags(CustomSaveData.EP4_FLAGS _flagID, bool _flag)
    {
        saveObject.ep4_flags[(int)_flagID] = _flag;
        SaveManager.Instance.WriteSaveData();
    }
    /// <summary>
    /// flag is the slot index, 0 to 3, and num is the flag number placed there, or 0 to empty the
    /// slot; each call writes the save data.
    /// </summary>
    public void SaveFlagNum(int flag, int num)
    {
        saveObject.ep4_flagNum[flag] = num;
        SaveManager.Instance.WriteSaveData();
    }

    public bool GetFlags(CustomSaveData.EP4_FLAGS _flagID)
    {
        return saveObject.ep4_flags[(int)_flagID];
    }
    public int GetFlagNum(int flag)
    {
        return saveObject.ep4_flagNum[flag];
    }
    public void resetAllFlags()
    {
        EscapeMain.resetHaveItem();
        for (int i = 0; i < saveObject.ep4_flags.Length; i++)
        {
            saveObject.ep4_flags[i] = false;
        }
        //旗の位置も初期化。
        for (int i = 0; i < saveObject.ep4_flagNum.Length; i++)
        {
            // Slot i is given flag i + 1, so after a reset the slots read 1, 2, 3, 4, which does
            // not match the answer order.
            saveObject.ep4_flagNum[i] = i+1;
        }
        SaveManager.Instance.WriteSaveData();
    }

    public void MoveToNovelScene()
    {
        resetAllFlags();
        transform.root.gameObject.GetComponent<GameScene>().LoadNovelScene(NextNovelTitle);
    }
}
