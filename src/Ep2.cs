/*
 * Runs the second escape stage by registering six item definitions with the shared EscapeMain
 * inventory, then reacting to taps on the table, rope, bucket and well, and to item combinations
 * in the enlarged item view. Progress is stored as booleans in the save data's ep2_flags array,
 * written through SaveFlags and read through GetFlags, and refreshStage hides each pickup whose
 * flag is set. The puzzle chain runs from the dirty cup, rope and bucket to the rope tied to the
 * bucket, then water from the well, then the washed cup. Setting the washed cup back on the table
 * waits two seconds, clears every flag and loads the next novel scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class Ep2 : MonoBehaviour
{
    public GameObject tableButton;
    public GameObject ropeButton;
    public GameObject backetButton;
    public GameObject idoButton;
    public GameObject cupImage;
    public Sprite itemBacket;
    public Sprite itemBacketWater;
    public Sprite itemCup;
    public Sprite itemCupYogore;
    public Sprite itemRope;
    public Sprite itemRopeBacket;
    public Sprite tableCup_clean;

    public string NextNovelTitle;
    SaveManager saveManager;
    CustomSaveData saveObject;

    public GameObject EscapeObjectPrefab;
    EscapeMain EscapeMain;

    public GameObject backGroundPanel;
    public GameObject backGroundImage;

    public GameObject TitleImage;
    public Sprite TitleSprite;

    enum itemEnum
    {
        BACKET,
        BACKET_WATER,
        CUP,
        CUP_YOGORE,
        ROPE,
        ROPE_BACKET,
        END,
    }

    /// <summary>
    /// Sized by itemEnum.END, so it holds six slots, indexed by casting an itemEnum member to int.
    /// Start fills all six before handing the array to EscapeMain, so adding an item means adding
    /// both an enum member before END and a matching assignment.
    /// </summary>
    public EscapeMain.ItemConfig[] itemConfig = new EscapeMain.ItemConfig[(int)itemEnum.END];


    // Use this for initialization
    void Start()
    {
        TitleImage.GetComponent<Image>().sprite = TitleSprite;

        EscapeMain = EscapeObjectPrefab.GetComponent<EscapeMain>();

        Debug.Log("Ep2");
        //はじめに必要なデータを初期化する。
        saveManager = SaveManager.Instance;
        // Cached reference that SaveFlags and resetAllFlags change in place before asking
        // SaveManager to write the save data out.
        saveObject = saveManager.GetSaveData();


        itemConfig[(int)itemEnum.BACKET] = new EscapeMain.ItemConfig(itemBacket, "バケツだ。\n中身はなにも入っていないね。", CustomSaveData.HAVE_ITEM.BACKET);
        itemConfig[(int)itemEnum.BACKET_WATER] = new EscapeMain.ItemConfig(itemBacketWater, "バケツに水が入っいるね。", CustomSaveData.HAVE_ITEM.BACKET_WATER);
        itemConfig[(int)itemEnum.CUP] = new EscapeMain.ItemConfig(itemCup, "ティーカップだ。\nキレイになったね！", CustomSaveData.HAVE_ITEM.CUP);
        itemConfig[(int)itemEnum.CUP_YOGORE] = new EscapeMain.ItemConfig(itemCupYogore, "ティーカップだ。\nなんだかすごく汚れてるね。", CustomSaveData.HAVE_ITEM.CUP_YOGORE);
        itemConfig[(int)itemEnum.ROPE] = new EscapeMain.ItemConfig(itemRope, "ロープだ。\n結構長いぞ！", CustomSaveData.HAVE_ITEM.ROPE);
        itemConfig[(int)itemEnum.ROPE_BACKET] = new EscapeMain.ItemConfig(itemRopeBacket, "バケツにロープを結んだよ。\nこれでお水をくめるかも？", CustomSaveData.HAVE_ITEM.ROPE_BACKET);

        // Must run before refreshStage, which ends by asking EscapeMain to redraw the inventory
        // using these definitions.
        EscapeMain.SetItemConfig(itemConfig);

        refreshStage();

        AudioManager.Instance.PlayBGM(AUDIO.BGM_WAR_EP2,0.9f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only ever hides objects and never reactivates them, so anything that must reappear, like the
    /// cup image when the clean cup is placed, has to be switched on explicitly.
    /// </summary>
    public void refreshStage()
    {
        //flagの状態に応じてステージを置き換える。
        if (GetFlags(CustomSaveData.EP2_FLAGS.IS_GET_CUP))
        {
            cupImage.SetActive(false);
        }
        if (GetFlags(CustomSaveData.EP2_FLAGS.IS_GET_BACKET))
        {
            backetButton.SetActive(false);
        }
        if (GetFlags(CustomSaveData.EP2_FLAGS.IS_GET_ROPE))
        {
            ropeButton.SetActive(false);
        }
        EscapeMain.RefreshItemView();
    }

    public void OnTouchTableButton()
    {
        if (!GetFlags(CustomSaveData.EP2_FLAGS.IS_GET_CUP))
        {
            // The pickup is only offered when EscapeMain.SearchItem(HAVE_ITEM.NONE) returns true;
            // otherwise the tap does nothing, with no text shown.
            if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
            {
                StartCoroutine(EscapeMain.Talk("EP2_カップ", () =>
                {
                    // The flag is saved only when ItemGet reports success, so a failed add leaves
                    // the cup on the table and the tap can be repeated later.
                    if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.CUP_YOGORE]))
                    {
                        AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                        SaveFlags(CustomSaveData.EP2_FLAGS.IS_GET_CUP, true);
                        refreshStage();
                    }
                }));
            }
        }
        else if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.CUP)
        {
            //おけますか？
            StartCoroutine(EscapeMain.Talk("EP2_カップ置く", () =>
            {
                // Reached only after IS_GET_CUP is set and with the washed CUP selected; the same
                // cupImage that refreshStage hid is given the clean sprite and switched back on,
                // while the item leaves the inventory.
                AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.CUP);
                cupImage.GetComponent<Image>().sprite = tableCup_clean;
                cupImage.SetActive(true);
                // Invoke looks the method up by its name string, so renaming MoveToNovelScene
                // silently stops the stage from ending; the two-second delay leaves the placed cup
                // on screen before the scene change.
                Invoke("MoveToNovelScene", 2f);

            }));
        }
    }

    public void OnRopeButton()
    {
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("EP2_ロープ", () =>
            {
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.ROPE]))
                {
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                    SaveFlags(CustomSaveData.EP2_FLAGS.IS_GET_ROPE, true);
                    refreshStage();
                }
            }));
        }
    }

    public void OnBacketButton()
    {

        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("EP2_バケツ", () =>
            {
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.BACKET]))
                {
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                    SaveFlags(CustomSaveData.EP2_FLAGS.IS_GET_BACKET, true);
                    refreshStage();
                }
            }));
        }
    }

    public void OnIdoButton()
    {
        // Only the rope-tied bucket draws water; any other selection, including nothing, just
        // shows the well's description.
        if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.ROPE_BACKET)
        {
            StartCoroutine(EscapeMain.Talk("EP2_水汲み", () =>
            {
                AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.ROPE_BACKET);
                EscapeMain.ItemGet(itemConfig[(int)itemEnum.BACKET_WATER]);
                // No refreshStage here because nothing on the stage changes; the flag only feeds
                // the hint order in GetHintString.
                SaveFlags(CustomSaveData.EP2_FLAGS.IS_GET_BACKET_WATER,true);
            }));
        }
        else
        {
            EscapeMain.textUpdate("井戸だ。\n結構深い・・・。");
        }
    }

    /// <summary>
    /// Compares the item shown enlarged (showBigItem) with the item currently selected. Rope and
    /// bucket combine in either order through two blocks with identical effects, and water with
    /// dirty cup uses one OR condition. For example, enlarging the bucket while the rope is
    /// selected removes both and adds ROPE_BACKET.
    /// </summary>
    public void BigItemTouchListener()
    {
        if (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.BACKET && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.ROPE)
        {
            StartCoroutine(EscapeMain.Talk("EP2_バケツロープ", () =>
            {
                SaveFlags(CustomSaveData.EP2_FLAGS.IS_GET_ROPE_BACKET, true);
                AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.ROPE);
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.BACKET);
                EscapeMain.ItemGet(itemConfig[(int)itemEnum.ROPE_BACKET]);
            }));
        }
        if (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.ROPE && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.BACKET)
        {
            StartCoroutine(EscapeMain.Talk("EP2_バケツロープ", () =>
            {
                SaveFlags(CustomSaveData.EP2_FLAGS.IS_GET_ROPE_BACKET, true);
                AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.ROPE);
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.BACKET);
                EscapeMain.ItemGet(itemConfig[(int)itemEnum.ROPE_BACKET]);
            }));
        }
        if ((EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.BACKET_WATER && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.CUP_YOGORE)
            || (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.CUP_YOGORE && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.BACKET_WATER))
        {
            StartCoroutine(EscapeMain.Talk("EP2_カップ洗う", () =>
            {
                SaveFlags(CustomSaveData.EP2_FLAGS.IS_CLEAN_CUP, true);
                AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.BACKET_WATER);
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.CUP_YOGORE);
                EscapeMain.ItemGet(itemConfig[(int)itemEnum.CUP]);
            }));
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
    /// Returns the hint for the first step not yet done, checked in puzzle order. For example, with
    /// the cup and rope collected but the bucket not, the third test fails first and "ep2hint3" is
    /// returned. When all six flags are set the final else gives "ep2hint7".
    /// </summary>
    public string GetHintString()
    {
        string hintString = "test";
        if (!GetFlags(CustomSaveData.EP2_FLAGS.IS_GET_CUP))
        {
            hintString = "ep2hint1";
        }else if (!GetFlags(CustomSaveData.EP2_FLAGS.IS_GET_ROPE))
        {
            hintString = "ep2hint2";
        }
        else if (!GetFlags(CustomSaveData.EP2_FLAGS.IS_GET_BACKET))
        {
            hintString = "ep2hint3";
        }
        else if (!GetFlags(CustomSaveData.EP2_FLAGS.IS_GET_ROPE_BACKET))
        {
            hintString = "ep2hint4";
        }
        else if(!GetFlags(CustomSaveData.EP2_FLAGS.IS_GET_BACKET_WATER))
        {
            hintString = "ep2hint5";
        }
        else if (!GetFlags(CustomSaveData.EP2_FLAGS.IS_CLEAN_CUP))
        {
            hintString = "ep2hint6";
        }
        else
        {
            hintString = "ep2hint7";
        }
        return hintString;
    }

    /// <summary>
    /// The enum value is cast to the array index, so ep2_flags must be at least as long as
    /// EP2_FLAGS. Each call writes the whole save data at once.
    /// </summary>
    public void SaveFlags(CustomSaveData.EP2_FLAGS _flagID, bool _flag)
    {
        saveObject.ep2_flags[(int)_flagID] = _flag;
        SaveManager.Instance.WriteSaveData();
    }

    public bool GetFlags(CustomSaveData.EP2_FLAGS _flagID)
    {
        return saveObject.ep2_flags[(int)_flagID];
    }

    /// <summary>
    /// Empties the inventory and every ep2 flag, then writes once, so a later visit to this stage
    /// starts from scratch.
    /// </summary>
    public void resetAllFlags()
    {
        EscapeMain.resetHaveItem();
        for (int i = 0; i < saveObject.ep2_flags.Length; i++)
        {
            saveObject.ep2_flags[i] = false;
        }
        SaveManager.Instance.WriteSaveData();
    }

    public void MoveToNovelScene()
    {
        // Flags are cleared before the scene load so that nothing from this stage carries into the
        // next visit.
        resetAllFlags();
        transform.root.gameObject.GetComponent<GameScene>().LoadNovelScene(NextNovelTitle);
    }
}
