/*
 * Covers the bridge between the novel engine and the rest of the game. It tests the
 * UtageResieveMessage commands a scenario sends (chapter unlocks, ads, skip, the avant button,
 * room loading), the hand-over between NovelScene and a room scene, the hint dialog with its
 * reward video, the AdsManager's reward callback strings, sharing and the screen fade. Ad, sound
 * and scene effects are checked as printed output lines. The remove-ads purchase and the
 * GAME_NETWORK variable are changed partway through tests to reach their other branches.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utage;
using Xunit;

public class NovelTests : Play
{
    [Fact]
    public void ScenarioMessagesSaveLoadAndShowAds()
    {
        // The same chapter is unlocked twice but stored once, as the single-element list below
        // shows.
        var shown = Type("Title OnTapFirst", "UtageResieveMessage UnlockChapter 4", "UtageResieveMessage UnlockChapter 4",
            "UtageResieveMessage SetNativeAdView true", "UtageResieveMessage StopSkip");
        Assert.Equal(new[] { 4 }, Save.ChapterUnlockList);
        Assert.Contains("ad: native shown", shown);
        Assert.False(Find<AdvEngine>("AdvEngine").Config.IsSkip);

        // ViewAvantButton places a NextButton under the engine's UI. Tapping it removes the
        // button, hides the native ad and starts the named label.
        shown = Type("UtageResieveMessage ViewAvantButton 第5章");
        Assert.NotNull(GameObject.Find("AdvEngine/UI/NextButton"));
        shown = Type("AdvEngine/UI/NextButton OnPointerClick");
        Assert.Null(GameObject.Find("AdvEngine/UI/NextButton"));
        Assert.Equal("ad: native hidden", shown.Last(l => l.StartsWith("ad: native")));
        Assert.Contains("scenario: 第5章", shown);

        // Without an argument the message takes its default: the banner is shown.
        shown = Type("UtageResieveMessage SetBannerView false", "UtageResieveMessage SetBannerView");
        Assert.Equal(new[] { "ad: banner hidden", "ad: banner shown" }, shown.Where(l => l.StartsWith("ad: banner")));

        // Once ads are removed, requests to show the banner or native ad print no shown line.
        Save.PurchasedRemoveAds = true;
        shown = Type("UtageResieveMessage SetBannerView true", "UtageResieveMessage SetNativeAdView true");
        Assert.DoesNotContain("ad: banner shown", shown);
        Assert.DoesNotContain("ad: native shown", shown);

        shown = Type("UtageResieveMessage LoadGameScene 6");
        Assert.Contains("scene loaded: GameScene06", shown);
        // The room loads while NovelScene stays loaded, and the save records that a continue
        // should resume in room 6.
        Assert.True(SceneManager.GetSceneByName("NovelScene").isLoaded);
        Assert.Equal(CustomSaveData.CONTINUE_SCENE.ESCAPE, Save.ContinueType);
        Assert.Equal(6, Save.ContinueChapterNo);
    }

    [Fact]
    public void ARoomSceneTakesOverFadesInAndHandsBackToTheNovel()
    {
        EnterRoom(6);
        Assert.Equal("GameScene06", SceneManager.GetActiveScene().name);
        // No TestManageres object is left in the running room.
        Assert.Null(GameObject.Find("TestManageres"));
        var camera = Object.FindObjectOfType<GameManager>().UICamera;
        Assert.Same(camera, Find<Canvas>("Canvas-GameUI").worldCamera);
        Assert.Same(camera, Find<Canvas>("Canvas-GameDialog").worldCamera);
        // The fade effect has already switched itself off after the room's fade-in.
        Assert.False(GameObject.Find("FadeScreen/Camera").GetComponent<ColorFade>().enabled);

        // Handing back stores NOVEL together with the label, so a later continue resumes the
        // scenario at that label.
        var shown = Type("Canvas-GameUI LoadNovelScene 第7章", "wait 1");
        Assert.Equal(CustomSaveData.CONTINUE_SCENE.NOVEL, Save.ContinueType);
        Assert.Equal("第7章", Save.ContinueLabel);
        Assert.Contains("scene unloaded: GameScene06", shown);
        Assert.Equal("scenario: 第7章", shown.Last(l => l.StartsWith("scenario:")));
    }

    [Fact]
    public void HintsAskForAVideoUnlessAdsAreRemoved()
    {
        EnterRoom(6);
        var shown = Type("Ep6 OnTapHintBtn", "Dialog2Button OnTapButton2").ToList();
        Assert.Contains("dialog: 動画広告を見てヒントを表示しますか？ [No] [Yes]", shown);
        // The BGM must pause before the reward video is shown and resume only after the hint
        // scenario has started.
        int paused = shown.IndexOf("sound paused: Audio/BGM/CloseDoor_EP1");
        Assert.True(paused >= 0 && paused < shown.IndexOf("ad: reward video shown"));
        Assert.True(shown.IndexOf("scenario: ep6hint1") < shown.IndexOf("sound resumed: Audio/BGM/CloseDoor_EP1"));
        Type("wait 1");

        // With GAME_NETWORK set to off, the video cannot play: an OK dialog appears and no hint
        // follows. Play's constructor clears the variable again for the next test.
        System.Environment.SetEnvironmentVariable("GAME_NETWORK", "off");
        shown = Type("Ep6 OnTapHintBtn", "Dialog2Button OnTapButton2").ToList();
        Assert.Contains("dialog: 広告が再生できませんでした。 [OK]", shown);
        Assert.DoesNotContain("scenario: ep6hint1", shown);

        Save.PurchasedRemoveAds = true;
        // The OK closes the failure dialog. With ads removed, the hint dialog changes its text and
        // the hint plays without any video.
        shown = Type("Dialog1Button OnTapButton1", "Ep6 OnTapHintBtn", "Dialog2Button OnTapButton2").ToList();
        Assert.Contains("dialog: ヒントを表示しますか？\n広告は表示されません。 [No] [Yes]", shown);
        Assert.Contains("scenario: ep6hint1", shown);
        Assert.DoesNotContain("ad: reward video shown", shown);
    }

    [Fact]
    public void RewardStatesBuildUpUntilReset()
    {
        var ads = Object.FindObjectOfType<AdsManager>();
        var states = new List<string>();
        ads.RewardedFunction = states.Add;
        ads.PlayVideoReward();
        ads.PlayVideoReward();
        // Each callback extends a running state, so the second play's strings build on the
        // first's: Completed, then Completed:Closed, then ClosedCompleted, then a further Closed.
        // The strings keep growing until ResetRewardState clears them.
        Assert.Equal(new[] { "Completed", "Completed:Closed", "Completed:ClosedCompleted", "Completed:ClosedCompleted:Closed" }, states);
        ads.ResetRewardState();
        states.Clear();
        ads.PlayVideoReward();
        Assert.Equal(new[] { "Completed", "Completed:Closed" }, states);
    }

    [Fact]
    public void ShareSendsTheTextUrlAndACopyOfTheShippedImage()
    {
        var shown = Type("GameManager RequestShare");
        string copy = Path.Combine(Application.temporaryCachePath, "shareimage.png");
        Assert.Contains("share: GameManager.shareText https://example.com/ " + copy, shown);
        // The copy in the temporary cache must match the image in streaming assets byte for byte.
        Assert.Equal(File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "shareimage.png")), File.ReadAllBytes(copy));
    }

    [Fact]
    public void FadeOutTurnsTheEffectOnFadeInAndResetTurnItOff()
    {
        var fade = Object.FindObjectOfType<FadeScreen>();
        fade.ResetFade();
        var effect = GameObject.Find("FadeScreen/Camera").GetComponent<ColorFade>();
        fade.StartCoroutine(fade.FadeOut(1f));
        Loop.Seconds(0.5f);
        // Halfway through a one-second fade-out, the strength is about 0.5.
        Assert.InRange(effect.Strength, 0.45f, 0.55f);
        Loop.Seconds(0.5f);
        Assert.True(effect.enabled);

        fade.StartCoroutine(fade.FadeIn(1f));
        // Slightly more than the fade's one second passes, so the fade-in has finished when the
        // effect is checked.
        Loop.Seconds(1.05f);
        Assert.False(effect.enabled);

        fade.StartCoroutine(fade.FadeOut(1f));
        Loop.Seconds(0.5f);
        // A reset in the middle of a fade switches the effect off and sets its colour alpha to 0.
        fade.ResetFade();
        Assert.False(effect.enabled);
        Assert.Equal(0f, effect.color.a);
    }
}
