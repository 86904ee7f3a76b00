/*
 * Runs one escape-room stage. Start registers the two key items with EscapeMain and hides key
 * buttons that were already collected; the touch handlers then show close-up images and messages
 * through EscapeMain. Progress is kept in saveObject.ep1_flags, read through GetFlags and written
 * through SaveFlags, which saves to storage on each change. Solving the four-digit right box opens
 * it to show the small key. Using that key on the small door lets the left colour puzzle open,
 * which holds the heart key. Using the heart key on the heart door clears every flag and loads the
 * next novel scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Ep1 : MonoBehaviour
{
    [SerializeField] public GameObject kakudaiBox;
    [SerializeField] public GameObject kakudaiBox_OPEN;
    [SerializeField] public GameObject kakudaiDoor1;
    [SerializeField] public GameObject kakudaiDoor2;
    [SerializeField] public GameObject kakudaiDoor3;
    [SerializeField] public GameObject kakudaiDoor4;
    [SerializeField] public GameObject kakudaiDoor5;
    [SerializeField] public GameObject kakudaiHeartDoor;
    [SerializeField] public GameObject kakudaiLeftBox;
    [SerializeField] public GameObject kakudaiLeftBox_OPEN;
    [SerializeField] public GameObject kakudaiSmallDoor;
    [SerializeField] public GameObject kakudaiSmallDoor_OPEN;
    [SerializeField] public GameObject kakudaiWindow;

    [SerializeField] public GameObject Button_kakudaiBox_SmallDoor_KEY;
    [SerializeField] public GameObject Button_kakudaiLeftBox_HeartDoor_KEY;

    [SerializeField] public Sprite SmallKey;
    [SerializeField] public Sprite heartKey;

    [SerializeField] public GameObject[] leftBoxButton;
    [SerializeField] public GameObject[] box1Button;
    [SerializeField] public Sprite leftButtonWhite;
    [SerializeField] public Sprite leftButtonPink;
    [SerializeField] public Sprite leftButtonBlue;

    /// <summary>
    /// Current colour index of each left-box button, where 0 is white, 1 is blue and 2 is pink (see
    /// touchLeftBoxButton). All start at 0 and are never saved, so a reload resets the buttons to
    /// white.
    /// </summary>
    [HideInInspector] private int[] leftBtnNum = new int[3];
    /// <summary>
    /// Target colour per left button, read by index: white, pink, blue.
    /// </summary>
    [HideInInspector] private int[] leftBtnAns = new int[] { 0, 2, 1 };

    /// <summary>
    /// Current digit (0–9) on each right-box button. All start at 0 and are never saved.
    /// </summary>
    [HideInInspector] private int[] rightBtnNum = new int[4];
    [HideInInspector] private int[] rightBtnAns = new int[] { 8, 9, 1, 0 };
    [SerializeField] public string NextNovelTitle;

    [SerializeField] public GameObject TitleImage;
    [SerializeField] public Sprite TitleSprite;

    SaveManager saveManager;
    CustomSaveData saveObject;

    enum itemEnum
    {
        SMALLKEY,
        HEARTKEY,
        END
    }
    [SerializeField] public GameObject EscapeObjectPrefab;

    [SerializeField] public GameObject backGroundPanel;
    [SerializeField] public GameObject backGroundImage;

    /// <summary>
    /// Indexed by itemEnum; END has the value 2, which sizes the array to exactly the two keys.
    /// </summary>
    public EscapeMain.ItemConfig[] itemConfig = new EscapeMain.ItemConfig[(int)itemEnum.END];

    private EscapeMain EscapeMain;

    // Start is called before the first frame update
    void Start()
    {
        // Order matters here: EscapeMain and saveObject must be assigned before refreshStage runs,
        // because it reads flags through GetFlags and calls EscapeMain.RefreshItemView.
        TitleImage.GetComponent<UnityEngine.UI.Image>().sprite = TitleSprite;

        EscapeMain = EscapeObjectPrefab.GetComponent<EscapeMain>();
        Debug.Log("Ep1");

        saveManager = SaveManager.Instance;
        saveObject = saveManager.GetSaveData();

        itemConfig[(int)itemEnum.SMALLKEY] = new EscapeMain.ItemConfig(SmallKey, "銀色のカギだ。\nどこに使うんだろう。", CustomSaveData.HAVE_ITEM.SMALLDOOR_KEY);
        itemConfig[(int)itemEnum.HEARTKEY] = new EscapeMain.ItemConfig(heartKey, "ハートの模様のカギだ。\nどこに使うんだろう。", CustomSaveData.HAVE_ITEM.HEART_DOOR_KEY);

        EscapeMain.SetItemConfig(itemConfig);


        //セーブデータ
        refreshStage();
        AudioManager.Instance.PlayBGM(AUDIO.BGM_CLOSEDOOR_EP1, 0.9f);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void refreshStage()
    {
        // Hides key pickup buttons whose key is already recorded as taken, so a reloaded stage
        // does not offer the same key twice.
        if (GetFlags(CustomSaveData.EP1_FLAGS.IS_GET_SMALLDOOR_KEY))
        {
            Button_kakudaiBox_SmallDoor_KEY.SetActive(false);
        }
        if (GetFlags(CustomSaveData.EP1_FLAGS.IS_GET_HEARTDOOR_KEY))
        {
            Button_kakudaiLeftBox_HeartDoor_KEY.SetActive(false);
        }
        EscapeMain.RefreshItemView();
    }
    public void touchKakudaiBox1()
    {
        // Chooses the open or closed close-up from the saved flag. The same method is called again
        // after the puzzle is solved, so the open view appears.
        if (saveObject.ep1_flags[(int)CustomSaveData.EP1_FLAGS.IS_OPEN_RIGHT_BOX])
        {
            EscapeMain.ShowKakudaiImage(kakudaiBox_OPEN);
            if (GetFlags(CustomSaveData.EP1_FLAGS.IS_GET_SMALLDOOR_KEY))
            {
                Button_kakudaiBox_SmallDoor_KEY.SetActive(false);
                EscapeMain.textUpdate("もうなにもないね。");

            } else
            {
                EscapeMain.textUpdate("中にあにかある！");

            }
        } else
        {
            EscapeMain.ShowKakudaiImage(kakudaiBox);
            EscapeMain.textUpdate("箱にボタンがついている。");
        }
    }

    public void touchRightBoxButton(int _btnNum)
    {
        AudioManager.Instance.PlaySE(AUDIO.SE_KACHI);

        // Wraps from 9 back to 0. For example, pressing button 0 nine times from 0 shows 9, and a
        // tenth press shows 0.
        rightBtnNum[_btnNum] = (rightBtnNum[_btnNum] + 1) % 10;
        box1Button[_btnNum].transform.Find("Text").gameObject.GetComponent<Text>().text = rightBtnNum[_btnNum].ToString();
        // All four digits must equal 8, 9, 1, 0 at the same time. The first mismatch ends the
        // check, and nothing else happens.
        for (int i = 0; i < 4; i++)
        {
            if (rightBtnNum[i] != rightBtnAns[i])
            {
                return;
            }
        }
        for (int i = 0; i < 4; i++)
        {
            // Turning off the Button components freezes the solved combination. The flag is saved
            // right away, before the delayed effect runs.
            box1Button[i].GetComponent<Button>().enabled = false;
        }
        SaveFlags(CustomSaveData.EP1_FLAGS.IS_OPEN_RIGHT_BOX, true);

        // After one second the box close-up is shown again, and touchKakudaiBox1 now takes its
        // open branch. The textUpdate that follows replaces the message it set.
        DOVirtual.DelayedCall(1.0f, () =>
        {
            AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);

            touchKakudaiBox1();

            EscapeMain.textUpdate("箱が開いたぞ！");
        });
    }

    public void smallKeyGet()
    {
        // The pickup goes ahead only when SearchItem(NONE) is true. Talk runs as a coroutine and
        // calls the callback afterwards. The flag and button are updated only when ItemGet returns
        // true.
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("銀色の鍵", () =>
            {
                if (EscapeMain.ItemGet(itemConfig[(int)itemEnum.SMALLKEY]))
                {
                    AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
                    SaveFlags(CustomSaveData.EP1_FLAGS.IS_GET_SMALLDOOR_KEY, true);
                    Button_kakudaiBox_SmallDoor_KEY.SetActive(false);

                    EscapeMain.textUpdate("銀色のカギを手に入れた！");
                }
            }));

        }
    }

    public void touchKakudaiDoor1()
    {
        EscapeMain.ShowKakudaiImage(kakudaiDoor1);
        EscapeMain.textUpdate("このマークと数字は何か意味があるのかな？");
    }

    public void touchKakudaiDoor2()
    {
        EscapeMain.ShowKakudaiImage(kakudaiDoor2);
        EscapeMain.textUpdate("丸い円のマークと数字の8？");
    }
    public void touchKakudaiDoor3()
    {
        EscapeMain.ShowKakudaiImage(kakudaiDoor3);
        EscapeMain.textUpdate("これは三角のマークと数字の1？");
    }
    public void touchKakudaiDoor4()
    {
        EscapeMain.ShowKakudaiImage(kakudaiDoor4);
        EscapeMain.textUpdate("どういう意味だろう？");
    }

    public void touchKakudaiDoor5()
    {
        EscapeMain.ShowKakudaiImage(kakudaiDoor5);
        EscapeMain.textUpdate("このドアのマークだけ他のと違うような・・・。");
    }

    public void touchKakudaiHeartDoor()
    {
        // Once the heart key has been used, touching the door does nothing.
        if (GetFlags(CustomSaveData.EP1_FLAGS.IS_USE_HEARTDOOR_KEY))
        {
        } else
        {
            EscapeMain.ShowKakudaiImage(kakudaiHeartDoor);
            EscapeMain.textUpdate("カギがかかってる・・・。");
        }
    }
    public void touchKakudaiHeartDoorHole()
    {
        // Needs SearchItem(NONE) to be true and the heart key to be the selected item. The
        // callback removes the key, saves the flag, and one second later leaves the stage through
        // MoveToNovelScene.
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE) && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.HEART_DOOR_KEY)
        {
            StartCoroutine(EscapeMain.Talk("ハートの扉の鍵", () =>
            {
                AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);

                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.HEART_DOOR_KEY);
                SaveFlags(CustomSaveData.EP1_FLAGS.IS_USE_HEARTDOOR_KEY, true);
                EscapeMain.textUpdate("カギがあいたよ！");
                DOVirtual.DelayedCall(1.0f, () =>
                {
                    MoveToNovelScene();

                });
            }));
        }
    }

    public void touchKakudaiLeftBox()
    {
        if (saveObject.ep1_flags[(int)CustomSaveData.EP1_FLAGS.IS_OPEN_LEFT_BOX])
        {
            EscapeMain.ShowKakudaiImage(kakudaiLeftBox_OPEN);
            if (GetFlags(CustomSaveData.EP1_FLAGS.IS_GET_HEARTDOOR_KEY))
            {
                EscapeMain.textUpdate("もうなにもないね。");

            }
            else
            {
                EscapeMain.textUpdate("なにか入ってる！");

            }
        }
        else
        {
            EscapeMain.ShowKakudaiImage(kakudaiLeftBox);
            EscapeMain.textUpdate("色が変わるボタンがついてるね。");
        }
    }

    public void touchLeftBoxButton(int _btnNum)
    {
        AudioManager.Instance.PlaySE(AUDIO.SE_KACHI);

        // Steps through the colours 0→1→2→0, shown as white → blue → pink → white.
        leftBtnNum[_btnNum] = (leftBtnNum[_btnNum] + 1) % 3;
        switch (leftBtnNum[_btnNum])
        {
            case 0:
                leftBoxButton[_btnNum].GetComponent<Image>().sprite = leftButtonWhite;
                break;

            case 1:
                leftBoxButton[_btnNum].GetComponent<Image>().sprite = leftButtonBlue;
                break;

            case 2:
                leftBoxButton[_btnNum].GetComponent<Image>().sprite = leftButtonPink;
                break;

            default:
                break;
        }
        // The colour change always shows, but the answer is checked only once the small door is
        // unlocked. A correct pattern set before that point opens the box only on the next press
        // made after unlocking.
        if (!GetFlags(CustomSaveData.EP1_FLAGS.IS_USE_SMALLDOOR_KEY)) return;

        Debug.Log(leftBtnNum[_btnNum]);
        Debug.Log(leftBtnAns[_btnNum]);
        for (int i = 0; i < 3; i++)
        {
            if (leftBtnNum[i] != leftBtnAns[i])
            {
                return;
            }
        }
        for (int i = 0; i < 3; i++)
        {
            leftBoxButton[i].GetComponent<Button>().enabled = false;
        }
        SaveFlags(CustomSaveData.EP1_FLAGS.IS_OPEN_LEFT_BOX, true);

        DOVirtual.DelayedCall(1.0f, () =>
        {
            AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);

            touchKakudaiLeftBox();

            EscapeMain.textUpdate("箱が開いたぞ！");
        });
    }

    public void heartKeyGet()
    {
        // Same flow as smallKeyGet. Here the flag is saved and the button hidden right after
        // ItemGet, without checking its result.
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("ハートの鍵", () =>
            {
                EscapeMain.ItemGet(itemConfig[(int)itemEnum.HEARTKEY]);

                AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);

                SaveFlags(CustomSaveData.EP1_FLAGS.IS_GET_HEARTDOOR_KEY, true);
                Button_kakudaiLeftBox_HeartDoor_KEY.SetActive(false);

                EscapeMain.textUpdate("ハートの模様の扉を手に入れた！");
            }));
        }
    }

    public void touchKakudaiSmallDoor()
    {
        EscapeMain.ShowKakudaiImage(kakudaiSmallDoor);
        if(!GetFlags(CustomSaveData.EP1_FLAGS.IS_USE_SMALLDOOR_KEY))
            EscapeMain.textUpdate("小さいドアだ。\nカギがかかってる。");
        else
            EscapeMain.textUpdate("小さいドアだ。");
    }

    public void touchKakudaiSmallDoorKeyHole()
    {
        // After the small key has been used, the open close-up is shown. Before that, the lock
        // reacts only when the small key is the selected item; any other choice does nothing.
        if (GetFlags(CustomSaveData.EP1_FLAGS.IS_USE_SMALLDOOR_KEY))
        {
            EscapeMain.ShowKakudaiImage(kakudaiSmallDoor_OPEN);
            EscapeMain.textUpdate("扉は開いたけど、ここからは出られないね。");
        } else
        {
            if (EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.SMALLDOOR_KEY)
            {
                StartCoroutine(EscapeMain.Talk("小さい扉の鍵", () =>
                {
                    AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);

                    EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.SMALLDOOR_KEY);
                    SaveFlags(CustomSaveData.EP1_FLAGS.IS_USE_SMALLDOOR_KEY, true);
                    EscapeMain.textUpdate("小さい扉の鍵が開いたよ！");
                }));

            }
        }
    }

    public void touchKakudaiWindow()
    {
        EscapeMain.ShowKakudaiImage(kakudaiWindow);
        EscapeMain.textUpdate("お花が咲いてるね。\n左から、白色、水色、ピンクだ。");
    }

    public void BigItemTouchListener()
    {
    }

    public void OnTapHintBtn()
    {
        // The root object's GameScene gets the hint key for the current step and uses it in
        // ShowRewardVideo.
        var hintKey = GetHintString();
        this.gameObject.transform.root.gameObject.GetComponent<GameScene>().ShowRewardVideo(hintKey);
    }

    public string GetHintString()
    {
        // Each branch below overwrites this default, so it is never returned.
        var str = "test";

        // Progress is checked in play order and the first unfinished step picks the hint. For
        // example, a small key that was picked up but not yet used gives ep1hint2.
        if (!GetFlags(CustomSaveData.EP1_FLAGS.IS_GET_SMALLDOOR_KEY))
        {
            str = "ep1hint1";
        } else if (!GetFlags(CustomSaveData.EP1_FLAGS.IS_USE_SMALLDOOR_KEY))
        {
            str = "ep1hint2";
        } else if (!GetFlags(CustomSaveData.EP1_FLAGS.IS_GET_HEARTDOOR_KEY))
        {
            str = "ep1hint3";
        } else
        {
            str = "ep1hint4";

        }


        return str;
    }


    #region SaveData

    /// <summary>
    /// Writes the whole save file on every call, so each flag change is stored at once.
    /// </summary>
    public void SaveFlags(CustomSaveData.EP1_FLAGS _flagID, bool _flag)
    {
        saveObject.ep1_flags[(int)_flagID] = _flag;
        SaveManager.Instance.WriteSaveData();
    }

    public bool GetFlags(CustomSaveData.EP1_FLAGS _flagID)
    {

        // Indexes by the enum's integer value. This needs saveObject, which is loaded in Start.
        return saveObject.ep1_flags[(int)_flagID];
    }

    public void resetAllFlags()
    {
        // Held items are cleared first, then every flag, and a single write saves both.
        EscapeMain.resetHaveItem();

        for (int i = 0; i < saveObject.ep1_flags.Length; i++)
        {
            saveObject.ep1_flags[i] = false;
        }
        SaveManager.Instance.WriteSaveData();
    }

    #endregion

    public void MoveToNovelScene()
    {
        // Flags are cleared before the scene changes, so playing this episode again starts from
        // the beginning.
        resetAllFlags();
        this.gameObject.transform.root.gameObject.GetComponent<GameScene>().LoadNovelScene(NextNovelTitle);
    }
}
