using UnityEngine;
using Xunit;

public class AudioTests : Play
{
    static AudioManager Audio => AudioManager.Instance;

    [Fact]
    public void BgmPlaysAtTheVolumeSetAndFadesToSilenceOverItsTime()
    {
        Audio.ChangeVolume(0.5f, 1f);
        Audio.PlayBGM(AUDIO.BGM_PROLOGUE, 0.9f);
        Assert.Equal("sound: Audio/BGM/Prologue (volume 0.45)", Loop.Output[^1]);

        Audio.FadeOutBGM(1f);
        Loop.Seconds(0.5f);
        Assert.DoesNotContain("sound stopped: Audio/BGM/Prologue", Loop.Output);
        Loop.Seconds(0.55f);
        Assert.Equal("sound stopped: Audio/BGM/Prologue", Loop.Output[^1]);
    }

    [Fact]
    public void PauseAndRestartBgm()
    {
        Audio.PlayBGM(AUDIO.BGM_INDARK);
        Audio.PauseBGM();
        Audio.RestartBGM();
        Assert.Equal(new[] { "sound: Audio/BGM/InDark (volume 1)", "sound paused: Audio/BGM/InDark", "sound resumed: Audio/BGM/InDark" }, Loop.Output.GetRange(Loop.Output.Count - 3, 3));
    }

    [Fact]
    public void SeWithADelayPlaysAfterIt()
    {
        Audio.ChangeVolume(1f, 0.3f);
        Audio.PlaySE(AUDIO.SE_SUCCESS, 0.5f);
        Loop.Seconds(0.4f);
        Assert.DoesNotContain("sound: Audio/SE/success (volume 0.3)", Loop.Output);
        Loop.Seconds(0.2f);
        Assert.Contains("sound: Audio/SE/success (volume 0.3)", Loop.Output);
    }
}
