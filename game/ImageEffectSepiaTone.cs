/*
 * Drives a sepia-tone screen filter whose strength, Fade, is animated over time. The static
 * SetBegin gives the base class a callback that calls Setup, and Setup passes the duration and the
 * start and end values to SetAnim. Start then runs as a coroutine that advances the animation once
 * per frame and copies its current value into Fade, and stops once IsAnimFinish is true.
 * RenderImageEffect writes Fade to the shader's _Fade property.
 */
using System.Collections;
using UnityEngine;

// セピアカラー変換
public class ImageEffectSepiaTone : ImageEffectFoundation
{
    //==============================================================================
    // 変数(SerializeField)
    //==============================================================================
    [SerializeField, Range(0.0f, 1.0f)]
    private float Fade = 0f;                   // フェード係数

    //==============================================================================
    // プロパティ変数
    //==============================================================================
    protected override string ShaderPath { get { return "Shaders/ImageEffect/ImageEffectSepiaTone"; } }

    //==============================================================================
    // 関数(MonoBehaviour)
    //==============================================================================

    private IEnumerator Start()
    {
        // Runs once per frame, and the finish check comes after Fade is assigned, so the last
        // animation value is still applied before the coroutine ends.
        while (true)
        {
            CalcAnim();

            Fade = GetAnimState();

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
    }

    // アニメーション更新
    protected override void RenderImageEffect()
    {
        // Fade is read again on every call, so values written by the coroutine reach the shader
        // only through this method.
        EffectMaterial.SetFloat("_Fade", Fade);
    }

    /// <summary>
    /// コンポーネントのセットアップ
    /// </summary>
    public void Setup(float time, float from, float to)
    {
        SetAnim(time, from, to);
    }


    /// <summary>
    /// アニメーション再生
    /// </summary>
    public static void SetBegin(float time, float from, float to)
    {
        // The lambda captures the arguments, so Setup runs on whichever component the generic
        // SetBegin supplies.
        SetBegin<ImageEffectSepiaTone>((comp) =>
        {
            comp.Setup(time, from, to);
        });
    }

    /// <summary>
    /// アニメーション中止
    /// </summary>
    public static void SetFinish()
    {
        SetFinish<ImageEffectSepiaTone>();
    }
}
