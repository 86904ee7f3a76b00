/*
 * Runs one escape-room stage on top of a shared EscapeReal controller, which shows zoom views,
 * talks and the inventory. Start builds the item table, hands it to the controller and calls
 * refreshStage to rebuild the room from saved flags. Touch handlers then show zoom images, grant
 * items and check three dial locks. All lasting progress is kept as booleans in
 * saveObject.ep12_flags through SaveFlags and GetFlags, and each write is saved at once. The locks
 * are chained: the pencil rubbed on the memo unlocks the pencase dials, the opened pencase unlocks
 * the box dials, and opening the box leads to the clear talk and the next novel scene. Start must
 * run before any handler, because it sets saveObject and mEscapeMain.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;


public class Ep12 : MonoBehaviour {

	/// <summary>
	/// Assigned in Start; GetFlags and SaveFlags read it, so no flag access works before Start.
	/// </summary>
	private SaveManager saveManager;
	private CustomSaveData saveObject;

	public GameObject EscapeObjectPrefab;
	
	/// <summary>
	/// Taken from EscapeObjectPrefab's EscapeReal component in Start; every view, talk and
	/// inventory call goes through it.
	/// </summary>
	private EscapeReal mEscapeMain;

	public GameObject A_trump1;
	public GameObject A_trump2;
	public GameObject C_trump1;

	public GameObject dropCard1;
	public GameObject dropCard2;
	public GameObject dropPanel;
	public GameObject curtainYure;
	public Button curtainBtn;
	public GameObject kakudaiBox;
	public GameObject[] kakudaiBoxBtn;
	public GameObject[] kakudaiBoxText;
	public GameObject kakudaiBoxOpen;
	public GameObject kakudai2;
	public GameObject kakudai2sabun;
	public GameObject kakudai3;
	public GameObject kakudai3sabun;
	public GameObject kakudai5;
	public GameObject[] kakudaiShelfBtn;
	public GameObject[] kakudaiShelfText;
	public GameObject kakudai6;
	public GameObject kakudai6sabun;
	public GameObject kakudai7;
	public GameObject kakudai8;
	public GameObject kakudai8sabun;
	public GameObject kakudai9;
	public GameObject kakudai9sabun;
	public GameObject kakudai10;
	public GameObject kakudai10sabun;
	public GameObject kakudai11;
	public GameObject kakudai11makuraUP;
	public GameObject kakudai11sabun;
	public GameObject kakudai12;
	public GameObject kakudai13;
	public GameObject pencaseBtn;
	public GameObject[] pencaseKakudaiBtn;
	public GameObject[] pencaseKakudaiText;

	public Sprite itemTrump1;
	public Sprite itemTrump2;
	public Sprite itemTrump3;
	public Sprite itemTrump4;
	public Sprite itemPen;
	public Sprite itemPencase;
	public Sprite itemPencase2;
	public Sprite itemPencase3;
	public Sprite itemMemo1;
	public Sprite itemMemo2;
	public string NextNovelTitle;


	public GameObject TitleImage;
	public Sprite TitleSprite;


	/// <summary>
	/// Kept only in memory, so the box intro talk plays once each time the scene loads, not once
	/// per save.
	/// </summary>
	private bool firstBox = false;
	private bool makuraUp = false;
	/// <summary>
	/// Six box dials, each an index 0–8 into boxText; the solution {7,8,4,6,5,4} reads O, P, E, N,
	/// M, E.
	/// </summary>
	private int[] boxNum = new int[6];
	private string[] boxText = new string[9] { "A", "B", "C", "D", "E", "M", "N", "O", "P" };
	/// <summary>
	/// Four shelf dials, each an index 0–12 into shelfText; the solution {10,0,12,11} reads J, A,
	/// K, Q.
	/// </summary>
	private int[] shelfNum = new int[4];
	private string[] shelfText = new string[13] { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
	/// <summary>
	/// Four pencase digits, 0–9 each; the solution is 1, 1, 2, 6.
	/// </summary>
	private int[] pencaseNum = new int[4];

	/// <summary>
	/// Indexed by itemEnum, so its length is END (10); it is filled in Start.
	/// </summary>
	public EscapeReal.ItemConfig[] itemConfig = new EscapeReal.ItemConfig[(int)itemEnum.END];

	/// <summary>
	/// Curtain taps left before the cards drop; from 5 the count reaches -1 on the sixth tap, which
	/// triggers the drop.
	/// </summary>
	private int katenCount = 5;

	/// <summary>
	/// Both flags are reset on each scene load, like firstBox, so their intro talks play once per
	/// session.
	/// </summary>
	private bool shelfFirst = true;
	private bool pictrueFirst = true;

	/// <summary>
	/// Each member's position is its index in itemConfig, and END gives the array length, so the
	/// order must match the entries filled in Start.
	/// </summary>
	private enum itemEnum
	{
		TRUMP1,
		TRUMP2,
		TRUMP3,
		TRUMP4,
		PEN,
		PENCASE1,
		PENCASE2,
		PENCASE3,
		MEMO1,
		MEMO2,
		END
	};

	// Use this for initialization
	void Start () {
		TitleImage.GetComponent<Image>().sprite = TitleSprite;
		mEscapeMain = EscapeObjectPrefab.GetComponent<EscapeReal>();

		Debug.Log("Ep12");
		saveManager = SaveManager.Instance;
		saveObject = saveManager.GetSaveData();

		// Each entry pairs an inventory sprite, the line shown for the item and the HAVE_ITEM id
		// that EscapeReal uses to track it.
		itemConfig[(int)itemEnum.TRUMP1] = new EscapeReal.ItemConfig(itemTrump1, "ダイヤの「K」のカードだ。", CustomSaveData.HAVE_ITEM.ED2_TRUMP1);
		itemConfig[(int)itemEnum.TRUMP2] = new EscapeReal.ItemConfig(itemTrump2, "ハートの「Q」のカードだ。", CustomSaveData.HAVE_ITEM.ED2_TRUMP2);
		itemConfig[(int)itemEnum.TRUMP3] = new EscapeReal.ItemConfig(itemTrump3, "スペードの「A」のカードだ。", CustomSaveData.HAVE_ITEM.ED2_TRUMP3);
		itemConfig[(int)itemEnum.TRUMP4] = new EscapeReal.ItemConfig(itemTrump4, "クローバーの「J」のカードだ。",CustomSaveData.HAVE_ITEM.ED2_TRUMP4);
		itemConfig[(int)itemEnum.PEN] = new EscapeReal.ItemConfig(itemPen, "エンピツだ。", CustomSaveData.HAVE_ITEM.ED2_PEN);
		itemConfig[(int)itemEnum.PENCASE1] = new EscapeReal.ItemConfig(itemPencase, "アルミのペンケースだ。",CustomSaveData.HAVE_ITEM.ED2_PENCASE1);
        itemConfig[(int)itemEnum.PENCASE2] = new EscapeReal.ItemConfig(itemPencase2, "暗証番号式のカギがかかっている。", CustomSaveData.HAVE_ITEM.ED2_PENCASE2);
		itemConfig[(int)itemEnum.PENCASE3] = new EscapeReal.ItemConfig(itemPencase3, "アルミのペンケースだ。\n中に何か書いてあるね。", CustomSaveData.HAVE_ITEM.ED2_PENCASE3);
		itemConfig[(int)itemEnum.MEMO1] = new EscapeReal.ItemConfig(itemMemo1, "メモだ。\nなにも書かれていないけど、すこし窪みがあるみたい。", CustomSaveData.HAVE_ITEM.ED2_MEMO1);
		itemConfig[(int)itemEnum.MEMO2] = new EscapeReal.ItemConfig(itemMemo2, "メモだ。\n鉛筆でこすったから数字が浮かび上がっている。", CustomSaveData.HAVE_ITEM.ED2_MEMO2);
		
        // Passed only after every slot is filled, so the controller never sees an empty config.
        mEscapeMain.SetItemConfig(itemConfig);

		// Reapplies saved progress, so items taken in an earlier session stay hidden after a
		// reload.
		refreshStage();

		AudioManager.Instance.PlayBGM(AUDIO.BGM_ALICENOTHEMATRUEEND, 0.9f);
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Turns saved flags into scene state: objects whose items were taken are hidden, and the
	/// curtain button is disabled once the cards have dropped. Most branches only hide things. The
	/// two trump2 branches are exact opposites, so A_trump2 and kakudai3sabun are always set one
	/// way or the other: they are shown only when the cards have dropped and trump2 is not yet
	/// taken. It ends by asking EscapeReal to redraw the inventory.
	/// </summary>
	public void refreshStage()
	{
		if(GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP1))
		{
			kakudai2sabun.SetActive(false);
			A_trump1.SetActive(false);
		}
		if(GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP2) || !GetFlags(CustomSaveData.EP12_FLAGS.IS_DROP_TRUMP))
		{
			kakudai3sabun.SetActive(false);
			A_trump2.SetActive(false);
		}
		if(!GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP2) && GetFlags(CustomSaveData.EP12_FLAGS.IS_DROP_TRUMP))
		{
			kakudai3sabun.SetActive(true);
			A_trump2.SetActive(true);
		}
		if (GetFlags(CustomSaveData.EP12_FLAGS.IS_DROP_TRUMP))
		{
			curtainBtn.enabled = false;
		}
		if(GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP3))
		{
			kakudai10sabun.SetActive(false);
			C_trump1.SetActive(false);
		}
		if(GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_PEN))
		{
			kakudai6sabun.SetActive(false);
		}
		if(GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP4))
		{
			kakudai8sabun.SetActive(false);
		}
		if(GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_PENCASE))
		{
			kakudai9sabun.SetActive(false);
		}
		if(GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_MEMO1))
		{
			kakudai11sabun.SetActive(false);
		}
		mEscapeMain.RefreshItemView();
	}

	public void OnTouchKakudaiBoxBtn(int _btnNum)
	{
		AudioManager.Instance.PlaySE(AUDIO.SE_KACHI, 0f);
		// The pre-increment steps the dial and the modulo wraps it, so a dial at 8 goes to 0.
		boxNum[_btnNum] = ++boxNum[_btnNum] % 9;

		kakudaiBoxText[_btnNum].GetComponent<Text>().text = boxText[boxNum[_btnNum]];
		// The letter updates before the gate, so the dials turn freely at any time, but a match
		// only counts on a press made after IS_OPEN_PENCASE is set.
		int[] answer = new int[] { 7, 8, 4, 6, 5, 4 };
		if(!GetFlags(CustomSaveData.EP12_FLAGS.IS_OPEN_PENCASE))
		{
			return;
		}
		for (int i = 0; i < answer.Length; i++)
		{
			if (answer[i] != boxNum[i])
			{
				return;
			}
		}
		// Disabling every dial keeps the solved combination from being changed during the delay or
		// later.
		foreach (GameObject g in kakudaiBoxBtn)
		{
			g.GetComponent<Button>().enabled = false;
		}
		// The flag is saved before the delayed call, so OnTouchPresentBtn inside it takes the
		// opened-box branch.
		SaveFlags(CustomSaveData.EP12_FLAGS.IS_OPEN_BOX, true);
		DOVirtual.DelayedCall(1.0f, () =>
		{
			AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0);
			OnTouchPresentBtn();
			mEscapeMain.textUpdate("ん？　これは......。");
		});
	}
	/// <summary>
	/// Each tap shows the shaking-curtain image and the drop panel for 0.1 s and uses up one tap
	/// from katenCount.
	/// </summary>
	public void OnTouchKaten()
	{

		dropPanel.SetActive(true);
		curtainYure.SetActive(true);
		katenCount--;
		DOVirtual.DelayedCall(0.1f, () =>
		{
			curtainYure.SetActive(false);
			dropPanel.SetActive(false);
		});

		if (katenCount < 0)
		{
			curtainBtn.enabled = false;
			SaveFlags(CustomSaveData.EP12_FLAGS.IS_DROP_TRUMP, true);
			dropPanel.SetActive(true);
			// Chained fades: card1 fades in over 1 s, then card2 fades in over 1 s; at that point
			// refreshStage shows A_trump2 because IS_DROP_TRUMP is now set, and card2 then fades
			// out over 1 s before the panel closes.
			dropCard1.GetComponent<CanvasGroup>().DOFade(1, 1).OnComplete(() =>
			{
				dropCard2.GetComponent<CanvasGroup>().DOFade(1.0f, 1.0f).OnComplete(() =>
				{
					refreshStage();
					dropCard1.SetActive(false);
					dropCard2.GetComponent<CanvasGroup>().DOFade(0.0f, 1.0f).OnComplete(() =>
					 {
						 dropCard2.SetActive(false);
						 dropPanel.SetActive(false);
					 });
				});
			});


		}
	}
	//プレゼント箱
	public void OnTouchPresentBtn()
	{
		// Once the box is open, this always shows the opened image and skips the intro talk.
		if(GetFlags(CustomSaveData.EP12_FLAGS.IS_OPEN_BOX))
		{
			mEscapeMain.ShowKakudaiImage(kakudaiBoxOpen);
			return;
		}
		if (firstBox == false)
		{
			StartCoroutine(mEscapeMain.Talk("ED2_プレゼント箱", () =>
			{
				mEscapeMain.ShowKakudaiImage(kakudaiBox);
			}));
			firstBox = true;
		}
		else
		{
			mEscapeMain.ShowKakudaiImage(kakudaiBox);
		}

	}
	/// <summary>
	/// The clear talk runs first, and its callback clears progress and loads the next scene through
	/// MoveToNovelScene.
	/// </summary>
	public void OnTouchPresentOpenBtn()
	{
		StartCoroutine(mEscapeMain.Talk("ED2_クリア", () =>
		{
			MoveToNovelScene();
		}));
	}
	public void OnTouchUnderDeskBtn()
	{
		mEscapeMain.ShowKakudaiImage(kakudai2);
	}
	public void OnTouchUnderChairBtn()
	{
		mEscapeMain.ShowKakudaiImage(kakudai3);
	}
	//足跡の棚
	public void OnTouchShelfBtn1()
	{
		// After the shelf is solved it shows kakudai6, the opened shelf with the pencil, instead
		// of the dial view kakudai5.
		if(GetFlags(CustomSaveData.EP12_FLAGS.IS_OPEN_SHELF) == true)
		{
			mEscapeMain.ShowKakudaiImage(kakudai6);
		}
		else
		{
			if(shelfFirst)
			{
				StartCoroutine(mEscapeMain.Talk("ED2_棚", () => {
					mEscapeMain.ShowKakudaiImage(kakudai5);
				}));
				shelfFirst = false;
			}
			else
			{
				mEscapeMain.ShowKakudaiImage(kakudai5);
			}
		}
		
	}
	public void OnTouchShelfBtn2()
	{
		mEscapeMain.ShowKakudaiImage(kakudai8);
	}
	public void OnTouchShelfBtn3()
	{
		mEscapeMain.ShowKakudaiImage(kakudai7);
	}
	public void OnTouchShelfBtn4()
	{
		mEscapeMain.ShowKakudaiImage(kakudai9);
	}
	//扉
	public void OnTouchDoorBtn()
	{
		mEscapeMain.textUpdate("ドアが開かない・・・。");
	}
	public void OnTouchUnderBedBtn()
	{
		mEscapeMain.ShowKakudaiImage(kakudai10);
	}
	public void OnTouchBedBtn()
	{
		// Resets the pillow toggle each time the bed is opened, so the zoom always starts with the
		// lifted-pillow image hidden.
		makuraUp = false;
		kakudai11makuraUP.SetActive(false);
		mEscapeMain.ShowKakudaiImage(kakudai11);
	}
	public void OnTouchPictureBtn()
	{
		mEscapeMain.ShowKakudaiImage(kakudai12);
	}

	public void OnTouchKakudai2Btn()
	{

		// An item is granted only when SearchItem(HAVE_ITEM.NONE) returns true. The pencil handler
		// shows a talk in the other case; this one and the other pickups do nothing.
		if (mEscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
		{
			StartCoroutine(mEscapeMain.Talk("ED2_トランプ1", () =>
			{
				// The grant, sound, flag and refresh all run in the talk's callback, so the item
				// appears only after the dialogue ends.
				mEscapeMain.ItemGet(itemConfig[(int)itemEnum.TRUMP1]);
				AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET,0);
				SaveFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP1, true);
				refreshStage();
			}));	
		}
	}
	public void OnTouchKakudai3Btn()
	{
		if (mEscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
		{
			StartCoroutine(mEscapeMain.Talk("ED2_トランプ2", () =>
			{
				mEscapeMain.ItemGet(itemConfig[(int)itemEnum.TRUMP2]);
				AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
				SaveFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP2, true);
				refreshStage();
			}));
		}

	}
	//棚クリア
	public void OnTouchKakudaiShelfBtn(int _btnNum)
	{
		AudioManager.Instance.PlaySE(AUDIO.SE_KACHI, 0f);
		// Same step-and-wrap as the box dials, over 13 faces: a dial at K (12) goes back to A (0).
		shelfNum[_btnNum] = ++shelfNum[_btnNum] % 13;

		kakudaiShelfText[_btnNum].GetComponent<Text>().text = shelfText[shelfNum[_btnNum]];

		// The shelf cannot be solved until all four trumps have been picked up, whatever the dials
		// show.
		if (!GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP1) || !GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP2) ||
			!GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP3) || !GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP4))
		{
			return;
		}

		int[] answer = new int[] { 10, 0, 12, 11 };
		for (int i = 0; i < answer.Length; i++)
		{
			if (answer[i] != shelfNum[i])
			{
				return;
			}
		}
		for (int i = 0; i < 4; i++)
		{
			kakudaiShelfBtn[i].GetComponent<Button>().enabled = false;
		}
		// Saved before the delay, so the OnTouchShelfBtn1 call in the callback takes the opened
		// branch and shows kakudai6.
		SaveFlags(CustomSaveData.EP12_FLAGS.IS_OPEN_SHELF, true);
		DOVirtual.DelayedCall(1.0f, () =>
		{
			// The four cards are used up by the solved shelf and are removed from the inventory
			// together.
			mEscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.ED2_TRUMP1);
			mEscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.ED2_TRUMP2);
			mEscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.ED2_TRUMP3);
			mEscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.ED2_TRUMP4);
			AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS,0);
			OnTouchShelfBtn1();
		});
	}
	//鉛筆
	public void OnTouchKakudai6Btn()
	{
		if (mEscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
		{

			StartCoroutine(mEscapeMain.Talk("ED2_鉛筆", () =>
			{
				mEscapeMain.ItemGet(itemConfig[(int)itemEnum.PEN]);
				AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
				SaveFlags(CustomSaveData.EP12_FLAGS.IS_GET_PEN, true);
				refreshStage();
			}));
		}
		else
		{
			StartCoroutine(mEscapeMain.Talk("荷物がいっぱい"));
		}
	}
	public void OnTouchKakudai8Btn()
	{
		if (mEscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
		{

			StartCoroutine(mEscapeMain.Talk("ED2_トランプ4", () =>
			{
				mEscapeMain.ItemGet(itemConfig[(int)itemEnum.TRUMP4]);
				AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
				SaveFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP4, true);
				refreshStage();
			}));
		}
		
	}
	//筆箱
	public void OnTouchKakudai9Btn()
	{
		if (mEscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
		{

			StartCoroutine(mEscapeMain.Talk("ED2_筆箱", () =>
			{
				mEscapeMain.ItemGet(itemConfig[(int)itemEnum.PENCASE1]);
				AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
				SaveFlags(CustomSaveData.EP12_FLAGS.IS_GET_PENCASE, true);
                refreshStage();
			}));
		}
	}
	public void OnTouchKakudai10Btn()
	{
		if (mEscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
		{

			StartCoroutine(mEscapeMain.Talk("ED2_トランプ3", () =>
			{
				mEscapeMain.ItemGet(itemConfig[(int)itemEnum.TRUMP3]);
				AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
				SaveFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP3, true);
				refreshStage();
			}));
		}
	}
	public void OnTouchKakudai11Btn()
	{
		// Each tap flips the pillow between lifted and down, showing or hiding the lifted image to
		// match.
		makuraUp = !makuraUp ;
		if (makuraUp == true)
		{
			kakudai11makuraUP.SetActive(true);
		}
		else
		{
			kakudai11makuraUP.SetActive(false);
		}
	}
	//メモ
	public void OnTouchKakudai11ItemGetBtn()
	{
		if (mEscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE))
		{
			StartCoroutine(mEscapeMain.Talk("ED2_枕", () =>
			{
				mEscapeMain.ItemGet(itemConfig[(int)itemEnum.MEMO1]);
				AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
				SaveFlags(CustomSaveData.EP12_FLAGS.IS_GET_MEMO1, true);
				refreshStage();
			}));
		}
	}
	//絵画
	public void OnTouchKakudai12Btn()
	{
		if (pictrueFirst == true)
		{
			StartCoroutine(mEscapeMain.Talk("ED2_絵", () => {
				mEscapeMain.ShowKakudaiImage(kakudai13);

			}));
			pictrueFirst = false;
		}
		else
		{
			mEscapeMain.ShowKakudaiImage(kakudai13);
		}
	}
	//ペンケースの錠
	public void OnTouchPencaseBtn(int _btnNum)
	{
        AudioManager.Instance.PlaySE(AUDIO.SE_KACHI, 0f);
        pencaseNum[_btnNum] = ++pencaseNum[_btnNum] % 10;

		// The digit text comes straight from the int, from 0 to 9.
		pencaseKakudaiText[_btnNum].GetComponent<Text>().text = pencaseNum[_btnNum] + "";

		// The lock only opens after the memo has been rubbed with the pencil (IS_GET_MEMO2), even
		// if the digits are right.
		if(GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_MEMO2) == false)
		{
			return;
		}
		int[] answer = new int[] { 1, 1, 2, 6 };
		for (int i = 0; i < 4; i++)
		{
			if (answer[i] != pencaseNum[i])
			{
				return;
			}
		}
		foreach (GameObject g in pencaseKakudaiBtn)
		{
			g.GetComponent<Button>().enabled = false;
		}
        SaveFlags(CustomSaveData.EP12_FLAGS.IS_OPEN_PENCASE,true);
        DOVirtual.DelayedCall(1.0f, () =>
		{
			AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0);
			// The locked PENCASE2 view is closed and replaced by PENCASE3, the opened case with
			// writing inside.
			mEscapeMain.closeBigItem();
			mEscapeMain.setBigItem(itemConfig[(int)itemEnum.PENCASE3]);
		});
    }
	//拡大鏡に出てる筆箱
	public void BigItemTouchListener()
	{
		// Handles taps on the enlarged item, choosing by which item is shown: PENCASE1 opens
		// PENCASE3 if the lock is solved, or else PENCASE2 with the dial buttons (pencaseBtn);
		// PENCASE3 goes back to PENCASE1.
		if(mEscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.ED2_PENCASE1)
		{
			if(GetFlags(CustomSaveData.EP12_FLAGS.IS_OPEN_PENCASE))
			{
				mEscapeMain.setBigItem(itemConfig[(int)itemEnum.PENCASE3]);
				return;
			}
			else
			{
				mEscapeMain.setBigItem(itemConfig[(int)itemEnum.PENCASE2], pencaseBtn);
				return;
			}
		}
		if (mEscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.ED2_PENCASE3)
		{
			mEscapeMain.setBigItem(itemConfig[(int)itemEnum.PENCASE1]);
			return;
		}
		// Using the pencil on the blank memo uses up both items and grants MEMO2, which sets the
		// flag that the pencase lock checks.
		if(mEscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.ED2_MEMO1 && mEscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.ED2_PEN)
		{
			StartCoroutine(mEscapeMain.Talk("ED2_メモに鉛筆", () => {
				AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0);
				mEscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.ED2_MEMO1);
				mEscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.ED2_PEN);
				mEscapeMain.ItemGet(itemConfig[(int)itemEnum.MEMO2]);
				SaveFlags(CustomSaveData.EP12_FLAGS.IS_GET_MEMO2, true);
			}));
		}
	}
	//広告付きヒント
	public void OnTapHintBtn()
	{
		string hintString = GetHintString();

		// The chosen hint key is passed to GameScene on the root object, which shows it through
		// its reward-video flow.
		transform.root.gameObject.GetComponent<GameScene>().ShowRewardVideo(hintString);
	}
	public string GetHintString()
	{
		// Walks the stage's progress in order and returns the hint for the first step not yet
		// done; ED2_ヒント4 covers both trump4 and the pencase. With every step done, the default
		// ED2_ヒント9 is still returned.
		string hintString = "ED2_ヒント9";
		if (GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP1) == false)
		{
			hintString = "ED2_ヒント1";
		}
		else if (GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP2) == false)
		{
			hintString = "ED2_ヒント2";
		}
		else if (GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP3) == false)
		{
			hintString = "ED2_ヒント3";
		}
		else if (GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_TRUMP4) == false ||
			GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_PENCASE) == false)
		{
			hintString = "ED2_ヒント4";
		}
		else if(GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_PEN) == false)
		{
			hintString = "ED2_ヒント5";
		}
		else if (GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_MEMO1) == false)
		{
			hintString = "ED2_ヒント6";
		}
		else if (GetFlags(CustomSaveData.EP12_FLAGS.IS_GET_MEMO2) == false)
		{
			hintString = "ED2_ヒント7";
		}
		else if (GetFlags(CustomSaveData.EP12_FLAGS.IS_OPEN_PENCASE) == false)
		{
			hintString = "ED2_ヒント8";
		}
		else if(GetFlags(CustomSaveData.EP12_FLAGS.IS_OPEN_BOX) == false)
		{
			hintString = "ED2_ヒント9";
		}
		return hintString;
	}


	/// <summary>
	/// フラグの書き込み
	/// </summary>
	/// <param name="_flagID"></param>
	/// <param name="_flag"></param>
	public void SaveFlags(CustomSaveData.EP12_FLAGS _flagID, bool _flag)
	{
		// Every change saves the whole save file at once, so a flag lasts even if the session ends
		// right after.
		saveObject.ep12_flags[(int)_flagID] = _flag;
		SaveManager.Instance.WriteSaveData();
	}

	/// <summary>
	/// フラグの呼び出し
	/// </summary>
	/// <param name="_flagID"></param>
	public bool GetFlags(CustomSaveData.EP12_FLAGS _flagID)
	{
		return saveObject.ep12_flags[(int)_flagID];
	}
	/// <summary>
	/// Clears the held items through EscapeReal and every ep12 flag, then writes the save once at
	/// the end.
	/// </summary>
	public void resetAllFlags()
	{
		mEscapeMain.resetHaveItem();
		for (int i = 0; i < saveObject.ep12_flags.Length; i++)
		{
			saveObject.ep12_flags[i] = false;
		}
		SaveManager.Instance.WriteSaveData();

	}
	public void MoveToNovelScene()
	{


		// Progress is cleared before the scene change, so entering this stage again starts from
		// the beginning.
		resetAllFlags();
		transform.root.gameObject.GetComponent<GameScene>().LoadNovelScene(NextNovelTitle);



	}
}
