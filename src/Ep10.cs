/*
 * Runs one escape-room stage: it registers the stage's items with the shared EscapeMain component,
 * reacts to button taps, and stores puzzle progress as booleans in saveObject.ep10_flags. Every
 * change of progress goes through SaveFlags, which writes the save data at once, and then through
 * refreshStage, which rebuilds the visible scene from those flags. Start must run first, because
 * it fills itemConfig and saveObject, which the tap handlers read. The puzzle chain runs as
 * follows: combine items, open the dial box, give water to the bird, then give tea to the queen.
 * After that the door or the queen leads to a novel scene, and all flags are cleared before it
 * loads.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Ep10 : MonoBehaviour {
    private SaveManager saveManager;
    /// <summary>
    /// Save data fetched in Start; GetFlags and SaveFlags read and write its ep10_flags array, so
    /// it must be set before any tap handler runs.
    /// </summary>
    private CustomSaveData saveObject;

    public GameObject EscapeObjectPrefab;
    /// <summary>
    /// Taken from EscapeObjectPrefab in Start; all talk, item and enlarged-view calls go through
    /// it.
    /// </summary>
    private EscapeMain EscapeMain;

    /// ///以下Ep10専用

    public GameObject backGroundPanel;
    public GameObject backGroundImage;
    public GameObject chairKakudaiBtn;
    public GameObject hankachiImg;
    public GameObject spuitImg;
    public GameObject rabbitBtn;
    public GameObject abcKakudaiBtn;
    public GameObject cupBtn;
    public GameObject teapotBtn;
    public GameObject batshBtn;
    public GameObject boxBtn;
    public GameObject waterPotBtn;
    public GameObject queenBtn;
    public GameObject queenBtn2;

    public GameObject kakudaiChair;
    public GameObject kakudaiHankachiBtn;
    public GameObject kakudaiSpuitBtn;
    public GameObject kakudaiABC;
    public GameObject kakudaiBox;
    /// <summary>
    /// kakudaiBoxBtn and kakudaiBoxText are indexed by the same dial number as boxNum, so each
    /// needs at least four entries.
    /// </summary>
    public GameObject[] kakudaiBoxBtn;
    public GameObject[] kakudaiBoxText;
    public GameObject kakudaiBoxOpen;
    public GameObject kakudaiBoxBirdBtn;

    public Sprite itemClock1;
    public Sprite itemClock2;
    public Sprite itemCup1;
    public Sprite itemCup2;
    public Sprite itemHankachi;
    public Sprite itemSpuit1;
    public Sprite itemSpuit2;
    public Sprite itemTeaPot;
    public Sprite itemWaterPot;
    public Sprite rabbit2Spr;

    public string NextNovelTitle;

    public GameObject TitleImage;
    public Sprite TitleSprite;

    /// <summary>
    /// Held only in memory, so the box intro talk plays again after the scene reloads.
    /// </summary>
    private bool boxFirst;

    /// <summary>
    /// Current letter index of each of the four dials. It starts at 0 (shown as A) on every load
    /// and is not saved.
    /// </summary>
    private int[] boxNum = new int[] { 0, 0, 0, 0 };
    /// <summary>
    /// Sixteen labels, matching the modulo 16 in OnTouchKakudaiBoxBtn.
    /// </summary>
    private string[] boxText = new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P" };

     /// <summary>
     /// Sized by itemEnum.END, which is 9, so every enum value below END has one slot.
     /// </summary>
     public EscapeMain.ItemConfig[] itemConfig = new EscapeMain.ItemConfig[(int)itemEnum.END];
    /// <summary>
    /// The order of these values is the array index in itemConfig, so reordering them changes which
    /// config each handler grabs.
    /// </summary>
    enum itemEnum {
          CLOCK1, CLOCK2, CUP1, CUP2, HANKACHI, SPUIT1, SPUIT2, TEAPOT, WATERPOT, END
    }

    /// <summary>
    /// The order matters: EscapeMain and saveObject must be set before refreshStage, which reads
    /// flags and calls EscapeMain.
    /// </summary>
    void Start () {
        TitleImage.GetComponent<Image>().sprite = TitleSprite ;

        EscapeMain = EscapeObjectPrefab.GetComponent<EscapeMain>();
        Debug.Log("Ep10");
        saveManager = SaveManager.Instance;
        saveObject = saveManager.GetSaveData();

        //アイテム説明情報
        itemConfig[(int)itemEnum.CLOCK1] = new EscapeMain.ItemConfig(itemClock1, "懐中時計だ。\n汚れていて文字盤が見えないや。", CustomSaveData.HAVE_ITEM.EP10_CLOCK1);
        itemConfig[(int)itemEnum.CLOCK2] = new EscapeMain.ItemConfig(itemClock2, "懐中時計だ。\nなんだか針が変だね・・・。", CustomSaveData.HAVE_ITEM.EP10_CLOCK2);
        itemConfig[(int)itemEnum.CUP1] = new EscapeMain.ItemConfig(itemCup1, "コップだ。\n中は空だね。", CustomSaveData.HAVE_ITEM.EP10_CUP1);
        itemConfig[(int)itemEnum.CUP2] = new EscapeMain.ItemConfig(itemCup2, "コップだ。\n紅茶が入っている。", CustomSaveData.HAVE_ITEM.EP10_CUP2);
        itemConfig[(int)itemEnum.HANKACHI] = new EscapeMain.ItemConfig(itemHankachi, "普通のハンカチだ。", CustomSaveData.HAVE_ITEM.EP10_HANKACHI);
        itemConfig[(int)itemEnum.SPUIT1] = new EscapeMain.ItemConfig(itemSpuit1, "スポイトだ。\n中には何も入っていないね。", CustomSaveData.HAVE_ITEM.EP10_SPUIT1);
        itemConfig[(int)itemEnum.SPUIT2] = new EscapeMain.ItemConfig(itemSpuit2, "スポイトだ。\n中に水が入っている。", CustomSaveData.HAVE_ITEM.EP10_SPUIT2);
        itemConfig[(int)itemEnum.TEAPOT] = new EscapeMain.ItemConfig(itemTeaPot, "紅茶の入ったティーポットだ。", CustomSaveData.HAVE_ITEM.EP10_TEAPOT);
        itemConfig[(int)itemEnum.WATERPOT] = new EscapeMain.ItemConfig(itemWaterPot, "水差しだ。\n綺麗な水が入っている。", CustomSaveData.HAVE_ITEM.EP10_WATERPOT);

        // Handed over before refreshStage, whose last step asks EscapeMain to redraw the item
        // view.
        EscapeMain.SetItemConfig(itemConfig);

        //ステージの見た目を更新
        refreshStage();

         AudioManager.Instance.PlayBGM(AUDIO.BGM_QUEEN_EP5, 0.9f);

    }

    void Update () {
    }

    /// <summary>
    /// Applies saved flags to the scene objects. It only hides or swaps objects and never shows a
    /// hidden one again, apart from queenBtn2, so calling it repeatedly is harmless.
    /// </summary>
    public void refreshStage()
    {
        if (GetFlags(CustomSaveData.EP10_FLAGS.IS_GET_HANKACHI))
        {
            hankachiImg.SetActive(false);
            kakudaiHankachiBtn.SetActive(false);
        }
        if (GetFlags(CustomSaveData.EP10_FLAGS.IS_GET_SPUIT1))
        {
            spuitImg.SetActive(false);
            kakudaiSpuitBtn.SetActive(false);
        }
        if (GetFlags(CustomSaveData.EP10_FLAGS.IS_GET_CLOCK1))
        {
            // The rabbit stays visible but switches sprite and stops taking taps once the first
            // clock is taken.
            rabbitBtn.GetComponent<Image>().sprite = rabbit2Spr;
            rabbitBtn.GetComponent<Button>().enabled = false;
        }
        if (GetFlags(CustomSaveData.EP10_FLAGS.IS_GET_CUP1))
        {
            cupBtn.SetActive(false);
        }
        if (GetFlags(CustomSaveData.EP10_FLAGS.IS_GET_TEAPOT))
        {
            teapotBtn.SetActive(false);
        }
        if (GetFlags(CustomSaveData.EP10_FLAGS.IS_GET_WATERPOT))
        {
            waterPotBtn.SetActive(false);
        }
        if (GetFlags(CustomSaveData.EP10_FLAGS.IS_GIVE_TEA_QUEEN))
        {
            // Swaps the full-size queen for a second button once the tea has been given.
            queenBtn.SetActive(false);
            queenBtn2.SetActive(true);
        }
        if (GetFlags(CustomSaveData.EP10_FLAGS.IS_GIVE_WATER_BIRD))
        {
            kakudaiBoxBirdBtn.SetActive(false);
        }
        EscapeMain.RefreshItemView();
    }

    public void OnTouchChairKakudaiBtn()
    {
        EscapeMain.ShowKakudaiImage(kakudaiChair);
    }

    public void OnTouchRabbitBtn()
    {
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            // The callback passed to Talk grants the item; the flag and the refresh happen only if
            // ItemGet returns true, so a failed grant leaves the rabbit tappable.
            StartCoroutine( EscapeMain.Talk("EP10_懐中時計",
                 () => { if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.CLOCK1],true))
                {
                        AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                        SaveFlags(CustomSaveData.EP10_FLAGS.IS_GET_CLOCK1,true);
                        refreshStage();
                    } })
            );
        }
    }

    public void OnTouchAbcKakudaiBtn()
    {
        EscapeMain.ShowKakudaiImage(kakudaiABC);
    }

    public void OnTouchCupBtn()
    {
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("EP10_コップ",
                 () => {
                     // Same pattern as the rabbit: the flag is saved only when ItemGet succeeds.
                     if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.CUP1], true))
                     {
                         AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                         SaveFlags(CustomSaveData.EP10_FLAGS.IS_GET_CUP1, true);
                         refreshStage();
                     }
                 })
            );
        }
    }

    public void OnTouchTeapotBtn()
    {
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("EP10_ティーポット",
                 () => {
                     if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.TEAPOT], true))
                     {
                         AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                         SaveFlags(CustomSaveData.EP10_FLAGS.IS_GET_TEAPOT, true);
                         refreshStage();
                     }
                 })
            );
        }
    }

    public void OnTouchBatshBtn()
    {
        //スルー
    }

    /// <summary>
    /// The door leads on only after the queen flag is set; MoveToNovelScene then clears all stage
    /// flags.
    /// </summary>
    public void OnTouchDoor()
    {
        if (GetFlags(CustomSaveData.EP10_FLAGS.IS_GIVE_TEA_QUEEN))
        {
            NextNovelTitle = "EP10_ドア";
            MoveToNovelScene();
        } else
        {
            EscapeMain.textUpdate("まだ何も解決していない！\n逃げちゃダメだ！");
        }
    }

    /// <summary>
    /// Three states. An opened box shows its open view. The first visit this session plays the
    /// intro talk and then the closed view. Later visits go straight to the closed view.
    /// </summary>
    public void OnTouchBoxBtn()
    {
        if (GetFlags(CustomSaveData.EP10_FLAGS.IS_OPEN_BOX))
        {
            EscapeMain.ShowKakudaiImage(kakudaiBoxOpen);
        } else if (!boxFirst)
        {
            // boxFirst is set inside the callback, so tapping again while the talk is running
            // starts the talk again.
            StartCoroutine(EscapeMain.Talk("EP10_箱", ()=> { EscapeMain.ShowKakudaiImage(kakudaiBox); boxFirst = true; }));
        }
        else
        {
            EscapeMain.ShowKakudaiImage(kakudaiBox);
        }
    }

    public void OnTouchWaterPotBtn()
    {
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("EP10_水差し",
                 () => {
                     if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.WATERPOT], true))
                     {
                         AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                         SaveFlags(CustomSaveData.EP10_FLAGS.IS_GET_WATERPOT, true);
                         refreshStage();
                     }
                 })
            );
        }
    }

    /// <summary>
    /// IS_GIVE_TEA_QUEEN is not set here; it is set in QueenScale.
    /// </summary>
    public void OnTouchQueenBtn()
    {
        if (GetFlags(CustomSaveData.EP10_FLAGS.IS_GIVE_TEA_QUEEN))
        {
            //ここで女王の会話シーンに移行。

            NextNovelTitle = "EP10_縮小女王";
            MoveToNovelScene();
        }
        else if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.EP10_CUP2 && GetFlags(CustomSaveData.EP10_FLAGS.IS_GIVE_WATER_BIRD))
        {
            // Reached only when the tea cup is the chosen item and the bird has already had water;
            // otherwise the default queen talk plays. BGM is paused for the talk and restarted in
            // its callback.
            AudioManager.Instance.PauseBGM();
            StartCoroutine(EscapeMain.Talk("EP10_女王紅茶",()=> {
                AudioManager.Instance.RestartBGM();
            }));
        } else
        {
            StartCoroutine(EscapeMain.Talk("EP10_女王", () => {  }));
        }
    }

    /// <summary>
    /// Marks the tea as given and removes the cup. refreshStage runs only when the 1 second shrink
    /// to 0.2 scale completes, and that swaps queenBtn for queenBtn2.
    /// </summary>
    public void QueenScale()
    {
        SaveFlags(CustomSaveData.EP10_FLAGS.IS_GIVE_TEA_QUEEN, true);
        EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP10_CUP2);
        queenBtn.transform.DOScale(new Vector3(0.2f,0.2f,0.2f), 1f).OnComplete(() => {  refreshStage(); });
    }


    public void OnTouchKakudaiHankachiBtn()
    {
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("EP10_ハンカチ",
                 () => {
                     if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.HANKACHI], true))
                     {
                         AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                         SaveFlags(CustomSaveData.EP10_FLAGS.IS_GET_HANKACHI, true);
                         refreshStage();
                     }
                 })
            );
        }
    }

    public void OnTouchKakudaiSpuitBtn()
    {
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("EP10_スポイト",
                 () => {
                     if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.SPUIT1], true))
                     {
                         AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                         SaveFlags(CustomSaveData.EP10_FLAGS.IS_GET_SPUIT1, true);
                         refreshStage();
                     }
                 })
            );
        }
    }

    /// <summary>
    /// _btnNum selects one of the four dials and must be 0 to 3.
    /// </summary>
    public void OnTouchKakudaiBoxBtn(int _btnNum)
    {
        AudioManager.Instance.PlaySE(AUDIO.SE_KACHI);
        // Each tap moves the dial one letter forward and wraps: 15 (P) plus 1 gives 16 % 16 = 0
        // (A).
        boxNum[_btnNum] = (boxNum[_btnNum] + 1) % 16;
        kakudaiBoxText[_btnNum].GetComponent<Text>().text = boxText[boxNum[_btnNum]];

        // The dials turn at any time, but the combination is only checked once the cleaned clock
        // has been obtained.
        if (!GetFlags(CustomSaveData.EP10_FLAGS.IS_GET_CLOCK2))
        {
            return;
        }

        // Indexes into boxText; traced there, they give D, O, L, L on dials 0 to 3.
        int[] answer = new int[] { 3, 14, 11, 11 };

        for (int i = 0; i < answer.Length; i++)
        {
            if (answer[i] != boxNum[i])
            {
                return;
            }
        }

        // Disables every dial so the solved combination cannot be changed.
        foreach (var btn in kakudaiBoxBtn)
        {
            btn.GetComponent<Button>().enabled = false;
        }

        // Saved before the delayed call, so the re-entry into OnTouchBoxBtn below takes the opened
        // branch.
        SaveFlags(CustomSaveData.EP10_FLAGS.IS_OPEN_BOX, true);

        // After 1 second OnTouchBoxBtn shows kakudaiBoxOpen, and then the box-opening talk plays.
        DOVirtual.DelayedCall(
                  1f,
                  () =>
                  {
                      OnTouchBoxBtn();
                      StartCoroutine(EscapeMain.Talk("EP10_箱開け", () => { EscapeMain.textUpdate("！？！？\n中に小鳥が！！"); }));
                  }
              );
    }

    /// <summary>
    /// Only the water-filled dropper works. Its callback saves the flag, removes the dropper and
    /// refreshes, which hides the bird button.
    /// </summary>
    public void OnTouchKakudaiBoxBirdBtn()
    {
        if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.EP10_SPUIT2)
        {
            StartCoroutine(EscapeMain.Talk("EP10_小鳥スポイト", () => { SaveFlags(CustomSaveData.EP10_FLAGS.IS_GIVE_WATER_BIRD, true); EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP10_SPUIT2); refreshStage(); }));
        }
        else
        {

            EscapeMain.textUpdate("まだ息はあるみたい！\n何かできることは・・・。");
        }
    }
    /// <summary>
    /// Fades the bird to transparent over 2 seconds; it needs a CanvasGroup on kakudaiBoxBirdBtn.
    /// </summary>
    public void FadeBird()
    {
        kakudaiBoxBirdBtn.GetComponent<CanvasGroup>().DOFade(0f,2f);
    }

    /// <summary>
    /// Combines items: the item shown enlarged (showBigItem) plus the chosen item. Each of the
    /// three recipes deletes both inputs and grants the result, and pairs not listed here do
    /// nothing.
    /// </summary>
    public void BigItemTouchListener()
    {
        // Recipe 1: the dirty clock with the handkerchief gives the second clock, which the box
        // check needs.
        if (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.EP10_CLOCK1 && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.EP10_HANKACHI)
        {

            StartCoroutine(EscapeMain.Talk("EP10_懐中時計ハンカチ",
                () => {
                    AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
                    SaveFlags(CustomSaveData.EP10_FLAGS.IS_GET_CLOCK2, true);
                    EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP10_CLOCK1);
                    EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP10_HANKACHI);
                    // The return value of ItemGet is ignored here, unlike in the pickup handlers.
                    EscapeMain.ItemGet(itemConfig[(int)itemEnum.CLOCK2], true);
                    EscapeMain.textUpdate("時計盤が綺麗になったぞ！");
                }));
        }
        else if (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.EP10_CUP1 && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.EP10_TEAPOT)
        {

            StartCoroutine(EscapeMain.Talk("EP10_紙コップポット",
                () => {
                    AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
                    SaveFlags(CustomSaveData.EP10_FLAGS.IS_GET_CUP2, true);
                    EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP10_CUP1);
                    EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP10_TEAPOT);
                    EscapeMain.ItemGet(itemConfig[(int)itemEnum.CUP2], true);
                    EscapeMain.textUpdate("紅茶をコップに入れてみたけど・・・。");
                }));
        }
        else if (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.EP10_WATERPOT && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.EP10_SPUIT1)
        {

            StartCoroutine(EscapeMain.Talk("EP10_水差しスポイト",
                () => {
                    AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
                    SaveFlags(CustomSaveData.EP10_FLAGS.IS_GET_SPUIT2, true);
                    EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP10_WATERPOT);
                    EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP10_SPUIT1);
                    EscapeMain.ItemGet(itemConfig[(int)itemEnum.SPUIT2], true);
                    EscapeMain.textUpdate("スポイトに水を入れてみよう。");
                }));
        }
    }

    /// <summary>
    /// Hint key from GetHintString is passed to the root GameScene's reward-video call.
    /// </summary>
    public void OnTapHintBtn()
    {
        string hintString = GetHintString();

        gameObject.transform.root.gameObject.GetComponent<GameScene>().ShowRewardVideo(hintString);
    }

    /// <summary>
    /// Walks the puzzle chain in order and returns the key for the first unmet step. The final else
    /// always overwrites the "test" start value, so the result is one of Ep10hint1 to Ep10hint9.
    /// </summary>
    public string GetHintString()
    {
        string hint = "test";
        // Example: cup and teapot taken but water jug not yet taken gives Ep10hint2.
        if (!GetFlags(CustomSaveData.EP10_FLAGS.IS_GET_CUP1) || !GetFlags(CustomSaveData.EP10_FLAGS.IS_GET_TEAPOT))
        {
            hint = "Ep10hint1";
        }
        else if (!GetFlags(CustomSaveData.EP10_FLAGS.IS_GET_WATERPOT))
        {
            hint = "Ep10hint2";
        }
        else if (!GetFlags(CustomSaveData.EP10_FLAGS.IS_GET_HANKACHI) || !GetFlags(CustomSaveData.EP10_FLAGS.IS_GET_SPUIT1))
        {
            hint = "Ep10hint3";
        }
        else if (!GetFlags(CustomSaveData.EP10_FLAGS.IS_GET_CLOCK1))
        {
            hint = "Ep10hint4";
        }
        else if (!GetFlags(CustomSaveData.EP10_FLAGS.IS_GET_CLOCK2))
        {
            hint = "Ep10hint5";
        }
        else if (!GetFlags(CustomSaveData.EP10_FLAGS.IS_OPEN_BOX))
        {
            hint = "Ep10hint6";
        }
        else if (!GetFlags(CustomSaveData.EP10_FLAGS.IS_GIVE_WATER_BIRD))
        {
            hint = "Ep10hint7";
        }
        else if (!GetFlags(CustomSaveData.EP10_FLAGS.IS_GIVE_TEA_QUEEN))
        {
            hint = "Ep10hint8";
        }
        else
        {
            hint = "Ep10hint9";
        }
        return hint;
    }

    /// <summary>
    /// Writes the save file on every call, so each step of progress is saved at once.
    /// </summary>
    public void SaveFlags(CustomSaveData.EP10_FLAGS _flagID, bool _flag)
    {
        saveObject.ep10_flags[(int)_flagID] = _flag;
        SaveManager.Instance.WriteSaveData();
    }

    /// <summary>
    /// Casts the enum to an index, so ep10_flags must be at least as long as the largest flag value
    /// plus one.
    /// </summary>
    public bool GetFlags(CustomSaveData.EP10_FLAGS _flagID)
    {

        return saveObject.ep10_flags[(int)_flagID];

    }

    /// <summary>
    /// Clears EscapeMain's held items and every ep10 flag, then writes the save.
    /// </summary>
    public void resetAllFlags()
    {
        EscapeMain.resetHaveItem();
        for (int i = 0; i < saveObject.ep10_flags.Length; i ++){
            saveObject.ep10_flags[i] = false;
        }
        SaveManager.Instance.WriteSaveData();
    }

    /// <summary>
    /// Progress is reset before the novel scene loads, so leaving through this path starts the
    /// stage over next time.
    /// </summary>
    public void MoveToNovelScene()
    {
        resetAllFlags();

        gameObject.transform.root.gameObject.GetComponent<GameScene>().LoadNovelScene(NextNovelTitle);
    }
}
