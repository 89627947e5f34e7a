/*
 * Drives the option windows with the game's own taps and checks that each setting reaches
 * PlayerPrefs, the live objects that use it, and the values read back after a reset or a reboot
 * from the same folder. The first test mutes the music, opens every setting window and sub window,
 * steps the draw distance and changes six other values. It then resets the sound config and
 * reboots to prove they are loaded again. The second test drags the volume sliders, and the third
 * rebinds the accept function to a pad button and checks that the binding outlasts a reboot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Options.
public class OptionTests
{
    /// <summary>
    /// Path prefix of the main menu's buttons; OnOption below it opens the option select window.
    /// </summary>
    const string Menu = "UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/";

    [Fact]
    public void TheMutedMusicIsKeptAndReadBack()
    {
        GameStart.ToField("Opal");
        // The music source is taken from the sound manager's private field, so its mute flag can
        // be checked directly rather than through screen text.
        var bgm = (AudioSource)GameStart.Field(Object.FindObjectOfType<SoundManager>(), "m_Bgm");
        GameStart.Tap(Menu + "OnOption");
        // one select window (the manager's prefab leaves its windows to the code), naming the setting windows
        GameStart.Until(() => GameStart.Screen().Contains("Sound"), 100, "the option menu");
        // Single fails if opening the menu left a second select window behind.
        Assert.Single(Object.FindObjectsOfType<OptionSelectWindow>());
        // each setting window opens from its button
        foreach (var name in new[] { "Control", "Chat", "MiniMap", "Graphic" })
        {
            GameStart.Tap("OptionSelectWindow/" + name + "Button");
            Assert.NotNull(EngineLoop.FindActive("Option" + name + "SettingWindow"));
            // Only the chat window's labels are checked on screen; the other windows are checked
            // just for being active.
            if (name == "Chat") Assert.All(new[] { "Chat settings", "Transparency", "Size type" }, t => Assert.Contains(t, GameStart.Screen()));
        }
        GameStart.Tap("OptionSelectWindow/SoundButton");
        // Tapping the sound tab closes the graphic window the loop left open, so only one setting
        // window is shown at a time.
        Assert.Null(EngineLoop.FindActive("OptionGraphicSettingWindow"));
        GameStart.Tap("OptionSoundSettingWindow/BGMOnOffButton");
        // The mute takes effect at the tap, before OK is pressed.
        Assert.True(bgm.mute);
        GameStart.Tap("OptionSelectWindow/OKButton");
        GameStart.Until(() => EngineLoop.FindActive("OptionSelectWindow") == null, 300, "the options closed");
        // After OK the mute is stored as 1 under its PlayerPrefs key.
        Assert.Equal(1, PlayerPrefs.GetInt("OptionSoundIsMuteBGM"));
        // the setting read back when the options open again (as after a restart)
        GameSystem.inst.soundConfig.SetDefault();
        Assert.False(bgm.mute);
        GameStart.Tap(Menu + "OnOption");
        GameStart.Until(() => GameSystem.inst.soundConfig.isMuteBgm && bgm.mute, 300, "the music muted again");
        // the graphics distance: a step further, taken by the mobs, NPCs and other players, and kept after a restart
        GameStart.Tap("OptionSelectWindow/GraphicButton");
        // Read before the tap so the stepped value can be checked against it after OK.
        int distance = PlayerPrefs.GetInt("OptionGraphicDistance");
        GameStart.Tap("OptionGraphicSettingWindow/DrawDistanceButton");
        // name display, notify, screenshot, icon window (sub windows, changed and closed), chat and mini map
        var subs = new[] { ("Graphic", "DrawNameButton", "NameDisp", "DispOtherNameButton", "OptionGraphicName"),
            ("Control", "NotifySettingButton", "Notify", "RaidNotifyButton", "OptionControlUserRaidNotifyEnable"),
            ("Control", "ScreenshotButton", "ScreenShot", "EnableShutterSoundButton", "OptionControlScreenshotShutterSoundEnable"),
            ("Control", "IconWindowSettingButton", "IconWindowDisp", "DispReturnIconButton", "OptionControlHomeReturnIconEnable"),
            ("Chat", "CharaSizeButton", null, null, "OptionChatLogCharaSize"), ("MiniMap", "MapScaleButton", null, null, "OptionMiniMapScale") };
        // The default of -1 stands for a key never stored, so a key written for the first time
        // also counts as changed.
        var before = subs.Select(s => PlayerPrefs.GetInt(s.Item5, -1)).ToArray();
        foreach (var (tab, open, sub, change, _) in subs)
        {
            GameStart.Tap("OptionSelectWindow/" + tab + "Button");
            GameStart.Tap("Option" + tab + "SettingWindow/" + open);
            // Chat size and map scale have no sub window: tapping their button is the change.
            if (sub == null) continue;
            GameStart.Tap("Option" + sub + "SettingWindow/" + change);
            GameStart.Tap("Option" + sub + "SettingWindow/CloseButton");
        }
        GameStart.Tap("OptionSelectWindow/OKButton");
        GameStart.Until(() => EngineLoop.FindActive("OptionSelectWindow") == null, 300, "the options closed");
        var far = (OptionGraphicSettingWindow.DistanceNum)PlayerPrefs.GetInt("OptionGraphicDistance");
        // The distance steps through three values and wraps: a stored 1 becomes 2, a stored 3
        // becomes 1, and a key never stored (0) becomes 1.
        Assert.Equal(distance % 3 + 1, (int)far);
        // The mob manager and the other players' manager both take the new step.
        Assert.Equal(far, SceneManager.mobManager.opDisNum);
        Assert.Equal(far, SceneManager.opcManager.opDisNum);
        // Compares every key with its value from before the loop; called again after the reboot to
        // show the changes were stored, not only held in memory.
        void Changed() => Assert.All(subs.Zip(before), p => Assert.NotEqual(p.Second, PlayerPrefs.GetInt(p.First.Item5, -1)));
        Changed();
        Assert.Equal(PlayerPrefs.GetInt("OptionMiniMapScale"), (int)GameSystem.inst.mainUISetting.minimapScale);
        // Prefs are written out before the boot so the restarted game reads them.
        PlayerPrefs.Save();
        GameStart.Boot(GameStart.Folder);
        Assert.Equal((int)far, PlayerPrefs.GetInt("OptionGraphicDistance"));
        Assert.Equal(1, PlayerPrefs.GetInt("OptionSoundIsMuteBGM"));
        Changed();
    }

    [Fact]
    public void VolumesDraggedOnTheSlidersAreKeptAndReadBackAsSet()
    {
        GameStart.ToField("Ottilie");
        GameStart.Tap(Menu + "OnOption");
        GameStart.Tap("OptionSelectWindow/SoundButton");
        // dragged as a finger would: the music from 30 to 80, the voice from 50 to 40
        Assert.True(EngineLoop.Hold("OptionSoundSettingWindow/m_bgmSlider", 5, new Vector2(100, 0), () => EngineLoop.Frames(1)));
        Assert.True(EngineLoop.Hold("OptionSoundSettingWindow/m_voiceSlider", 5, new Vector2(-20, 0), () => EngineLoop.Frames(1)));
        GameStart.Tap("OptionSelectWindow/OKButton");
        GameStart.Until(() => EngineLoop.FindActive("OptionSelectWindow") == null, 300, "the options closed");
        // Both volumes are stored as whole numbers out of 100.
        Assert.Equal((80, 40), (PlayerPrefs.GetInt("OptionSoundBGMVol"), PlayerPrefs.GetInt("OptionSoundVoiceVol")));
        // read back as after a restart: 80 and 40 again
        GameSystem.inst.soundConfig.SetDefault();
        // Load reads the stored values back after SetDefault reset them; sound and voice are
        // separate configs, so each loads on its own.
        GameSystem.inst.soundConfig.Load();
        GameSystem.inst.voiceConfig.Load();
        // The configs hold volumes as fractions, so 0.8 times 100 rounds to 80.
        Assert.Equal((80, 40), (Mathf.RoundToInt(GameSystem.inst.soundConfig.bgmVolume * 100), Mathf.RoundToInt(GameSystem.inst.voiceConfig.voiceVolume * 100)));
    }

    [Fact]
    public void APadButtonPressedTakesTheBindingAndIsKept()
    {
        GameStart.ToField("Padma");
        GameStart.Tap(Menu + "OnOption");
        GameStart.Tap("OptionSelectWindow/ControlButton");
        GameStart.Tap("OptionControlSettingWindow/PadConfigButton");
        // the basic panel: the accept function, then the first pad button pressed (Y) takes it; A goes to the first function that had Y
        GameStart.Tap("PadConfig01_basic/b01_submit");
        // The confirm dialog stays open until a pad button is pressed.
        GameStart.Until(() => EngineLoop.FindActive("PadConfigConfirm") != null, 100, "the confirm dialog");
        // Joystick button 3 is read as Y, as the label then shows.
        EngineLoop.PressKey(KeyCode.JoystickButton3);
        GameStart.Until(() => EngineLoop.FindActive("PadConfigConfirm") == null, 100, "the binding taken");
        Assert.Equal("Y", EngineLoop.FindActive("PadConfig01_basic/b01_keyLabel").GetComponent<UILabel>().text);
        // The binding is swapped: ACTION4, which had Y, now holds A, the button the accept
        // function had before.
        Assert.Equal((int)ControllerButtons.A, PadInput.Axes2ButtonID(PadInput.Axes.ACTION4));
        GameStart.Boot(GameStart.Folder);
        // After the reboot the accept function still answers to Y, so the binding was stored.
        Assert.Equal((int)ControllerButtons.Y, PadInput.Axes2ButtonID(PadInput.Axes.Accept));
    }
}
