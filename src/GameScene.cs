/*
 * Drives one chapter's game scene. On Start it makes this chapter's scene active, and if the novel
 * scene is also loaded it points the UI canvases at the GameManager's camera; it then caches the
 * ADV engine, ads and fade helpers and fades in. Short scenario interludes run over this scene
 * through CallNovelPart. LoadNovelScene records a NOVEL resume point and leaves the scene for a
 * full scenario. Hints go through ShowRewardVideo, which either shows the hint at once for players
 * who removed ads or plays a reward video and lets CheckReward decide; hintString carries the
 * label between these steps.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utage;

//  ゲームシーン
public class GameScene : MonoBehaviour
{
	// Novel用
	public GameObject novelPanel;
	public MainGameEx MainGame;
	/// <summary>
	/// Used twice: formatted to two digits for the scene name looked up in Start (3 gives
	/// GameScene03), and saved as ContinueChapterNo.
	/// </summary>
	public int chapterNum = 00;

	// ヒント用ウィンドウ
	public GameObject hintWindow;

	// メニューウィンドウ
	public MenuWindow menuWindow;


	// ADVエンジン
	private AdvEngine engine;

	// 広告マネージャー
	private AdsManager adsManager;

	// フェード用
	private FadeScreen fadeScreen;


	// ヒント出力用
	private string hintString = string.Empty;

	// ノベル中判定
	private bool isNovelPart = false;

	// 開始
	private void Start()
	{
		// novel用
		novelPanel = GameObject.Find("Panel-novel");
		novelPanel.SetActive(false);

		// シーン情報
		Scene thisScene = SceneManager.GetSceneByName("GameScene" + string.Format("{0:00}", chapterNum));

		// シーンの変更
		SceneManager.SetActiveScene(thisScene);

		// Novelシーンをロード中なら
		if (SceneManager.GetSceneByName("NovelScene").isLoaded)
		{
			// TestManager無効化
			GameObject testManager = GameObject.Find("TestManageres");
			// These objects are used without a null check, so TestManageres, Canvas-GameUI and
			// Canvas-GameDialog must all exist whenever NovelScene is loaded.
			testManager.SetActive(false);

			// ゲームマネージャー取得
			GameManager gameManager = GameObject.FindObjectOfType<GameManager>();

			// ゲームUIキャンバス
			Canvas gameUi = GameObject.Find("Canvas-GameUI").GetComponent<Canvas>();
			gameUi.worldCamera = gameManager.UICamera;

			// ゲームダイアログキャンバス
			Canvas gameDialog = GameObject.Find("Canvas-GameDialog").GetComponent<Canvas>();
			gameDialog.worldCamera = gameManager.UICamera;
		}

		// エンジン取得
		engine = FindObjectOfType<AdvEngine>();
		// 広告マネージャー取得
		adsManager = FindObjectOfType<AdsManager>();
		// フェード取得
		fadeScreen = FindObjectOfType<FadeScreen>();

		Debug.Log(engine);

		// フェードイン
		StartCoroutine(FadeIn());
	}

	//  フェードイン
	private IEnumerator FadeIn()
	{
		//  黒画面
		yield return fadeScreen.FadeOut(0.0f);
		//  フェードイン
		yield return fadeScreen.FadeIn(1.0f);
	}

	private void Update()
	{
	}

	// メニューボタンが押されたら
	public void OnTapMenu()
	{
		menuWindow.Open();
	}

	/// <summary>
	/// エスケープデータ保存
	/// </summary>
	public void SaveEscape()
	{
		// セーブマネージャー
		SaveManager saveMgr = SaveManager.Instance;

		// セーブデータ呼出
		CustomSaveData save = saveMgr.GetSaveData();

		// セーブ情報上書き
		save.ContinueType = CustomSaveData.CONTINUE_SCENE.ESCAPE;
		// The chapter is stored with an empty label; the ESCAPE type alone marks a resume in the
		// escape part.
		save.ContinueChapterNo = chapterNum;
		save.ContinueLabel = string.Empty;

		// 書き込み
		saveMgr.WriteSaveData();
	}

	/// <summary>
	/// ノベル再開データ保存
	/// </summary>
	public void SaveEscape(string labelName)
	{
		// セーブマネージャー
		SaveManager saveMgr = SaveManager.Instance;

		// セーブデータ呼出
		CustomSaveData save = saveMgr.GetSaveData();

		// セーブ情報上書き
		save.ContinueType = CustomSaveData.CONTINUE_SCENE.NOVEL;
		// The same fields as the overload above, except that the label names the scenario point to
		// restart from.
		save.ContinueChapterNo = chapterNum;
		save.ContinueLabel = labelName;

		// 書き込み
		saveMgr.WriteSaveData();
	}

	// ノベルシーンへ
	public void LoadNovelScene(string labelName)
	{
		// When MainGame is unassigned it is found by the MainGame tag, and that tagged object must
		// carry MainGameEx.
		if (MainGame == null)
		{
			MainGame = GameObject.FindGameObjectWithTag("MainGame").GetComponent<MainGameEx>();
			Debug.Log("Find");
		}
		// オート・スキップを切る
		MainGame.OnTapSkip(false);
		MainGame.GetComponent<UtageUguiMainGame>().OnTapAuto(false);

		// BGM止める
		AudioManager.Instance.FadeOutBGM(0.3f);

		// The resume point is written before the scene is left. The load coroutine then runs on
		// the GameManager, not on this component, because LoadScene unloads this scene and a
		// coroutine stops when its object is destroyed.
		SaveEscape(labelName);

		// ゲームマネージャー取得
		GameManager gameManager = FindObjectOfType<GameManager>();

		// 読込コルーチン
		gameManager.StartCoroutine(LoadScene(labelName));
	}

	// Advエンジンを返す
	public AdvEngine GetAdvEngine()
	{
		return engine;
	}

	// Novel挟むよ
	public IEnumerator CallNovelPart(string labelName)
	{
		if (MainGame == null)
		{
			MainGame = GameObject.FindGameObjectWithTag("MainGame").GetComponent<MainGameEx>();
			Debug.Log("Find");
		}

		// Re-entry guard: while an interlude is running, further calls end at once without
		// jumping.
		if (isNovelPart)
		{
			yield break;
		}

		isNovelPart = true;

		// Novelパネルオン
		novelPanel.SetActive(true);

		// オート・スキップを切る
		MainGame.OnTapSkip(false);
		MainGame.GetComponent<UtageUguiMainGame>().OnTapAuto(false);

		// After the jump, the loop polls once per frame until the engine reports a paused
		// scenario, then hides the panel and clears the guard.
		engine.JumpScenario(labelName);

		while (!engine.IsPausingScenario)
		{
			yield return 0;
		}

		novelPanel.SetActive(false);

		isNovelPart = false;
	}

	// ノベルシーン読込
	private IEnumerator LoadScene(string labelName)
	{
		yield return fadeScreen.FadeOut(1.0f);

		// Unloads the active scene, which Start set to this chapter's scene, then starts the
		// scenario at labelName and clears the fade.
		yield return SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
		engine.StartGame(labelName);

		fadeScreen.ResetFade();
	}

	// ヒント表示用
	private void ShowHint()
	{
		Debug.Log("showHint");

		// ヒント 
		StartCoroutine(CallNovelPart(hintString));

		// ヒントループ再開
		AudioManager.Instance.RestartBGM();
		// ヒント読込
		DOVirtual.DelayedCall(1.00f, () =>
		{
			// Starts the hint interlude again after one second. If the first run is still going by
			// then, the isNovelPart guard makes this call return without effect.
			StartCoroutine(CallNovelPart(hintString));
		});
	}

	// バナー表示
	public void ShowBanner()
	{
		adsManager.SetBannerView(true);
	}

	// バナー非表示
	public void HideBanner()
	{
		adsManager.SetBannerView(false);
	}

	// ネイティブ広告表示
	public void ShowNativeAd()
	{
		adsManager.SetNativeAdView(true);
	}

	// ネイティブ広告非表示
	public void HideNativeAd()
	{
		adsManager.SetNativeAdView(false);
	}

	// 広告表示
	public void ShowRewardVideo(string labelName)
	{
		//セーブ呼出
		CustomSaveData save = SaveManager.Instance.GetSaveData();

		// 広告削除していると表示しない
		if (save.PurchasedRemoveAds)
		{
			// With ads removed, Yes shows the hint at once and No does nothing.
			SystemUi.GetInstance().OpenDialog2Button("ヒントを表示しますか？\n広告は表示されません。",
				"No", "Yes",
				delegate ()
				{
					return;
				},
				delegate ()
				{
					// 文字列保存
					this.hintString = labelName;
					ShowHint();
				}
			);
		}
		else
		{
			Debug.Log("ShowRewardVideo1");
			SystemUi.GetInstance().OpenDialog2Button("動画広告を見てヒントを表示しますか？",
				"No", "Yes",
				delegate ()
				{
					return;
				},
				delegate ()
				{
					Debug.Log("ShowRewardVideo2");

					// 文字列保存
					this.hintString = labelName;

					// リワード系メソッド追加
					adsManager.RewardedFunction = CheckReward;

					//ここでBGM止める
					AudioManager.Instance.PauseBGM();

					// CheckReward is registered as the result callback and BGM is paused before
					// the video starts; CheckReward restarts it.
					this.adsManager.PlayVideoReward();
				}
			);
		}
	}

	// 広告表示
	public void ShowRewardVideo(string labelName, bool video)
	{
		// With video false, both the dialog and the ad are skipped.
		if (video == false)
		{
			// 文字列保存
			this.hintString = labelName;
			ShowHint();
		}
		else
		{
			ShowRewardVideo(labelName);
		}
	}

	// 広告報酬用
	protected void CheckReward(string state)
	{
		string logText = string.Empty;

		// The state is matched by substring. A string containing Closed shows the hint whether or
		// not it also contains Completed. One containing Error shows an error dialog. Any other
		// string leaves logText empty and changes nothing, including the reward state.
		if (state.Contains("Closed"))
		{
			if (state.Contains("Completed"))
			{
				ShowHint();
				logText = "ヒント表示";
			}
			else
			{
				logText = "リワードなし";
				ShowHint();
			}
		}
		else if (state.Contains("Error"))
		{
			logText = "エラー";

			// ヒントループ再開
			AudioManager.Instance.RestartBGM();

			SystemUi.GetInstance().OpenDialog1Button("広告が再生できませんでした。",
			"OK",
			delegate ()
			{
				return;
			}
			);
		}

		// Reached only after a Closed or Error state. It resets the reward state and restarts BGM,
		// so on Error RestartBGM runs twice.
		if (logText != string.Empty)
		{
			Debug.Log(logText);
			adsManager.ResetRewardState();
			// ヒントループ再開
			AudioManager.Instance.RestartBGM();
		}
	}
}
