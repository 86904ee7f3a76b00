/*
 * Runs a door-sequence puzzle in which the player must walk through the star door's left and right
 * doors in the order held in doorAns. Five correct moves in a row lead to the novel scene. Each
 * door takes two taps: the first opens it and shows its sprite, and the second walks through it.
 * Progress lives only in moveCount, doorMove and the open-door booleans, which OnTouchStarDoor
 * clears each time the close-up is opened. This episode registers an empty item table.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Ep6 : MonoBehaviour {


	private SaveManager saveManager;
	private CustomSaveData saveObject;
	public GameObject EscapeObjectPrefab, backGroundPanel, backGroundImage;
	public GameObject starDoorButton, arrowButton;
	public GameObject kakudaiArrow,
						kakudaiStarDoor, kakudaiStarDoorMoya,
						LeftDoorButton, RightDoorButton;
	EscapeMain EscapeMain;
	public Sprite LeftOpenSpr, RightOpenSpr, CloseSprite;
	/// <summary>
	/// END = 0 leaves itemConfig empty, so EscapeMain receives a zero-length table.
	/// </summary>
	private enum itemEnum
	{
		END = 0,
	}

	public EscapeMain.ItemConfig[] itemConfig = new EscapeMain.ItemConfig[(int)itemEnum.END];

	public string NextNovelTitle;
	public GameObject TitleImage;
	private bool openLeftDoor, openRightDoor;
	private bool move;
	private int moveCount;
	private int[] doorMove = new int[5];
	/// <summary>
	/// Expected door for each step, with 1 for left and 2 for right, so the full answer is right,
	/// right, left, right, left.
	/// </summary>
	private int[] doorAns = new int[5]{2, 2, 1, 2, 1};
	/// <summary>
	/// Each side's first walk-through plays its talk once. OnTouchStarDoor does not clear these, so
	/// they hold for the component's lifetime.
	/// </summary>
	private bool leftFirst, rightFirst;
	public Sprite TitleSprite;

	// Use this for initialization
	void Start () {
		TitleImage.GetComponent<Image>().sprite = TitleSprite;
		EscapeMain = EscapeObjectPrefab.GetComponent<EscapeMain>();
		Debug.Log("Ep6");
		saveManager = SaveManager.Instance;
		saveObject = saveManager.GetSaveData();
		EscapeMain.SetItemConfig(itemConfig);
		refreshStage();
		AudioManager.Instance.PlayBGM(AUDIO.BGM_CLOSEDOOR_EP1, 0.9f);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void refreshStage(){
	    EscapeMain.RefreshItemView();
    }

	public void OnTouchStarDoor(){
		for(int i = 0;i < doorMove.Length;i++){
			doorMove[i] = 0;
		}
		moveCount = 0;
		move = false;
		openRightDoor = false;
		openLeftDoor = false;
		kakudaiStarDoor.GetComponent<Image>().sprite = CloseSprite;
		EscapeMain.ShowKakudaiImage(kakudaiStarDoor);
		EscapeMain.textUpdate("この部屋はなんだろう？");
	}

	/// <summary>
	/// doorNum 1 means left and any other value means right. Tapping a closed door opens it and
	/// closes the other one; tapping the door that is already open sets move and walks through.
	/// doorMove[moveCount] is written on every tap but compared only on a walk-through.
	/// </summary>
	public void OnTouchDoorButton(int doorNum){
		Debug.Log(moveCount);
		doorMove[moveCount] = doorNum;

		if(doorNum == 1){
			if(openLeftDoor){
				move = true;
				EscapeMain.textUpdate("左に進んでみよう。");
			}else{
				move = false;
				openRightDoor = false;
				openLeftDoor = true;
				EscapeMain.textUpdate("左のドアを開いてみよう。");
			}
		}else{
			if(openRightDoor){
				move = true;
				EscapeMain.textUpdate("右へ進んでみよう。");
			}else{
				move = false;
				openLeftDoor = false;
				openRightDoor = true;
				EscapeMain.textUpdate("右のドアを開いてみたけど・・・。");
			}
		}

		if(move){
			// The overlay fades in, and the door sprite switches back to closed only when that
			// fade completes.
			kakudaiStarDoorMoya.GetComponent<CanvasGroup>().DOFade(1.0f, 0.5f).OnComplete(()=>kakudaiStarDoor.GetComponent<Image>().sprite = CloseSprite);
			if(!leftFirst && doorNum == 1){
				leftFirst = true;
				StartCoroutine(EscapeMain.Talk("EP6_左ドア"));
			}
			if(!rightFirst && doorNum == 2){
				rightFirst = true;
				StartCoroutine(EscapeMain.Talk("EP6_右ドア"));
			}
			// Both doors stay hidden until the overlay fades out again, which blocks taps during a
			// move. After the fifth correct move they are not shown again.
			LeftDoorButton.SetActive(false);
			RightDoorButton.SetActive(false);
			if(doorMove[moveCount] != doorAns[moveCount]){
				//リセット
				for(int i = 0;i < doorMove.Length;i++){
					doorMove[i] = 0;
				}
				moveCount = 0;
				// A wrong walk through the right door counts as the first correct step, because
				// doorAns starts with 2. For example, going right at step three resets to
				// moveCount 1 rather than 0. openRightDoor is still true here because a right-side
				// move required it.
				if(openRightDoor){
					doorMove[0] = 2;
					moveCount++;
				}
				move = false;
				openRightDoor = false;
				openLeftDoor = false;
				kakudaiStarDoorMoya.GetComponent<CanvasGroup>().DOFade(0.0f, 0.5f).SetDelay(0.5f)
				.OnComplete(()=>{
					LeftDoorButton.SetActive(true);
					RightDoorButton.SetActive(true);
				});
				return;
			}
			moveCount++;
			// Five correct moves finish the puzzle, and Invoke calls MoveToNovelScene by name
			// after two seconds.
			if(moveCount == 5){
				Invoke("MoveToNovelScene", 2);
			}else{
				move = false;
				openRightDoor = false;
				openLeftDoor = false;
				kakudaiStarDoorMoya.GetComponent<CanvasGroup>().DOFade(0.0f, 0.5f)
				.SetDelay(0.5f).OnComplete(()=>{
					LeftDoorButton.SetActive(true);
					RightDoorButton.SetActive(true);
				});
			}
		}else{
			if(openLeftDoor){
				kakudaiStarDoor.GetComponent<Image>().sprite = LeftOpenSpr;
			}
			if(openRightDoor){
				kakudaiStarDoor.GetComponent<Image>().sprite = RightOpenSpr;
			}
		}
	}

	public void OnTouchArrow(){
		EscapeMain.ShowKakudaiImage(kakudaiArrow);
		EscapeMain.textUpdate("柱に矢印が書いてあるね。");
	}

	public void BigItemTouchListener(){
	}

	//ヒントボタン
	public void OnTapHintBtn()
	{
		string hintID = GetHintString();
		gameObject.transform.root.gameObject.GetComponent<GameScene>().ShowRewardVideo(hintID);
	}

	//フラグ状況に合わせたヒントのIDを返す
	public string GetHintString()
	{
		// The same hint ID is returned whatever the player's progress.
		string hintID = "ep6hint1";
		
		return hintID;
	}

	//フラグをセーブ
	public void SaveFlags(CustomSaveData.EP6_FLAGS _flagID, bool _flag){
		saveObject.ep6_flags[(int)_flagID] = _flag;
		SaveManager.Instance.WriteSaveData();
	}

	//フラグを取得
	public bool GetFlags(CustomSaveData.EP6_FLAGS _flagID){
		return saveObject.ep6_flags[(int)_flagID];
	}

	public void resetAllFlags(){
		EscapeMain.resetHaveItem();
		for (int i = 0;i < saveObject.ep6_flags.Length;i++){
			saveObject.ep6_flags[i] = false;
		}
		
		SaveManager.Instance.WriteSaveData();
	}
	
	//小説シーンに遷移する
	public void MoveToNovelScene(){
		gameObject.transform.root.gameObject.GetComponent<GameScene>().LoadNovelScene(NextNovelTitle);
	}

}
