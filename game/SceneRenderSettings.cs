using UnityEngine;

/// <summary>A scene's render settings: whether the scene keeps bloom off, and the bloom it wants (CommonApi turns the camera's bloom on with them).</summary>
public class SceneRenderSettings : MonoBehaviour
{
    public bool bloomNotUsed;
    public float bloomThreshold;
    public float bloomIntensity;
}
