/*
 * Loads the game's shaders and hands them out by name. A coroutine fills one name-keyed table for
 * normal rendering and a second table that maps a shader name to the shader used for preview
 * models, and it reports startup progress after each step. Most proxy shaders are loaded eagerly,
 * one per frame. The Unity standard shader and the two HQ shaders are only registered as
 * name-keyed load callbacks and are loaded the first time GetShaderFromDic is asked for that key.
 * Lookups fall back to a default proxy shader for unknown names, and Reset unloads only the lazily
 * loaded shaders so a later lookup loads them again. LoadShader has to run before the lookup
 * methods or Reset, because it creates the collections they read, and entries appear only as the
 * coroutine advances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シェーダ管理クラス
/// </summary>
public class AvabelShaders
{
    /// <summary>
    /// Avabelのデフォルトシェーダ
    /// </summary>
    public Shader standardShader { get; private set; }
    /// <summary>
    /// アバNPCスキンから使うHQモデル用シェーダ(要は通モで使用するモンスターなど)
    /// </summary>
    public Shader hqNpcSkinShader { get; private set; }
    /// <summary>
    /// モンスター用シェーダ
    /// </summary>
    public Shader hqMonsterShader { get; private set; }
    /// <summary>
    /// 代理のキャラシェーダ。実際にはAvabel_npcが使われる
    /// </summary>
    public Shader proxyLightProbesColorShader { get; private set; }
    /// <summary>
    /// 代理のキャラシェーダ(ローポリ用)
    /// </summary>
    public Shader proxyLightProbesColorLowShader { get; private set; }
    /// <summary>
    /// 代理のキャラシェーダ(ローポリ用、ハイライト)
    /// </summary>
    public Shader proxyLightProbesColorLowHighlightShader { get; private set; }
    /// <summary>
    /// 代理のキャラグローシェーダ
    /// </summary>
    public Shader proxyLightProbesGlowShader { get; private set; }
    /// <summary>
    /// 代理のキャラシェーダ－点滅付き－
    /// </summary>
    public Shader proxyLightProbesColorBlinkShader { get; private set; }
    /// <summary>
    /// 代理のキャラシェーダ－点滅付き（ローポリ用）－
    /// </summary>
    public Shader proxyLightProbesColorBlinkLowShader { get; private set; }
    /// <summary>
    /// 代理のキャラシェーダ－インジケータ付き－
    /// </summary>
    public Shader proxyLightProbesColorSclShader { get; private set; }
    /// <summary>
    /// 代理のキャラシェーダ－インジケータ付き（ローポリ用）－
    /// </summary>
    public Shader proxyLightProbesColorSclLowShader { get; private set; }
    /// <summary>
    /// 代理のキャラシェーダ－点滅周期付き－
    /// </summary>
    public Shader proxyLightProbesColorFreqShader { get; private set; }
    /// <summary>
    /// 代理のキャラシェーダ－点滅周期付き（ローポリ用）－
    /// </summary>
    public Shader proxyLightProbesColorFreqLowShader { get; private set; }
    /// <summary>
    /// 代理のキャラシェーダ－リムライト付き－
    /// </summary>
    public Shader proxyLightProbesColorRimShader { get; private set; }
    /// <summary>
    /// 代理のキャラシェーダ－リムライト付き（ローポリ用）－
    /// </summary>
    public Shader proxyLightProbesColorRimLowShader { get; private set; }
    /// <summary>
    /// 代理のキャラシェーダ－環境マップ付き－
    /// </summary>
    public Shader proxyLightProbesColorEnvMapShader { get; private set; }
    /// <summary>
    /// 代理のキャラシェーダ－環境マップ付き（ローポリ用）－
    /// </summary>
    public Shader proxyLightProbesColorEnvMapLowShader { get; private set; }
    /// <summary>
    /// 代理のキャラシェーダ－抜き色付き－
    /// </summary>
    public Shader proxyLightProbesColorCutoutShader { get; private set; }
    /// <summary>
    /// 代理のキャラシェーダ－抜き色付き（ローポリ用）－
    /// </summary>
    public Shader proxyLightProbesColorCutoutLowShader { get; private set; }
    /// <summary>
    /// 代理のシェーダ。実際には環境に合わせたマテリアルが使われる
    /// </summary>
    public Shader proxyUnlitShader { get; private set; }
    /// <summary>
    /// 代理のキャラ用のHQシェーダ(直光ありライトプローブあり不透明)
    /// </summary>
    public Shader proxyHQCharaOpaqueShader { get; private set; }
    /// <summary>
    /// 代理のキャラ用のHQシェーダ(直光ありライトプローブあり抜き)
    /// </summary>
    public Shader proxyHQCharaFadeShader { get; private set; }
    /// <summary>
    /// 代理のキャラ用のHQシェーダ(直光ありライトプローブあり半透明)
    /// </summary>
    public Shader proxyHQCharaTransparentShader { get; private set; }
    /// <summary>
    /// 代理のキャラ用のHQシェーダ(直光ありライトプローブあり網目)
    /// </summary>
    public Shader proxyHQCharaCutoutShader { get; private set; }
    /// <summary>
    /// 代理の面用のHQシェーダ(直光ありライトプローブあり不透明両面)
    /// </summary>
    public Shader proxyHQSurfaceOpaqueShader { get; private set; }
    /// <summary>
    /// 代理の面用のHQシェーダ(直光ありライトプローブあり抜き両面)
    /// </summary>
    public Shader proxyHQSurfaceFadeShader { get; private set; }
    /// <summary>
    /// 代理の面用のHQシェーダ(直光ありライトプローブあり半透明両面)
    /// </summary>
    public Shader proxyHQSurfaceTransparentShader { get; private set; }
    /// <summary>
    /// 代理の面用のHQシェーダ(直光ありライトプローブあり網目両面)
    /// </summary>
    public Shader proxyHQSurfaceCutoutShader { get; private set; }
    /// <summary>
    /// 代理のプレビューシェーダ。実際にはAvabel_npc_prevが使われる
    /// </summary>
    public Shader proxyPrevModelShader { get; private set; }
    /// <summary>
    /// 代理のプレビューグローシェーダ。実際にはAvabel_glow_prevが使われる
    /// </summary>
    public Shader proxyPrevModelGlowShader { get; private set; }
    /// <summary>
    /// 代理のビルボード用シェーダ。実際にはAvabel_standard_particleが使われる
    /// </summary>
    public Shader proxyParticleAdd_3110 { get; private set; }
    /// <summary>
    /// 代理のビルボード用シェーダ。実際にはAvabel_standard_particleが使われる
    /// </summary>
    public Shader proxyParticleAddColor_3110 { get; private set; }
    /// <summary>
    /// 代理のビルボード用シェーダ。実際にはAvabel_standard_particleが使われる
    /// 周回カラーの代わりにスクロールさせる
    /// </summary>
    public Shader proxyParticleAddScroll_3110 { get; private set; }
    /// <summary>
    /// 代理のビルボード用シェーダ。実際にはAvabel_standard_particleが使われる
    /// </summary>
    public Shader proxyParticleMultiply_3110 { get; private set; }
    /// <summary>
    /// 代理のキャラプレビューシェーダ(ローポリ用)
    /// </summary>
    public Shader proxyPrevModelLowShader { get; private set; }
    /// <summary>
    /// Preview counterparts of the proxy character shaders. LoadShader stores each one in
    /// previewShaderDictionary under the name of the matching proxyLightProbesColor shader, not
    /// under its own name. For example, proxyPrevModelBlinkShader is stored under
    /// proxyLightProbesColorBlinkShader's name.
    /// </summary>
    public Shader proxyPrevModelLowHighlightShader { get; private set; }
    public Shader proxyPrevModelBlinkShader { get; private set; }
    public Shader proxyPrevModelBlinkLowShader { get; private set; }
    public Shader proxyPrevModelSclShader { get; private set; }
    public Shader proxyPrevModelSclLowShader { get; private set; }
    public Shader proxyPrevModelFreqShader { get; private set; }
    public Shader proxyPrevModelFreqLowShader { get; private set; }
    public Shader proxyPrevModelRimShader { get; private set; }
    public Shader proxyPrevModelRimLowShader { get; private set; }
    public Shader proxyPrevModelEnvMapShader { get; private set; }
    public Shader proxyPrevModelEnvMapLowShader { get; private set; }
    public Shader proxyPrevModelCutoutShader { get; private set; }
    public Shader proxyPrevModelCutoutLowShader { get; private set; }
    /// <summary>
    /// The ghost variants have no proxyLightProbesColor counterpart, so LoadShader keys each of
    /// them in previewShaderDictionary under its own shader name, and none of them enters
    /// shaderDictionary.
    /// </summary>
    public Shader proxyPrevModelGhostShader { get; private set; }
    public Shader proxyPrevModelGhostLowShader { get; private set; }
    public Shader proxyPrevModelGhostAddShader { get; private set; }
    public Shader proxyPrevModelGhostAddLowShader { get; private set; }
    public Shader proxyPrevModelGhostSubShader { get; private set; }
    public Shader proxyPrevModelGhostSubLowShader { get; private set; }
    public Shader proxyPrevModelSkinShader { get; private set; }
    public Shader proxyPrevModelEquipShader { get; private set; }
    /// <summary>
    /// 一応ストックしておくディクショナリ
    /// </summary>
    private CompactDictionary<string, UnityEngine.Shader> shaderDictionary { get; set; }

    /// <summary>
    /// 遅延ロード用のディクショナリ
    /// </summary>
    private CompactDictionary<string, System.Action> loadActionDictionary { get; set; }
    /// <summary>
    /// アンロード用のリスト
    /// </summary>
    private List<System.Action> unloadActionList { get; set; }

    /// <summary>
    /// プレヴュー用のシェーダディクショナリ
    /// プレヴュー対象が配置的に代理シェーダを使わない可能性もあるのでそれとは分けておく
    /// </summary>
    private CompactDictionary<string, UnityEngine.Shader> previewShaderDictionary { get; set; }

    /// <summary>
    /// シェーダーのプロパティーID
    /// </summary>
    public static int mainColorId { get; private set; }
    /// <summary>
    /// シェーダーの乗算色ID
    /// </summary>
    public static int tintColorId { get; private set; }
    /// <summary>
    /// ダメージエフェクトの色ID
    /// </summary>
    public static int damageEffectColorId { get; private set; }
    /// <summary>
    /// ライト方向ID
    /// </summary>
    public static int lightDirectionId { get; private set; }

    /// <summary>
    /// ダメージエフェクトのデフォルト色
    /// </summary>
    public static readonly Color defaultDamageEffectColor = Color.gray;

    /// <summary>
    /// シェーダをロード
    /// </summary>
    public IEnumerator LoadShader()
    {
        // The four collections are created on the first call and emptied on later calls, so
        // running the coroutine again rebuilds the tables instead of adding to the entries of an
        // earlier run.
        if(null == shaderDictionary)
        {
            shaderDictionary = new CompactDictionary<string, Shader>();
        }

        shaderDictionary.Clear();

        if(null == previewShaderDictionary)
        {
            previewShaderDictionary = new CompactDictionary<string, Shader>();
        }

        previewShaderDictionary.Clear();

        if(null == loadActionDictionary)
        {
            loadActionDictionary = new CompactDictionary<string, System.Action>();
        }

        loadActionDictionary.Clear();

        if (null == unloadActionList)
        {
            unloadActionList = new List<System.Action>();
        }

        unloadActionList.Clear();

        //使うプロパティーのIDを用意しておく
        mainColorId = Shader.PropertyToID("_Color");
        // Shader.PropertyToID turns each property name into an int that stays the same for the
        // session. Like mainColorId above, these IDs are kept in static properties so other code
        // can set these colors and the light direction by ID instead of by string.
        tintColorId = Shader.PropertyToID("_TintColor");
        damageEffectColorId = Shader.PropertyToID("_DamageEffectColor");
        lightDirectionId = Shader.PropertyToID("_LightDirection");

        //シェーダの追加
        //UnityスタンダードシェーダはAvabelからしか使われない筈だが
        //今後の拡張性のためにキーを保持しておく
        loadActionDictionary.Add("Standard", () =>
        {
            // The loader stays in loadActionDictionary after it runs, and GetShaderFromDic calls
            // it on every lookup of this key. This guard turns later calls into no-ops and keeps
            // the shader from being added to shaderDictionary a second time. Unity's object truth
            // test is also false for a destroyed asset, so an unloaded shader gets loaded again.
            if (standardShader) return;

            // The shader is loaded by resource path but stored below under its own shader name.
            // GetShaderFromDic finds it with the key Standard only when the loaded shader's name
            // matches that key.
            standardShader = Resources.Load<Shader>("Shaders/UnityShader/Standard");

            // It is keyed by standardShader.name, the same key the matching unload action removes,
            // so loading and unloading touch the same entry.
            shaderDictionary.Add(standardShader.name, standardShader);
        });

        unloadActionList.Add(() =>
        {
            // This runs from Reset. It removes the dictionary entry, unloads the asset and clears
            // the field, so the next GetShaderFromDic call passes the loader's guard and loads the
            // shader anew.
            if (!standardShader) return;

            shaderDictionary.Remove(standardShader.name);

            Resources.UnloadAsset(standardShader);

            standardShader = null;
        });

        // Each registration or load step reports one unit of progress, and LoadShader makes 54
        // such calls in total.
        progress();

        loadActionDictionary.Add("AVABEL/Chara_shader/HQ_npc_skin", () =>
        {
            if (hqNpcSkinShader) return;

            // Shader.Find looks the shader up by its declared shader name rather than by a
            // Resources path, and the same string is used as this loader's key.
            hqNpcSkinShader = Shader.Find("AVABEL/Chara_shader/HQ_npc_skin");

            shaderDictionary.Add(hqNpcSkinShader.name, hqNpcSkinShader);
        });

        unloadActionList.Add(() =>
        {
            if (!hqNpcSkinShader) return;

            shaderDictionary.Remove(hqNpcSkinShader.name);

            // The field is cleared right after the asset is unloaded, so later code sees it as not
            // loaded instead of holding the unloaded object.
            Resources.UnloadAsset(hqNpcSkinShader);

            hqNpcSkinShader = null;
        });

        progress();

        // Yielding null pauses the coroutine until the next frame, so the loads are spread across
        // frames rather than done all in one.
        yield return null;

        loadActionDictionary.Add("AVABEL/Chara_shader/HQ_monster", () =>
        {
            if (hqMonsterShader) return;

            hqMonsterShader = Shader.Find("AVABEL/Chara_shader/HQ_monster");

            shaderDictionary.Add(hqMonsterShader.name, hqMonsterShader);
        });

        unloadActionList.Add(() =>
        {
            if (!hqMonsterShader) return;

            shaderDictionary.Remove(hqMonsterShader.name);

            Resources.UnloadAsset(hqMonsterShader);

            hqMonsterShader = null;
        });

        progress();

        yield return null;

        //初めにキャラ用の代理シェーダを追加
        proxyLightProbesColorShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesColor");

        // From here on, shaders are loaded eagerly and each is stored under the name the shader
        // declares, which can differ from its resource file name. This default proxy is also the
        // fallback GetShaderFromDic returns for any unknown name, and the preview mapping below
        // reads its name.
        shaderDictionary.Add(proxyLightProbesColorShader.name, proxyLightProbesColorShader);

        progress();

        yield return null;

        // Each low variant follows its full version. Both get their own entry here and, later in
        // this coroutine, their own preview counterpart.
        proxyLightProbesColorLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesColor_low");

        shaderDictionary.Add(proxyLightProbesColorLowShader.name, proxyLightProbesColorLowShader);

        progress();

        yield return null;

        proxyLightProbesColorLowHighlightShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesColor_low_highlight");

        shaderDictionary.Add(proxyLightProbesColorLowHighlightShader.name, proxyLightProbesColorLowHighlightShader);

        progress();

        yield return null;

        // The glow resource's file name ends in _new, but its dictionary key is still the name the
        // shader declares. That name is what the glow preview mapping uses further down.
        proxyLightProbesGlowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesGlow_new");

        shaderDictionary.Add(proxyLightProbesGlowShader.name, proxyLightProbesGlowShader);

        progress();

        yield return null;

        proxyLightProbesColorBlinkShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesColor_blink");

        shaderDictionary.Add(proxyLightProbesColorBlinkShader.name, proxyLightProbesColorBlinkShader);

        progress();

        yield return null;

        proxyLightProbesColorBlinkLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesColor_blink_low");

        shaderDictionary.Add(proxyLightProbesColorBlinkLowShader.name, proxyLightProbesColorBlinkLowShader);

        progress();

        yield return null;

        proxyLightProbesColorSclShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesColor_Scl");

        shaderDictionary.Add(proxyLightProbesColorSclShader.name, proxyLightProbesColorSclShader);

        progress();

        yield return null;

        proxyLightProbesColorSclLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesColor_Scl_low");

        shaderDictionary.Add(proxyLightProbesColorSclLowShader.name, proxyLightProbesColorSclLowShader);

        progress();

        yield return null;

        proxyLightProbesColorFreqShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesColor_Freq");

        shaderDictionary.Add(proxyLightProbesColorFreqShader.name, proxyLightProbesColorFreqShader);

        progress();

        yield return null;

        proxyLightProbesColorFreqLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesColor_Freq_low");

        shaderDictionary.Add(proxyLightProbesColorFreqLowShader.name, proxyLightProbesColorFreqLowShader);

        progress();

        yield return null;

        proxyLightProbesColorRimShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesColor_Rim");

        shaderDictionary.Add(proxyLightProbesColorRimShader.name, proxyLightProbesColorRimShader);

        progress();

        yield return null;

        proxyLightProbesColorRimLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesColor_Rim_low");

        shaderDictionary.Add(proxyLightProbesColorRimLowShader.name, proxyLightProbesColorRimLowShader);

        progress();

        yield return null;

        proxyLightProbesColorEnvMapShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesColor_EnvMap");

        shaderDictionary.Add(proxyLightProbesColorEnvMapShader.name, proxyLightProbesColorEnvMapShader);

        progress();

        yield return null;

        proxyLightProbesColorEnvMapLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesColor_EnvMap_low");

        shaderDictionary.Add(proxyLightProbesColorEnvMapLowShader.name, proxyLightProbesColorEnvMapLowShader);

        progress();

        yield return null;

        proxyLightProbesColorCutoutShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesColor_Cutout");

        shaderDictionary.Add(proxyLightProbesColorCutoutShader.name, proxyLightProbesColorCutoutShader);

        progress();

        yield return null;

        proxyLightProbesColorCutoutLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_LightProbesColor_Cutout_low");

        shaderDictionary.Add(proxyLightProbesColorCutoutLowShader.name, proxyLightProbesColorCutoutLowShader);

        progress();

        yield return null;

        //次にキャラ用以外の代理シェーダを追加
        proxyUnlitShader = Resources.Load<Shader>("Shaders/charashader/AVA_Unlit");

        // The unlit, HQ and particle shaders go into both tables under the same name with the same
        // shader. A preview lookup for them therefore returns the shader itself rather than a
        // separate preview version.
        shaderDictionary.Add(proxyUnlitShader.name, proxyUnlitShader);
        previewShaderDictionary.Add(proxyUnlitShader.name, proxyUnlitShader);

        progress();

        yield return null;

        //HQモデル用の代理シェーダ追加
        proxyHQCharaOpaqueShader = Resources.Load<Shader>("Shaders/Standard/AvabelHQCharacter_opaque");

        // The HQ character and surface shaders come from a different resource folder than the
        // character proxies. Otherwise they follow the same pattern of adding to both tables.
        shaderDictionary.Add(proxyHQCharaOpaqueShader.name, proxyHQCharaOpaqueShader);
        previewShaderDictionary.Add(proxyHQCharaOpaqueShader.name, proxyHQCharaOpaqueShader);

        progress();

        yield return null;

        proxyHQCharaFadeShader = Resources.Load<Shader>("Shaders/Standard/AvabelHQCharacter_fade");

        shaderDictionary.Add(proxyHQCharaFadeShader.name, proxyHQCharaFadeShader);
        previewShaderDictionary.Add(proxyHQCharaFadeShader.name, proxyHQCharaFadeShader);

        progress();

        yield return null;

        // Cutout is loaded before transparent here. Because every entry is keyed by name, this
        // order only changes the sequence of progress steps.
        proxyHQCharaCutoutShader = Resources.Load<Shader>("Shaders/Standard/AvabelHQCharacter_cutout");

        shaderDictionary.Add(proxyHQCharaCutoutShader.name, proxyHQCharaCutoutShader);
        previewShaderDictionary.Add(proxyHQCharaCutoutShader.name, proxyHQCharaCutoutShader);

        progress();

        yield return null;

        proxyHQCharaTransparentShader = Resources.Load<Shader>("Shaders/Standard/AvabelHQCharacter_transparent");

        shaderDictionary.Add(proxyHQCharaTransparentShader.name, proxyHQCharaTransparentShader);
        previewShaderDictionary.Add(proxyHQCharaTransparentShader.name, proxyHQCharaTransparentShader);

        progress();

        yield return null;

        proxyHQSurfaceOpaqueShader = Resources.Load<Shader>("Shaders/Standard/AvabelStandardSurface_opaque");

        shaderDictionary.Add(proxyHQSurfaceOpaqueShader.name, proxyHQSurfaceOpaqueShader);
        previewShaderDictionary.Add(proxyHQSurfaceOpaqueShader.name, proxyHQSurfaceOpaqueShader);

        progress();

        yield return null;

        proxyHQSurfaceFadeShader = Resources.Load<Shader>("Shaders/Standard/AvabelStandardSurface_fade");

        shaderDictionary.Add(proxyHQSurfaceFadeShader.name, proxyHQSurfaceFadeShader);
        previewShaderDictionary.Add(proxyHQSurfaceFadeShader.name, proxyHQSurfaceFadeShader);

        progress();

        yield return null;

        proxyHQSurfaceCutoutShader = Resources.Load<Shader>("Shaders/Standard/AvabelStandardSurface_cutout");

        shaderDictionary.Add(proxyHQSurfaceCutoutShader.name, proxyHQSurfaceCutoutShader);
        previewShaderDictionary.Add(proxyHQSurfaceCutoutShader.name, proxyHQSurfaceCutoutShader);

        progress();

        yield return null;

        proxyHQSurfaceTransparentShader = Resources.Load<Shader>("Shaders/Standard/AvabelStandardSurface_trans");

        shaderDictionary.Add(proxyHQSurfaceTransparentShader.name, proxyHQSurfaceTransparentShader);
        previewShaderDictionary.Add(proxyHQSurfaceTransparentShader.name, proxyHQSurfaceTransparentShader);

        progress();

        yield return null;

        //次はプレヴュー用のシェーダ追加
        proxyPrevModelShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel");

        // The preview shader is keyed by the normal proxy's name, not its own, and is not added to
        // shaderDictionary. So GetPreviewShaderFromDic, given proxyLightProbesColorShader's name,
        // returns proxyPrevModelShader. The proxy was loaded earlier in this coroutine, which is
        // what makes its name available here.
        previewShaderDictionary.Add(proxyLightProbesColorShader.name, proxyPrevModelShader);

        progress();

        yield return null;

        proxyPrevModelGlowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_Glow");

        // This maps the glow proxy's name to the glow preview shader, relying on
        // proxyLightProbesGlowShader having been loaded earlier in this coroutine.
        previewShaderDictionary.Add(proxyLightProbesGlowShader.name, proxyPrevModelGlowShader);

        progress();

        yield return null;

        // The four particle shaders are placed in both tables under their own names, the same way
        // as the HQ shaders.
        proxyParticleAdd_3110 = Resources.Load<Shader>("Shaders/effectshader/AVA_ParticleAdd_3110");

        shaderDictionary.Add(proxyParticleAdd_3110.name, proxyParticleAdd_3110);
        previewShaderDictionary.Add(proxyParticleAdd_3110.name, proxyParticleAdd_3110);

        progress();

        yield return null;

        proxyParticleAddColor_3110 = Resources.Load<Shader>("Shaders/effectshader/AVA_ParticleAddColor_3110");

        shaderDictionary.Add(proxyParticleAddColor_3110.name, proxyParticleAddColor_3110);
        previewShaderDictionary.Add(proxyParticleAddColor_3110.name, proxyParticleAddColor_3110);

        progress();

        yield return null;

        proxyParticleAddScroll_3110 = Resources.Load<Shader>("Shaders/effectshader/AVA_ParticleAddScroll_3110");

        shaderDictionary.Add(proxyParticleAddScroll_3110.name, proxyParticleAddScroll_3110);
        previewShaderDictionary.Add(proxyParticleAddScroll_3110.name, proxyParticleAddScroll_3110);

        progress();

        yield return null;

        proxyParticleMultiply_3110 = Resources.Load<Shader>("Shaders/effectshader/AVA_ParticleMultiply_3110");

        shaderDictionary.Add(proxyParticleMultiply_3110.name, proxyParticleMultiply_3110);
        previewShaderDictionary.Add(proxyParticleMultiply_3110.name, proxyParticleMultiply_3110);

        progress();

        yield return null;

        proxyPrevModelLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_low");

        // From here, each preview variant is keyed by the name of the matching
        // proxyLightProbesColor variant from the first block. For example, the low preview shader
        // is keyed by the low proxy's name.
        previewShaderDictionary.Add(proxyLightProbesColorLowShader.name, proxyPrevModelLowShader);

        progress();

        yield return null;

        proxyPrevModelLowHighlightShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_low_highlight");

        previewShaderDictionary.Add(proxyLightProbesColorLowHighlightShader.name, proxyPrevModelLowHighlightShader);

        progress();

        yield return null;

        proxyPrevModelBlinkShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_Blink");

        previewShaderDictionary.Add(proxyLightProbesColorBlinkShader.name, proxyPrevModelBlinkShader);

        progress();

        yield return null;

        proxyPrevModelBlinkLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_Blink_low");

        previewShaderDictionary.Add(proxyLightProbesColorBlinkLowShader.name, proxyPrevModelBlinkLowShader);

        progress();

        yield return null;

        proxyPrevModelSclShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_Scl");

        previewShaderDictionary.Add(proxyLightProbesColorSclShader.name, proxyPrevModelSclShader);

        progress();

        yield return null;

        proxyPrevModelSclLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_Scl_low");

        previewShaderDictionary.Add(proxyLightProbesColorSclLowShader.name, proxyPrevModelSclLowShader);

        progress();

        yield return null;

        proxyPrevModelFreqShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_Freq");

        previewShaderDictionary.Add(proxyLightProbesColorFreqShader.name, proxyPrevModelFreqShader);

        progress();

        yield return null;

        proxyPrevModelFreqLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_Freq_low");

        previewShaderDictionary.Add(proxyLightProbesColorFreqLowShader.name, proxyPrevModelFreqLowShader);

        progress();

        yield return null;

        proxyPrevModelRimShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_Rim");

        previewShaderDictionary.Add(proxyLightProbesColorRimShader.name, proxyPrevModelRimShader);

        progress();

        yield return null;

        proxyPrevModelRimLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_Rim_low");

        previewShaderDictionary.Add(proxyLightProbesColorRimLowShader.name, proxyPrevModelRimLowShader);

        progress();

        yield return null;

        proxyPrevModelEnvMapShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_EnvMap");

        previewShaderDictionary.Add(proxyLightProbesColorEnvMapShader.name, proxyPrevModelEnvMapShader);

        progress();

        yield return null;

        proxyPrevModelEnvMapLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_EnvMap_low");

        previewShaderDictionary.Add(proxyLightProbesColorEnvMapLowShader.name, proxyPrevModelEnvMapLowShader);

        progress();

        yield return null;

        proxyPrevModelCutoutShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_Cutout");

        previewShaderDictionary.Add(proxyLightProbesColorCutoutShader.name, proxyPrevModelCutoutShader);

        progress();

        yield return null;

        proxyPrevModelCutoutLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_Cutout_low");

        previewShaderDictionary.Add(proxyLightProbesColorCutoutLowShader.name, proxyPrevModelCutoutLowShader);

        progress();

        yield return null;

        // The ghost preview shaders are keyed by their own names. They are reachable only through
        // GetPrevModelShader or GetPreviewShaderFromDic, because shaderDictionary never holds
        // them.
        proxyPrevModelGhostShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_Ghost");

        previewShaderDictionary.Add(proxyPrevModelGhostShader.name, proxyPrevModelGhostShader);

        progress();

        yield return null;

        proxyPrevModelGhostLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_Ghost_low");

        previewShaderDictionary.Add(proxyPrevModelGhostLowShader.name, proxyPrevModelGhostLowShader);

        progress();

        yield return null;

        proxyPrevModelGhostAddShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_GhostAdd");

        previewShaderDictionary.Add(proxyPrevModelGhostAddShader.name, proxyPrevModelGhostAddShader);

        progress();

        yield return null;

        proxyPrevModelGhostAddLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_GhostAdd_low");

        previewShaderDictionary.Add(proxyPrevModelGhostAddLowShader.name, proxyPrevModelGhostAddLowShader);

        progress();

        yield return null;

        proxyPrevModelGhostSubShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_GhostSub");

        previewShaderDictionary.Add(proxyPrevModelGhostSubShader.name, proxyPrevModelGhostSubShader);

        progress();

        yield return null;

        proxyPrevModelGhostSubLowShader = Resources.Load<Shader>("Shaders/charashader/AVA_chara_PrevModel_GhostSub_low");

        previewShaderDictionary.Add(proxyPrevModelGhostSubLowShader.name, proxyPrevModelGhostSubLowShader);

        // The final step reports progress without yielding, so the coroutine finishes in the same
        // frame as its last load.
        progress();
    }

    /// <summary>
    /// シェーダを取得
    /// </summary>
    public Shader GetShader(string name)
    {
        // A thin wrapper: lazy loading and the fallback both happen in GetShaderFromDic.
        return GetShaderFromDic(name);
    }

    /// <summary>
    /// プレビューシェーダを取得
    /// </summary>
    public Shader GetPrevModelShader(string name)
    {
        // A thin wrapper: the lookup and its fallback happen in GetPreviewShaderFromDic.
        return GetPreviewShaderFromDic(name);
    }

    /// <summary>
    /// ディクショナリからシェーダを取得
    /// </summary>
    public Shader GetShaderFromDic(string name)
    {
        System.Action action = null;

        // If the name belongs to one of the three lazily loaded shaders, its loader runs first so
        // the lookup below can find it. The loader's own guard keeps repeated calls from loading
        // or adding the shader again.
        if (loadActionDictionary.TryGetValue(name, out action))
        {
            action();
        }

        Shader shader = null;

        // Any name missing from the table gets the default character proxy. For example, a name
        // that was never registered returns proxyLightProbesColorShader, while
        // proxyLightProbesColorBlinkShader's name returns that shader itself.
        if (!shaderDictionary.TryGetValue(name, out shader))
        {
            shader = proxyLightProbesColorShader;
        }

        return shader;
    }

    /// <summary>
    /// ディクショナリからプレビューシェーダを取得
    /// </summary>
    public Shader GetPreviewShaderFromDic(string name)
    {
        Shader shader = null;

        // Unlike GetShaderFromDic, this runs no loaders, and the three lazily loaded shaders are
        // never placed in this table. Any name not in the preview table yields
        // proxyPrevModelShader.
        if (!previewShaderDictionary.TryGetValue(name, out shader))
        {
            shader = proxyPrevModelShader;
        }

        return shader;
    }

    /// <summary>
    /// プログレス
    /// </summary>
    static void progress()
    {
        // Progress is passed to the startup task only while one exists, but the shared counter
        // below is advanced in every case.
        InitGameSystem initGameSystem = CommonApi.GetInitGameSystemTask();

        if (null != initGameSystem)
        {
            initGameSystem.updateProgress();
        }

        // The counter is incremented once per call and is not reset by this class, so a second
        // LoadShader run keeps counting up from where the first one stopped.
        GameSystemBase.currentShaderProgress++;
    }

    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {
        // Runs the unload actions registered by LoadShader, which cover only the Standard,
        // HQ_npc_skin and HQ_monster shaders; the eagerly loaded proxies and preview shaders stay
        // in their tables. Each action skips a shader that is not currently loaded, so Reset can
        // be called more than once in a row.
        for (int i = 0; i < unloadActionList.Count; i++)
        {
            unloadActionList[i]();
        }
    }
}
