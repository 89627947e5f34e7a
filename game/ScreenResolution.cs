/*
 * Screen size of the device and the render resolution the options choose: the device's own size
 * is kept at start, and the small / default / large setting renders at 60 %, 80 % or 100 % of it.
 * The setting is offered where the device is larger than the default size. safeArea is the part
 * of the screen that is not covered by notches, in the device's pixels.
 */
using UnityEngine;

public static class ScreenResolution
{
    public enum ScreenSizeType
    {
        SMALL,
        DEFAULT,
        LARGE,
    }

    /// <summary>Longest side below which the size setting is not offered.</summary>
    const int MIN_SETTING_HEIGHT = 720;

    static int s_DeviceWidth;
    static int s_DeviceHeight;

    static void Init()
    {
        if (s_DeviceWidth == 0 || s_DeviceHeight == 0)
        {
            s_DeviceWidth = Screen.width;
            s_DeviceHeight = Screen.height;
        }
    }

    public static int DeviceScreenWidth
    {
        get { Init(); return s_DeviceWidth; }
    }

    public static int DeviceScreenHeight
    {
        get { Init(); return s_DeviceHeight; }
    }

    /// <summary>The safe area in the device's own pixels, whatever the render resolution.</summary>
    public static Rect safeArea
    {
        get
        {
            Rect area = Screen.safeArea;
            float scaleX = (float)DeviceScreenWidth / Screen.width;
            float scaleY = (float)DeviceScreenHeight / Screen.height;
            return new Rect(area.x * scaleX, area.y * scaleY, area.width * scaleX, area.height * scaleY);
        }
    }

    public static bool IsEnableScreenSizeSetting()
    {
        return Mathf.Min(DeviceScreenWidth, DeviceScreenHeight) > MIN_SETTING_HEIGHT;
    }

    public static ScreenSizeType GetDefaultScreenSizeType()
    {
        return IsEnableScreenSizeSetting() ? ScreenSizeType.DEFAULT : ScreenSizeType.LARGE;
    }

    public static void SetResolution(ScreenSizeType type)
    {
        float rate = type == ScreenSizeType.SMALL ? 0.6f : type == ScreenSizeType.DEFAULT ? 0.8f : 1f;
        Screen.SetResolution(Mathf.RoundToInt(DeviceScreenWidth * rate), Mathf.RoundToInt(DeviceScreenHeight * rate), true);
    }
}
