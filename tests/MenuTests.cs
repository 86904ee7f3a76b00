using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utage;
using Xunit;

public class MenuTests : Play
{
    static GameObject Menu => GameObject.Find("MenuWindow");
    static GameObject Title => GameObject.Find("Canvas").transform.Find("Title").gameObject;

    [Fact]
    public void MenuBackStoreShareAndReview()
    {
        Type("Title OnTapFirst", "Title OnTapMenu", "MenuWindow OnTapBack");
        Assert.Null(Menu);

        Type("Title OnTapMenu", "MenuWindow OnTapStore");
        Assert.NotNull(GameObject.Find("StoreWindow"));

        var shown = Type("MenuWindow OnTapShare", "MenuWindow OnTapReview");
        string image = Path.Combine(SaveFolder, "shareimage.png");
        Assert.Contains("share: GameManager.shareText https://example.com/ " + image, shown);
        Assert.True(File.Exists(image));
        Assert.Equal(Vector3.one, Menu.transform.localScale);
        Assert.Contains("open url: market://details?id=com.example.escapegame", shown);

        Type("MenuWindow OnTapBackTitleFade");
        Assert.Null(Menu);
        Assert.True(Title.activeSelf);
    }

    [Fact]
    public void BackToTheTitleFromTheNovelEndsTheScenario()
    {
        Type("Title OnTapFirst", "Title OnTapContinue", "wait 2", "MainGame OnTapConfig", "MenuWindow OnTapBackTitleFade", "wait 2");
        Assert.True(Find<AdvEngine>("AdvEngine").IsEndScenario);
        Assert.True(Title.activeSelf);
        Assert.Null(Menu);
    }

    [Fact]
    public void BackToTheTitleFromARoomUnloadsIt()
    {
        EnterRoom(6);
        var shown = Type("Canvas-GameUI OnTapMenu", "Canvas-GameDialog/MenuWindow OnTapBackTitleFade", "wait 2");
        Assert.Contains("scene unloaded: GameScene06", shown);
        Assert.Contains("sound stopped: Audio/BGM/CloseDoor_EP1", shown);
        Assert.Equal("NovelScene", SceneManager.GetActiveScene().name);
        Assert.True(Find<AdvEngine>("AdvEngine").IsEndScenario);
        Assert.True(Title.activeSelf);
    }

    [Fact]
    public void VolumeSlidersApplyToTheSoundAndReleasePlaysAChoice()
    {
        Type("Title OnTapFirst", "Title OnTapMenu");
        Find<Slider>("BgmSlider").value = 0.5f;
        Find<Slider>("SeSlider").value = 0.2f;
        var shown = Type("Volume setVolume", "Volume OnPointerUp");
        Assert.Contains("sound: Audio/SE/choice (volume 0.2)", shown);
        AudioManager.Instance.PlayBGM(AUDIO.BGM_INDARK, 0.9f);
        Assert.Equal("sound: Audio/BGM/InDark (volume 0.45)", Loop.Output.Last());
    }

    [Fact]
    public void SkipPanelChoosesWhatIsSkippedAndTheToggleFollowsThePage()
    {
        Type("Title OnTapFirst", "Title OnTapContinue", "wait 2");
        var config = Find<AdvEngine>("AdvEngine").Config;
        var panel = GameObject.Find("MainGame").GetComponent<MainGameEx>().SkipPanel;
        Assert.False(Find<Toggle>("SkipToggle").interactable);

        Type("MainGame OnTapSkip true");
        Assert.True(panel.activeSelf);
        Type("MainGame OnTouchKidoku");
        Assert.True(config.IsSkip && !config.IsSkipUnread && !panel.activeSelf);
        Type("MainGame OnTapSkip false");
        Assert.False(config.IsSkip);
        Type("MainGame OnTapSkip true", "MainGame OnTouchNext");
        Assert.True(config.IsSkip && config.IsSkipUnread);
        Assert.True(Find<Toggle>("SkipToggle").interactable);
        Type("MainGame OnTapSkip false", "MainGame OnTapSkip true", "MainGame OnTouchCancel");
        Assert.False(config.IsSkip || panel.activeSelf);

        Type("MainGame OnTapConfig");
        Assert.NotNull(Menu);
    }
}
