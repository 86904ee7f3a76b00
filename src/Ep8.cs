/*
 * Runs a rose-colouring puzzle on two 4×4 grids of rose images. The colours are held in the bool
 * arrays leftRoseColor and rightRoseColor, where true is drawn as a black rose and false as a red
 * one. Start registers the red ink item with EscapeMain, randomises each rose's rotation and
 * scale, loads the starting patterns and draws them. While the red ink is the selected item,
 * touching a rose flips it and its up, down, left and right neighbours; refreshStage then redraws
 * and JudgeRose tests for the goal. The ink pickup is stored in the ep8 save flags, and those
 * flags and the inventory are cleared before the next novel scene loads.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Ep8 : MonoBehaviour
{
    SaveManager saveManager;
    CustomSaveData saveObject;
    public GameObject EscapeObjectPrefab;
    EscapeMain EscapeMain;

    public GameObject backGroundPanel;
    public GameObject backGroundImage;

    public GameObject[] leftRose;
    public GameObject[] rightRose;

    public GameObject inkBlackButton;
    public GameObject inkRedButton;

    public Sprite blackInk;
    public Sprite redInk;
    public Sprite blackRose;
    public Sprite redRose;

    /// <summary>
    /// Set on the first red-ink rose touch so the EP8_バラ talk plays only once. It lives only in
    /// this component and is not written to the save data.
    /// </summary>
    bool firstRose;

    /// <summary>
    /// Row-major colour grids indexed as [row, column]. Rose index i maps to [i / 4, i % 4], so
    /// index 6 is row 1, column 2. True means a black rose.
    /// </summary>
    bool[,] leftRoseColor = new bool[4,4];
    bool[,] rightRoseColor = new bool[4, 4];

    /// <summary>
    /// Indexed by itemEnum and sized by its END member. Start fills only the REDINK slot before
    /// handing the array to EscapeMain.
    /// </summary>
    public EscapeMain.ItemConfig[] itemConfig = new EscapeMain.ItemConfig[(int)itemEnum.END];

    public string NextNovelTitle;

    public GameObject TitleImage;
    public Sprite TitleSprite;


    // Start is called before the first frame update
    void Start()
    {
        TitleImage.GetComponent<Image>().sprite = TitleSprite;

        // EscapeMain holds the inventory, the selected item, the message text and talk playback
        // that every handler below goes through.
        EscapeMain = EscapeObjectPrefab.GetComponent<EscapeMain>();

        Debug.Log("Ep0");

        saveManager = SaveManager.Instance;
        // saveObject is the shared save data. SaveFlags writes into it and persists at once, and
        // GetFlags reads from it.
        saveObject = saveManager.GetSaveData();

        //ItemConfigの登録。アイコン,調べた時に表示される文字
        itemConfig[(int)itemEnum.REDINK] = new EscapeMain.ItemConfig(redInk, "赤と黒の混じった変なペンキだ。", CustomSaveData.HAVE_ITEM.INK_RED);

        EscapeMain.SetItemConfig(itemConfig);

        initRose();

        refreshStage();

        AudioManager.Instance.PlayBGM(AUDIO.BGM_MISSINGFLOWER_EP3, 0.9f);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void refreshStage()
    {
        // Both grids have 16 cells, so leftRose and rightRose need at least 16 entries, ordered
        // row-major like the bool arrays.
        for (int i = 0; i < 16; i++)
        {
            int h = i / 4;
            int k = i % 4;
            if (leftRoseColor[h,k])
            {
                leftRose[i].GetComponent<Image>().sprite = blackRose;
            }
            else
            {
                leftRose[i].GetComponent<Image>().sprite = redRose;
            }
            if (rightRoseColor[h, k])
            {
                rightRose[i].GetComponent<Image>().sprite = blackRose;
            }
            else
            {
                rightRose[i].GetComponent<Image>().sprite = redRose;
            }
        }
        // This method only hides the ink buttons and never shows them again. A saved pickup
        // therefore keeps its button hidden when the stage reloads.
        if (GetFlags(CustomSaveData.EP8_FLAGS.IS_GET_INK_RED))
        {
            inkRedButton.SetActive(false);
        }
        if (GetFlags(CustomSaveData.EP8_FLAGS.IS_GET_INK_BLACK))
        {
            inkBlackButton.SetActive(false);
        }
        // Every redraw ends by asking EscapeMain to refresh its item view.
        EscapeMain.RefreshItemView();
    }

    private void initRose()
    {
        for (int i = 0; i < 16; i++)
        {
            // Rotate adds to the current angle, and the scale is a uniform random value from 0.9
            // to 1.1. These changes are only visual, and the reset methods below leave them
            // untouched.
            leftRose[i].transform.Rotate(new Vector3(0, 0, UnityEngine.Random.Range(0, 360)));
            float s = UnityEngine.Random.Range(0.9f, 1.1f);
            leftRose[i].transform.localScale = new Vector2(s, s);
            rightRose[i].transform.Rotate(new Vector3(0, 0, UnityEngine.Random.Range(0, 360)));
            float n = UnityEngine.Random.Range(0.9f, 1.1f);
            rightRose[i].transform.localScale = new Vector2(n, n);
        }
        // These are the starting patterns. resetLeftRose and resetRightRose rebuild the same
        // values, so any change here must be repeated there.
        leftRoseColor = new bool[4, 4] {
                                { false,false,false,true,},
                                { true,false,false,false, },
                                { false,false,true,false, },
                                { false,false,true,true, }
        };
        rightRoseColor = new bool[4, 4]{
                                { true,false,false,true,},
                                { true,false,true,false, },
                                { false,true,true,false, },
                                { false,false,true,false, }
        };

        refreshStage();
    }

    /// <summary>
    /// Puts only the left grid back to its starting pattern; the right grid and the random
    /// rotations are left as they are.
    /// </summary>
    public void resetLeftRose()
    {
        leftRoseColor = new bool[4, 4] {
                                { false,false,false,true},
                                { true,false,false,false, },
                                { false,false,true,false, },
                                { false,false,true,true, }
        };

        refreshStage();
    }

    public void resetRightRose()
    {
        rightRoseColor = new bool[4, 4] {
                                { true,false,false,true},
                                { true,false,true,false, },
                                { false,true,true,false, },
                                { false,false,true,false, }
        };

        refreshStage();
    }

    /// <summary>
    /// Expects a rose index from 0 to 15; any other value throws when it indexes the grid. Does
    /// nothing unless the selected item is the red ink.
    /// </summary>
    public void OnTouchLeftRose(int _roseNum)
    {
        if (EscapeMain.getChoiceItem() != CustomSaveData.HAVE_ITEM.INK_RED) return;

        if (!firstRose)
        {
            firstRose = true;
            StartCoroutine(EscapeMain.Talk("EP8_バラ"));
        }

        // Flips the touched cell and each of its orthogonal neighbours that exists. Example: index
        // 5 is [1,1]; row 1 is interior, so [0,1] and [2,1] flip, and column 1 is interior, so
        // [1,0] and [1,2] flip, five cells in all. Index 0 is a corner and flips only [0,0], [1,0]
        // and [0,1].
        leftRoseColor[_roseNum / 4, _roseNum % 4] = !leftRoseColor[_roseNum / 4, _roseNum % 4];
        if (_roseNum / 4 == 0)
        {
            leftRoseColor[(_roseNum / 4) + 1, _roseNum % 4] = !leftRoseColor[(_roseNum / 4) + 1, _roseNum % 4];
        }
        else if (_roseNum / 4 == 3)
        {
            leftRoseColor[(_roseNum / 4) - 1, _roseNum % 4] = !leftRoseColor[(_roseNum / 4) - 1, _roseNum % 4];
        }
        else
        {
            leftRoseColor[(_roseNum / 4) - 1, _roseNum % 4] = !leftRoseColor[(_roseNum / 4) - 1, _roseNum % 4];
            leftRoseColor[(_roseNum / 4) + 1, _roseNum % 4] = !leftRoseColor[(_roseNum / 4) + 1, _roseNum % 4];
        }
        if (_roseNum % 4 == 0)
        {
            leftRoseColor[_roseNum / 4, (_roseNum % 4) + 1] = !leftRoseColor[_roseNum / 4, (_roseNum % 4) + 1];
        }
        else if (_roseNum % 4 == 3)
        {
            leftRoseColor[_roseNum / 4, (_roseNum % 4) - 1] = !leftRoseColor[_roseNum / 4, (_roseNum % 4) - 1];
        }
        else
        {
            leftRoseColor[_roseNum / 4, (_roseNum % 4) + 1] = !leftRoseColor[_roseNum / 4, (_roseNum % 4) + 1];
            leftRoseColor[_roseNum / 4, (_roseNum % 4) - 1] = !leftRoseColor[_roseNum / 4, (_roseNum % 4) - 1];
        }
        EscapeMain.textUpdate("半分ずつになるように・・・");
        refreshStage();
        JudgeRose();
    }

    /// <summary>
    /// Applies the same flip rule as OnTouchLeftRose to the right grid and shows its own message.
    /// </summary>
    public void OnTouchRightRose(int _roseNum)
    {
        if (EscapeMain.getChoiceItem() != CustomSaveData.HAVE_ITEM.INK_RED) return;

        if (!firstRose)
        {
            firstRose = true;
            StartCoroutine(EscapeMain.Talk("EP8_バラ"));
        }

        rightRoseColor[_roseNum/4, _roseNum%4] = !rightRoseColor[_roseNum / 4, _roseNum % 4];
        if (_roseNum / 4 == 0)
        {
            rightRoseColor[(_roseNum / 4) + 1, _roseNum % 4] = !rightRoseColor[(_roseNum / 4) + 1, _roseNum % 4];
        }
        else if (_roseNum / 4 == 3)
        {
            rightRoseColor[(_roseNum / 4) - 1, _roseNum % 4] = !rightRoseColor[(_roseNum / 4) - 1, _roseNum % 4];
        }
        else
        {
            rightRoseColor[(_roseNum / 4) - 1, _roseNum % 4] = !rightRoseColor[(_roseNum / 4) - 1, _roseNum % 4];
            rightRoseColor[(_roseNum / 4) + 1, _roseNum % 4] = !rightRoseColor[(_roseNum / 4) + 1, _roseNum % 4];
        }
        if (_roseNum % 4 == 0)
        {
            rightRoseColor[_roseNum / 4, (_roseNum % 4) + 1] = !rightRoseColor[_roseNum / 4, (_roseNum % 4) + 1];
        }
        else if (_roseNum % 4 == 3)
        {
            rightRoseColor[_roseNum / 4, (_roseNum % 4) - 1] = !rightRoseColor[_roseNum / 4, (_roseNum % 4) - 1];
        }
        else
        {
            rightRoseColor[_roseNum / 4, (_roseNum % 4) + 1] = !rightRoseColor[_roseNum / 4, (_roseNum % 4) + 1];
            rightRoseColor[_roseNum / 4, (_roseNum % 4) - 1] = !rightRoseColor[_roseNum / 4, (_roseNum % 4) - 1];
        }
        EscapeMain.textUpdate("こっちは何色にしようかな。");
        refreshStage();
        JudgeRose();
    }


    /// <summary>
    /// Succeeds only when each grid is a single colour and the two colours differ, for example all
    /// left true (black) and all right false (red). The choice sound plays on every call, before
    /// any check can return.
    /// </summary>
    void JudgeRose()
    {
        AudioManager.Instance.PlaySE(AUDIO.SE_CHOICE, 0f);
        for (int i = 0; i < 16; ++i)
        {
            if (leftRoseColor[i / 4, i % 4] != leftRoseColor[0, 0])
            {
                return;
            }
            if (rightRoseColor[i / 4, i % 4] != rightRoseColor[0, 0])
            {
                return;
            }
        }
        if (leftRoseColor[0, 0] == rightRoseColor[0, 0])
        {
            return;
        }
        // Disables every rose button so no further flip can undo the solved state during the delay
        // and the final talk.
        for (int i = 0; i < 16; ++i)
        {
            leftRose[i].GetComponent<Button>().enabled = false;
            rightRose[i].GetComponent<Button>().enabled = false;
        }
        AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0f);

        // After one second the EP8_最後 talk plays, and its completion callback moves to the novel
        // scene.
        DOVirtual.DelayedCall(1f, () =>
        {
            StartCoroutine(EscapeMain.Talk("EP8_最後", () =>
            {
                MoveToNovelScene();
            }));
        });
    }

    /// <summary>
    /// Acts only when EscapeMain.SearchItem(NONE) returns true. The flag, sound, redraw and message
    /// follow only if ItemGet accepts the ink, so a refused pickup leaves the button in place.
    /// </summary>
    public void OnTouchInkRed()
    {
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("EP8_ペンキ", () =>
            {
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.REDINK]))
                {
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0f);
                    SaveFlags(CustomSaveData.EP8_FLAGS.IS_GET_INK_RED, true);
                    refreshStage();
                    EscapeMain.textUpdate("変な色のペンキを手に入れた！");
                }
            }));
        }
    }

    /// <summary>
    /// Has an empty body, so tapping the big item view does nothing in this stage.
    /// </summary>
    public void BigItemTouchListener()
    {

    }

    public void OnTapHintBtn()
    {
        var hintString = GetHintString();
        // Hands the hint text to ShowRewardVideo on the GameScene found at the root of this
        // object's hierarchy.
        gameObject.transform.root.gameObject.GetComponent<GameScene>().ShowRewardVideo(hintString);
    }

    public string GetHintString()
    {
        return "色を塗ろうとした上下と左右も色が塗れてしまうのか・・・。\n手当たり次第試してみよう。";
    }

    /// <summary>
    /// Each flag change is written at once with WriteSaveData, so the pickup survives a restart.
    /// </summary>
    public void SaveFlags(CustomSaveData.EP8_FLAGS _flagID, bool _flag)
    {
        saveObject.ep8_flags[(int)_flagID] = _flag;
        SaveManager.Instance.WriteSaveData();
    }

    public bool GetFlags(CustomSaveData.EP8_FLAGS _flagID)
    {
        return saveObject.ep8_flags[(int)_flagID];
    }

    /// <summary>
    /// The member order sets the itemConfig slots. END must stay last because it sizes the array.
    /// </summary>
    private enum itemEnum
    {
        BLACKINK,
        REDINK,
        END
    }

    /// <summary>
    /// Empties EscapeMain's inventory and every ep8 flag, then saves, so the stage starts fresh
    /// next time.
    /// </summary>
    public void resetAllFlags()
    {
        EscapeMain.resetHaveItem();
        for (int i = 0; i < saveObject.ep8_flags.Length; i++)
        {
            saveObject.ep8_flags[i] = false;
        }
        SaveManager.Instance.WriteSaveData();
    }

    public void MoveToNovelScene()
    {
        // The reset runs before the load, so the saved state is already cleared when the scene
        // changes.
        resetAllFlags();
        gameObject.transform.root.gameObject.GetComponent<GameScene>().LoadNovelScene(NextNovelTitle);
    }
}
