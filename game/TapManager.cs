/*
 * A tap on the field: a touch or click that is lifted close to where it started and soon after.
 * UIManager updates it each frame and hands it to the player; the player resets it once a tap has
 * been used (e.g. on an NPC).
 */
using UnityEngine;

public static class TapManager
{
    /// <summary>Furthest a tap may move, in pixels.</summary>
    const float TAP_MOVE_LIMIT = 20f;
    /// <summary>Longest a tap may last, in seconds.</summary>
    const float TAP_TIME_LIMIT = 0.5f;

    static bool s_Down;
    static Vector2 s_DownPos;
    static float s_DownTime;

    /// <summary>True in the frame a tap was completed (until Reset or the next frame's update).</summary>
    public static bool isTapped { get; private set; }
    public static Vector2 tapPosition { get; private set; }

    public static void OnUpdate()
    {
        isTapped = false;
        bool down = Input.touchCount > 0 || Input.GetMouseButton(0);
        Vector2 pos = Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
        if (down && !s_Down)
        {
            s_DownPos = pos;
            s_DownTime = Time.unscaledTime;
        }
        else if (!down && s_Down)
        {
            if ((pos - s_DownPos).magnitude <= TAP_MOVE_LIMIT && Time.unscaledTime - s_DownTime <= TAP_TIME_LIMIT)
            {
                isTapped = true;
                tapPosition = pos;
            }
        }
        s_Down = down;
    }

    public static void Reset()
    {
        isTapped = false;
        s_Down = false;
    }
}
