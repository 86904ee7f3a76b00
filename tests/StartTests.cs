using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void FirstTapResetsTheSaveShowsTheMenuAndPlaysTheTitleTheme()
    {
        var shown = Type("Title OnTapFirst");
        Assert.Contains("sound: Audio/BGM/AliceNoThema (volume 0.9)", shown);
        Assert.False(Save.FirstStart);
        Assert.True(Find<Title>("Title").menuObject.gameObject.activeSelf);
    }
}
