/*
 * Effects on the field camera, applied after the camera has been placed each frame (OnUpdate):
 * shake (vertical and horizontal swings with their amplitude and period, scaled by the shake
 * option), zoom (moving the camera along its view between two distances), and a fade that only
 * runs out its time. Effects that use the playback rate run at that speed. While boarding a
 * weapon, zoom effects are not applied.
 */
using UnityEngine;

public class CameraEffectController : MonoBehaviour
{
    /// <summary>
    /// Picks the ShakeScale multiplier: NONE 0, SMALL 0.5, BIG 1.5, anything else 1.
    /// </summary>
    public OptionControlSettingWindow.CameraShakeType ShakeScaleType = OptionControlSettingWindow.CameraShakeType.MIDDLE;

    /// <summary>Shake used for a shake of the master table.</summary>
    const float DEFAULT_SHAKE_TIME = 0.3f;
    /// <summary>
    /// The same amplitude and interval serve both the vertical and the horizontal swing of the
    /// default shake.
    /// </summary>
    const float DEFAULT_SHAKE_AMP = 0.1f;
    const float DEFAULT_SHAKE_INTERVAL = 0.05f;
    /// <summary>Zoom used for a zoom of the master table.</summary>
    const float DEFAULT_ZOOM_TIME = 0.5f;
    const float DEFAULT_ZOOM_MOVE = 1f;

    /// <summary>
    /// Multiplies the time step only of effects started with usePlaybackRate; 2 runs them at double
    /// speed.
    /// </summary>
    float m_PlaybackRate = 1f;
    /// <summary>
    /// While set, zoom offsets are skipped, and Boarding also cancels a running zoom.
    /// </summary>
    bool m_Boarding;

    // shake
    float m_ShakeTime = -1f;
    /// <summary>
    /// Shake clock: -1 means idle, otherwise elapsed seconds; the swing starts once it passes
    /// m_ShakeStart and stops at m_ShakeStart plus m_ShakeExist.
    /// </summary>
    float m_ShakeStart;
    float m_ShakeExist;
    float m_VAmp, m_VInterval, m_HAmp, m_HInterval;
    bool m_ShakeUseRate;

    // zoom
    float m_ZoomTime = -1f;
    float m_ZoomStart;
    float m_ZoomExist;
    float m_ZoomFrom, m_ZoomTo;
    bool m_ZoomUseRate;

    // fade
    float m_FadeTime = -1f;
    float m_FadeExist;
    bool m_FadeUseRate;

    public bool IsShaking
    {
        get { return m_ShakeTime >= 0f; }
    }

    public bool IsZooming
    {
        get { return m_ZoomTime >= 0f; }
    }

    public bool IsFading
    {
        get { return m_FadeTime >= 0f; }
    }

    public bool IsPlayingSkillEffect
    {
        get { return IsShaking || IsZooming || IsFading; }
    }

    float ShakeScale
    {
        get
        {
            switch (ShakeScaleType)
            {
                case OptionControlSettingWindow.CameraShakeType.NONE: return 0f;
                case OptionControlSettingWindow.CameraShakeType.SMALL: return 0.5f;
                case OptionControlSettingWindow.CameraShakeType.BIG: return 1.5f;
                default: return 1f;
            }
        }
    }

    public void SetPlaybackRate(float rate)
    {
        m_PlaybackRate = rate;
    }

    public void CallShake(float startTime, float existTime, float vamp, float vinterval, float hamp, float hinterval, int delay, bool allowOverwrite, bool usePlaybackRate)
    {
        // A running shake is kept unless the caller allows overwriting it.
        if (IsShaking && !allowOverwrite)
        {
            return;
        }
        // A negative delay starts the clock ahead: delay -2 gives 2, so the first 2 seconds are
        // skipped; a positive delay is clamped back to 0.
        m_ShakeTime = -delay;
        m_ShakeStart = startTime;
        m_ShakeExist = existTime;
        m_VAmp = vamp;
        m_VInterval = vinterval;
        m_HAmp = hamp;
        m_HInterval = hinterval;
        m_ShakeUseRate = usePlaybackRate;
        if (m_ShakeTime < 0f)
        {
            m_ShakeTime = 0f;
        }
    }

    public void CallShake(CameraShakeElement element, bool allowOverwrite, bool usePlaybackRate)
    {
        // Plays the default shake: 0.3 s, amplitude 0.1 and a 0.05 s period on both axes, no
        // delay.
        CallShake(0f, DEFAULT_SHAKE_TIME, DEFAULT_SHAKE_AMP, DEFAULT_SHAKE_INTERVAL, DEFAULT_SHAKE_AMP, DEFAULT_SHAKE_INTERVAL, 0, allowOverwrite, usePlaybackRate);
    }

    /// <summary>Moves from distance fromDistance to toDistance during existTime after startTime.</summary>
    public void CallZoom(float startTime, float existTime, float fromDistance, float toDistance, int linkedCameraID, bool usePlaybackRate)
    {
        // A new zoom always replaces a running one; linkedCameraID is not read.
        m_ZoomTime = 0f;
        m_ZoomStart = startTime;
        m_ZoomExist = existTime;
        m_ZoomFrom = fromDistance;
        m_ZoomTo = toDistance;
        m_ZoomUseRate = usePlaybackRate;
    }

    public void CallZoom(CameraZoomElement element, float distance, bool usePlaybackRate)
    {
        // Default zoom: 0.5 s, with from and to 1 apart; only their difference moves the camera.
        CallZoom(0f, DEFAULT_ZOOM_TIME, distance, distance - DEFAULT_ZOOM_MOVE, 0, usePlaybackRate);
    }

    public void CallFade(float existTime, bool usePlaybackRate)
    {
        m_FadeTime = 0f;
        m_FadeExist = existTime;
        m_FadeUseRate = usePlaybackRate;
    }

    public void Boarding()
    {
        m_Boarding = true;
        m_ZoomTime = -1f;
    }

    public void Deplaning()
    {
        m_Boarding = false;
    }

    float Step(bool useRate)
    {
        // Uses the unscaled rate 1 for effects that ignore the playback rate.
        return Time.deltaTime * (useRate ? m_PlaybackRate : 1f);
    }

    /// <summary>
    /// Offsets are added to the position and not stored, so the camera must be placed afresh each
    /// frame before this runs, or they pile up.
    /// </summary>
    public void OnUpdate()
    {
        Transform cam = transform;
        if (IsZooming)
        {
            m_ZoomTime += Step(m_ZoomUseRate);
            float t = m_ZoomTime - m_ZoomStart;
            if (t >= m_ZoomExist)
            {
                m_ZoomTime = -1f;
            }
            else if (t >= 0f && !m_Boarding)
            {
                // A zero length gives rate 1, where the sine is 0, so the zoom does not move the
                // camera.
                float rate = m_ZoomExist > 0f ? t / m_ZoomExist : 1f;
                // The sine goes from 0 up to 1 at half time and back to 0, so the camera eases out
                // and returns; from 10 to 9 moves it 1 forward at half time.
                float move = (m_ZoomFrom - m_ZoomTo) * Mathf.Sin(rate * Mathf.PI);
                cam.position += cam.forward * move;
            }
        }
        if (IsShaking)
        {
            m_ShakeTime += Step(m_ShakeUseRate);
            float t = m_ShakeTime - m_ShakeStart;
            if (t >= m_ShakeExist)
            {
                m_ShakeTime = -1f;
            }
            else if (t >= 0f)
            {
                // Linear fade-out of the swing: with a length of 0.3 s, at t 0.15 the swing is
                // half as wide.
                float fall = m_ShakeExist > 0f ? 1f - t / m_ShakeExist : 0f;
                // The interval is a full period of the sine; a zero or negative interval stops the
                // swing on that axis.
                float v = m_VInterval > 0f ? Mathf.Sin(t * Mathf.PI * 2f / m_VInterval) * m_VAmp : 0f;
                float h = m_HInterval > 0f ? Mathf.Sin(t * Mathf.PI * 2f / m_HInterval) * m_HAmp : 0f;
                cam.position += (cam.up * v + cam.right * h) * fall * ShakeScale;
            }
        }
        if (IsFading)
        {
            m_FadeTime += Step(m_FadeUseRate);
            // The fade only runs out its time; IsFading reports it while it lasts.
            if (m_FadeTime >= m_FadeExist)
            {
                m_FadeTime = -1f;
            }
        }
    }
}
