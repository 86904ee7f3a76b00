/*
 * Runs one escape-room stage. It fills an item table, reads the stage flags from the shared save
 * data and hides scene objects to match, then reacts to button handlers wired in the scene. Most
 * handlers show a zoomed view or play a talk through EscapeMain. In the talk's callback they grant
 * an item, set a flag with SaveFlags and call refreshStage, so the scene and item bar follow the
 * saved flags. Five cup pieces, a memo and a four-digit shelf code open the drawer holding the
 * glue. Gluing the pieces makes the cup; after a final talk, all stage flags and items are cleared
 * and the next novel scene loads.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

// 7話
public class Ep7 : MonoBehaviour
{
    /// <summary>
    /// Indexes into itemConfig. END is not an item and only gives the array length, 6.
    /// </summary>
    private enum itemEnum
    {
        CUP_kakera,
        MEMO,
        KNIFE,
        SCONE,
        BONDO,
        CUP,
        END
    }

    // セーブデータ
    SaveManager saveManager;
    /// <summary>
    /// Save data object fetched in Start. GetFlags and SaveFlags read and write its ep7_flags array
    /// by EP7_FLAGS index.
    /// </summary>
    CustomSaveData saveObject;

    public GameObject EscapeObjectPrefab;
    /// <summary>
    /// Taken from EscapeObjectPrefab in Start. Every item, text and zoom call goes through it, so
    /// it must be set before refreshStage runs.
    /// </summary>
    private EscapeMain EscapeMain;

    
    //背景
    public GameObject backGroundPanel;
    public GameObject backGroundImage;

    public GameObject UnderTableCup;
    public GameObject OnDishCup;
    public GameObject Knife;
    public GameObject Memo;
    public GameObject Scone;

    /// <summary>
    /// Sprites for the five cup pieces. GetCup shows them as the big item, and refreshStage adds
    /// them to the fragment item's sprite list for each piece flagged as found.
    /// </summary>
    public Sprite ItemCup1;
    public Sprite ItemCup2;
    public Sprite ItemCup3;
    public Sprite ItemCup4;
    public Sprite ItemCup5;
    public Sprite ItemKnife;
    public Sprite ItemMemo;
    public Sprite ItemScone;
    public Sprite ItemBondo;
    public Sprite ItemCup;

    /// <summary>
    /// Zoom panels are passed to EscapeMain.ShowKakudaiImage. refreshStage hides the buttons inside
    /// each panel once their item is taken.
    /// </summary>
    public GameObject KakudaiLeftTable;
    public GameObject LeftTablePotButton;
    public GameObject LeftTableSconeButton;
    public GameObject LeftTableCupButton;

    public GameObject KakudaiRightTable;
    public GameObject RightTableKnifeButton;
    public GameObject RightTableCupButton;
    public GameObject RightTableMemoButton;

    public GameObject KakudaiUnderTable;
    public GameObject UnderTableCupButton;

    public GameObject KakudaiPot;
    public GameObject PotCupButton;

    public GameObject KakudaiCup;
    public GameObject CupCupButton;

    public GameObject KakudaiShelf;
    /// <summary>
    /// Digit labels of the shelf lock. OnTouchShelfButton indexes this array with the same number
    /// as shelfNum, so it needs four entries, each with Text and Button components.
    /// </summary>
    public GameObject[] ShelfButton;

    public GameObject KakudaiShelfOpen;
    public GameObject ShelfOpenBondoButton;

    /// <summary>
    /// Current digit per dial, starting at 0. A dial wraps from 9 back to 0.
    /// </summary>
    int[] shelfNum = new int[4];
    /// <summary>
    /// Code the dials must show, in dial order.
    /// </summary>
    int[] shelfAns = { 1, 8, 6, 5 };
    /// <summary>
    /// Number of cup pieces found. refreshStage rebuilds it from the flags, and the shelf lock only
    /// checks the code when it is 5.
    /// </summary>
    int cupCount = 0;

    // NovelSceneを開くときに必要な変数
    public string NextNovelTitle;

    // タイトル
    public GameObject TitleImage;
    public Sprite TitleSprite;

    //アイテム配列作成
    public EscapeMain.ItemConfig[] itemConfig = new EscapeMain.ItemConfig[(int)itemEnum.END];

    private void Start()
    {
        TitleImage.GetComponent<Image>().sprite = TitleSprite;
        // EscapeMain must be fetched before SetItemConfig and refreshStage below, which both call
        // into it.
        EscapeMain = EscapeObjectPrefab.GetComponent<EscapeMain>();

        Debug.Log("Ep7");
        saveManager = SaveManager.Instance;
        // saveObject must be loaded before refreshStage, since every GetFlags call reads it.
        saveObject = saveManager.GetSaveData();

        //アイテム設定
        itemConfig[(int)itemEnum.CUP_kakera] = new EscapeMain.ItemConfig(null, "ティーカップのかけらだ。", CustomSaveData.HAVE_ITEM.EP7_CUP_KAKERA);
        itemConfig[(int)itemEnum.MEMO] = new EscapeMain.ItemConfig(ItemMemo, "メモだ。\n最後のはティーカップのかけらの絵かな？", CustomSaveData.HAVE_ITEM.EP7_MEMO);
        itemConfig[(int)itemEnum.KNIFE] = new EscapeMain.ItemConfig(ItemKnife, "ナイフだ。\n固いものでも切れそうだね。", CustomSaveData.HAVE_ITEM.EP7_KNIFE);
        itemConfig[(int)itemEnum.SCONE] = new EscapeMain.ItemConfig(ItemScone, "スコーンだ。\n固くなっちゃってる・・・。", CustomSaveData.HAVE_ITEM.EP7_SCONE);
        itemConfig[(int)itemEnum.BONDO] = new EscapeMain.ItemConfig(ItemBondo, "接着剤だ。", CustomSaveData.HAVE_ITEM.EP7_BONDO);
        itemConfig[(int)itemEnum.CUP] = new EscapeMain.ItemConfig(ItemCup, "カップだ。\nかけらを接着剤で付けただけだから強度が心配だけど・・・。", CustomSaveData.HAVE_ITEM.EP7_CUP);
        // Hands the table to EscapeMain before refreshStage, which looks up the fragment entry and
        // passes these entries to ItemGet.
        EscapeMain.SetItemConfig(itemConfig);

        //フラグで初期化
        refreshStage();

        AudioManager.Instance.PlayBGM(AUDIO.BGM_WAR_EP2, 0.9f);
    }
    private void Update()
    {
        
    }

    //フラグの状況が変わった時呼べばステージを変えられる
    public void refreshStage()
    {
        // cupCountフラグを初期化
        cupCount = 0;

        // Each found-piece flag hides that piece's scene objects and adds one to cupCount, so with
        // all five flags set cupCount ends at 5.
        if (GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP2))
        {
            OnDishCup.SetActive(false);
            LeftTableCupButton.SetActive(false);
            cupCount++;

            // かけらをアイテムとして取得していない、かつ、はじめてない状態ならアイテムとして取得する
            if (!EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.EP7_CUP_KAKERA) && EscapeMain.ItemGet(itemConfig[(int)itemEnum.CUP_kakera], false))
            {
            }

            // The condition above short-circuits: ItemGet with false runs only when no fragment
            // item is held yet, so one fragment slot is restored after a reload. Its effect is the
            // only one, as the body is empty. This line then adds the piece's sprite to that
            // item's sprite list.
            EscapeMain.getItemConfig(CustomSaveData.HAVE_ITEM.EP7_CUP_KAKERA).list.Add(ItemCup2);
        }

        if (GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP3))
        {
            PotCupButton.SetActive(false);
            cupCount++;

            // かけらをアイテムとして取得していない、かつ、はじめてない状態ならアイテムとして取得する
            if (!EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.EP7_CUP_KAKERA) && EscapeMain.ItemGet(itemConfig[(int)itemEnum.CUP_kakera], false))
            {
            }

            EscapeMain.getItemConfig(CustomSaveData.HAVE_ITEM.EP7_CUP_KAKERA).list.Add(ItemCup3);
        }

        if (GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP4))
        {
            CupCupButton.SetActive(false);
            cupCount++;

            // かけらをアイテムとして取得していない、かつ、はじめてない状態ならアイテムとして取得する
            if (!EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.EP7_CUP_KAKERA) && EscapeMain.ItemGet(itemConfig[(int)itemEnum.CUP_kakera], false))
            {
            }

            EscapeMain.getItemConfig(CustomSaveData.HAVE_ITEM.EP7_CUP_KAKERA).list.Add(ItemCup4);
        }

        if (GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP1))
        {
            UnderTableCupButton.SetActive(false);
            UnderTableCup.SetActive(false);
            cupCount++;

            // かけらをアイテムとして取得していない、かつ、はじめてない状態ならアイテムとして取得する
            if (!EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.EP7_CUP_KAKERA) && EscapeMain.ItemGet(itemConfig[(int)itemEnum.CUP_kakera], false))
            {
            }

            EscapeMain.getItemConfig(CustomSaveData.HAVE_ITEM.EP7_CUP_KAKERA).list.Add(ItemCup1);
        }

        // Piece 5 has no scene object to hide; only the count and sprite list change.
        if (GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP5))
        {
            cupCount++;

            // かけらをアイテムとして取得していない、かつ、はじめてない状態ならアイテムとして取得する
            if (!EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.EP7_CUP_KAKERA) && EscapeMain.ItemGet(itemConfig[(int)itemEnum.CUP_kakera], false))
            {
            }

            EscapeMain.getItemConfig(CustomSaveData.HAVE_ITEM.EP7_CUP_KAKERA).list.Add(ItemCup5);
        }

        // Scone, memo, knife and glue flags only hide the taken objects and their buttons.
        if (GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_SCONE))
        {
            Scone.SetActive(false);
            LeftTableSconeButton.SetActive(false);
        }

        if (GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_MEMO))
        {
            Memo.SetActive(false);
            RightTableMemoButton.SetActive(false);
        }

        if (GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_KNIFE))
        {
            Knife.SetActive(false);
            RightTableKnifeButton.SetActive(false);
        }

        if (GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_BONDO))
        {
            ShelfOpenBondoButton.SetActive(false);
        }

        // Redraws the item bar once, after all flag checks and sprite list changes above.
        EscapeMain.RefreshItemView();
    }
    
    /// <summary>
    /// Called from talk callbacks with a piece number from 1 to 5. Any other number skips the
    /// switch but still plays the sound, rewrites the fragment comment and refreshes.
    /// </summary>
    private void GetCup(int _cupNum)
    {
        //アイテムに取得しているか
        if (!EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.EP7_CUP_KAKERA) && EscapeMain.ItemGet(itemConfig[(int)itemEnum.CUP_kakera], true))
        {
            // On the first piece, the fragment item is granted and refreshStage runs before this
            // piece's flag is saved. cupCount is reset to the number of earlier pieces, here 0,
            // and the switch then makes it 1.
            refreshStage();
        }

        AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET,0);

        switch (_cupNum) {
            case 1:
                // Saving the flag lets the final refreshStage count this piece. The increment
                // keeps cupCount right for the comment text built below.
                SaveFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP1, true);
                EscapeMain.setBigItem(ItemCup1);
                EscapeMain.textUpdate("カップのかけらだ。");
                cupCount++;
                break;
            case 2:
                SaveFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP2, true); 
                EscapeMain.setBigItem(ItemCup2);
                EscapeMain.textUpdate("カップのかけらだ。");
                cupCount++;
                break;
            case 3:
                SaveFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP3, true);
                EscapeMain.setBigItem(ItemCup3);
                EscapeMain.textUpdate("カップのかけらだ。");
                cupCount++;
                break;
            case 4:
                SaveFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP4, true);
                EscapeMain.setBigItem(ItemCup4);
                EscapeMain.textUpdate("カップのかけらだ。");
                cupCount++;
                break;
            case 5:
                SaveFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP5, true);
                EscapeMain.setBigItem(ItemCup5);
                EscapeMain.textUpdate("カップのかけらだ。");
                cupCount++;
                break;
            default:
                break;
        }

        //アイテムの説明を変更
        string text = "カップのかけらだ。\n今は" + cupCount.ToString() + "個あるね。";
        // The comment uses cupCount after the switch. For example, with pieces 1 and 3 already
        // flagged, picking piece 2 gives 2 + 1 = 3. The entry is read out, its comment set and
        // stored back, then the whole table goes to EscapeMain again.
        EscapeMain.ItemConfig config = itemConfig[(int)itemEnum.CUP_kakera];
        config.itemComment = text;
        itemConfig[(int)itemEnum.CUP_kakera] = config;
        EscapeMain.SetItemConfig(itemConfig);

        //フラグ状況によりステージを入れ替える
        refreshStage();
    }

    //左テーブルボタン
    public void OnTouchLeftTable()
    {
        EscapeMain.textUpdate("お茶会の準備をしてるみたい。");
        EscapeMain.ShowKakudaiImage(KakudaiLeftTable);
    }
    //ポットボタン
    public void OnTouchPotButton()
    {


        // The text depends on piece 3's flag. The zoom is shown either way, and refreshStage has
        // already hidden the cup button inside once the piece is taken.
        if (GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP3))
        {
            EscapeMain.textUpdate("からっぽだ。");
        }
        else
        {
            EscapeMain.textUpdate("ん？中に何か入ってるな。");
        }
        EscapeMain.ShowKakudaiImage(KakudaiPot);
    }

    //ポットの中カップ
    public void OnTouchInPotCup()
    {
        // Piece 3 is granted only when the talk ends, through the callback.
        StartCoroutine(EscapeMain.Talk("EP7_ティーポットの中", () => {
            GetCup(3);
        }));
    }

    //机上カップ
    public void OnTouchOnDishCupButton()
    {
        // Piece 2 is granted in the talk callback; refreshStage then hides the dish cup and its
        // button.
        StartCoroutine(EscapeMain.Talk("EP7_お皿の上", () => {
            GetCup(2);
        }));
    }
    //スコーン
    public void OnTouchSconeButton()
    {
        //アイテム所持数に空きがあるか
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            // Starts only when SearchItem finds an empty slot (HAVE_ITEM.NONE). With a full bar
            // nothing happens and no text is shown. Sound, flag and refresh follow only when
            // ItemGet reports success.
            StartCoroutine(EscapeMain.Talk("EP7_スコーン", () => {
                //アイテムに取得しているか
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.SCONE], true))
                {
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
                    SaveFlags(CustomSaveData.EP7_FLAGS.IS_GET_SCONE, true);
                    //フラグ状況によりステージを入れ替える
                    refreshStage();
                    EscapeMain.textUpdate("スコーンを手に入れた！\n・・・かちかちだな・・・。");
                }
            }));
        }
    }
    

    //右テーブルボタン
    public void OnTouchRightTable()
    {
        EscapeMain.textUpdate("ねむりねずみが気持ちよさそうに寝ているね。");
        EscapeMain.ShowKakudaiImage(KakudaiRightTable);
    }
    //ナイフボタン
    public void OnTouchKnifeButton()
    {
        //アイテム所持数に空きがあるか
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            // Same grant sequence as the scone, but without a closing text line.
            StartCoroutine(EscapeMain.Talk("EP7_ナイフ", () => {
                //アイテムに取得しているか
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.KNIFE],true))
                {
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
                    SaveFlags(CustomSaveData.EP7_FLAGS.IS_GET_KNIFE, true);
                    //フラグ状況によりステージを入れ替える
                    refreshStage();
                }
            }));
        }
    }
    //右机上カップ
    public void OnTouchCupButton()
    {
        // The text depends on piece 4's flag; the zoom opens either way.
        if (GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP4))
        {
            EscapeMain.textUpdate("もうなにもないね。");
        }
        else
        {
            EscapeMain.textUpdate("中に何か入ってるね。");
        }
        EscapeMain.ShowKakudaiImage(KakudaiCup);
    }
    //右机上カップの中
    public void OnTouchInCupCupButton()
    {
        StartCoroutine(EscapeMain.Talk("EP7_カップの中", () => {
            GetCup(4);
        }));
    }
    //メモ
    public void OnTouchMemoButton()
    {
        //アイテム所持数に空きがあるか
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            // Uses the same talk key as OnTouchMouseButton, so both routes give the same memo.
            StartCoroutine(EscapeMain.Talk("EP7_ねむりねずみ", () => {
                //アイテムに取得しているか
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.MEMO], true))
                {
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
                    SaveFlags(CustomSaveData.EP7_FLAGS.IS_GET_MEMO, true);
                    //フラグ状況によりステージを入れ替える
                    refreshStage();
                }
            }));
        }
    }
    //みみをくすぐって調べる
    public void OnTouchMouseButton()
    {
        // Before the memo is taken, touching the mouse runs the same grant sequence as the memo
        // button. Afterwards it only plays a talk with a different key and no callback.
        if (!GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_MEMO))
        {
            //アイテム所持数に空きがあるか
            if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
            {
                StartCoroutine(EscapeMain.Talk("EP7_ねむりねずみ", () => {
                    //アイテムに取得しているか
                    if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.MEMO], true))
                    {
                        AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
                        SaveFlags(CustomSaveData.EP7_FLAGS.IS_GET_MEMO, true);
                    //フラグ状況によりステージを入れ替える
                    refreshStage();
                    }
                }));
            }
        }
        else
        {
            StartCoroutine(EscapeMain.Talk("ねむりねずみ"));
        }
    }
    

    //机の下ボタン
    public void OnTouchUnderTable()
    {
        // The text depends on piece 1's flag. The piece and its button were hidden by refreshStage
        // once it was found.
        if (GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP1))
        {
            EscapeMain.textUpdate("もう何も落ちてないかな。");
        }
        else
        {
            EscapeMain.textUpdate("机の下に何か落ちてるね。");
        }
        EscapeMain.ShowKakudaiImage(KakudaiUnderTable);
    }
    //机の下カップボタン
    public void OnTouchUnderTableCupButton()
    {
        StartCoroutine(EscapeMain.Talk("EP7_テーブルの下", () => {
            GetCup(1);
        }));
    }

    //本棚ボタン
    public void OnTouchShelf()
    {
        //開けたかどうか
        if (GetFlags(CustomSaveData.EP7_FLAGS.IS_OPEN_SHELF))
        {
            // Once the drawer flag is set, the open drawer is shown instead of the keypad.
            // refreshStage hid the glue button if the glue was taken.
            EscapeMain.ShowKakudaiImage(KakudaiShelfOpen);
            //取ったかどうか
            if (GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_BONDO))
            {
                EscapeMain.textUpdate("もうなにもないね。");
            }
            else
            {
                EscapeMain.textUpdate("中に何か入ってるね。");
            }
        }
        else
        {
            EscapeMain.ShowKakudaiImage(KakudaiShelf);
            EscapeMain.textUpdate("引き出しに暗証番号を入れるみたい。");
        }
    }
    //本棚ナンバー
    public void OnTouchShelfButton(int _btnNum)
    {
        AudioManager.Instance.PlaySE(AUDIO.SE_KACHI,0);
        // Each press steps one dial up by one, modulo 10, and updates its label. For example, dial
        // 1 needs eight presses from 0 to reach 8. A _btnNum outside 0 to 3 throws.
        shelfNum[_btnNum] = (shelfNum[_btnNum] + 1) % 10;
        ShelfButton[_btnNum].GetComponent<Text>().text = shelfNum[_btnNum].ToString();

        // 答えが整っているか
        if(cupCount == 5 && GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_MEMO))
        {
            // The code is compared only when all five pieces are counted and the memo flag is set,
            // and only on a press. A correct code set earlier is checked at the next press that
            // meets both conditions.
            for (int i = 0; i < shelfNum.Length; i++)
            {
                // 答えが間違ってたら何も起こらない
                if (shelfNum[i] != shelfAns[i])
                {
                    return;
                }
            }

            // ボタンを押せなくする
            foreach(GameObject button in ShelfButton)
            {
                // Disabling the Button components stops further presses from changing the solved
                // code.
                button.GetComponent<Button>().enabled = false;
            }

            // フラグを立てる
            SaveFlags(CustomSaveData.EP7_FLAGS.IS_OPEN_SHELF,true);

            // After one second, OnTouchShelf sees the saved flag and shows the open drawer view
            // with the success sound and text.
            DOVirtual.DelayedCall(1f, () =>
            {
                OnTouchShelf();
                AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS,0);
                EscapeMain.textUpdate("引き出しがあいたぞ！");
            });
        }
    }

    //本棚ボンドボタン
    public void OnTouchBondo()
    {
        //アイテム所持数に空きがあるか
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("EP7_接着剤", () => {
                //アイテムに取得しているか
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.BONDO],true))
                {
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
                    SaveFlags(CustomSaveData.EP7_FLAGS.IS_GET_BONDO, true);
                    //フラグ状況によりステージを入れ替える
                    refreshStage();
                    EscapeMain.textUpdate("接着剤だ。\n強力そうだね。");
                }
            }));
        }
    }

    //アイテムの処理
    public void BigItemTouchListener()
    {
        //スコーンにナイフ
        if (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.EP7_SCONE && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.EP7_KNIFE)
        {

            // Both combinations are tested on each call. This one needs the scone shown big with
            // the knife chosen.
            StartCoroutine(EscapeMain.Talk("EP7_ナイフスコーン", () => {

                // Knife and scone are removed before GetCup(5) grants the fifth piece.
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP7_KNIFE);                           //アイテム削除
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP7_SCONE);                         //アイテム削除
                GetCup(5);
                // Set after GetCup, so it replaces the text GetCup showed.
                EscapeMain.textUpdate("スコーンの中からカップのかけらが出てきた！");
            }));

        }

        //カップのかけらに接着剤
        if (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.EP7_CUP_KAKERA && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.EP7_BONDO)
        {

            StartCoroutine(EscapeMain.Talk("EP7_カップ接着剤", () => {
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP7_CUP_KAKERA);                           //アイテム削除
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP7_BONDO);                         //アイテム削除
                // Swaps the fragment and glue for the repaired cup, and the flag is saved right
                // after.
                EscapeMain.ItemGet(itemConfig[(int)itemEnum.CUP], true);

                //SEを再生
                AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS,0);

                SaveFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP, true);
                EscapeMain.textUpdate("ティーカップが直せたよ！");

                // The one-second delay lets the success text show before the last talk, whose
                // callback leaves the stage.
                DOVirtual.DelayedCall(1f, () =>
                {
                    StartCoroutine(EscapeMain.Talk("EP7_最後", () => {
                        MoveToNovelScene();
                    }));
                });
            }));
        }
    }

    public void OnTapHintBtn() {
        string hintCommand = GetHintString();
        // The hint key picked below is handed to the GameScene on the root object, along with the
        // reward video request.
        transform.root.gameObject.GetComponent<GameScene>().ShowRewardVideo(hintCommand);
    }

	public string GetHintString() {
		string result = "test";
		// Returns the key for the first unmet step, checked in order: pieces 1 to 4, scone, knife,
		// memo, piece 5, then glue. With all of them done it returns ep7hint9. Every branch
		// assigns, so the initial value is never returned.
		if (!GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP1)) {
			result = "ep7hint1";
		} else if (!GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP2)) {
			result = "ep7hint2";
		} else if (!GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP3)) {
			result = "ep7hint3";
		} else if (!GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP4)) {
			result = "ep7hint4";
		} else if (!GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_SCONE)) {
			result = "ep7hint5";
		} else if (!GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_KNIFE)) {
			result = "ep7hint10";
		} else if (!GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_MEMO)) {
			result = "ep7hint6";
		} else if (!GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_CUP5)) {
			result = "ep7hint7";
		} else if (!GetFlags(CustomSaveData.EP7_FLAGS.IS_GET_BONDO)) {
			result = "ep7hint8";
		} else {
			result = "ep7hint9";
		}
		return result;
	}

    public void SaveFlags(CustomSaveData.EP7_FLAGS _flagID, bool _flag)
    {
        // The flag index is the enum value cast to int. Each change is written out at once through
        // WriteSaveData, so a reload sees it.
        saveObject.ep7_flags[(int)_flagID] = _flag;
        SaveManager.Instance.WriteSaveData();
    }
    
    public bool GetFlags(CustomSaveData.EP7_FLAGS _flagID)
    {
        // Reads from the save object loaded in Start, so calls before Start throw while saveObject
        // is still null.
        return saveObject.ep7_flags[(int)_flagID];
    }

    public void resetAllFlags()
    {
        //アイテムフラグをリセット
        EscapeMain.resetHaveItem();

        //エピソードフラグをリセット
        for (var i=0; i < saveObject.ep7_flags.Length; i++) {
            // Clears every episode flag, including the drawer and all cup piece flags.
            saveObject.ep7_flags[i] = false;
        }
        SaveManager.Instance.WriteSaveData();
    }

    public void MoveToNovelScene()
    {
        //次話に進む前にフラグ類を初期化
        Debug.Log("次のシーンへ");
        // Flags and items are cleared before loading, so a later visit starts from a fresh stage.
        resetAllFlags();
        transform.root.gameObject.GetComponent<GameScene>().LoadNovelScene(NextNovelTitle);
    }
}
