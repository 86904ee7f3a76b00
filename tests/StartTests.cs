/*
 * Covers the title screen: whether start or continue shows, the banner ad, the first tap,
 * continuing to each kind of saved point, chapter select and the gate on the extra chapter. Setup
 * changes are saved and followed by Start, so the title reads them from the save. The Title
 * property repeats its Canvas lookup on every access rather than holding one component across a
 * Start call.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : Play
{
    static Title Title => GameObject.Find("Canvas").transform.Find("Title").GetComponent<Title>();

    [Fact]
    public void TheTitleOpensWithContinueWhenThereIsAContinuePointAndNoBannerWhenAdsAreRemoved()
    {
        Assert.True(Title.startButton.activeSelf);
        Assert.False(Title.continueButton.activeSelf);
        // On a fresh start the last banner line reports the banner as shown.
        Assert.Equal("ad: banner shown", Loop.Output.Last(l => l.StartsWith("ad: banner")));

        Save.ContinueType = CustomSaveData.CONTINUE_SCENE.NOVEL;
        Save.PurchasedRemoveAds = true;
        SaveManager.Instance.WriteSaveData();
        Start();
        Assert.False(Title.startButton.activeSelf);
        Assert.True(Title.continueButton.activeSelf);
        // One frame passes before checking, so a banner shown during that frame would appear in
        // the output.
        Loop.Frames(1);
        Assert.DoesNotContain("ad: banner shown", Loop.Output);
    }

    [Fact]
    public void FirstTapResetsTheSaveShowsTheMenuAndPlaysTheTitleTheme()
    {
        // Set before the first tap so that the assert further down shows the tap clearing room
        // flags.
        Save.ep1_flags[0] = true;
        var shown = Type("Title OnTapFirst");
        Assert.Contains("sound: Audio/BGM/AliceNoThema (volume 0.9)", shown);
        Assert.False(Save.FirstStart);
        Assert.False(Save.ep1_flags[0]);
        Assert.False(Title.firstButton.activeSelf);
        Assert.True(Title.menuObject.gameObject.activeSelf && Title.menuObject.blocksRaycasts);
        Assert.Equal(1f, Title.menuObject.alpha);
    }

    /// <summary>
    /// NONE starts the Start scenario and NOVEL starts ContinueLabel. ESCAPE starts the pause
    /// scenario, and only ESCAPE loads a scene: with ContinueChapterNo 6 the expected scene is
    /// GameScene06.
    /// </summary>
    [Theory]
    [InlineData(CustomSaveData.CONTINUE_SCENE.NONE, "scenario: Start")]
    [InlineData(CustomSaveData.CONTINUE_SCENE.NOVEL, "scenario: 第2章")]
    [InlineData(CustomSaveData.CONTINUE_SCENE.ESCAPE, "scenario: PG_ポーズ")]
    public void ContinueGoesToTheSavedPoint(CustomSaveData.CONTINUE_SCENE type, string started)
    {
        Type("Title OnTapFirst");
        Save.ContinueType = type;
        Save.ContinueLabel = "第2章";
        Save.ContinueChapterNo = 6;
        var shown = Type("Title OnTapContinue", "wait 2");
        Assert.Contains(started, shown);
        Assert.Equal(type == CustomSaveData.CONTINUE_SCENE.ESCAPE, shown.Contains("scene loaded: GameScene06"));
        Assert.False(Title.gameObject.activeSelf);
    }

    [Fact]
    public void ChapterSelectShowsOnlyUnlockedChaptersAndStartsOne()
    {
        // Unlocking chapters 2 and 22 leaves only Button02 active among the first ten children; of
        // the epilogue buttons only the normal one is active.
        Type("Title OnTapFirst", "UtageResieveMessage UnlockChapter 2", "UtageResieveMessage UnlockChapter 22", "Title OnTapChapter");
        var contents = Find<ChapterSelect>("ChapterSelect").chapterContents.transform;
        Assert.Equal(new[] { "Button02" }, contents.Cast<Transform>().Take(10).Select(t => t.gameObject)
            .Where(g => g.activeSelf).Select(g => g.name));
        Assert.Equal(new[] { false, true, false }, new[] { "ButtonEpilogue", "ButtonNormal", "ButtonTrue" }
            .Select(n => contents.Find("Epilogue/" + n).gameObject.activeSelf));

        // Set so that StartNovel is seen clearing it and recording the novel continue point.
        Save.ep2_flags[0] = true;
        var shown = Type("ChapterSelect StartNovel 第2章", "wait 1");
        Assert.Contains("scenario: 第2章", shown);
        Assert.False(Save.ep2_flags[0]);
        Assert.Equal(CustomSaveData.CONTINUE_SCENE.NOVEL, Save.ContinueType);
        Assert.Equal("第2章", Save.ContinueLabel);
        Assert.Null(GameObject.Find("ChapterSelect"));
        Assert.False(Title.gameObject.activeSelf);
    }

    [Fact]
    public void ExChapterAsksWhenBoughtAndOpensTheStoreWhenNot()
    {
        // Without the purchase, starting the extra chapter opens the store; closing the store and
        // then chapter select removes ChapterSelect.
        Type("Title OnTapFirst", "Title OnTapChapter", "ChapterSelect StartExChapter エピローグ");
        Assert.NotNull(GameObject.Find("StoreWindow"));
        Type("StoreWindow OnTapClose", "ChapterSelect OnTapClose");
        Assert.Null(GameObject.Find("ChapterSelect"));

        Save.PurchasedExChapter = true;
        // With the purchase, a two-button dialog asks first, and its first button starts the
        // chapter.
        var shown = Type("Title OnTapChapter", "ChapterSelect StartExChapter エピローグ", "Dialog2Button OnTapButton1", "wait 1");
        Assert.Contains("dialog: この章はトゥルーエンド後のお話です。クリアしてから遊ぶことをオススメします。 [すぐに遊ぶ] [あとで遊ぶ]", shown);
        Assert.Contains("scenario: エピローグ", shown);
    }
}
