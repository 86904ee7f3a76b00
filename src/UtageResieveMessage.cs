/*
 * Receives Utage SendMessageByName scenario commands by method name and turns them into game
 * actions. These save an escape or novel continue point, unlock chapters, switch ads, show a next
 * button that jumps to a label, and stop skip. Each handler reads its value from the command's
 * Arg3 cell and falls back to a default when the cell is empty. The ad handlers force ads off when
 * ad removal was purchased. advEngine, fadeScreen and adsManager are found once in Start.
 */
using Utage;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;

public class UtageResieveMessage : MonoBehaviour
{
    private AdvEngine advEngine;

    // フェードイン・アウト
    private FadeScreen fadeScreen;

    // 広告
    private AdsManager adsManager;

    // Use this for initialization
    private void Start()
    {
        advEngine = FindObjectOfType<AdvEngine>();

        // フェードイン・アウト取得
        fadeScreen = FindObjectOfType<FadeScreen>();

        // 広告マネージャー取得
        adsManager = FindObjectOfType<AdsManager>();
    }

    // SendMessageのLoadGameSceneを受け取る
    void LoadGameScene(AdvCommandSendMessageByName command)
    {
        // Defaults to chapter 1. The escape point is saved before loading so continue returns to
        // this chapter; for example, Arg3 12 loads GameScene12 additively.
        int chapterNo = command.ParseCellOptional<int>(AdvColumnName.Arg3, 1);
        Debug.Log("SendMessageByName: LoadGameScene: " + chapterNo);

        // 脱出を保存
        SaveManager sm = SaveManager.Instance;
        sm.SaveEscape(chapterNo);

        string sceneName = "GameScene" + string.Format("{0:00}", chapterNo);
        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
    }

    // SendMessageのSaveNovelを受け取る
    void SaveNovel(AdvCommandSendMessageByName command)
    {
        // An empty label is still saved as-is, with type NOVEL.
        string labelName = command.ParseCellOptional<string>(AdvColumnName.Arg3, string.Empty);
        Debug.Log("SendMessageByName: SaveNovel: " + labelName);

        // 保存
        SaveManager sm = SaveManager.Instance;
        sm.SaveNovel(labelName);
    }

    // SendMessageのUnlockChapterを受け取る
    void UnlockChapter(AdvCommandSendMessageByName command)
    {
        // Defaults to chapter 1 when Arg3 is empty. Numbers already unlocked are skipped without a
        // write.
        int chapterNum = command.ParseCellOptional<int>(AdvColumnName.Arg3, 1);
        Debug.Log("SendMessageByName: UnlockChapter: " + chapterNum);

        // 保存
        SaveManager sm = SaveManager.Instance;
        sm.UnlockChapter(chapterNum);
    }

    // SendMessageのSetBannerViewを受け取る
    void SetBannerView(AdvCommandSendMessageByName command)
    {
        // バナー広告の表示
        bool bannerView = command.ParseCellOptional<bool>(AdvColumnName.Arg3, true);

        CustomSaveData saveObj = SaveManager.Instance.GetSaveData();
        // The purchase flag overrides whatever the scenario asks for. When Arg3 is empty the
        // default is true, which shows the banner.
        if (saveObj.PurchasedRemoveAds)
        {
            bannerView = false;
        }

        adsManager.SetBannerView(bannerView);
    }
    // SendMessageのSetNativeAdViewを受け取る
    void SetNativeAdView(AdvCommandSendMessageByName command)
    {
        // ネイティブ広告の表示
        bool nativeAV = command.ParseCellOptional<bool>(AdvColumnName.Arg3, false);

        CustomSaveData saveObj = SaveManager.Instance.GetSaveData();
        // Same override as the banner. Here the default is false, so an empty Arg3 hides the
        // native ad.
        if (saveObj.PurchasedRemoveAds)
        {
            nativeAV = false;
        }

        adsManager.SetNativeAdView(nativeAV);
    }

    // SendMessageのViewAvantButtonを受け取る
    void ViewAvantButton(AdvCommandSendMessageByName command)
    {
        // 指定ラベルへスキップ
        string label = command.ParseCellOptional<string>(AdvColumnName.Arg3, string.Empty);

        // 進むボタンを有効化
        GameObject nextButtonObj = advEngine.transform.Find("UI/NextButton").gameObject;
        nextButtonObj.SetActive(true);

        // 進むボタン確定したらラベルを指定して遷移へ
        Button nextButton = nextButtonObj.GetComponent<Button>();
        UnityEngine.Events.UnityAction nextOnClick = () =>
        {
            // Hiding the button at once stops a second tap from starting another jump during the
            // fade.
            nextButtonObj.SetActive(false);

            adsManager.SetNativeAdView(false);

            StartCoroutine(JumpLabel(label));
        };
        // Old listeners are cleared first, so repeated commands never stack jumps and only the
        // latest label is used.
        nextButton.onClick.RemoveAllListeners();
        nextButton.onClick.AddListener(nextOnClick);
    }

    // SendMessageのStopSkipを受けとる
    void StopSkip(AdvCommandSendMessageByName command)
    {
        advEngine.Config.IsSkip = false;
    }

    // フェードしてから指定ラべルへ飛ぶ
    private IEnumerator JumpLabel(string label)
    {
        yield return fadeScreen.FadeOut(1);
        // The jump happens while the screen is black, so the fades hide the change of scenario
        // position.
        advEngine.JumpScenario(label);
        yield return fadeScreen.FadeIn(1);
    }
}
