/*
 * Checks that saved data survives a restart and what a reset keeps. The first test writes a save
 * and checks that the file text does not show a field name but decrypts through SaveCrypt to
 * include the chapter label. It then moves that one file into a new folder, points GAME_DATA_PATH
 * at it and calls Start, so every value checked must come from the file. The second test sets
 * flags across several rooms, resets and restarts.
 */
using System.IO;
using System.Linq;
using Xunit;

public class SaveTests : Play
{
    [Fact]
    public void WhatIsWrittenIsBackAfterQuittingAndStartingAgainFromAnEncryptedFile()
    {
        Type("Title OnTapFirst", "UtageResieveMessage UnlockChapter 3", "UtageResieveMessage SaveNovel 第3章");
        Save.PurchasedRemoveAds = Save.PurchasedExChapter = true;
        SaveManager.Instance.WriteSaveData();

        // Single throws if the write left no file, or more than one, in the folder.
        string file = Directory.GetFiles(SaveFolder).Single();
        string text = File.ReadAllText(file);
        Assert.DoesNotContain("ContinueLabel", text);
        Assert.Contains("第3章", SaveCrypt.Decrypt(text));

        // The save alone, in another folder: what comes back is read from the file.
        string moved = Directory.CreateDirectory(Path.Combine(SaveFolder, "moved")).FullName;
        File.Move(file, Path.Combine(moved, Path.GetFileName(file)));
        System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", moved);
        Start();
        Assert.False(Save.FirstStart);
        Assert.Equal(CustomSaveData.CONTINUE_SCENE.NOVEL, Save.ContinueType);
        Assert.Equal("第3章", Save.ContinueLabel);
        Assert.Equal(new[] { 3 }, Save.ChapterUnlockList);
        Assert.True(Save.PurchasedRemoveAds && Save.PurchasedExChapter);
    }

    [Fact]
    public void ResetClearsEveryRoomAndTheTutorialButKeepsProgress()
    {
        Save.ep0_flags[1] = Save.ep7_flags[3] = Save.ep13_flags[8] = true;
        Save.ep4_flagNum[0] = 4;
        Save.ep9_flagNum[4] = 5;
        Save.HaveItemSaveData[2] = CustomSaveData.HAVE_ITEM.CANDLE;
        Save.tutorial = CustomSaveData.tutorialState.end;
        Save.ChapterUnlockList.Add(2);
        // Start runs after the reset, so the asserts check what a restart reads back.
        SaveManager.Instance.resetSaveData();

        Start();
        var all = new[] { Save.ep0_flags, Save.ep1_flags, Save.ep2_flags, Save.ep3_flags, Save.ep4_flags, Save.ep5_flags, Save.ep6_flags,
            Save.ep7_flags, Save.ep8_flags, Save.ep9_flags, Save.ep10_flags, Save.ep11_flags, Save.ep12_flags, Save.ep13_flags };
        Assert.All(all, flags => Assert.DoesNotContain(true, flags));
        // The number arrays for rooms 4 and 9 return to their starting sequences, not zeros, while
        // the chapter unlock list keeps the 2 added above.
        Assert.Equal(new[] { 1, 2, 3, 4 }, Save.ep4_flagNum);
        Assert.Equal(new[] { 1, 2, 3, 4, 0, 0 }, Save.ep9_flagNum);
        Assert.All(Save.HaveItemSaveData, item => Assert.Equal(CustomSaveData.HAVE_ITEM.NONE, item));
        Assert.Equal(CustomSaveData.tutorialState.Start, Save.tutorial);
        Assert.Equal(new[] { 2 }, Save.ChapterUnlockList);
    }
}
