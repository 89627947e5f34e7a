using UnityEngine;

/// <summary>
/// 各シーンで使用するライトプローブの制御
/// </summary>
public class SceneLightProbes : MonoBehaviour
{
    // ライトプローブ
    public LightProbes lightProbes;

    /// <summary>
    /// 読み込み時に呼ばれる
    /// </summary>
    private void Start()
    {
        // Probesを設定する
        SetLightProbes();
    }

    /// <summary>
    /// Lightmap設定の復帰
    /// </summary>
    public void SetLightProbes()
    {
        // ライトマッピングの設定
        LightmapSettings.lightProbes = lightProbes;
    }

    /// <summary>
    /// Lightmap設定の保存(デバック用)
    /// </summary>
    public void SaveLightProbesSetting()
    {
        // ライトマッピング情報のコピー
        lightProbes = Instantiate(LightmapSettings.lightProbes);
    }

    public void FromLightProbes()
    {
    }
}
