/*
 * Holds the string keys for background music and sound effects. Title passes BGM_ALICENOTHEMA to
 * AudioManager.PlayBGM, so each value goes to the audio manager unchanged as a clip name.
 */
using UnityEngine.Rendering;
using UnityEngine;
using DG.Tweening;
using Utage;

public static class AUDIO
{
    /// <summary>
    /// BGM_ keys name background tracks. The values are exact, case-sensitive strings, so editing
    /// one changes what every caller asks the audio manager to play.
    /// </summary>
    public const string BGM_YOUKINARAIHOUSYA  = "YoukiNaRaihousya";
    public const string BGM_HIMETARUOMOI      = "HimetaruOmoi";
    public const string BGM_PROLOGUE          = "Prologue";
    public const string BGM_SHOKUZAINOCHI     = "ShokuzainoChi";
    public const string BGM_SHOUSOU           = "Shousou";
    public const string BGM_QUEEN_EP5         = "Queen_EP5";
    public const string BGM_ALICENOTHEMA      = "AliceNoThema";
    public const string BGM_INDARK            = "InDark";
    public const string BGM_WAR_EP2           = "War_EP2";
    public const string BGM_MISSINGFLOWER_EP3 = "MissingFlower_EP3";
    public const string BGM_PLAYTIME_EP4      = "PlayTime_EP4";
    public const string BGM_SHINKOKUNAJITAI   = "ShinkokuNaJitai";
    public const string BGM_ENDLESSNIGHTMARE  = "EndlessNightMare";
    public const string BGM_CLOSEDOOR_EP1     = "CloseDoor_EP1";
    public const string BGM_ALICENOTHEMATRUEEND = "AliceNoThemaTrueEnd";

    /// <summary>
    /// SE_ keys name short sound effects and are told apart from the BGM_ keys only by their
    /// prefix.
    /// </summary>
    public const string SE_CHOICE             = "choice";
    public const string SE_ITEMGET            = "itemGet";
    public const string SE_SUCCESS            = "success";
    public const string SE_KACHI              = "kachi";
    public const string SE_BUTTON01A          = "button01a";

}
