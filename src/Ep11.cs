/*
 * Runs one escape-room stage in which each touch handler shows a zoomed image and text through the
 * shared EscapeMain, while progress lives in the saved ep11_flags array that SaveFlags and
 * GetFlags read and write. Start registers the stage's four items with EscapeMain, then calls
 * refreshStage so pickups already recorded in the save stay hidden. Progress runs in a chain:
 * combine the grip and tip into a driver, use it on the post screws, take the memo, solve the box
 * letters, then solve the door letters. Solving the door clears every stage flag and held item,
 * then loads the next novel scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Ep11 : MonoBehaviour
{
    private SaveManager saveManager;
    private CustomSaveData saveObject;

    public GameObject EscapeObjectPrefab;
    private EscapeMain EscapeMain;

    public GameObject backGroundPanel;
    public GameObject backGroundImage;

    /// <summary>
    /// Letter wheel shared by the box and door buttons; each button stores an index into these 14
    /// entries.
    /// </summary>
    private string[] kakudaiABC = { "A", "B", "C", "I", "K", "L", "O", "P", "Q", "R", "T", "U", "W", "Z" };
    private string[] kakudaiABC2 = { "L", "P", "W"};

    public GameObject driver_grip;

    public GameObject kakudaiBox;
    public GameObject[] kakudaiBox_Btn;
    /// <summary>
    /// Current letter index for each of the three box buttons; it starts at 0 because int arrays
    /// default to zero, and it is never saved.
    /// </summary>
    private int[] kakudaiBoxNum = new int[3];
    public Text[] kakudaiBoxText;
    public GameObject kakudaiBoxOpen;

    public GameObject kakudaiKadan;
    public GameObject kakudaiKadan_grip;

    public GameObject kakudaiPost;
    public GameObject kakudaiPost_Open;
    public GameObject kakudaiPost_memo;

    public GameObject kakudaiDoor;
    public GameObject[] kakudaiDoor_Btn;
    /// <summary>
    /// Same letter-index scheme for the six door buttons.
    /// </summary>
    private int[] kakudaiDoorNum = new int[6];
    public Text[] kakudaiDoorText;

    public GameObject kakudaiMilkBox;
    public GameObject kakudaiMilkBox_Open;
    public GameObject kakudaiMilkBox_driversaki;

    public Sprite Item_DriverGrip;
    public Sprite Item_DriverSaki;
    public Sprite Item_Driver;
    public Sprite Item_Memo;

    /// <summary>
    /// Sized by itemEnum.END (4 slots) and indexed by itemEnum, so the enum order must match the
    /// assignments in Start.
    /// </summary>
    public EscapeMain.ItemConfig[] itemConfig = new EscapeMain.ItemConfig[(int)itemEnum.END];
    private enum itemEnum { DRIVER_GRIP, DRIVER_SAKI, DRIVER, MEMO, END };

    //次のノベルのタイトル
    public string NextNovelTitle;

    public GameObject TitleImage;
    public Sprite TitleSprite;

    /// <summary>
    /// Intro-talk toggles live only in memory, so a fresh instance plays each first-touch talk
    /// again even when the save has progressed.
    /// </summary>
    bool boxFirst       = true;
    bool kadanFirst     = true;
    bool postFirst      = true;
    bool doorFirst      = true;
    bool milkboxFirst   = true;

    // Use this for initialization
    void Start()
    {
        TitleImage.GetComponent<Image>().sprite = TitleSprite;
        EscapeMain = EscapeObjectPrefab.GetComponent<EscapeMain>();

        Debug.Log("Ep11");
        saveManager = SaveManager.Instance;
        saveObject  = saveManager.GetSaveData();

		// These configs tie each sprite and description to its saved HAVE_ITEM id; EscapeMain
		// receives the whole array on the next line.
		itemConfig[(int)itemEnum.DRIVER_GRIP] = new EscapeMain.ItemConfig(Item_DriverGrip, "ドライバーの持ち手だ。", CustomSaveData.HAVE_ITEM.ED1_DRIVER_GRIP);
		itemConfig[(int)itemEnum.DRIVER_SAKI] = new EscapeMain.ItemConfig(Item_DriverSaki, "ドライバーの先だね。\nこれだけじゃ使えないや。", CustomSaveData.HAVE_ITEM.ED1_DRIVER_SAKI);
		itemConfig[(int)itemEnum.DRIVER] = new EscapeMain.ItemConfig(Item_Driver, "ドライバーだ。\nこれなら使えるね。", CustomSaveData.HAVE_ITEM.ED1_DRIVER);
		itemConfig[(int)itemEnum.MEMO] = new EscapeMain.ItemConfig(Item_Memo, "メモだ。\n何か書いてあるね。", CustomSaveData.HAVE_ITEM.ED1_MEMO);
        EscapeMain.SetItemConfig(itemConfig);

        refreshStage();

        AudioManager.Instance.PlayBGM(AUDIO.BGM_ENDLESSNIGHTMARE, 0.9f); // 無限の悪夢
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void refreshStage(){

        // Grip pickup has two objects, the scene grip and the one in the flowerbed zoom, so both
        // are hidden together.
        if (GetFlags(CustomSaveData.EP11_FLAGS.IS_GET_DRIVER_GRIP))
        {
            driver_grip.SetActive(false);
            kakudaiKadan_grip.SetActive(false);
        }

        if(GetFlags(CustomSaveData.EP11_FLAGS.IS_GET_DRIVER_SAKI))
            kakudaiMilkBox_driversaki.SetActive(false);

        if (GetFlags(CustomSaveData.EP11_FLAGS.IS_GET_MEMO))
            kakudaiPost_memo.SetActive(false);

        // Runs after every flag-driven hide, so the inventory view matches the same save state.
        EscapeMain.RefreshItemView();
    }


    public void OnTouchBox()
    {
        // Once the box flag is set, the handler skips the button view and shows the open box.
        if (GetFlags(CustomSaveData.EP11_FLAGS.IS_OPEN_BOX))
        {
            EscapeMain.ShowKakudaiImage(kakudaiBoxOpen);
        }
        else if(boxFirst)
        {
            StartCoroutine(EscapeMain.Talk("ED1_箱", () => {
                EscapeMain.ShowKakudaiImage(kakudaiBox);
                EscapeMain.textUpdate("箱にボタンがついているね。");
                boxFirst = false;
            }));
        }
        else
        {
            EscapeMain.ShowKakudaiImage(kakudaiBox);
            EscapeMain.textUpdate("箱にボタンがついているね。");
        }
    }


    public void OnTouchBox_Btn(int _btnNum)
    {
        AudioManager.Instance.PlaySE(AUDIO.SE_KACHI, 0f);
        // Each press advances by one and wraps with the modulo: index 13 plus one is 14, and 14 %
        // 14 gives 0, back to the first letter.
        kakudaiBoxNum[_btnNum]   = ((kakudaiBoxNum[_btnNum]+1) % kakudaiABC.Length);
        kakudaiBoxText[_btnNum].text = kakudaiABC[kakudaiBoxNum[_btnNum]];

        // Letters still rotate before the memo is taken, but the combination is only checked once
        // the memo flag is set.
        if (!GetFlags(CustomSaveData.EP11_FLAGS.IS_GET_MEMO))
            return;

        // Values are indices into kakudaiABC, compared position by position with kakudaiBoxNum.
        int[] answer = {1,3,4};

        for (int i = 0; i < 3; i++)
        {
            if (answer[i] != kakudaiBoxNum[i])
            {
                return;
            }
        }

        // Disabling the Button components stops further presses from changing letters after a
        // solve.
        foreach (GameObject Btn in kakudaiBox_Btn)
            Btn.GetComponent<Button>().enabled = false;

        // The flag is written at once, while the talk and open image wait for the 1-second DOTween
        // delay.
        SaveFlags(CustomSaveData.EP11_FLAGS.IS_OPEN_BOX, true);
        DOVirtual.DelayedCall(1.0f, () => 
        {
            StartCoroutine(EscapeMain.Talk("ED1_箱あけ", () => {
                AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0f);
                EscapeMain.ShowKakudaiImage(kakudaiBoxOpen);
            }));
        });
    }


    public void OnTouchKadan()
    {
        if (kadanFirst)
        {
            StartCoroutine(EscapeMain.Talk("ED1_花壇", () => {
                EscapeMain.ShowKakudaiImage(kakudaiKadan);
                EscapeMain.textUpdate("花壇にチューリップが咲いているね。\n左から青、白、ピンクだ。");
                kadanFirst = false;
            }));
        }
        else
        {
            EscapeMain.ShowKakudaiImage(kakudaiKadan);
            EscapeMain.textUpdate("花壇にチューリップが咲いているね。\n左から青、白、ピンクだ。");
        }
    }


    public void OnTouchGrip()
    {
        // Pickup only starts when EscapeMain.SearchItem reports the NONE item. The flag, save and
        // refreshStage run inside the callback given to Talk.
        if( EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE) )
        {
            StartCoroutine(EscapeMain.Talk("ED1_グリップ", () => {
                EscapeMain.ItemGet(itemConfig[(int)itemEnum.DRIVER_GRIP], true);
                AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0f);
                SaveFlags(CustomSaveData.EP11_FLAGS.IS_GET_DRIVER_GRIP, true);
                refreshStage();
            }));
        }
    }


    public void OnTouchPost()
    {
        // When the post is open, the text depends on whether the memo has already been taken.
        if (GetFlags(CustomSaveData.EP11_FLAGS.IS_OPEN_POST))
        {
            EscapeMain.ShowKakudaiImage(kakudaiPost_Open);
            if(GetFlags(CustomSaveData.EP11_FLAGS.IS_GET_MEMO))
                EscapeMain.textUpdate("あれ？　奥になにか書いてあるね。");
            else
                EscapeMain.textUpdate("中に何かあるみたい。");
        }
        else if (postFirst)
        {
            StartCoroutine(EscapeMain.Talk("ED1_郵便ポスト", () => {
                EscapeMain.ShowKakudaiImage(kakudaiPost);
                EscapeMain.textUpdate("蓋がネジで止められているね。");
                postFirst = false;
            }));
        }
        else
        {
            EscapeMain.ShowKakudaiImage(kakudaiPost);
            EscapeMain.textUpdate("蓋がネジで止められているね。");
        }
    }


    public void OnTouchNeji()
    {
        // Only the currently chosen item counts. The driver is consumed and the post flag is saved
        // inside the Talk callback.
        if(EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.ED1_DRIVER)
        {
            StartCoroutine(EscapeMain.Talk("ED1_ネジをつかう", () => {
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.ED1_DRIVER);
                AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0f);
                SaveFlags(CustomSaveData.EP11_FLAGS.IS_OPEN_POST, true);
                refreshStage();
                EscapeMain.ShowKakudaiImage(kakudaiPost_Open);
            }));
        }
    }

    public void OnTouchMemo()
    {
        if (EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
        {
            StartCoroutine(EscapeMain.Talk("ED1_メモ", () => {
                EscapeMain.ItemGet(itemConfig[(int)itemEnum.MEMO], true);
                AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0f);
                SaveFlags(CustomSaveData.EP11_FLAGS.IS_GET_MEMO, true);
                refreshStage();
            }));
        }
    }


    public void OnTouchDoor()
    {
        // Once the door flag is set, touches are ignored, so the lock view cannot reopen during
        // the delayed exit.
        if (GetFlags(CustomSaveData.EP11_FLAGS.IS_OPEN_DOOR))
            return;

        if (doorFirst)
        {
            StartCoroutine(EscapeMain.Talk("ED1_ドア", () => {
                EscapeMain.ShowKakudaiImage(kakudaiDoor);
                EscapeMain.textUpdate("ドアに鍵がかかっているね。");
                doorFirst = false;
            }));
        }
        else
        {
            EscapeMain.ShowKakudaiImage(kakudaiDoor);
            EscapeMain.textUpdate("ドアに鍵がかかっているね。");
        }
    }


    public void OnTouchDoorBtn(int _btnNum)
    {
        AudioManager.Instance.PlaySE(AUDIO.SE_KACHI, 0f);
        // Uses the same wrap-around rule as the box buttons over the same 14-letter wheel.
        kakudaiDoorNum[_btnNum]   = ((kakudaiDoorNum[_btnNum]+1) % kakudaiABC.Length);
        kakudaiDoorText[_btnNum].text = kakudaiABC[kakudaiDoorNum[_btnNum]];

        // The door combination is only checked after the box has been opened.
        if (!GetFlags(CustomSaveData.EP11_FLAGS.IS_OPEN_BOX))
            return;

        // Six indices into kakudaiABC, one per door button, all of which must match.
        int[] answer = {9,0,1,1,3,10};
        for(int i=0;i<6;i++)
        {
            if(answer[i] != kakudaiDoorNum[i])
            {
                return;
            }
        }

        foreach(GameObject Btn in kakudaiDoor_Btn)
            Btn.GetComponent<Button>().enabled = false;

        // The door flag is saved before the delayed exit, then closeKakudaiImage runs before the
        // final talk. MoveToNovelScene runs from that talk's callback.
        SaveFlags(CustomSaveData.EP11_FLAGS.IS_OPEN_DOOR, true);
        DOVirtual.DelayedCall(1.0f, () => 
        {
            AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0f);
            EscapeMain.closeKakudaiImage();
            StartCoroutine(EscapeMain.Talk("ED1_ドアあけ", () => {
                MoveToNovelScene();
            }));
        });
    }


    public void OnTouchMilkBox()
    {
        EscapeMain.ShowKakudaiImage(kakudaiMilkBox);
        EscapeMain.textUpdate("牛乳箱だね。\n牛乳は届いているかな？");
    }


    /// <summary>
    /// The text depends on whether the driver tip has been taken from the open milk box.
    /// </summary>
    public void OnTouchKakudaiMilkBox()
    {
        EscapeMain.ShowKakudaiImage(kakudaiMilkBox_Open);
        if (GetFlags(CustomSaveData.EP11_FLAGS.IS_GET_DRIVER_SAKI))
            EscapeMain.textUpdate("あれ？　底になにか書いてるぞ？");
        else
            EscapeMain.textUpdate("何か入ってるみたい。");
    }


    public void OnTouchMilkBox_driversaki()
    {
        if( EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE) )
        {
            StartCoroutine(EscapeMain.Talk("ED1_ドライバーの先", () => {
                EscapeMain.ItemGet(itemConfig[(int)itemEnum.DRIVER_SAKI], true);
                AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0f);
                SaveFlags(CustomSaveData.EP11_FLAGS.IS_GET_DRIVER_SAKI, true);
                refreshStage();
            }));
        }
    }


	/// <summary>
	/// Two mirrored checks let the merge work from either side: enlarged grip with the tip chosen,
	/// or enlarged tip with the grip chosen. Each deletes both parts and grants the DRIVER config.
	/// </summary>
	public void BigItemTouchListener()
	{
		if(EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.ED1_DRIVER_GRIP && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.ED1_DRIVER_SAKI)
		{
            StartCoroutine(EscapeMain.Talk("ED1_ドライバー合体", () => {
                AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0f);
                SaveFlags(CustomSaveData.EP11_FLAGS.IS_GET_DRIVER, true);
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.ED1_DRIVER_GRIP);
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.ED1_DRIVER_SAKI);
                EscapeMain.ItemGet(itemConfig[(int)itemEnum.DRIVER], true);
                EscapeMain.textUpdate("ドライバーを組み合わせたぞ！");
            }));
		}

		if(EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.ED1_DRIVER_SAKI && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.ED1_DRIVER_GRIP)
		{
            StartCoroutine(EscapeMain.Talk("ED1_ドライバー合体", () => {
                AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0f);
                SaveFlags(CustomSaveData.EP11_FLAGS.IS_GET_DRIVER, true);
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.ED1_DRIVER_GRIP);
                EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.ED1_DRIVER_SAKI);
                EscapeMain.ItemGet(itemConfig[(int)itemEnum.DRIVER], true);
                EscapeMain.textUpdate("ドライバーを組み合わせたぞ！");
            }));
		}
	}


	public void OnTapHintBtn()
	{
		string hint = GetHintString ();
		// Looks up GameScene on the root of this object's hierarchy and passes it the hint key
		// chosen by GetHintString.
		gameObject.transform.root.gameObject.GetComponent<GameScene>().ShowRewardVideo(hint);
	}


	/// <summary>
	/// Walks the progression in order and returns the key for the first unmet flag. For example,
	/// with grip and tip taken but not merged, it returns the third hint. When every flag is set,
	/// the initial "test" value is returned.
	/// </summary>
	public string GetHintString()
	{
		string hint = "test";

        if (!GetFlags(CustomSaveData.EP11_FLAGS.IS_GET_DRIVER_GRIP))
        {
            hint = "ED1_ヒント1";
        }
        else if (!GetFlags(CustomSaveData.EP11_FLAGS.IS_GET_DRIVER_SAKI))
        {
            hint = "ED1_ヒント2";
        }
        else if (!GetFlags(CustomSaveData.EP11_FLAGS.IS_GET_DRIVER))
        {
            hint = "ED1_ヒント3";
        }
        else if (!GetFlags(CustomSaveData.EP11_FLAGS.IS_OPEN_POST))
        {
            hint = "ED1_ヒント4";
        }
        else if (!GetFlags(CustomSaveData.EP11_FLAGS.IS_OPEN_BOX))
        {
            hint = "ED1_ヒント5";
        }
        else if (!GetFlags(CustomSaveData.EP11_FLAGS.IS_OPEN_DOOR))
        {
            hint = "ED1_ヒント6";
        }

		return hint;
	}

    /// <summary>
    /// Every flag change writes the whole save through SaveManager at once, so progress survives
    /// leaving the scene.
    /// </summary>
    public void SaveFlags(CustomSaveData.EP11_FLAGS _flagID, bool _flag)
	{
		saveObject.ep11_flags[(int)_flagID] = _flag;
		SaveManager.Instance.WriteSaveData();
	}

	/// <summary>
	/// Reads straight from the cached save object fetched in Start, so it must not run before
	/// Start.
	/// </summary>
	public bool GetFlags(CustomSaveData.EP11_FLAGS _flagID)
	{
		return saveObject.ep11_flags[(int)_flagID];
	}

    /// <summary>
    /// Clears held items and every entry of ep11_flags, then writes the save, so this stage's
    /// progress is wiped.
    /// </summary>
    public void resetAllFlags()
    {
        EscapeMain.resetHaveItem();
        for (int i=0;i<saveObject.ep11_flags.Length;i++)
            saveObject.ep11_flags[i] = false;
		SaveManager.Instance.WriteSaveData();
    }


    /// <summary>
    /// Flags are reset before the scene change, so the next visit to this stage starts from the
    /// beginning.
    /// </summary>
    public void MoveToNovelScene()
	{
        resetAllFlags();
		transform.root.gameObject.GetComponent<GameScene>().LoadNovelScene(NextNovelTitle);
	}
}
