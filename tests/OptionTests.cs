using System.Linq;
using UnityEngine;
using Xunit;

// Job 31: options.
public class OptionTests
{
    const string Menu = "UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/";

    [Fact]
    public void TheMutedMusicIsKeptAndReadBack()
    {
        GameStart.ToField("Opal");
        var bgm = (AudioSource)GameStart.Field(Object.FindObjectOfType<SoundManager>(), "m_Bgm");
        GameStart.Tap(Menu + "OnOption");
        GameStart.Tap("OptionSelectWindow/SoundButton");
        GameStart.Tap("OptionSoundSettingWindow/BGMOnOffButton");
        Assert.True(bgm.mute);
        GameStart.Tap("OptionSelectWindow/OKButton");
        GameStart.Until(() => EngineLoop.FindActive("OptionSelectWindow") == null, 300, "the options closed");
        Assert.Equal(1, PlayerPrefs.GetInt("OptionSoundIsMuteBGM"));
        // the setting read back when the options open again (as after a restart)
        GameSystem.inst.soundConfig.SetDefault();
        Assert.False(bgm.mute);
        GameStart.Tap(Menu + "OnOption");
        GameStart.Until(() => GameSystem.inst.soundConfig.isMuteBgm && bgm.mute, 300, "the music muted again");
    }
}
