/*
 * Applies a quality level and a shadow distance. Awake selects the low level and
 * ApplySetting(true) the high one, and subclasses can override all three values.
 */
using UnityEngine;

public class ShadowSetting : MonoBehaviour
{
    [SerializeField]
    private int _lowQualitySetting = 0;
    protected virtual int lowQualitySetting { get { return _lowQualitySetting; } }

    [SerializeField]
    private int _highQualitySetting;
    protected virtual int highQualitySetting { get { return _highQualitySetting; } }

    [SerializeField]
    private int _distance;
    protected virtual int distance { get { return _distance; } }

    protected virtual void Awake()
    {
        ApplySetting(false);
    }

    public virtual void ApplySetting(bool isHeightSetting)
    {
        QualitySettings.SetQualityLevel(isHeightSetting ? highQualitySetting : lowQualitySetting);
        // Assigned after the level change, because switching levels loads that level's own shadow
        // distance.
        QualitySettings.shadowDistance = distance;
    }
}
