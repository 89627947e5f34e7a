/*
 * Loads the NGUI atlases of AtlasResources at start-up (prefabs "ui/SpriteAtlas/<name>", the
 * language-dependent ones with the language's footer, e.g. "_JP"); a missing atlas is reported
 * through the error callback. GetAtlasLangFooter gives that footer for a language.
 */
using System;
using System.Collections;
using UnityEngine;

public class AtlasResourcesLoader : MonoBehaviour
{
    const string PATH = "ui/SpriteAtlas/";

    public static string GetAtlasLangFooter(LanguageType language)
    {
        switch (language.ToString())
        {
            case "JP":
            case "JAPANESE":
            case "Japanese":
                return "JP";
            default:
                return language.ToString().ToUpperInvariant();
        }
    }

    public IEnumerator LoadSpriteAtlasTask(Action<string> error)
    {
        AtlasResources res = AtlasResources.inst;
        string lang = "_" + GetAtlasLangFooter(StringTable.languageType);
        res.item_atlas1 = Load("ItemAtlas1", error);
        yield return null;
        res.skill_atlas1 = Load("SkillAtlas1", error);
        res.skill_mono_atlas1 = Load("SkillMonoAtlas1", null);
        yield return null;
        res.main_atlas1 = Load("MainAtlas1" + lang, error);
        res.main_atlas2 = Load("MainAtlas2" + lang, error);
        yield return null;
        res.creater_atlas1 = Load("CreaterAtlas1", error);
        res.emotion_atlas1 = Load("EmotionAtlas1", error);
        res.novice_atlas1 = Load("NoviceAtlas1" + lang, error);
    }

    static UIAtlas Load(string name, Action<string> error)
    {
        GameObject prefab = Resources.Load<GameObject>(PATH + name);
        UIAtlas atlas = prefab != null ? prefab.GetComponent<UIAtlas>() : null;
        if (atlas == null && error != null)
        {
            error(PATH + name);
        }
        return atlas;
    }
}
