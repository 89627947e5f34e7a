/*
 * The game's pad functions (Axes) and the pad button each one is on. The assignment is saved in
 * PlayerPrefs ("PadConfig_<function>") and can be changed from the pad option screen
 * (ExchangeAxesMap swaps a function with the one that had the button) or set back to the
 * defaults. GetButton / GetButtonDown ask for a function's button this frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PadInput
{
    public enum Axes
    {
        None,
        ACTION1,
        ACTION2,
        ACTION3,
        ACTION4,
        LT,
        RT,
        UP,
        DOWN,
        LEFT,
        RIGHT,
        DMENU,
        PAUSE,
        PLUS,
        Accept,
        ActionChange,
        ActionLB,
        ActionLT,
        ActionPause,
        ActionRB,
        ActionRT,
        ChangeFocus,
        Menu,
        Pause,
        RightTriger,
        Talk,
        ViewPointChange,
    }

    const string PREFS_KEY = "PadConfig_";

    static readonly Dictionary<Axes, int> s_Default = new Dictionary<Axes, int>
    {
        { Axes.ACTION1, (int)ControllerButtons.A },
        { Axes.ACTION2, (int)ControllerButtons.B },
        { Axes.ACTION3, (int)ControllerButtons.X },
        { Axes.ACTION4, (int)ControllerButtons.Y },
        { Axes.LT, PadController.TRIGGER_LT_ID },
        { Axes.RT, PadController.TRIGGER_RT_ID },
        { Axes.UP, (int)ControllerButtons.DPadUp },
        { Axes.DOWN, (int)ControllerButtons.DPadDown },
        { Axes.LEFT, (int)ControllerButtons.DPadLeft },
        { Axes.RIGHT, (int)ControllerButtons.DPadRight },
        { Axes.DMENU, (int)ControllerButtons.Back },
        { Axes.PAUSE, (int)ControllerButtons.Start },
        { Axes.PLUS, (int)ControllerButtons.Start },
        { Axes.Accept, (int)ControllerButtons.A },
        { Axes.ActionChange, (int)ControllerButtons.Y },
        { Axes.ActionLB, (int)ControllerButtons.LB },
        { Axes.ActionLT, PadController.TRIGGER_LT_ID },
        { Axes.ActionPause, (int)ControllerButtons.Start },
        { Axes.ActionRB, (int)ControllerButtons.RB },
        { Axes.ActionRT, PadController.TRIGGER_RT_ID },
        { Axes.ChangeFocus, (int)ControllerButtons.RB },
        { Axes.Menu, (int)ControllerButtons.Back },
        { Axes.Pause, (int)ControllerButtons.Start },
        { Axes.RightTriger, PadController.TRIGGER_RT_ID },
        { Axes.Talk, (int)ControllerButtons.A },
        { Axes.ViewPointChange, (int)ControllerButtons.RightStick },
    };

    /// <summary>The button id a function is on (-1: none).</summary>
    public static int Axes2ButtonID(Axes axes)
    {
        int def;
        if (!s_Default.TryGetValue(axes, out def))
        {
            return -1;
        }
        return PlayerPrefs.GetInt(PREFS_KEY + axes, def);
    }

    public static bool GetButton(Axes axes)
    {
        return PadController.IsButtonHeld(Axes2ButtonID(axes));
    }

    public static bool GetButtonDown(Axes axes)
    {
        return PadController.IsButtonDown(Axes2ButtonID(axes));
    }

    /// <summary>True when the menu button was pressed this frame.</summary>
    public static bool GetMenuButton()
    {
        return GetButtonDown(Axes.Menu);
    }

    /// <summary>Puts every function back on its default button and saves that.</summary>
    public static void SetDefaultWithSave()
    {
        foreach (KeyValuePair<Axes, int> pair in s_Default)
        {
            PlayerPrefs.SetInt(PREFS_KEY + pair.Key, pair.Value);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Puts function on the given button or trigger. The function that had that button before gets
    /// function's old button; it and that button come back in swappedAxes / swappedButton
    /// (false when no other function had the button).
    /// </summary>
    public static bool ExchangeAxesMap(Axes function, ControllerButtons button, ControllerAnalogTriggers trigger, out Axes swappedAxes, out ControllerButtons swappedButton)
    {
        swappedAxes = Axes.None;
        swappedButton = unchecked((ControllerButtons)(-1));
        int newId = (int)button >= 0 ? (int)button : PadController.TRIGGER_LT_ID + (int)trigger;
        int oldId = Axes2ButtonID(function);
        foreach (Axes other in s_Default.Keys)
        {
            if (other != function && Axes2ButtonID(other) == newId)
            {
                swappedAxes = other;
                PlayerPrefs.SetInt(PREFS_KEY + other, oldId);
                if (oldId >= 0 && oldId < PadController.BUTTON_COUNT)
                {
                    swappedButton = (ControllerButtons)oldId;
                }
                break;
            }
        }
        PlayerPrefs.SetInt(PREFS_KEY + function, newId);
        PlayerPrefs.Save();
        return swappedAxes != Axes.None;
    }
}
