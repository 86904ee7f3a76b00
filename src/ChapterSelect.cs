/*
 * A chapter selection view that shows or hides chapter buttons from the unlocked chapter numbers
 * in the save data each time it opens, then starts the chapter the player picks. Buttons Button01
 * to Button10 stand for numbers 1 to 10, and the three epilogue buttons stand for 21, 22 and 23.
 * Starting a chapter fades out the music and the screen and clears progress flags. It then records
 * the label as a novel continue point, closes this view and the title, and hands the label to the
 * title to start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Utage;

public class ChapterSelect : UguiView
{

    [SerializeField]
    public Title title;

    [SerializeField]
    public GameObject chapterContents;

    [SerializeField]
    public ScrollRect scrollViewRect;

    // フェードイン・アウト
    private FadeScreen fadeScreen;

    // GameManager
    private GameManager gameManager;

    /// <summary>
    /// Highest regular chapter number checked. The buttons are named with two digits, from Button01
    /// to Button10.
    /// </summary>
    const int MAX_CHAPTER = 10;

    // Use this for initialization
    private void Start()
    {

    }

  

    /// <summary>
    /// Caches the GameManager and FadeScreen that SetupChapterList and StartScene use, then
    /// refreshes which buttons are shown.
    /// </summary>
    private void OnOpen()
    {
        // SingletonからGameManager取得
        gameManager = FindObjectOfType<GameManager>();

        // フェードイン・アウト取得
        fadeScreen = FindObjectOfType<FadeScreen>();

        // ボタンをセットアップ
        SetupChapterList();

        // 1.0 is the top of a vertical ScrollRect, so the list always opens scrolled to the first
        // chapter.
        scrollViewRect.verticalNormalizedPosition = 1.0f;
    }

    public void OnTapClose()
    {
        Close();
    }

    private void SetupChapterList()
    {
        // デバック中は何もしない
        if (gameManager.debugMode)
        {
            return;
        }

        // 解放状況に応じて非表示/有効を切り替え
        SaveManager sm = SaveManager.Instance;
        CustomSaveData saveObj = sm.GetSaveData();
        // Loop runs i = 1 to 10. For i = 3 the format "Button{0:00}" gives "Button03", and that
        // button is active only when 3 is in ChapterUnlockList.
        for (int i = 1; i <= MAX_CHAPTER; ++i)
        {
            GameObject obj = chapterContents.transform.Find(string.Format("Button{0:00}", i)).gameObject;
            if (obj != null)
            {
                if (!saveObj.ChapterUnlockList.Contains(i))
                {
                    obj.SetActive(false);
                }
                else
                {
                    obj.SetActive(true);
                }
            }
        }

        // エピローグ
        GameObject epilogue = chapterContents.transform.Find("Epilogue").gameObject;

        // トゥルーエンド後のチャプター
        GameObject btEpilogue = chapterContents.transform.Find("Epilogue/ButtonEpilogue").gameObject;

        // 通常ルートのチャプター
        GameObject btNormal = chapterContents.transform.Find("Epilogue/ButtonNormal").gameObject;

        // トゥルーエンドルートのチャプター
        GameObject btTrue = chapterContents.transform.Find("Epilogue/ButtonTrue").gameObject;

        // Epilogue buttons are keyed by 21, 22 and 23, outside the 1 to 10 loop, so UnlockChapter
        // must receive these exact numbers for them to appear.
        if (!saveObj.ChapterUnlockList.Contains(21))
        {
            // トゥルーエンド後->非表示
            btEpilogue.SetActive(false);
        }
        else
        {
            btEpilogue.SetActive(true);
        }

        if (!saveObj.ChapterUnlockList.Contains(22))
        {
            // 通常->非表示
            btNormal.SetActive(false);
        }
        else
        {
            btNormal.SetActive(true);
        }

        if (!saveObj.ChapterUnlockList.Contains(23))
        {
            // トゥルーエンド->非表示
            btTrue.SetActive(false);
        }
        else
        {
            btTrue.SetActive(true);
        }
    }

    // 通常のチャプターを開始
    public void StartNovel(string label)
    {
        // The coroutine is owned by the GameManager, so it does not depend on this view staying
        // active after StartScene calls Close.
        GameManager gm = FindObjectOfType<GameManager>();
        gm.StartCoroutine(StartScene(label));
    }

    // エピローグを開始
    public void StartExChapter(string label)
    {
        // セーブ情報を確認
        SaveManager sm = SaveManager.Instance;
        CustomSaveData saveObj = sm.GetSaveData();
        // Only a purchased extra chapter gets the confirmation dialog. Its first button starts the
        // label and its second does nothing. Without the purchase, the store window opens instead.
        if (saveObj.PurchasedExChapter)
        {
            SystemUi.GetInstance().OpenDialog2Button(
                "この章はトゥルーエンド後のお話です。" +
                "クリアしてから遊ぶことをオススメします。",
                "すぐに遊ぶ", "あとで遊ぶ",
                () =>
                {
                    StartNovel(label);
                },
                () =>
                {
					// NOP
                }
            );
        }
        else
        {
            // ストア画面を促す
            title.OnTapStore();
        }
    }

    IEnumerator StartScene(string label)
    {
        AudioManager.Instance.FadeOutBGM(0.3f);

        // データのリセット
        SaveManager sm = SaveManager.Instance;
        // Clears the per-chapter flags, held items and tutorial state before the fade. The unlock
        // list, purchase flags and continue data are left untouched.
        sm.resetSaveData();

        CanvasGroup chapterCanvas = GetComponent<CanvasGroup>();
        // Blocking raycasts stops further taps on chapter buttons during the one-second fade. It
        // is restored after Close so the view accepts taps the next time it opens.
        chapterCanvas.blocksRaycasts = false;

        yield return fadeScreen.FadeOut(1);

        Close();
        title.Close();
        chapterCanvas.blocksRaycasts = true;

        CustomSaveData saveObj = sm.GetSaveData();
        // Recording NOVEL with this label lets Title show its continue button and resume the same
        // label from OnTapContinue.
        saveObj.ContinueType = CustomSaveData.CONTINUE_SCENE.NOVEL;
        saveObj.ContinueLabel = label;
        sm.WriteSaveData();

        title.OnTapStartLabel(label);

        // Clears the black overlay at once, after the label has been handed to the title.
        fadeScreen.ResetFade();
    }
}
