/*
 * Checks that background music plays at the set volume times the track's own volume (the expected
 * 0.45 is 0.5 × 0.9) and that FadeOutBGM stops it only once its whole fade time has passed.
 */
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
        // Seconds(0.55) steps ceil(33 − 0.001) = 33 frames, so 63 frames in all, just past the 1 s
        // fade; the 30 frames before it fell short.
        Loop.Seconds(0.55f);
        Assert.Equal("sound stopped: Audio/BGM/Prologue", Loop.Output[^1]);
    }
}
