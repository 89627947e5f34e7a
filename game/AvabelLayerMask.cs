/*
 * The game's render and physics layer numbers, one field a layer, read through the single
 * instance inst. Builtin layers keep the engine's numbers (Water 4, UI 5); the game's own layers
 * take the user slots from 8 on.
 */
using UnityEngine;

public class AvabelLayerMask
{
    static AvabelLayerMask s_Inst;

    public static AvabelLayerMask inst
    {
        get
        {
            if (s_Inst == null)
            {
                s_Inst = new AvabelLayerMask();
            }
            return s_Inst;
        }
    }

    public readonly int WATER = 4;
    public readonly int UGUI = 5;
    public readonly int GROUND = 8;
    public readonly int BACKGROUND = 9;
    public readonly int MOVE_FLOOR = 10;
    public readonly int PLAYER = 11;
    public readonly int ENEMY = 12;
    public readonly int RECEIVE_LIGHT = 13;
    public readonly int UI = 14;
    public readonly int UI_EFFECT = 15;
    public readonly int WORK = 16;
    public readonly int PREVIEW = 17;
    public readonly int FULLSCREEN_UI = 18;
    public readonly int OVERLAY_UI = 19;
}
