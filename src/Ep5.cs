/*
 * Runs an escape-room episode in which touch handlers show close-up images and lines through
 * EscapeMain, pick up items, combine them, and open a three-button box that leads to the novel
 * scene. Progress lives in saveObject.ep5_flags: handlers read it through GetFlags and write it
 * through SaveFlags, which saves at once. Start must run first, because it loads saveObject,
 * registers itemConfig with EscapeMain and calls refreshStage to hide pickups already taken.
 * Pickups and combinations run their effects inside the callback passed to EscapeMain.Talk, so
 * flags change only when that coroutine invokes it. Leaving for the novel scene clears all episode
 * flags and held items.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Ep5 : MonoBehaviour {


	private SaveManager saveManager;
	private CustomSaveData saveObject;
	public GameObject EscapeObjectPrefab, backGroundPanel, backGroundImage;
	public GameObject ChairButton, GreenNumButton, OrangeNumButton, GrayNumButton, MugcupButton, PotButton, paperButton, boxButton;
	public GameObject chairPaper, paperPaper;
	public Sprite ItemMug1, ItemMug2, ItemMemo1, ItemMemo2, ItemMemo3, ItemMemo4, ItemPot;
	EscapeMain EscapeMain;
	public GameObject kakudaiChair, kakudaiBox, kakudaiBoxOpen, kakudaiNum1, kakudaiNum8, kakudaiNum0, kakudaiPaper;
	public GameObject ChairPaperButton, PaperPaperButton;
	public GameObject[] KakudaiBoxButton;
	public Sprite BoxButtonSprite1, BoxButtonSprite2, BoxButtonSprite3;
	/// <summary>
	/// Current state of each of the three box buttons, each 0 to 2 and indexed like
	/// KakudaiBoxButton. It is kept only in memory, so it starts at all zeros whenever this
	/// component is created and is never restored from the save.
	/// </summary>
	private int[] btnNum = new int[3];

	/// <summary>
	/// END is the item count and sizes itemConfig, so each index must match the slot that Start
	/// fills with the matching sprite, text and HAVE_ITEM value.
	/// </summary>
	private enum itemEnum
	{
		MUG1=0,
		MUG2,
		MEMO1,
		MEMO2,
		MEMO3,
		MEMO4,
		POT,
		END
	}

	public EscapeMain.ItemConfig[] itemConfig = new EscapeMain.ItemConfig[(int)itemEnum.END];

	public string NextNovelTitle;
	public GameObject TitleImage;
	public Sprite TitleSprite;

	// Use this for initialization
	void Start () {
		TitleImage.GetComponent<Image>().sprite = TitleSprite;
		EscapeMain = EscapeObjectPrefab.GetComponent<EscapeMain>();
		Debug.Log("Ep5");
		// saveObject has to be loaded before refreshStage below, because GetFlags reads it.
		saveManager = SaveManager.Instance;
		saveObject = saveManager.GetSaveData();
		itemConfig[(int)itemEnum.MUG1] = new EscapeMain.ItemConfig(ItemMug1, "マグカップだ。\n" +
														 "中身は入っていないね。", CustomSaveData.HAVE_ITEM.EP5_MUG1);
		itemConfig[(int)itemEnum.MUG2] = new EscapeMain.ItemConfig(ItemMug2, "マグカップだ。\n" +
														 "濁った液体が入っている・・・。", CustomSaveData.HAVE_ITEM.EP5_MUG2);
		itemConfig[(int)itemEnum.MEMO1] = new EscapeMain.ItemConfig(ItemMemo1, "半分に破れたメモだ。", CustomSaveData.HAVE_ITEM.EP5_MEMO1);
		itemConfig[(int)itemEnum.MEMO2] = new EscapeMain.ItemConfig(ItemMemo2, "半分に破れたメモだ。", CustomSaveData.HAVE_ITEM.EP5_MEMO2);
		itemConfig[(int)itemEnum.MEMO3] = new EscapeMain.ItemConfig(ItemMemo3, "2枚をつなげてみたけど、何も書かれていない。", CustomSaveData.HAVE_ITEM.EP5_MEMO3);
		itemConfig[(int)itemEnum.MEMO4] = new EscapeMain.ItemConfig(ItemMemo4, "文字が浮かび上がっている！", CustomSaveData.HAVE_ITEM.EP5_MEMO4);
		itemConfig[(int)itemEnum.POT] = new EscapeMain.ItemConfig(ItemPot, "水差しだ。\n" +
														 "変な色をしている・・・。\n" +
														 "あんまり飲みたくないな。", CustomSaveData.HAVE_ITEM.EP5_POT);
		// EscapeMain receives the table only after all seven slots are filled.
		EscapeMain.SetItemConfig(itemConfig);
		refreshStage();
		AudioManager.Instance.PlayBGM(AUDIO.BGM_QUEEN_EP5, 0.9f);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Hides each pickup whose flag is already set, so it also restores the room after a reload.
    /// The chair and document notes hide both the image and its button. It is called again after
    /// every successful pickup.
    /// </summary>
    public void refreshStage(){
        if(GetFlags(CustomSaveData.EP5_FLAGS.IS_GET_POT)) PotButton.SetActive(false);
        if(GetFlags(CustomSaveData.EP5_FLAGS.IS_GET_MUGCUP1)) MugcupButton.SetActive(false);
	    if(GetFlags(CustomSaveData.EP5_FLAGS.IS_GET_MEMO1)){
		    chairPaper.SetActive(false);
		    ChairPaperButton.SetActive(false);
	    }
	    if(GetFlags(CustomSaveData.EP5_FLAGS.IS_GET_MEMO2)){
		    paperPaper.SetActive(false);
		    PaperPaperButton.SetActive(false);
	    }
	    EscapeMain.RefreshItemView();
    }
	
	public void OnTouchChairButton(){
		if(GetFlags(CustomSaveData.EP5_FLAGS.IS_GET_MEMO1)){
			EscapeMain.textUpdate("もう何も落ちてないね。");
		}else{
			EscapeMain.textUpdate("ん？何か落ちてるみたい。");
		}
		EscapeMain.ShowKakudaiImage(kakudaiChair);
	}

	public void OnTouchGreenNumButton(){
		EscapeMain.textUpdate("緑の字で「1」と書いてある。");
		EscapeMain.ShowKakudaiImage(kakudaiNum1);
	}

	public void OnTouchOrangeNumButton(){
		EscapeMain.textUpdate("オレンジの字で「8」と書いてあるね。");
		EscapeMain.ShowKakudaiImage(kakudaiNum8);
	}

	public void OnTouchGrayNumButton(){
		EscapeMain.textUpdate("グレーの字で「0」と書いてある。");
		EscapeMain.ShowKakudaiImage(kakudaiNum0);
	}

	public void OnTouchMugcupButton(){
		// The pickup proceeds only when EscapeMain.SearchItem returns true for HAVE_ITEM.NONE;
		// otherwise the tap does nothing.
		if(!EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE)){
			return;
		}
		StartCoroutine(EscapeMain.Talk("EP5_マグカップ", delegate ()
      		{
				// The flag is saved and the button hidden only when ItemGet returns true, so a
				// failed pickup leaves the mug in the room to tap again.
				if(EscapeMain.ItemGet(itemConfig[(int)itemEnum.MUG1])){
					AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
					SaveFlags(CustomSaveData.EP5_FLAGS.IS_GET_MUGCUP1, true);
					refreshStage();
					EscapeMain.textUpdate("マグカップを手に入れた！");
				}
      		}));
	}

	public void OnTouchPotButton(){
		if(!EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE)){
			return;
		}
		StartCoroutine(EscapeMain.Talk("EP5_水差し", delegate ()
      		{
				if(EscapeMain.ItemGet(itemConfig[(int)itemEnum.POT])){
					AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
					SaveFlags(CustomSaveData.EP5_FLAGS.IS_GET_POT, true);
					refreshStage();
					EscapeMain.textUpdate("水差しを手に入れた！\n何か液体が入ってるみたいだけど・・・。");
				}
      		}));
	}

	public void OnTouchpaperButton(){
		if(GetFlags(CustomSaveData.EP5_FLAGS.IS_GET_MEMO2)){
			EscapeMain.textUpdate("もう何も無いみたいだね。");
		}else{
			EscapeMain.textUpdate("書類の間になにか挟まっているみたい？");
		}
		EscapeMain.ShowKakudaiImage(kakudaiPaper);
	}

	public void OnTouchboxButton(){
		if(GetFlags(CustomSaveData.EP5_FLAGS.IS_OPEN_BOX)){
			EscapeMain.ShowKakudaiImage(kakudaiBoxOpen);
			EscapeMain.textUpdate("！！？？\n小鳥がっ！！");
		}else{
			EscapeMain.ShowKakudaiImage(kakudaiBox);
			EscapeMain.textUpdate("箱にボタンがついている。\n色が変わるみたいだけど・・・。");
		}
	}

	public void OnTouchKakudaiChairPaper(){
		if(!EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE)){
			return;
		}
		StartCoroutine(EscapeMain.Talk("EP5_椅子メモ", delegate ()
      		{
				if(EscapeMain.ItemGet(itemConfig[(int)itemEnum.MEMO1])){
					AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
					SaveFlags(CustomSaveData.EP5_FLAGS.IS_GET_MEMO1, true);
					refreshStage();
					EscapeMain.textUpdate("何も書かれていないメモだ。\n破れているのが気になるな。");
				}
      		}));
	}

	public void OnTouchKakudaiPaperPaper(){
		if(!EscapeMain.SearchItem(CustomSaveData.HAVE_ITEM.NONE)){
			return;
		}
		StartCoroutine(EscapeMain.Talk("EP5_書類", delegate ()
      		{
				if(EscapeMain.ItemGet(itemConfig[(int)itemEnum.MEMO2])){
					AudioManager.Instance.PlaySE(AUDIO.SE_ITEMGET);
					SaveFlags(CustomSaveData.EP5_FLAGS.IS_GET_MEMO2, true);
					refreshStage();
					EscapeMain.textUpdate("メモの切れ端だ。\n何も書かれていないね。");
				}
      		}));
	}

	/// <summary>
	/// Cycles one box button through three sprites and, once IS_GET_MEMO4 is set, checks all three
	/// states. _btnNum must be 0 to 2. Before that flag is set, the buttons still cycle but never
	/// open the box, and the check happens only on the next press after the flag is set.
	/// </summary>
	public void OnTouchKakudaiButton(int _btnNum){
		AudioManager.Instance.PlaySE(AUDIO.SE_KACHI);
		// Wraps modulo 3, so three presses starting from 0 give 1, 2 and then 0 again.
		btnNum[_btnNum] = (btnNum[_btnNum] + 1) % 3;
		switch (btnNum[_btnNum]){
			case 0:
				KakudaiBoxButton[_btnNum].GetComponent<Image>().sprite = BoxButtonSprite1;
				break;
			case 1:
				KakudaiBoxButton[_btnNum].GetComponent<Image>().sprite = BoxButtonSprite2;
				break;
			case 2:
				KakudaiBoxButton[_btnNum].GetComponent<Image>().sprite = BoxButtonSprite3;
				break;
		}
		if(GetFlags(CustomSaveData.EP5_FLAGS.IS_GET_MEMO4)){
			// The box is solved when button 0 shows state 0, button 1 state 1 and button 2 state
			// 2. From a fresh start that means no presses on the first button, one on the second
			// and two on the third, or any press counts equal to these modulo 3.
			int[] answer = new int[3]{0, 1, 2};
			for (int i = 0; i < answer.Length; i++){
				if(answer[i] != btnNum[i])
				{
					return;
				}
			}

			// Disabling every Button freezes the solved states, so extra taps during the
			// one-second delay cannot change the answer.
			foreach (GameObject btn in KakudaiBoxButton){
				btn.GetComponent<Button>().enabled = false;
			}

			DOVirtual.DelayedCall(1.0f, delegate {
				StartCoroutine(EscapeMain.Talk("EP5_箱開け", delegate ()
				{
				    AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
					// IS_OPEN_BOX is saved before the scene change, so OnTouchboxButton shows the
					// open box if tapped in the two seconds before MoveToNovelScene clears all
					// flags.
					SaveFlags(CustomSaveData.EP5_FLAGS.IS_OPEN_BOX, true);
					BoxOpen();
					EscapeMain.textUpdate("！！？？\n小鳥が！！");
					DOVirtual.DelayedCall(2.0f, delegate {
						MoveToNovelScene();
					});
				}));
			});
		}
	}

	void BoxOpen(){
		EscapeMain.textUpdate("！！？？\n小鳥が！！");
		EscapeMain.ShowKakudaiImage(kakudaiBoxOpen);
	}

	public void OnTouchKakudaiBoxOpen(){
		// Invoke calls the method by name after two seconds, so renaming MoveToNovelScene breaks
		// this call silently.
		Invoke("MoveToNovelScene",2);
	}

	/// <summary>
	/// Each combination is checked in both orders (shown item plus chosen item), so each pair but the
	/// last appears twice with identical bodies. Editing one half of a pair means editing the other too.
	/// </summary>
	public void BigItemTouchListener(){
		// Compares the enlarged item in showBigItem with the item picked through getChoiceItem. A
		// match deletes both ingredients, saves the step flag and then adds the result. Unlike the
		// pickups, this code does not check the return value of ItemGet.
		if(EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.EP5_MEMO1 && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.EP5_MEMO2){
			StartCoroutine(EscapeMain.Talk("EP5_メモ合わせ", delegate ()
      		{
				AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
				EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP5_MEMO1);
				EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP5_MEMO2);
				SaveFlags(CustomSaveData.EP5_FLAGS.IS_GET_MEMO3, true);
				EscapeMain.ItemGet(itemConfig[(int)itemEnum.MEMO3]);
      		}));
		}
		if(EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.EP5_MEMO2 && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.EP5_MEMO1){
			StartCoroutine(EscapeMain.Talk("EP5_メモ合わせ", delegate ()
      		{
				AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
				EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP5_MEMO1);
				EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP5_MEMO2);
				SaveFlags(CustomSaveData.EP5_FLAGS.IS_GET_MEMO3, true);
				EscapeMain.ItemGet(itemConfig[(int)itemEnum.MEMO3]);
      		}));
		}
		if(EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.EP5_MEMO3 && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.EP5_MUG2){
			StartCoroutine(EscapeMain.Talk("EP5_マグカップにメモ", delegate ()
      		{
				AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
				EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP5_MEMO3);
				EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP5_MUG2);
				SaveFlags(CustomSaveData.EP5_FLAGS.IS_GET_MEMO4, true);
				EscapeMain.ItemGet(itemConfig[(int)itemEnum.MEMO4]);
      		}));
		}
		if(EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.EP5_MUG2 && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.EP5_MEMO3){
			StartCoroutine(EscapeMain.Talk("EP5_マグカップにメモ", delegate ()
      		{
				AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
				EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP5_MEMO3);
				EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP5_MUG2);
				SaveFlags(CustomSaveData.EP5_FLAGS.IS_GET_MEMO4, true);
				EscapeMain.ItemGet(itemConfig[(int)itemEnum.MEMO4]);
      		}));
		}
		// The mug-and-pot pair tests both orders in a single condition.
		if((EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.EP5_MUG1 && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.EP5_POT)
			|| (EscapeMain.showBigItem.itemEnum == CustomSaveData.HAVE_ITEM.EP5_POT && EscapeMain.getChoiceItem() == CustomSaveData.HAVE_ITEM.EP5_MUG1)){
			StartCoroutine(EscapeMain.Talk("EP5_マグカップに水", delegate ()
      		{
				AudioManager.Instance.PlaySE(AUDIO.SE_SUCCESS);
				EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP5_MUG1);
				EscapeMain.ItemDelete(CustomSaveData.HAVE_ITEM.EP5_POT);
				SaveFlags(CustomSaveData.EP5_FLAGS.IS_GET_MUGCUP2, true);
				EscapeMain.ItemGet(itemConfig[(int)itemEnum.MUG2]);
      		}));
		}
	}

	//ヒントボタン
	public void OnTapHintBtn()
	{
		string hintID = GetHintString();
		// The hint ID chosen from the current flags is passed to the GameScene on this object's
		// root.
		gameObject.transform.root.gameObject.GetComponent<GameScene>().ShowRewardVideo(hintID);
	}

	//フラグ状況に合わせたヒントのIDを返す
	public string GetHintString()
	{
		// Picks the first unfinished step in puzzle order. For example, holding both memo halves
		// but not the mug gives ep5hint3. The initial value is returned only when all eight
		// checked flags are set.
		string hintID = "test";
		if(!GetFlags(CustomSaveData.EP5_FLAGS.IS_GET_MEMO1)){
			hintID = "ep5hint1";
		}else if(!GetFlags(CustomSaveData.EP5_FLAGS.IS_GET_MEMO2)){
			hintID = "ep5hint2";
		}else if(!GetFlags(CustomSaveData.EP5_FLAGS.IS_GET_MUGCUP1)){
			hintID = "ep5hint3";
		}else if(!GetFlags(CustomSaveData.EP5_FLAGS.IS_GET_POT)){
			hintID = "ep5hint4";
		}else if(!GetFlags(CustomSaveData.EP5_FLAGS.IS_GET_MEMO3)){
			hintID = "ep5hint5";
		}else if(!GetFlags(CustomSaveData.EP5_FLAGS.IS_GET_MUGCUP2)){
			hintID = "ep5hint6";
		}else if(!GetFlags(CustomSaveData.EP5_FLAGS.IS_GET_MEMO4)){
			hintID = "ep5hint7";
		}else if(!GetFlags(CustomSaveData.EP5_FLAGS.IS_OPEN_BOX)){
			hintID = "ep5hint8";
		}
		
		return hintID;
	}

	//フラグをセーブ
	public void SaveFlags(CustomSaveData.EP5_FLAGS _flagID, bool _flag){
		// The enum value is used directly as the array index, and every change is written to
		// storage immediately.
		saveObject.ep5_flags[(int)_flagID] = _flag;
		SaveManager.Instance.WriteSaveData();
	}

	//フラグを取得
	public bool GetFlags(CustomSaveData.EP5_FLAGS _flagID){
		return saveObject.ep5_flags[(int)_flagID];
	}
	
	public void resetAllFlags(){
		// Held items and all ep5 flags are cleared together, and the save is written once after
		// the loop.
		EscapeMain.resetHaveItem();
		for (int i = 0;i < saveObject.ep5_flags.Length;i++){
			saveObject.ep5_flags[i] = false;
		}
		
		SaveManager.Instance.WriteSaveData();
	}
	
	//小説シーンに遷移する
	public void MoveToNovelScene(){
		// Progress is wiped before the root GameScene loads the novel scene named by
		// NextNovelTitle.
		resetAllFlags();
		gameObject.transform.root.gameObject.GetComponent<GameScene>().LoadNovelScene(NextNovelTitle);
	}

}
