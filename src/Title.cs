/*
 * The title screen, built on Utage's title view. Opening it returns to the tap-to-start state,
 * swaps the start button for a continue button when the save holds a continue point, and hides the
 * banner if ads were removed. The first tap after the splash screen fades in the menu and starts
 * the title music, clearing progress data on the very first launch. Continue fades out and resumes
 * an escape chapter scene, a novel label or a new game, depending on the saved continue type.
 * Chapter select, store and config are opened from here, with this view passed to each.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Utage;
using DG.Tweening;

public class Title : UtageUguiTitle
{
    // チャプターセレクトビュー
    [SerializeField]
    public ChapterSelect chapter;

    // ストアウィンドウ
    [SerializeField]
    public StoreWindow store;

    // タップして始める
    [SerializeField]
    public GameObject firstButton;

    [SerializeField]
    public CanvasGroup menuObject;

    // メニュー開始ボタンの親オブジェクト
    [SerializeField]
    public GameObject startButton;

    [SerializeField]
    public GameObject continueButton;

    // GameManager
    private GameManager gameManager;

    // フェードイン・アウト
    private FadeScreen fadeScreen;

    // 広告
    private AdsManager adsManager;

    // Use this for initialization
    void Awake()
    {
        // SingletonからGameManager取得
        gameManager = FindObjectOfType<GameManager>();

        // フェードイン・アウト取得
        fadeScreen = FindObjectOfType<FadeScreen>();
        // Clears any black overlay in Awake, before the title is first shown.
        fadeScreen.ResetFade();

        // 広告マネージャー取得
        adsManager = FindObjectOfType<AdsManager>();
    }
    private void OnOpen()
    {
        // マルチタップ禁止
        Input.multiTouchEnabled = false;

        ResetTitleState();

        // セーブ情報を確認
        SaveManager sm = SaveManager.Instance;
        CustomSaveData saveObj = sm.GetSaveData();

        // 再開情報がある場合は再開ボタンを表示する
        if (saveObj.ContinueType != CustomSaveData.CONTINUE_SCENE.NONE)
        {
            // The continue button is shown only when a continue type is set; this code never
            // re-shows startButton.
            startButton.SetActive(false);
            continueButton.SetActive(true);
        }

        if (adsManager != null)
        {
            // 広告の設定
            if (saveObj.PurchasedRemoveAds)
            {
                adsManager.SetBannerView(false);
            }
        }
    }

    // タップして始める
    public void OnTapFirst()
    {
        // スプラッシュ画面終了してないなら何もしないよ
        if (!SplashScreen.isFinished)
        {
            return;
        }

        gameManager.StartCoroutine(ViewMenu());

        AudioManager.Instance.PlayBGM(AUDIO.BGM_ALICENOTHEMA, 0.9f);

        // 初回起動時はデータ初期化する。
        SaveManager sm = SaveManager.Instance;
        CustomSaveData saveObj = sm.GetSaveData();
        // FirstStart is cleared and written right after the reset, so this reset happens once per
        // save.
        if(saveObj.FirstStart)
        {
            sm.resetSaveData();
            saveObj.FirstStart = false;
            sm.WriteSaveData();
            Debug.Log("わおーん");
        }
    }

    private IEnumerator ViewMenu()
    {
        firstButton.SetActive(false);
        menuObject.gameObject.SetActive(true);

        // The menu takes no taps until its 0.5-second alpha tween ends, so taps during the fade
        // are ignored.
        float fadeTime = 0.5f;
        menuObject.alpha = 0;
        menuObject.DOFade(1, fadeTime);

        yield return new WaitForSeconds(fadeTime);
        menuObject.blocksRaycasts = true;
    }

    // 続きから始める
    public void OnTapContinue()
    {
        gameManager.StartCoroutine(StartScene());
        AudioManager.Instance.FadeOutBGM(0.3f);
    }

    IEnumerator StartScene()
    {
        // Menu input is blocked before the one-second fade-out so continue cannot be tapped twice.
        menuObject.blocksRaycasts = false;
        yield return fadeScreen.FadeOut(1);

        Close();
        ResetTitleState();

        SaveManager sm = SaveManager.Instance;
        CustomSaveData saveObj = sm.GetSaveData();
        switch (saveObj.ContinueType)
        {
            case CustomSaveData.CONTINUE_SCENE.ESCAPE:
                // setupが終わった後に呼ぶ
                string sceneName = "GameScene" + string.Format("{0:00}", saveObj.ContinueChapterNo);
                SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
                yield return fadeScreen.FadeIn(1);
                mainGame.OpenStartLabel("PG_ポーズ");
                break;

            case CustomSaveData.CONTINUE_SCENE.NOVEL:
                yield return fadeScreen.FadeIn(1);
                OnTapStartLabel(saveObj.ContinueLabel);
                break;

            // NONE, or any other type, starts a new game after the fade-in.
            default:
                yield return fadeScreen.FadeIn(1);
                mainGame.OpenStartGame();
                break;
        }
    }

    /// <summary>
    /// Restores the tap-to-start state, with the menu hidden and untappable and the first button
    /// shown. It runs on open and after closing for continue, and also re-hides the banner when ads
    /// were removed.
    /// </summary>
    private void ResetTitleState()
    {
        menuObject.gameObject.SetActive(false);
        firstButton.SetActive(true);
        menuObject.blocksRaycasts = false;

        CustomSaveData saveObj = SaveManager.Instance.GetSaveData();
        if (saveObj.PurchasedRemoveAds && adsManager != null)
        {
            adsManager.SetBannerView(false);
        }
    }

    public void OnTapChapter()
    {
        chapter.Open(this);
    }

    public void OnTapStore()
    {
        store.Open(this);
    }

    public void OnTapMenu()
    {
        config.Open(this);
    }

    private void CloseTitle()
    {
        Close();
    }
}
