/*
 * Drives a swirl screen filter centred on the screen, whose strength, Power, is animated over
 * time. Setup works out the screen size, the centre and the radius from the current screen and
 * then passes the duration and the power range to SetAnim. AwakeImageEffect sends the fixed values
 * to the material once. The Start coroutine updates Power each frame until the animation finishes,
 * and RenderImageEffect sends Power to the shader.
 */
using System.Collections;
using UnityEngine;

public class ImageEffectSwirl : ImageEffectFoundation
{
    //==============================================================================
    // 変数(SerializeField)
    //==============================================================================
    [SerializeField]
    private Vector4 ScreenSize;                 // 画面サイズ

    /// <summary>
    /// Pixel position of the swirl centre, set by Setup to the middle of the screen.
    /// </summary>
    [SerializeField]
    private Vector4 Center;                     // 中心

    /// <summary>
    /// Swirl radius in pixels, not a screen fraction, because Setup multiplies the given fraction
    /// by the screen height.
    /// </summary>
    [SerializeField, Range(0f, 1000f)]
    private float   Radius;                     // ゆがみ半径

    [SerializeField, Range(0f, 100f)]
    private float   Power;                      // ゆがみ強さ

    //==============================================================================
    // プロパティ変数
    //==============================================================================
    protected override string ShaderPath { get { return "Shaders/ImageEffect/ImageEffectSwirl"; } }
     
    //==============================================================================
    // 関数(MonoBehaviour)
    //==============================================================================

    private IEnumerator Start()
    {
        while (true)
        {
            CalcAnim();

            Power = GetAnimState();

            if (IsAnimFinish == true) break;

            yield return null;
        }
    }

    //==============================================================================
    // 関数
    //==============================================================================

    // アニメーション更新前の初期化
    protected override void AwakeImageEffect()
    {
        // Unlike Power, these values are not rewritten in RenderImageEffect, so later changes
        // reach the shader only if this method runs again.
        EffectMaterial.SetVector("_ScreenSize", ScreenSize);
        EffectMaterial.SetVector("_Center", Center);
        EffectMaterial.SetFloat("_Radius", Radius);
    }

    // エフェクト更新
    protected override void RenderImageEffect()
    {
        EffectMaterial.SetFloat("_Power", Power);
    }

    /// <summary>
    /// コンポーネントセットアップ
    /// </summary>
    public void Setup(float time, float radius, float from_power, float to_power)
    {
        ScreenSize  = new Vector4(Screen.width, Screen.height, 0.0f, 0.0f);
        // Integer division rounds odd sizes down, so a 1919 by 1079 screen gives a centre of (959,
        // 539).
        Center      = new Vector4(Screen.width / 2, Screen.height / 2, 0.0f, 0.0f);
        // For example, radius 0.5 on a 1080-pixel-high screen gives Radius 540.
        Radius      = Screen.height * radius;

        // Only Power is animated. The centre and the radius keep the values set above.
        SetAnim(time, from_power, to_power);
    }


    /// <summary>
    /// アニメーション再生
    /// </summary>
    public static void SetBegin(float time, float radius, float from_power, float to_power)
    {
        SetBegin<ImageEffectSwirl>((comp) =>
        {
            comp.Setup(time, radius, from_power, to_power);
        });
    }

    /// <summary>
    /// アニメーション中止
    /// </summary>
    public static void SetFinish()
    {
        SetFinish<ImageEffectSwirl>();
    }
}
