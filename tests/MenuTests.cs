/*
 * Exercises the menu window from the title, the novel and a room scene: its back, store, share,
 * review and back-to-title buttons, the volume sliders, and the skip panel that the skip toggle
 * opens. Commands are typed in order through Play.Type. Results are read from the printed output
 * lines, the active scene, the AdvEngine's scenario state and whether named GameObjects can be
 * found.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utage;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// GameObject.Find returns null when the window is gone or inactive, and the tests use that
    /// null as the closed check.
    /// </summary>
    static GameObject Menu => GameObject.Find("MenuWindow");
    /// <summary>
    /// Reached through the Canvas transform because Transform.Find also finds an inactive child,
    /// whereas GameObject.Find would miss a hidden title.
    /// </summary>
    static GameObject Title => GameObject.Find("Canvas").transform.Find("Title").gameObject;

    [Fact]
    public void MenuBackStoreShareAndReview()
    {
        Type("Title OnTapFirst", "Title OnTapMenu", "MenuWindow OnTapBack");
        Assert.Null(Menu);

        Type("Title OnTapMenu", "MenuWindow OnTapStore");
        Assert.NotNull(GameObject.Find("StoreWindow"));

        var shown = Type("MenuWindow OnTapShare", "MenuWindow OnTapReview");
        // The share image is expected inside this test's own SaveFolder, which Play sets as
        // GAME_DATA_PATH.
        string image = Path.Combine(SaveFolder, "shareimage.png");
        Assert.Contains("share: GameManager.shareText https://example.com/ " + image, shown);
        // After sharing and reviewing, the menu is still open and at full scale.
        Assert.Equal(Vector3.one, Menu.transform.localScale);
        Assert.Contains("open url: market://details?id=com.example.escapegame", shown);

        Type("MenuWindow OnTapBackTitleFade");
        Assert.Null(Menu);
        Assert.True(Title.activeSelf);
    }

    [Fact]
    public void BackToTheTitleFromTheNovelEndsTheScenario()
    {
        // Going back to the title from a running scenario must end it, which is checked through
        // IsEndScenario.
        Type("Title OnTapFirst", "Title OnTapContinue", "wait 2", "MainGame OnTapConfig", "MenuWindow OnTapBackTitleFade", "wait 2");
        Assert.True(Find<AdvEngine>("AdvEngine").IsEndScenario);
        Assert.True(Title.activeSelf);
        Assert.Null(Menu);
    }

    [Fact]
    public void BackToTheTitleFromARoomUnloadsIt()
    {
        EnterRoom(6);
        // In a room the menu sits under Canvas-GameDialog, so the command names it by that path.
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
        var shown = Type("Title OnTapFirst", "Title OnTapMenu", "BgmSlider set_value 0.5", "SeSlider set_value 0.2", "Volume OnPointerUp",
            "MenuWindow OnTapBack", "Title OnTapContinue", "wait 2", "UtageResieveMessage LoadGameScene 6", "wait 2");
        Assert.Contains("sound: Audio/SE/choice (volume 0.2)", shown);
        // The choice sound plays at exactly the SE slider value of 0.2, while the room's BGM is
        // asserted at 0.45 after the BGM slider was set to 0.5.
        Assert.Contains("sound: Audio/BGM/CloseDoor_EP1 (volume 0.45)", shown);
    }

    [Fact]
    public void SkipPanelChoosesWhatIsSkippedAndTheToggleFollowsThePage()
    {
        // On a page not yet read, the toggle neither opens the panel nor stays on.
        Type("Title OnTapFirst", "Title OnTapContinue", "wait 2", "SkipToggle OnPointerClick");
        var config = Find<AdvEngine>("AdvEngine").Config;
        var panel = GameObject.Find("MainGame").GetComponent<MainGameEx>().SkipPanel;
        Assert.False(panel.activeSelf || Find<Toggle>("SkipToggle").isOn);

        // The same page again, read now, may be skipped.
        Type("MainGame OnTapConfig", "MenuWindow OnTapBackTitleFade", "wait 2", "Title OnTapContinue", "wait 2", "SkipToggle OnPointerClick");
        Assert.True(panel.activeSelf);
        Type("MainGame OnTouchKidoku");
        // OnTouchKidoku turns skipping on without unread pages and closes the panel.
        Assert.True(config.IsSkip && !config.IsSkipUnread && !panel.activeSelf);
        Type("SkipToggle OnPointerClick");
        Assert.False(config.IsSkip);
        // Switched off, then on again and answered with Next, skipping now includes unread pages.
        Type("SkipToggle OnPointerClick", "MainGame OnTouchNext");
        Assert.True(config.IsSkip && config.IsSkipUnread);
        // The first click switches skipping off and the second reopens the panel. Cancel then
        // closes it with skipping still off.
        Type("SkipToggle OnPointerClick", "SkipToggle OnPointerClick", "MainGame OnTouchCancel");
        Assert.False(config.IsSkip || panel.activeSelf);

        // The config button still opens the menu after the skip panel has been used.
        Type("MainGame OnTapConfig");
        Assert.NotNull(Menu);
    }
}
