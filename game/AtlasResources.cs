/*
 * The NGUI atlases the windows draw item, skill, emotion and menu icons from, loaded once at
 * start-up by AtlasResourcesLoader, and the helpers that point a sprite at the right atlas and
 * sprite name. The renewal button atlas (per language) is set when the main UI is built. The
 * single instance is made on first use.
 */
using UGUI;
using UnityEngine;

public class AtlasResources : MonoBehaviour
{
    static AtlasResources s_Inst;

    public static AtlasResources inst
    {
        get
        {
            if (s_Inst == null)
            {
                GameObject obj = new GameObject("AtlasResources");
                DontDestroyOnLoad(obj);
                s_Inst = obj.AddComponent<AtlasResources>();
            }
            return s_Inst;
        }
    }

    public UIAtlas item_atlas1;
    public UIAtlas skill_atlas1;
    public UIAtlas skill_mono_atlas1;
    public UIAtlas main_atlas1;
    public UIAtlas main_atlas2;
    public UIAtlas creater_atlas1;
    public UIAtlas emotion_atlas1;
    public UIAtlas novice_atlas1;
    public UIAtlas renewal_button_atlas;

    public bool isReadyRenewalAtlas
    {
        get { return renewal_button_atlas != null; }
    }

    void Awake()
    {
        s_Inst = this;
    }

    static void Set(UISprite sprite, UIAtlas atlas, string spriteName)
    {
        if (sprite == null)
        {
            return;
        }
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
    }

    /// <summary>An item icon: the name after the last '/' of the item's icon path, in the item atlas.</summary>
    public void SetItemSpriteAtlas(UISprite sprite, string iconPath)
    {
        string name = iconPath ?? string.Empty;
        int slash = name.LastIndexOf('/');
        Set(sprite, item_atlas1, slash >= 0 ? name.Substring(slash + 1) : name);
    }

    public void SetItemSpriteAtlas(AtlasImage image, string iconPath)
    {
        if (image != null)
        {
            string name = iconPath ?? string.Empty;
            int slash = name.LastIndexOf('/');
            image.atlas = item_atlas1;
            image.spriteName = slash >= 0 ? name.Substring(slash + 1) : name;
        }
    }

    public void SetSkillSpriteAtlas(UISprite sprite, string iconName)
    {
        Set(sprite, skill_atlas1, iconName);
    }

    /// <summary>A skill icon in grey (not learned).</summary>
    public void SetSkillSpriteAtlasMono(UISprite sprite, string iconName)
    {
        Set(sprite, skill_mono_atlas1 != null ? skill_mono_atlas1 : skill_atlas1, iconName);
    }

    public void SetMainSpriteAtlas(UISprite image, string spriteName)
    {
        Set(image, main_atlas1, spriteName);
    }

    public void SetMainSpriteAtlas(AtlasImage image, string spriteName)
    {
        if (image != null)
        {
            image.atlas = main_atlas1;
            image.spriteName = spriteName;
        }
    }

    public void SetRenewalButtonAtlas(UIAtlas atlas)
    {
        renewal_button_atlas = atlas;
    }
}
