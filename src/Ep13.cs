/*
 * Runs one escape-room stage. Start loads puzzle sprites, registers the item table with the shared
 * EscapeReal component and restores visuals from saved EP13 flags. The OnTouch handlers then react
 * to taps on furniture and on zoomed views, and check four puzzles: a seven-digit dial, a hat
 * rearrangement, a two-button press sequence and a two-digit dial. Each solved puzzle sets a flag
 * that SaveFlags persists at once and that changes what later taps show. The "first" booleans and
 * the puzzle arrays live only in this instance. Taking the pocket watch clears every flag and
 * loads the next novel scene. Start must run before any handler, since mEscapeMain, saveObject and
 * itemConfig are assigned there.
 */
using UnityEngine;
using DG.Tweening; 
using UnityEngine.UI;

public class Ep13 : MonoBehaviour
{
	SaveManager saveManager;
	CustomSaveData saveObject;

	/// <summary>
	/// Indexes into itemConfig, and END sizes that array to nine entries, so this order must stay
	/// in step with the assignments in Start.
	/// </summary>
	private enum itemEnum
	{
		TRUMP_CAT,
		TRUMP_QUEEN,
		TRUMP_HAT,
		TRUMP_ACE,
		TRUMP_RABBIT,
		TRUMP_JACK,
		TRUMP_KING,
		TRUMP_URA,
		POCKETWATCH,
		END,

	};
	public GameObject EscapeObjectPrefab;
	private	EscapeReal			mEscapeMain;	// 脱出ゲームのメイン処理 

	// 表示用
	public GameObject Asabun;
	/// <summary>
	/// The four hats shown in the room view, one per shelf slot, redrawn by refreshStage from
	/// kakudai4num.
	/// </summary>
	public GameObject[] Bsabun;
	public GameObject kakudai1;
	public GameObject kakudai1sabun;
	public GameObject kakudai2;
	public GameObject[] kakudai2btn;
	public GameObject kakudai3;
	public GameObject kakudai3sabun;
	public GameObject kakudai4;
	public GameObject[] kakudai4sabun;
	public GameObject[] kakudai4btn;
	public GameObject kakudai5;
	public GameObject kakudai5sabun;
	public GameObject kakudai6;
	public GameObject[] kakudai6btn;
	public GameObject[] kakudai6sabun;
	public GameObject kakudai7;
	public GameObject kakudai7sabun;
	public GameObject kakudai8;
	public GameObject kakudai9;
	public GameObject[] kakudai9btn;
	public GameObject kakudai10;
	public GameObject kakudai10sabun;


	public Sprite itemTrump_Cat;
	public Sprite itemTrump_Queen;
	public Sprite itemTrump_Hat;
	public Sprite itemTrump_Ace;
	public Sprite itemTrump_Rabbit;
	public Sprite itemTrump_Jack;
	public Sprite itemTrump_King;
	public Sprite itemTrump_Ura;
	public Sprite itemPocketWatch;
	/// <summary>
	/// Indexed [slot, hat], so one picture exists for each hat in each of the four slots.
	/// </summary>
	private Sprite[,] BsabunSpr = new Sprite[4,4];

	/// <summary>
	/// These first-visit markers are not saved, so each scene load plays the opening talk again
	/// unless the matching saved "open" flag is already set.
	/// </summary>
	private bool boxfirst = true;
	private bool shelf1first = true;
	private bool shelf2first = true;
	private bool shelf4first = true;


	// キーロック操作用
	private int[] kakudai2num = new int [8];
	/// <summary>
	/// Both hat sprite tables are indexed [slot, hat]; the Up table draws the held hat lifted above
	/// the empty slot.
	/// </summary>
	private Sprite[,] kakudai4spr = new Sprite[4,4];
	private Sprite[,] kakudai4UpSpr = new Sprite[4, 4];
	/// <summary>
	/// Slots 0 to 3 hold hat numbers 0 to 3, and element 4 is the hat in hand, with 10 meaning
	/// "none". Exactly one slot is 10 while a hat is held, and none while the hand is empty.
	/// </summary>
	private int[] kakudai4num = new int[5]{0,1,2,3,10};
	/// <summary>
	/// Elements 0 to 5 record button presses in order, and element 6 counts them.
	/// </summary>
	private int[] kakudai6num = new int [7];
	/// <summary>
	/// Two dial digits, each 0 to 9, checked against the drawer code.
	/// </summary>
	private int[] kakudai9num = new int[2];

	// ノベル用
	public string NextNovelTitle;	// 次のノベルのタイトル 


	// アイテムエディタ 
	// アイテムエディタのパラメータ配列  
	public EscapeReal.ItemConfig[]	itemConfig = new EscapeReal.ItemConfig[(int)itemEnum.END];


	public GameObject TitleImage;
	public Sprite TitleSprite;

	/// <summary>
	/// Sprites must be loaded before refreshStage, because it reads BsabunSpr to draw the hats.
	/// </summary>
	private void Start()
	{
		// 画像の読み込み
		for (int y = 0; y < 4; y++)
		{
			for (int x = 0; x < 4; x++)
			{
				Debug.Log(Resources.Load("ed3/png/Bsabun" + y + "-" + x, typeof(Sprite)) as Sprite);
				// Loads 16 hat pictures per table from Resources paths built from slot y and hat
				// x, for example "ed3/png/Bsabun2-1".
				BsabunSpr[y, x] = Resources.Load("ed3/png/Bsabun" + y + "-" + x, typeof(Sprite)) as Sprite;
				kakudai4spr[y, x] = Resources.Load("ed3/png/4sabun0-" + y + "-" + x, typeof(Sprite)) as Sprite;
				kakudai4UpSpr[y, x] = Resources.Load("ed3/png/4sabun1-" + y + "-" + x, typeof(Sprite)) as Sprite;
			}
		}
		Debug.Log(BsabunSpr[0, 0]);
		TitleImage.GetComponent<Image>().sprite = TitleSprite;

        // Every later handler goes through this component, so the prefab must carry EscapeReal.
        mEscapeMain = EscapeObjectPrefab.GetComponent<EscapeReal>();

		Debug.Log ("Ep12");
		// Flags are read from and written into this in-memory save object; SaveFlags writes it
		// out.
		saveManager = SaveManager.Instance;
		saveObject = saveManager.GetSaveData ();
		// Each entry pairs a sprite, a description line and the inventory id used by ItemDelete
		// and BigItemTouchListener.
		itemConfig[(int)itemEnum.TRUMP_CAT] = new EscapeReal.ItemConfig(
			this.itemTrump_Cat,
			"猫の模様のカードだ。",
			CustomSaveData.HAVE_ITEM.ED3_TRUMP_CAT);
		itemConfig[(int)itemEnum.TRUMP_QUEEN] = new EscapeReal.ItemConfig(
			this.itemTrump_Queen,
			"ハートの「Q」のカードだ。",
			CustomSaveData.HAVE_ITEM.ED3_TRUMP_QUEEN);
		itemConfig[(int)itemEnum.TRUMP_HAT] = new EscapeReal.ItemConfig(
			this.itemTrump_Hat,
			"帽子の絵が描いてあるカードだ。",
			CustomSaveData.HAVE_ITEM.ED3_TRUMP_HAT);
		itemConfig[(int)itemEnum.TRUMP_ACE] = new EscapeReal.ItemConfig(
			this.itemTrump_Ace,
			"スペードの「A」のカードだ。",
			CustomSaveData.HAVE_ITEM.ED3_TRUMP_ACE);
		itemConfig[(int)itemEnum.TRUMP_RABBIT] = new EscapeReal.ItemConfig(
			this.itemTrump_Rabbit,
			"うさぎの絵が描いてあるカードだ。",
			CustomSaveData.HAVE_ITEM.ED3_TRUMP_RABBIT);
		itemConfig[(int)itemEnum.TRUMP_JACK] = new EscapeReal.ItemConfig(
			this.itemTrump_Jack,
			"クローバーの「J」のカードだ。",
			CustomSaveData.HAVE_ITEM.ED3_TRUMP_JACK);
		itemConfig[(int)itemEnum.TRUMP_KING] = new EscapeReal.ItemConfig(
			this.itemTrump_King,
			"ダイヤの「K」のカードだ。",
			CustomSaveData.HAVE_ITEM.ED3_TRUMP_KING);
		itemConfig[(int)itemEnum.TRUMP_URA] = new EscapeReal.ItemConfig(
			this.itemTrump_Ura,
			"これは普通の模様だね。",
			CustomSaveData.HAVE_ITEM.ED3_TRUMP_URA);
		itemConfig[(int)itemEnum.POCKETWATCH] = new EscapeReal.ItemConfig(
			this.itemPocketWatch,
			"懐中時計だ。",
			CustomSaveData.HAVE_ITEM.ED3_POCKETWATCH);
		// The table goes to EscapeReal before refreshStage, whose RefreshItemView may draw held
		// items from it.
		mEscapeMain.SetItemConfig( itemConfig );
		// A solved hat puzzle is locked on reload, so the saved correct order cannot be disturbed.
		if (GetFlags(CustomSaveData.EP13_FLAGS.IS_OPEN_SHELF_HAT))
		{
			foreach (var kakudai4btn_ in kakudai4btn)
			{
				kakudai4btn_.GetComponent<Button>().enabled = false;

			}

		}
		refreshStage();
		AudioManager.Instance.PlayBGM(AUDIO.BGM_ALICENOTHEMATRUEEND, 0.9f);//ここでBGM再生
	}
	private void Update()
	{
	}

	// ステージを再構築する 
	public void refreshStage() {
		// 机の上のトランプ 
		if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPCAT)) {
			// Picked-up items are hidden from both their zoomed view and the room view, so a
			// reload does not offer them again.
			kakudai1sabun.SetActive(false);
			Asabun.SetActive(false);
		}
		// アルファベットのJの下の引き出しの帽子のカード
		if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPHAT)) {
			kakudai7sabun.SetActive(false);
		}
		// アルファベットのJの下の引き出しのKのカード
		if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPKING)) {
			kakudai5sabun.SetActive(false);
		}
		// アルファベットのQの下の引き出しのうさぎのカード 
		if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPRABBIT)) {
			kakudai10sabun.SetActive(false);
		}
		// 木箱のなかにある、文字盤表示のポケットウォッチ 
		if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_POCKETWATCH)) {
			kakudai3sabun.SetActive(false);
		}
		// 帽子パズルの表示されている画像を更新 
		if (kakudai4num[4] != 10) {
			for (int i = 0; i < 4; i++) {
				if (kakudai4num[i] == 10) {
					kakudai4num[i] = kakudai4num[4];
					kakudai4num[4] = 10;

				}
			}
		}
		// Mirrors the shelf puzzle order onto the room view.
		for (int i = 0; i < 4; i++) {
			Bsabun[i].GetComponent<Image>().sprite = BsabunSpr[i, kakudai4num[i]];
		}
		

		//マニュアルセーブし忘れアイテムを表示
		mEscapeMain.RefreshItemView ();

	}

	/// <summary>
	/// Text alone reflects whether the cat card was taken, because refreshStage has already hidden
	/// it.
	/// </summary>
	public void OnTouchTable() {
        mEscapeMain.ShowKakudaiImage(kakudai1);
		if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPCAT)) {
			mEscapeMain.textUpdate ("もう何もないね。");
		} else {
			mEscapeMain.textUpdate("机の上に何かあるね。");
		}

	}
	/// <summary>
	/// The opening talk plays only before the box is open; boxfirst clears in the callback, after
	/// the talk ends.
	/// </summary>
	public void OnTouchBox() {
		if (boxfirst && GetFlags(CustomSaveData.EP13_FLAGS.IS_OPEN_BOX) == false)
        {
			// The zoom opens only when the talk finishes, through the callback.
			StartCoroutine(mEscapeMain.Talk("ED3_木箱",
				() =>
				{
					mEscapeMain.ShowKakudaiImage(kakudai2);
					boxfirst = false;
				}));
		}
		else if (GetFlags(CustomSaveData.EP13_FLAGS.IS_OPEN_BOX))
        {
			mEscapeMain.ShowKakudaiImage(kakudai3);
        }
        else
        {
			mEscapeMain.ShowKakudaiImage(kakudai2);
		}
	}
	/// <summary>
	/// Any hat held when the view was last left is put back before drawing, the same as in
	/// refreshStage.
	/// </summary>
	public void OnTouchShelfTop() {
		// 帽子パズルの表示されている画像を更新 
		if (kakudai4num[4] != 10) {
			for (int i = 0; i < 4; i++) {
				if (kakudai4num[i] == 10) {
					kakudai4num[i] = kakudai4num[4];
					kakudai4num[4] = 10;

				}
			}
		}
		kakudai4ImageUpdate();
		
		// shelf1first is shared with OnTouchShelf1, so the "ED3_棚1" talk plays once for whichever
		// of the two is tapped first.
		if (shelf1first && GetFlags(CustomSaveData.EP13_FLAGS.IS_OPEN_SHELF_HAT) == false)
        {
			StartCoroutine(mEscapeMain.Talk("ED3_棚1",
				() =>
				{
					mEscapeMain.ShowKakudaiImage(kakudai4);
					mEscapeMain.textUpdate("帽子が4つ並んでいる。");
					shelf1first = false;
				}));
		}
		else if (GetFlags(CustomSaveData.EP13_FLAGS.IS_OPEN_SHELF_HAT))
        {
			mEscapeMain.ShowKakudaiImage(kakudai4);
			mEscapeMain.textUpdate("帽子が並んでいるね。");
        }
        else
        {
			mEscapeMain.ShowKakudaiImage(kakudai4);
			mEscapeMain.textUpdate("帽子が並んでいるね。");
		}
	}

	public void OnTouchShelf1() {
        
		// The first tap only plays the talk and a line, without opening a zoom; later locked taps
		// just say the drawer is locked.
		if (shelf1first && GetFlags(CustomSaveData.EP13_FLAGS.IS_OPEN_SHELF_HAT) == false)
        {
			StartCoroutine(mEscapeMain.Talk("ED3_棚1",
				() =>
				{
					mEscapeMain.textUpdate("引き出しに帽子のマークが描いてある。\n上の帽子と何か関係があるのかな？");
					shelf1first = false;
				}));
		}
		else if (GetFlags(CustomSaveData.EP13_FLAGS.IS_OPEN_SHELF_HAT))
        {
			mEscapeMain.ShowKakudaiImage(kakudai5);
        }
        else
        {
			mEscapeMain.textUpdate("カギがかかっているみたい。");
		}
	}

	public void OnTouchShelf2() {
		// アルファベットQの下の引き出し
		if (shelf2first && GetFlags(CustomSaveData.EP13_FLAGS.IS_OPEN_SHELF_RABBIT) == false)
        {
			// Clearing the marker before the talk starts means a second tap during the talk falls
			// to the else branch instead of starting the talk again.
			shelf2first = false;
			StartCoroutine(mEscapeMain.Talk("ED3_棚2",
				() =>
				{
					mEscapeMain.ShowKakudaiImage(kakudai6);
					mEscapeMain.textUpdate("引き出しに矢印のボタンがあるね。");
					shelf2first = false;
				}));
		}
		else if (GetFlags(CustomSaveData.EP13_FLAGS.IS_OPEN_SHELF_RABBIT))
        {
			mEscapeMain.ShowKakudaiImage(kakudai7);
			if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPHAT))
			{
				mEscapeMain.textUpdate("もう何もないね。");
			}
			else
			{
				mEscapeMain.textUpdate("中になにかある！");
			}
		}
        else
        {
			mEscapeMain.ShowKakudaiImage(kakudai6);
			mEscapeMain.textUpdate("引き出しに矢印のボタンがあるね。");
		}
	}
	

	/// <summary>
	/// This drawer has no state and always shows the same empty view.
	/// </summary>
	public void OnTouchShelf3() {
		// アルファベットqの下の引き出し
		mEscapeMain.ShowKakudaiImage(kakudai8);
		mEscapeMain.textUpdate("ここには何もないね。");
	}
	public void OnTouchShelf4() {
		// ボタンのある引き出し
		if (shelf4first && GetFlags(CustomSaveData.EP13_FLAGS.IS_OPEN_SHELF_CAT) == false)
        {
			// Cleared before the talk for the same reason as in OnTouchShelf2.
			shelf4first = false;
			StartCoroutine(mEscapeMain.Talk("ED3_棚4",
				() =>
				{
					mEscapeMain.ShowKakudaiImage(kakudai9);
					mEscapeMain.textUpdate("引き出しにボタンが二つあるね。");
				}));
		}
		else if (GetFlags(CustomSaveData.EP13_FLAGS.IS_OPEN_SHELF_CAT))
        {
			mEscapeMain.ShowKakudaiImage(kakudai10);
			if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPRABBIT))
			{
				mEscapeMain.textUpdate("もう何もないね。");
			}
			else
			{
				mEscapeMain.textUpdate("中になにかある！");
			}
		}
        else
        {
			mEscapeMain.ShowKakudaiImage(kakudai9);
			mEscapeMain.textUpdate("引き出しにボタンが二つあるね。");
		}
	}
	/// <summary>
	/// The card is granted only when SearchItem finds a NONE entry; otherwise the "荷物がいっぱい" talk
	/// plays and nothing changes.
	/// </summary>
	public void OnTouchKakudai1Btn() {
        if (mEscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE)){
        	StartCoroutine(mEscapeMain.Talk("ED3_トランプ猫",
	        	()=>{
					mEscapeMain.ItemGet(itemConfig[(int) itemEnum.TRUMP_CAT], true);
					AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
					SaveFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPCAT, true);
					refreshStage();
        		}));
        }
        else{
	        StartCoroutine(mEscapeMain.Talk("荷物がいっぱい"));
        }
	}
	// 各ボタンの入力値を設定するメソッド
	public void OnTouchKakudai2Btn(int _btnNum) {
		// The button index picks both the digit and its label.
		AudioManager.Instance.PlaySE(AUDIO.SE_KACHI, 0);
		// Each tap advances the digit and wraps from 9 to 0.
		kakudai2num[_btnNum] = (kakudai2num[_btnNum] + 1) % 10;
		kakudai2btn[_btnNum].GetComponent<Text>().text = kakudai2num[_btnNum].ToString();
		// 解いたキーロックの結果を検証する
		// カードのアルファベットと数字の順番を当てはめて・・・ 
		int[] answer = new int[] { 1, 2, 7, 1, 2, 1, 3 };
		// トランプのキング
		if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPKING) == false) {
			// Without the king card, digits still turn but the lock can never open.
			return;
		}
		// Only the first seven of the eight digits are compared against 1,2,7,1,2,1,3.
		for (int i = 0; i < answer.Length; i++) {
			if (answer[i] != kakudai2num[i]) {
				return;
			}
		}
		// 正解していたらボタンを押せないように
		foreach (var kakudai2btn_ in kakudai2btn)
		{
			kakudai2btn_.GetComponent<Button>().enabled = false;

		}
		// The flag is saved before the delayed call, so OnTouchBox already sees the box open and
		// shows kakudai3.
		SaveFlags(CustomSaveData.EP13_FLAGS.IS_OPEN_BOX, true);
        DOVirtual.DelayedCall(
            1.0f,
            () => {
				AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0);
				// Called one second later, after the success sound; the text line then replaces
				// any text the box view set.
				OnTouchBox();
				mEscapeMain.textUpdate("ん？　これは......。");
			}
        );
	}

	/// <summary>
	/// Ends the stage: after the talk, the watch is granted, and two seconds later the flags are
	/// cleared and the novel scene loads.
	/// </summary>
	public void OnTouchKakudai3Btn() {
		StartCoroutine(mEscapeMain.Talk("ED3_クリア",
			() =>
			{
				// The touch screen is switched on before the item is granted, during the
				// two-second wait.
				mEscapeMain.touchScreen.SetActive(true);
				mEscapeMain.ItemGet(itemConfig[(int)itemEnum.POCKETWATCH], true);
				AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
				DOVirtual.DelayedCall(
						2.0f,
						() => {
							MoveToNovelScene();
						}
					);
			}));

	}

	// キーロック2（帽子のパズル）
	// 各ボタンの入力値を設定するメソッド
	public void OnTouchKakudai4Btn(int _btnNum) {
		// A tap with the hand empty picks up that slot's hat and returns before checking, so only
		// a placement can solve the puzzle.
		AudioManager.Instance.PlaySE(AUDIO.SE_CHOICE,0);
		// Example: {0,1,2,3,10} and tap 1 gives {0,10,2,3,1}.
		if (kakudai4num[4] == 10) {
			kakudai4num[4] = kakudai4num[_btnNum];
            kakudai4num[_btnNum] = 10;
			kakudai4ImageUpdate();
			return;
		} else {
			// With a hat in hand, the tapped slot's hat moves into the empty slot and the held hat
			// takes the tapped slot. From {0,10,2,3,1}, tap 3 gives {0,3,2,1,10}; tapping the
			// empty slot itself just puts the held hat back.
			for (int i = 0; i < 4; i++) {
				if (kakudai4num[i] == 10) {
					kakudai4num[i] = kakudai4num[_btnNum];
					kakudai4num[_btnNum] = kakudai4num[4];
					kakudai4num[4] = 10;
				}
			}
			kakudai4ImageUpdate();
            // Keeps the room view in step; the hand is already empty here, so its normalisation
            // step does nothing.
            refreshStage();
		}
		// 正しい並びを競う
		if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPHAT) == false) {
			// Without the hat card the hats can be moved, but the drawer never opens.
			return;
		}
		for (int i = 0; i < 4; i++) {
			Debug.Log(kakudai4num[i]);
		}
		// Solved when slots 0 to 3 read hats 2,3,0,1.
		int[] answer = new int[] { 2, 3, 0, 1 };
		for (int i = 0; i < answer.Length; i++) {
			if (answer[i] != kakudai4num[i]) {
				return;
			}
		}
		// The buttons are locked before the flag is saved, so the solved order stays fixed.
		for (int i = 0; i < 4; i++) {
			kakudai4btn[i].GetComponent<Button>().enabled = false;
		}
		SaveFlags(CustomSaveData.EP13_FLAGS.IS_OPEN_SHELF_HAT, true);
        DOVirtual.DelayedCall(
            1.0f,
            () => {
        		// The hat card leaves the inventory when this drawer opens, one second later,
        		// before the drawer view is shown.
        		mEscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.ED3_TRUMP_HAT);
				AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0);
				OnTouchShelf1();
			}
        );
	}
	/// <summary>
	/// A slot marked 10 draws the held hat raised above it, with kakudai4num[4] as the hat index;
	/// the other slots draw their own hat.
	/// </summary>
	private void kakudai4ImageUpdate() {
		for (int i = 0; i < 4; i++) {
			if (kakudai4num[i] == 10) {
				kakudai4sabun[i].GetComponent<Image>().sprite = kakudai4UpSpr[i, kakudai4num[4]];
			} else {
				kakudai4sabun[i].GetComponent<Image>().sprite = kakudai4spr[i, kakudai4num[i]];
			}
		}

	}
	/// <summary>
	/// Same full-inventory guard as the cat card, but this one grants the king card that the box
	/// dial requires.
	/// </summary>
	public void OnTouchKakudai5Btn() {
        if (mEscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE)){
        	StartCoroutine(mEscapeMain.Talk("ED3_トランプキング",
	        	()=>{
					mEscapeMain.ItemGet(itemConfig[(int) itemEnum.TRUMP_KING], true);
					AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
					SaveFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPKING, true);
					refreshStage();
        		}));
        }
        else{
	        StartCoroutine(mEscapeMain.Talk("荷物がいっぱい"));
        }

	}
	// キーロックの入力値を編集するメソッド 
	// キーロック3（ウサギのパズル）
	// 各ボタンの入力値を設定するメソッド
	public void OnTouchKakudai6Btn(int _btnNum) {
		// Buttons carry 1 or 2, so _btnNum - 1 picks the flash image.
		AudioManager.Instance.PlaySE(AUDIO.SE_KACHI, 0);
		// Stores this press at the current count, then advances the count.
		kakudai6num[kakudai6num[6]] = _btnNum;
		kakudai6num[6]++;
		// Both buttons stay disabled for the 0.2 s flash, so presses cannot overlap.
		kakudai6btn[0].GetComponent<Button>().enabled = false;
		kakudai6btn[1].GetComponent<Button>().enabled = false;
		kakudai6sabun[_btnNum - 1].SetActive(true);

        DOVirtual.DelayedCall(
			0.2f,
			() => {
				kakudai6sabun[_btnNum - 1].SetActive(false);
				kakudai6btn[0].GetComponent<Button>().enabled = true;
				kakudai6btn[1].GetComponent<Button>().enabled = true;
			}
        );

		// The press is still written into kakudai6num[0], but the count returns to zero.
		if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPRABBIT) == false) {
			// Without the rabbit card a press is not counted, so the entry starts once it is held.
			kakudai6num[6] = 0;
			return;
		}
		Debug.Log("num" + kakudai6num[kakudai6num[6]] + "count" + kakudai6num[6]);
		// おされた回数を競う
		if (kakudai6num[6] == 6) {
			// After six presses, the sequence must be 1,2,2,2,1,1.
			int[] answer = new int[] { 1, 2, 2, 2, 1, 1 };
			for (int i = 0; i < 6; i++) {
				if (answer[i] != kakudai6num[i]) {

					for (int j = 0; j < 7; j++) {
						kakudai6num[j] = 0;
					}
					// A wrong sequence is cleared, but a final 1 is kept as the first press of the
					// next try, because the answer starts with 1. For example, 2,1,2,2,2,1 leaves
					// [1] with a count of 1.
					if (_btnNum == 1) {
						kakudai6num[0] = 1;
						kakudai6num[6]++;
					}
					return;
				}
			}
			// After one second, OnTouchShelf2 sees the open flag and shows kakudai7.
			SaveFlags(CustomSaveData.EP13_FLAGS.IS_OPEN_SHELF_RABBIT, true);
            DOVirtual.DelayedCall(
                1.0f,
                () => {
					AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0);
					OnTouchShelf2();
				}
            );
		}
	}
	/// <summary>
	/// Grants the hat card, which the hat puzzle needs before it can open its drawer.
	/// </summary>
	public void OnTouchKakudai7Btn() {
        if (mEscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE)){
        	StartCoroutine(mEscapeMain.Talk("ED3_トランプ帽子",
	        	()=>{
					mEscapeMain.ItemGet(itemConfig[(int) itemEnum.TRUMP_HAT], true);
					AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
					SaveFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPHAT, true);
					refreshStage();
        		}));
        }
        else{
	        StartCoroutine(mEscapeMain.Talk("荷物がいっぱい"));
        }
	}
	/// <summary>
	/// Same dial scheme as OnTouchKakudai2Btn, with two digits and code 1,2.
	/// </summary>
	public void OnTouchKakudai9Btn(int _btnNum) {
		AudioManager.Instance.PlaySE(AUDIO.SE_KACHI, 0);
		// Each tap advances its digit and wraps from 9 to 0.
		kakudai9num[_btnNum] = (kakudai9num[_btnNum] + 1) % 10;
		kakudai9btn[_btnNum].GetComponent<Text>().text = kakudai9num[_btnNum].ToString();
		// 解いたキーロックの結果を検証する
		// カードのアルファベットと数字の順番を当てはめて・・・ 
		int[] answer = new int[] { 1, 2 };
		// 猫のトランプ
		if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPCAT) == false) {
			// Without the cat card the dial turns, but the drawer stays shut.
			return;
		}
		for (int i = 0; i < answer.Length; i++) {
			if (answer[i] != kakudai9num[i]) {
				return;
			}
		}
		// 正解していたらボタンを押せないように
		foreach (var kakudai9btn_ in kakudai9btn)
		{
			kakudai9btn_.GetComponent<Button>().enabled = false;

		}
		// Saved first, so the delayed OnTouchShelf4 takes its open branch and shows kakudai10.
		SaveFlags(CustomSaveData.EP13_FLAGS.IS_OPEN_SHELF_CAT, true);
        DOVirtual.DelayedCall(
            1.0f,
            () => {
				AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS, 0);
				// The line set after this call overwrites the text that OnTouchShelf4 just showed.
				OnTouchShelf4();
				mEscapeMain.textUpdate("引き出しが開いたぞ！");
			}
        );
	}
	/// <summary>
	/// Grants the rabbit card, which the press-sequence puzzle needs before it can count presses.
	/// </summary>
	public void OnTouchKakudai10Btn() {
        if (mEscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE)){
        	StartCoroutine(mEscapeMain.Talk("ED3_トランプうさぎ",
	        	()=>{
					mEscapeMain.ItemGet(itemConfig[(int) itemEnum.TRUMP_RABBIT], true);
					AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET, 0);
					SaveFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPRABBIT, true);
					refreshStage();
        		}));
        }
        else{
	        StartCoroutine(mEscapeMain.Talk("荷物がいっぱい"));
        }
	}
	/// <summary>
	/// Tapping the enlarged item swaps it for its paired entry: cat with queen, king with ura, hat
	/// with ace, rabbit with jack. Two taps return to the first; any other item is left as it is.
	/// </summary>
	public void BigItemTouchListener() {
		if (mEscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.ED3_TRUMP_CAT) {
			mEscapeMain.setBigItem(itemConfig[(int)itemEnum.TRUMP_QUEEN]);
		} else if (mEscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.ED3_TRUMP_QUEEN) {
			mEscapeMain.setBigItem(itemConfig[(int)itemEnum.TRUMP_CAT]);
		} else if (mEscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.ED3_TRUMP_KING) {
			mEscapeMain.setBigItem(itemConfig[(int)itemEnum.TRUMP_URA]);
		} else if (mEscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.ED3_TRUMP_URA) {
			mEscapeMain.setBigItem(itemConfig[(int)itemEnum.TRUMP_KING]);
		} else if (mEscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.ED3_TRUMP_HAT) {
			mEscapeMain.setBigItem(itemConfig[(int)itemEnum.TRUMP_ACE]);
		} else if (mEscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.ED3_TRUMP_RABBIT) {
			mEscapeMain.setBigItem(itemConfig[(int)itemEnum.TRUMP_JACK]);
		} else if (mEscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.ED3_TRUMP_JACK) {
			mEscapeMain.setBigItem(itemConfig[(int)itemEnum.TRUMP_RABBIT]);
		} else if (mEscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.ED3_TRUMP_ACE) {
			mEscapeMain.setBigItem(itemConfig[(int)itemEnum.TRUMP_HAT]);
		}
	}
	// ヒントボタンをタップしたときに呼び出す 

	public void OnTapHintBtn()
	{
		Debug.Log("OnTapHintBtn");
		// The hint key depends on progress at the moment of the tap.
		string keyStr = GetHintString();
		// Goes through the root object's GameScene component, which must exist on the scene root.
		GameObject gm = transform.root.gameObject;
		gm.GetComponent<GameScene> ().ShowRewardVideo (keyStr);

	}
	// 現在のフラグの状態からどのヒントが返されるかを返します。 
	public string GetHintString() {
		// Returns the hint for the first card not yet taken, checked in the order cat, rabbit,
		// hat, king, and falls back to hint 5 once all four are held.
		string keyStr = "ED3_ヒント5";

		if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPCAT) == false) {
			keyStr = "ED3_ヒント1";
		}
		else if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPRABBIT) == false) {
			keyStr = "ED3_ヒント2";
		}
		else if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPHAT) == false) {
			keyStr = "ED3_ヒント3";
		}
		else if (GetFlags(CustomSaveData.EP13_FLAGS.IS_GET_TRUMPKING) == false) {
			keyStr = "ED3_ヒント4";
		}
		else{
			keyStr = "ED3_ヒント5";
		}
		return keyStr;
	}

	// フラグをせーぶ
	public void SaveFlags(CustomSaveData.EP13_FLAGS _flagID, bool _flag) {
		// Every flag change is written to storage at once, so progress survives quitting
		// mid-stage.
		saveObject.ep13_flags [(int)_flagID] = _flag;
		SaveManager.Instance.WriteSaveData ();
	}
	// フラグを呼び出す 
	public bool GetFlags(CustomSaveData.EP13_FLAGS _flagID) {
		// Reads only the in-memory object loaded in Start, so this must not be called before
		// Start.
		return saveObject.ep13_flags[(int) _flagID];	
	}
	// フラグを初期化 
	public void resetAllFlags() {
		// Clears held items as well as every EP13 flag, then saves once.
		mEscapeMain.resetHaveItem();
		for (int i = 0; i < saveObject.ep13_flags.Length; i++) {
			saveObject.ep13_flags[i] = false;
		}
		SaveManager.Instance.WriteSaveData();
	}
	public void MoveToNovelScene()
	{
		// フラグをリセットする

		resetAllFlags();
		// Flags are cleared before the scene change, so a later visit to this stage starts from
		// the beginning.
		GameObject gm = transform.root.gameObject;
		// NextNovelTitle comes from the inspector and names the scene that GameScene loads.
		gm.GetComponent<GameScene>().LoadNovelScene(NextNovelTitle);
	}
}
