/*
 * An in-game menu built on Utage's config window that opens the store, shares a screenshot,
 * requests a review and returns to the title. How it returns to the title depends on the active
 * scene. In NovelScene it fades out, ends the scenario and reopens the title view, or simply
 * closes itself when the title is already showing. In any other scene it fades out the music and
 * screen, unloads the active scene and ends the scenario. gm and fadeScreen are looked up once in
 * Start and used by all of these paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utage;

public class MenuWindow : UtageUguiConfig
{
    [SerializeField]
    StoreWindow storeWindow;

    [SerializeField]
    GameObject waitScreen;

    // GameManager
    GameManager gm;

    // フェードイン・アウト
    private FadeScreen fadeScreen;

    // Use this for initialization
    private void Start()
    {
        // SingletonからGameManager取得
        gm = FindObjectOfType<GameManager>();

        // フェードイン・アウト取得
        fadeScreen = FindObjectOfType<FadeScreen>();
    }

    // Update is called once per frame
    private void Update()
    {

    }

    public override void OnTapBack()
    {
        Close();
    }

    public void OnTapStore()
    {
        storeWindow.Open(this);
    }

    public void OnTapShare()
    {
        StartCoroutine(RequestShare());
    }

    IEnumerator RequestShare()
    {
        // メニューの大きさをゼロにキャプチャ
        gameObject.transform.localScale = Vector3.zero;
        // Scale is restored only after the share request finishes, so the menu is absent from the
        // captured image.
        yield return gm.RequestCapturedShare(string.Empty);
        gameObject.transform.localScale = Vector3.one;
    }

    public void OnTapReview()
    {
        gm.RequestReview();
    }

    // ノベル画面に応じて終了動作を変更
    public void OnTapBackTitleFade()
    {
        if (IsNovelScene())
        {
            // タイトルメニュー
            GameObject canvasMenu = gameObject.transform.parent.gameObject;
            // Expects the menu's parent to also hold a child named Title, whose activeSelf tells
            // whether the title view is currently showing.
            GameObject titleObj = canvasMenu.transform.Find("Title").gameObject;

            // タイトルの場合はメニューを閉じる
            if (titleObj.activeSelf)
            {
                Close();
                return;
            }

            // フェードしてタイトルに戻ります
            gm.StartCoroutine(FadeTitleScene());
        }
        else
        {
            AudioManager.Instance.FadeOutBGM(0.3f);

            // フェードしてタイトルに戻ります
            gm.StartCoroutine(FadeTitleSceneFromOther());
        }
    }

    /// <summary>
    /// waitScreen stays up through the one-second fade-out. The scenario ends while the screen is
    /// black, and the title opens before the fade back in.
    /// </summary>
    private IEnumerator FadeTitleScene()
    {
        waitScreen.SetActive(true);
        yield return fadeScreen.FadeOut(1);
        Engine.EndScenario();
        waitScreen.SetActive(false);

        Close();
        title.Open();

        yield return fadeScreen.FadeIn(1);
    }

    private IEnumerator FadeTitleSceneFromOther()
    {
        waitScreen.SetActive(true);
        yield return fadeScreen.FadeOut(1);
        waitScreen.SetActive(false);

        Close();

        // The active scene is unloaded and awaited before the scenario ends and the screen fades
        // in, so the fade-in shows only what remains loaded.
        yield return SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
        Engine.EndScenario();

        yield return fadeScreen.FadeIn(1);
    }
    private bool IsNovelScene()
    {
        if (SceneManager.GetActiveScene().name == "NovelScene")
        {
            return true;
        }
        return false;
    }
}
