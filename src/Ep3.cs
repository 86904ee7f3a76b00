/*
 * Runs the third stage, a rose-painting puzzle. Fourteen roses start randomly red or black, the
 * player collects red and black ink, and painting a rose with the selected ink changes its color
 * until all fourteen match. Rose colors live only in memory in roseColor, while ink pickups are
 * tracked in the save data's ep3_flags. refreshStage redraws every rose from roseColor and hides
 * collected ink. The color shared at the end chooses which novel scene loads next, and every flag
 * is cleared before leaving.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class Ep3 : MonoBehaviour
{
    SaveManager saveManager;
    CustomSaveData saveObject;

    public GameObject EscapeObjectPrefab;
    EscapeMain EscapeMain;

    public GameObject backGroundPanel;
    public GameObject backGroundImage;

    public GameObject inkRedButton;
    public GameObject inkBlackButton;
    public Sprite redRose;
    public Sprite blackRose;
    public Sprite inkRed;
    public Sprite inkBlack;

    public string NextNovelTitle;

    public GameObject TitleImage;
    public Sprite TitleSprite;

    /// <summary>
    /// Held only in memory, so the introductory talk plays on the first rose tap after each scene
    /// load.
    /// </summary>
    bool first = false;//初めにバラをタップしたときだけ説明を入れやすくしておく

    /// <summary>
    /// True draws a rose black and false draws it red. The rose array is assigned in the inspector
    /// and must have fourteen entries, because initRose loops over rose.Length while indexing
    /// roseColor.
    /// </summary>
    bool[] roseColor = new bool[7 + 7];
    public GameObject[] rose = new GameObject[7 + 7];

    enum itemEnum
    {
        Ink_red,
        Ink_black,
        END,
    }

    public EscapeMain.ItemConfig[] itemConfig = new EscapeMain.ItemConfig[(int)itemEnum.END];

    // Use this for initialization
    void Start()
    {
        TitleImage.GetComponent<Image>().sprite = TitleSprite;

        EscapeMain = EscapeObjectPrefab.GetComponent<EscapeMain>();

        Debug.Log("Ep3");

        saveManager = SaveManager.Instance;
        saveObject = saveManager.GetSaveData();

        itemConfig[(int)itemEnum.Ink_red] = new EscapeMain.ItemConfig(inkRed, "赤いペンキだね。", CustomSaveData.HAVE_ITEM.INK_RED);
        itemConfig[(int)itemEnum.Ink_black] = new EscapeMain.ItemConfig(inkBlack, "黒いペンキだね。", CustomSaveData.HAVE_ITEM.INK_BLACK);

        EscapeMain.SetItemConfig(itemConfig);


        // Runs before initRose and refreshStage, so the ink flags that refreshStage reads are
        // whatever the save data holds after this call.
        saveManager.resetSaveData();

        initRose();
        refreshStage();


        AudioManager.Instance.PlayBGM(AUDIO.BGM_MISSINGFLOWER_EP3);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void refreshStage()
    {
        for (int i = 0; i < roseColor.Length; i++)
        {
            if (roseColor[i])
            {
                rose[i].GetComponent<Image>().sprite = blackRose;
            }else
            {
                rose[i].GetComponent<Image>().sprite = redRose;
            }
        }

        if(GetFlags(CustomSaveData.EP3_FLAGS.IS_GET_INK_RED))
        {
            inkRedButton.SetActive(false);
        }
        if (GetFlags(CustomSaveData.EP3_FLAGS.IS_GET_INK_BLACK))
        {
            inkBlackButton.SetActive(false);
        }
        EscapeMain.RefreshItemView();
    }

    /// <summary>
    /// Randomizes every rose and calls itself again if all fourteen came out the same color, so the
    /// puzzle never starts solved.
    /// </summary>
    void initRose()
    {
        for (int i = 0; i < rose.Length; i++)
        {
            // The integer overload of Random.Range excludes its upper bound and returns 0 or 1,
            // giving each rose an even chance of black.
            roseColor[i] = Random.Range(0, 2) == 0 ? true: false;
            // Rotate adds to the current rotation, so each retry stacks a further random angle of
            // 0 to 359 degrees.
            rose[i].transform.Rotate(new Vector3(0f, 0f, Random.Range(0, 360)));
            var scale = Random.Range(0.9f, 1.1f);
            rose[i].transform.localScale = new Vector2(scale, scale);
        }
        // With fourteen independent coin flips, all matching has a chance of 2 in 16384, that is 1
        // in 8192, which is the only case that reaches the retry.
        for (int i = 0; i < roseColor.Length; i++)
        {
            if(roseColor[0] != roseColor[i])
            {
                return;
            }
        }

        //同じ色のままだったらやり直し。
        initRose();
    }

    /// <summary>
    /// _roseNum is the index into roseColor and rose, 0 to 13, passed by each rose's button.
    /// </summary>
    public void OnTouchRoseButton(int _roseNum)
    {
        if(!first)
        {
            // Set before the talk starts, so the callback's call back into this method skips this
            // branch and handles the tap normally.
            first = true;
            StartCoroutine(EscapeMain.Talk("EP3_バラ", () =>
            {
                OnTouchRoseButton(_roseNum);
            }));
            return;

        }
        AudioManager.Instance.PlaySE(AUDIO.SE_CHOICE);

        //違うものを持っていたら説明だけ。
        if (EscapeMain.getChoiceItem() != CustomSaveData.HAVE_ITEM.INK_RED && EscapeMain.getChoiceItem() != CustomSaveData.HAVE_ITEM.INK_BLACK)
        {
            // With no ink selected the tap only names the color, and the win check below is
            // skipped.
            if (roseColor[_roseNum])
            {
                EscapeMain.textUpdate("黒いバラだ。");
            }
            else
            {
                EscapeMain.textUpdate("赤いバラだ。");
            }
            return;
            //持っているインクで処理分ける.
        }
        else if(EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.INK_RED)
        {
            roseColor[_roseNum] = false;
            refreshStage();
            EscapeMain.textUpdate("バラを赤く塗ろう。");
        }
        else if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.INK_BLACK)
        {
            roseColor[_roseNum] = true;
            refreshStage();
            EscapeMain.textUpdate("バラを黒く塗ろう。");
        }

        //最後まで処理できたら終わり。
        for (int i = 0; i < roseColor.Length; i++)
        {
            if (roseColor[0] != roseColor[i])
            {
                return;
            }
        }
        StartCoroutine(EscapeMain.Talk("EP3_最後", () =>
        {
            AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
            // Black roses load "3章黒" and red ones load "3章赤", overriding whatever NextNovelTitle
            // was set to in the inspector.
            if (roseColor[0])
            {
                NextNovelTitle = "3章黒";
                MoveToNovelScene();
            }
            else
            {
                NextNovelTitle = "3章赤";
                MoveToNovelScene();
            }
        }));

    }

    public void OnTouchInkRed()
    {
        // Ink is offered only when EscapeMain.SearchItem(HAVE_ITEM.NONE) returns true, and the
        // flag is saved only if ItemGet succeeds.
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("EP3_赤ペンキ", () =>
            {
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.Ink_red]))
                {
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                    SaveFlags(CustomSaveData.EP3_FLAGS.IS_GET_INK_RED, true);
                    refreshStage();
                    EscapeMain.textUpdate("赤いペンキを手に入れた！");
                }
            }));
        }
    }

    public void OnTouchInkBlack()
    {
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("EP3_黒ペンキ", () =>
            {
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.Ink_black]))
                {
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                    SaveFlags(CustomSaveData.EP3_FLAGS.IS_GET_INK_BLACK, true);
                    refreshStage();
                    EscapeMain.textUpdate("黒いペンキを手に入れた！");
                }
            }));
        }
    }
    public void BigItemTouchListener()
    {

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
    /// Returns "ep3hint1" whatever the progress.
    /// </summary>
    public string GetHintString()
    {
        string hintString = "ep3hint1";
        return hintString;
    }

    public void SaveFlags(CustomSaveData.EP3_FLAGS _flagID, bool _flag)
    {
        saveObject.ep3_flags[(int)_flagID] = _flag;
        SaveManager.Instance.WriteSaveData();
    }

    public bool GetFlags(CustomSaveData.EP3_FLAGS _flagID)
    {
        return saveObject.ep3_flags[(int)_flagID];
    }

    /// <summary>
    /// Clears the inventory and ink flags only; the rose colors are not part of the save data and
    /// are re-randomized on the next Start.
    /// </summary>
    public void resetAllFlags()
    {
        EscapeMain.resetHaveItem();
        for (int i = 0; i < saveObject.ep3_flags.Length; i++)
        {
            saveObject.ep3_flags[i] = false;
        }
        SaveManager.Instance.WriteSaveData();
    }

    public void MoveToNovelScene()
    {
        resetAllFlags();
        transform.root.gameObject.GetComponent<GameScene>().LoadNovelScene(NextNovelTitle);
    }
}
