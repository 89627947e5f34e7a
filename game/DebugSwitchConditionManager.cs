/*
 * Debug switches of development builds: pressing a function key F1..F12 triggers switch 1..12,
 * which the caller sends to the server. Release builds trigger nothing.
 */
using System;
using UnityEngine;

public class DebugSwitchConditionManager
{
    const int SWITCH_COUNT = 12;

    public void CheckCondition(Action<int> onSwitch)
    {
        if (!GameSystemBase.DevelopFlag || onSwitch == null)
        {
            return;
        }
        for (int i = 0; i < SWITCH_COUNT; i++)
        {
            if (Input.GetKeyDown(KeyCode.F1 + i))
            {
                onSwitch(i + 1);
            }
        }
    }
}
