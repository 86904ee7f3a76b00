/*
 * Runs the prologue escape stage. The player picks up a candle, a match and a match box, places
 * the candle in the candlestick, lights the match by combining it with the box, and then lights
 * the candle, which moves play on to a novel scene. Start registers the item configs with
 * EscapeMain, redraws the stage from the saved flags and opens the tutorial on a fresh save.
 * Progress lives in saveObject.ep0_flags and saveObject.tutorial and is written through
 * SaveManager after each change. setTutorial steps the tutorial forward when Update or an action
 * callback calls it, and _isTalking pauses Update's checks until closeTutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;
using DG.Tweening;

public class Ep0 : MonoBehaviour
{
    // セーブマネージャー
    private SaveManager saveManager;
    // セーブオブジェクト
    private CustomSaveData saveObject;
    // 脱出ゲームオブジェクト
    public GameObject EscapeObjectPrefab;
    // 脱出ゲームのセットアップ用スクリプト
    private EscapeMain EscapeMain;
    // プロローグの本編
    public GameObject backGroundPanel;
    // 背景
    public GameObject backGroundImage;
    // キャンドル選択ボタン
    public GameObject candleBtn;
    // マッチ箱選択ボタン
    public GameObject matchBoxBtn;
    // マッチ選択ボタン
    public GameObject matchBtn;
    // 燭台selectButton
    public GameObject candleStickBtn;
    // 燭台Image
    public GameObject candleStickImage;
    // ろうそくImage
    public Sprite candle;
    // マッチ箱Image
    public Sprite matchBox;
    // マッチImage
    public Sprite match;
    /// <summary>
    /// Sprite for the lit-match item that replaces the match and the box once they are combined.
    /// </summary>
    public Sprite match_barn;
    // ろうそくセットした燭台
    public Sprite candleStick_candle;
    // ろうそくに火をつけた燭台
    public Sprite candleStick_candle_barn;
    // 明るくなった背景
    public Sprite backGroundImage_light;
    // チュートリアルことに出現するテキストのパネル
    public GameObject tutorialPanel;
    // チュートリアルの画像
    public Image tutorialImg;
    // チュートリアル１〜６をスプライトにしたやつ
    public Sprite tutorial1;
    public Sprite tutorial2;
    public Sprite tutorial3;
    public Sprite tutorial4;
    public Sprite tutorial5;
    public Sprite tutorial6;
    // 次に始まるNovelSceneのタイトル
    public string NextNovelTitle;

    public GameObject TitleImage;

    public Sprite TitleSprite;
    /// <summary>
    /// True from setTutorial until closeTutorial; while it is set, Update skips its checks, so the
    /// same tutorial step isn't triggered again every frame.
    /// </summary>
    private bool _isTalking;
    public Button TutorialCloseBtn;

    // アイテム管理用enum
    enum itemEnum
    {
        CANDLE,
        MATCH,
        MATCH_BARN,
        MATCH_BOX,
        /// <summary>
        /// Used only as the count of items: END is 4, which sizes itemConfig.
        /// </summary>
        END
    };

    // ItemConfig配列
    public EscapeMain.ItemConfig[] itemConfig = new EscapeMain.ItemConfig[(int)itemEnum.END];

    void Start()
    {
        TitleImage.GetComponent<Image>().sprite = TitleSprite;
        // EscapeMain is taken from the prefab reference, and every item and talk call below goes
        // through it.
        this.EscapeMain = EscapeObjectPrefab.GetComponent<EscapeMain>();
        Debug.Log("Ep0");
        //セーブマネージャ、セーブオブジェクト初期化
        this.saveManager = SaveManager.Instance;
        this.saveObject = saveManager.GetSaveData();
        //アイテムコンフィグインスタンス化
        itemConfig[(int)itemEnum.CANDLE] = new EscapeMain.ItemConfig(candle, "ろうそくだ。\n良く燃えそうだ。", CustomSaveData.HAVE_ITEM.CANDLE);
        // Each config pairs a sprite and a description with the saved item id; the index comes
        // from itemEnum.
        itemConfig[(int)itemEnum.MATCH] = new EscapeMain.ItemConfig(match, "マッチだ。\n火はついていない。", CustomSaveData.HAVE_ITEM.MATCH);
        itemConfig[(int)itemEnum.MATCH_BARN] = new EscapeMain.ItemConfig(match_barn, "マッチだ。\n火がついている。", CustomSaveData.HAVE_ITEM.MATCH_BARNING);
        itemConfig[(int)itemEnum.MATCH_BOX] = new EscapeMain.ItemConfig(matchBox, "マッチ箱だ。中身は空のようだ。", CustomSaveData.HAVE_ITEM.MATCH_BOX);
        //脱出ゲーム画面にItemConfig配列渡す。
        this.EscapeMain.SetItemConfig(itemConfig);
        // Must come after SetItemConfig and the EscapeMain lookup, because refreshStage calls
        // EscapeMain.RefreshItemView.
        refreshStage();
        AudioManager.Instance.PlayBGM(AUDIO.BGM_PROLOGUE, 0.9f);

        // Only a save still at Start opens tutorial 1 here; other saves carry on from their stored
        // state.
        if (saveObject.tutorial == CustomSaveData.tutorialState.Start)
        {
            setTutorial();
        }
    }

    private void Update()
    {
        if (_isTalking) return;

        // チュートリアルのstateがwalkのときに位置が-150いったらstate変えて終了
        if (saveObject.tutorial == CustomSaveData.tutorialState.walk)
        {
            // The walk step ends once the background panel has been scrolled left past -150 in
            // local x.
            if (backGroundPanel.transform.localPosition.x < -150f)
            {
                setTutorial();
            }
        }

        // チュートリアルのstateがchoiceのときにアイテム全部とったら終了
        if (saveObject.tutorial == CustomSaveData.tutorialState.choice
            && GetFlags(CustomSaveData.EP0_FLAGS.IS_GET_CANDLE)
            && GetFlags(CustomSaveData.EP0_FLAGS.IS_GET_MATCH)
            && GetFlags(CustomSaveData.EP0_FLAGS.IS_GET_MATCHBOX))
        {
            // The choice step ends when all three pickup flags are set, whatever order they were
            // collected in.
            setTutorial();
        }
    }

    // ステージ状態をフラグをみて更新する。
    public void refreshStage()
    {
        // キャンドルアイテムとったら表示しない
        if (GetFlags(CustomSaveData.EP0_FLAGS.IS_GET_CANDLE))
        {
            // Re-applied from the flags on every call, so items picked up earlier stay hidden
            // after a reload.
            this.candleBtn.SetActive(false);
        }
        // マッチをとったら表示しない
        if (GetFlags(CustomSaveData.EP0_FLAGS.IS_GET_MATCH))
        {
            this.matchBtn.SetActive(false);
        }
        // マッチ箱をとったら表示しない
        if (GetFlags(CustomSaveData.EP0_FLAGS.IS_GET_MATCHBOX))
        {
            this.matchBoxBtn.SetActive(false);
        }
        // キャンドルをセットしたら燭台の見た目もかえる
        if (GetFlags(CustomSaveData.EP0_FLAGS.IS_SET_CANDLE))
        {
            this.candleStickImage.GetComponent<Image>().sprite = this.candleStick_candle;
        }
        // キャンドルに火つけたら背景明るくなる
        if (GetFlags(CustomSaveData.EP0_FLAGS.IS_CANDLE_BARN))
        {
            // This check comes after the candle-set one, so the lit sprite wins when both flags
            // are true.
            this.candleStickImage.GetComponent<Image>().sprite = this.candleStick_candle_barn;
            this.backGroundImage.GetComponent<Image>().sprite = this.backGroundImage_light;
        }
        // マッチに火つけたらマッチ箱の見た目かえて燭台にセットできるようにする
        if (GetFlags(CustomSaveData.EP0_FLAGS.IS_GET_MATCH_BARN))
        {
            // マッチはとったときに火つける
        }
        // アイテムの表示を元に戻す
        this.EscapeMain.RefreshItemView();
    }

    // ろうそくゲット
    public void GetCandle()
    {
        if (saveObject.tutorial == CustomSaveData.tutorialState.Start)return;
        // Pickups are ignored during the first two tutorial steps.
        if (saveObject.tutorial == CustomSaveData.tutorialState.walk) return;

        StartCoroutine(EscapeMain.Talk("プロ_ろうそく",
            () =>
            {
                // The flag is saved and the stage redrawn only when EscapeMain accepts the item.
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.CANDLE]))
                {
                    SaveFlags(CustomSaveData.EP0_FLAGS.IS_GET_CANDLE, true);
                    refreshStage();
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                    EscapeMain.textUpdate("ろうそくを手に入れた！");
                    // Picking up the candle or the match during the get step moves the tutorial on
                    // to choice.
                    if (saveObject.tutorial == CustomSaveData.tutorialState.get)
                    {
                        setTutorial();
                    }
                }
            })
        );
    }

    // マッチ箱ゲット
    public void GetMatchBox()
    {
        if (saveObject.tutorial == CustomSaveData.tutorialState.Start) return;
        if (saveObject.tutorial == CustomSaveData.tutorialState.walk) return;

        StartCoroutine(EscapeMain.Talk("プロ_マッチ箱",
            () =>
            {
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.MATCH_BOX]))
                {
                    SaveFlags(CustomSaveData.EP0_FLAGS.IS_GET_MATCHBOX, true);
                    refreshStage();
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                    EscapeMain.textUpdate("マッチの箱を手に入れた！\n中身は・・・無いみたいだね。");
                    if (saveObject.tutorial == CustomSaveData.tutorialState.walk)
                    {
                        saveObject.tutorial = CustomSaveData.tutorialState.get;
                        setTutorial();
                    }
                }
            })
        );
    }

    // マッチ棒ゲット
    public void GetMatch()
    {
        if (saveObject.tutorial == CustomSaveData.tutorialState.Start) return;
        if (saveObject.tutorial == CustomSaveData.tutorialState.walk) return;

        StartCoroutine(EscapeMain.Talk("プロ_マッチ",
            () =>
            {
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.MATCH]))
                {
                    SaveFlags(CustomSaveData.EP0_FLAGS.IS_GET_MATCH, true);
                    refreshStage();
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                    EscapeMain.textUpdate("マッチ棒を手に入れた！");
                    if (saveObject.tutorial == CustomSaveData.tutorialState.get)
                    {
                        setTutorial();
                    }
                }
            })
        );
    }

    public void OnTouchCandleStickBtn()
    {
        // ろうそくに火つける動作
        if (GetFlags(CustomSaveData.EP0_FLAGS.IS_SET_CANDLE))
        {
            // Lighting needs the burning match to be the selected item; any other selection does
            // nothing.
            if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.MATCH_BARNING)
            {
                StartCoroutine(EscapeMain.Talk("ろうそくに火",
                    () =>
                    {
                        SaveFlags(CustomSaveData.EP0_FLAGS.IS_CANDLE_BARN, true);
                        refreshStage();
                        EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.MATCH_BARNING);
                        AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
                        EscapeMain.textUpdate("明るくなったぞ！");
                        // Called by name after 2 seconds; MoveToNovelScene clears all prologue
                        // flags before loading the next scene.
                        Invoke("MoveToNovelScene", 2f);
                    })
                );
            }
        }
        // キャンドルを置く動作
        else
        {
            // Placing the candle is allowed only during the use step, and its setTutorial call
            // moves the tutorial on to fire.
            if (saveObject.tutorial != CustomSaveData.tutorialState.use) return;

            if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.CANDLE)
            {
                StartCoroutine(EscapeMain.Talk("プロ_燭台",
                    () =>
                    {
                        SaveFlags(CustomSaveData.EP0_FLAGS.IS_SET_CANDLE, true);
                        refreshStage();
                        EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.CANDLE);
                        AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
                        setTutorial();
                    })
                );
            }
        }
    }

    /// <summary>
    /// Moves saveObject.tutorial one step along Start, walk, get, choice, use, fire and end. It
    /// also picks that step's sprite and talk key; for example, choice becomes use with tutorial4
    /// and "チュートリアル4". For end or any unlisted state it returns early, with only _isTalking set.
    /// </summary>
    public void setTutorial()
    {
        _isTalking = true;

        var talkText = string.Empty;

        switch (saveObject.tutorial)
        {
            case CustomSaveData.tutorialState.Start:
                saveObject.tutorial = CustomSaveData.tutorialState.walk;
                tutorialImg.sprite = tutorial1;
                talkText = "チュートリアル1";
                break;
            case CustomSaveData.tutorialState.walk:
                saveObject.tutorial = CustomSaveData.tutorialState.get;
                tutorialImg.sprite = tutorial2;
                talkText = "チュートリアル2";
                break;
            case CustomSaveData.tutorialState.get:
                saveObject.tutorial = CustomSaveData.tutorialState.choice;
                tutorialImg.sprite = tutorial3;
                talkText = "チュートリアル3";
                break;
            case CustomSaveData.tutorialState.choice:
                saveObject.tutorial = CustomSaveData.tutorialState.use;
                tutorialImg.sprite = tutorial4;
                talkText = "チュートリアル4";
                break;
            case CustomSaveData.tutorialState.use:
                saveObject.tutorial = CustomSaveData.tutorialState.fire;
                tutorialImg.sprite = tutorial5;
                talkText = "チュートリアル5";
                break;
            case CustomSaveData.tutorialState.fire:
                saveObject.tutorial = CustomSaveData.tutorialState.end;
                tutorialImg.sprite = tutorial6;
                talkText = "チュートリアル6";
                break;
            default:
                return;
        }
        // The new state is saved before the delayed talk starts.
        saveManager.WriteSaveData();

        // 1秒待って会話開始
        DOVirtual.DelayedCall(1f, () =>
        {
            StartCoroutine(EscapeMain.Talk(talkText,
                () =>
                {
                    tutorialPanel.SetActive(true);
                    AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
                    // The close button stays disabled for the panel's first second and is
                    // re-enabled by the delayed call.
                    TutorialCloseBtn.interactable = false;
                    DOVirtual.DelayedCall(1f, () =>
                    {
                        TutorialCloseBtn.interactable = true;
                    });
                })
            );
        });
    }

    public void closeTutorial()
    {
        // Clearing the flag lets Update resume its tutorial checks.
        _isTalking = false;

        tutorialPanel.SetActive(false);

        AudioManager.Instance.PlaySE(AUDIO.SE_CHOICE);
    }

    public void BigItemTouchListener()
    {
        // Matches can be lit only after the candle has been placed.
        if (!GetFlags(CustomSaveData.EP0_FLAGS.IS_SET_CANDLE)) return;

        if (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.MATCH
            && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.MATCH_BOX)
        {
            StartCoroutine(EscapeMain.Talk("マッチに火",
                  () =>
                  {
                      SaveFlags(CustomSaveData.EP0_FLAGS.IS_GET_MATCH_BARN, true);
                      AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
                      EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.MATCH);
                      EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.MATCH_BOX);
                      EscapeMain.ItemGet(itemConfig[(int)itemEnum.MATCH_BARN]);
                      EscapeMain.textUpdate("マッチに火がついた！");
                      setTutorial();
                  })
            );
        }
        // This is the reverse pairing, with the box enlarged and the match selected; it has the
        // same effect as the block above.
        if (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.MATCH_BOX
            && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.MATCH)
        {
            StartCoroutine(EscapeMain.Talk("マッチに火",
                   () =>
                   {
                       SaveFlags(CustomSaveData.EP0_FLAGS.IS_GET_MATCH_BARN, true);
                       AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
                       EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.MATCH);
                       EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.MATCH_BOX);
                       // Both the match and the box are removed, and the lit match is added in
                       // their place.
                       EscapeMain.ItemGet(itemConfig[(int)itemEnum.MATCH_BARN]);
                       EscapeMain.textUpdate("マッチに火がついた！");
                       // This normally runs in the fire step, so the tutorial moves on to end.
                       setTutorial();
                   })
            );
        }
    }

    public void OnTapHintBtn()
    {
        var RewardString = GetHintString();

        // The hint key goes to the GameScene on the root object, which shows it through a reward
        // video.
        transform.root.gameObject.GetComponent<GameScene>().ShowRewardVideo(RewardString);
    }

    public string GetHintString()
    {
        string hintString = "test";
        // Checks run in order: any item missing gives hint 1, candle not placed gives hint 3,
        // match not lit gives hint 2, and otherwise hint 4. For example, with all items taken and
        // the candle placed but no lit match, the result is "プロローグヒント2".
        if (!saveObject.ep0_flags[(int)CustomSaveData.EP0_FLAGS.IS_GET_CANDLE] || !saveObject.ep0_flags[(int)CustomSaveData.EP0_FLAGS.IS_GET_MATCH] || !saveObject.ep0_flags[(int)CustomSaveData.EP0_FLAGS.IS_GET_MATCHBOX])
        {
            hintString = "プロローグヒント1";
        }
        else if (!saveObject.ep0_flags[(int)CustomSaveData.EP0_FLAGS.IS_SET_CANDLE])
        {
            hintString = "プロローグヒント3";
        }
        else if (!saveObject.ep0_flags[(int)CustomSaveData.EP0_FLAGS.IS_GET_MATCH_BARN])
        {
            hintString = "プロローグヒント2";
        }
        else
        {
            hintString = "プロローグヒント4";
        }
        return hintString;
    }

    // プロローグフラグ、ミニノベルフラグ共通で使うフラグ付けフラグ取得メソッド
    public void SaveFlags(CustomSaveData.EP0_FLAGS _flagID, bool _flag)
    {
        saveObject.ep0_flags[(int)_flagID] = _flag;
        // Each flag change is written to the save straight away.
        SaveManager.Instance.WriteSaveData();
    }

    // プロローグフラグ、ミニノベルフラグ共通で使うフラグ付けフラグ取得メソッド
    public bool GetFlags(CustomSaveData.EP0_FLAGS _flagID)
    {
        return saveObject.ep0_flags[(int)_flagID];
    }

    /// <summary>
    /// 全フラグをリセットする
    /// </summary>
    public void resetAllFlags()
    {
        // Clears the held items and every prologue flag, then writes once; the tutorial state is
        // left as it is.
        EscapeMain.resetHaveItem();
        for (int i = 0; i < saveObject.ep0_flags.Length; i++)
        {
            saveObject.ep0_flags[i] = false;
        }
        SaveManager.Instance.WriteSaveData();
    }

    public void MoveToNovelScene()
    {
        // Clearing comes before the load, so the prologue starts with no flags the next time it is
        // entered.
        resetAllFlags();
        transform.root.gameObject.GetComponent<GameScene>().LoadNovelScene(NextNovelTitle);
    }
}
