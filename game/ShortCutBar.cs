/*
 * Shows one shortcut slot. SetInfo stores the receiver, kind, data and index, then fills in the
 * icon, frame, name and level or count for that kind. A click sends the bar itself to the
 * receiver, and GetShortcutData hands the stored values plus the shown name to a callback.
 */
using UnityEngine;
using System;

public class ShortCutBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_shortCutName;
    [SerializeField]
    private UILabel m_skillLevelLabel;
    [SerializeField]
    private UILabel m_skillLevel;
    [SerializeField]
    private UILabel m_skillUseSp;
    [SerializeField]
    private UISprite m_itemTexture;
    [SerializeField]
    private UISprite m_frameTexture;
    [SerializeField]
    private UILabel m_shortCutNumLabel;

    /// <summary>
    /// Set only by SetInfo. OnClick uses it without a check, so SetInfo must run before the bar can
    /// be clicked.
    /// </summary>
    private GameObject eventReceiver;
    private string callWhenSelected;
    private ShortcutKind shortcutKind;
    private object shortcutData;
    private int myIndex;

    private UIPanel m_panel;
    private Transform parent;

    private readonly int WINDOW_HALF_SIZE = 180;

    /// <summary>
    /// Passes the displayed name text rather than a value from the data, so it holds whatever the
    /// last SetInfo wrote.
    /// </summary>
    public void GetShortcutData(Action<ShortcutKind, object, int, string> dst)
    {
        dst(shortcutKind, shortcutData, myIndex, m_shortCutName.text);
    }

    private void Start()
    {
        parent = transform.parent;
        m_panel = parent.parent.GetComponent<UIPanel>();
    }

    /// <summary>
    /// The kind is read from data.kind, while the concrete class is checked with an as cast. If the
    /// two disagree, the cast fails and only the labels set before the check change.
    /// </summary>
    public void SetInfo<T>(GameObject in_eventReceiver, string callName, T data, int index) where T : ShortcutData
    {
        eventReceiver = in_eventReceiver;
        callWhenSelected = callName;
        shortcutKind = data.kind;
        shortcutData = data;
        myIndex = index;

        switch (data.kind)
        {
            // Skill: the level row reads Lv plus the skill level, the SP use is formatted from a
            // string table entry, and skills with unique_flg hide the level.
            case ShortcutKind.Skill:
                m_skillLevelLabel.text = "Lv";
                m_skillUseSp.enabled = true;

                SkillShortcutData skillData = data as SkillShortcutData;
                if (skillData != null)
                {
                    SkillItemElement ele = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillData.skillInfo.skillItemNo);

                    AtlasResources.inst.SetSkillSpriteAtlas(m_itemTexture, ele.icon_texture_name);

                    m_frameTexture.atlas = m_itemTexture.atlas;
                    m_frameTexture.spriteName = "waku";
                    m_shortCutName.text = ele.japanese_name;
                    m_skillLevel.text = ele.skill_level.ToString();
                    m_skillUseSp.text = string.Format(StringTable.GetStringTable((StringTable.TableData)118), skillData.skillInfo.skillUseSp);
                    m_skillLevelLabel.enabled = !ele.unique_flg;
                    m_skillLevel.enabled = !ele.unique_flg;
                }
                break;
            // Item: the same row reads x plus the held count, and the SP use is hidden.
            case ShortcutKind.Item:
                m_skillLevelLabel.text = "x";
                m_skillLevelLabel.enabled = true;
                m_skillLevel.enabled = true;
                m_skillUseSp.enabled = false;

                ItemShortcutData itemShortData = data as ItemShortcutData;
                if (itemShortData != null)
                {
                    ItemInfo info = itemShortData.itemInfo;
                    if (info != null)
                    {
                        AtlasResources.inst.SetItemSpriteAtlas(m_itemTexture, info.m_itemTexture);

                        m_frameTexture.atlas = m_itemTexture.atlas;
                        m_frameTexture.spriteName = "waku";
                        m_shortCutName.text = info.m_itemName;
                        m_skillLevel.text = info.m_itemNum.ToString();

                        m_itemTexture.spriteName = info.m_itemTexture;
                    }
                }
                break;
            // Emotes and the basic actions below hide the level and SP texts and use fixed
            // atlases. The frame always takes the icon's atlas, so the waku sprite comes from that
            // same atlas.
            case ShortcutKind.Emotion:
                m_skillLevelLabel.enabled = false;
                m_skillLevel.enabled = false;
                m_skillUseSp.enabled = false;

                m_itemTexture.atlas = AtlasResources.inst.emotion_atlas1;

                m_frameTexture.atlas = m_itemTexture.atlas;
                m_frameTexture.spriteName = "waku";

                EmotionShortcutData emotionData = data as EmotionShortcutData;
                if (emotionData != null)
                {
                    var eEle = emotionData.emotionEle;
                    if (eEle != null)
                    {
                        m_shortCutName.text = eEle.emotion_name;

                        m_itemTexture.spriteName = eEle.iconPath;
                    }
                }
                break;
            // These four action kinds share one branch, which uses the novice atlas and the icon
            // named by the element.
            case ShortcutKind.Attack:
            case ShortcutKind.Jump:
            case ShortcutKind.Step:
            case ShortcutKind.SkillBoost:
                m_skillLevelLabel.enabled = false;
                m_skillLevel.enabled = false;
                m_skillUseSp.enabled = false;

                m_itemTexture.atlas = AtlasResources.inst.novice_atlas1;

                m_frameTexture.atlas = m_itemTexture.atlas;
                m_frameTexture.spriteName = "waku";

                SpecialShortcutData spShortData = data as SpecialShortcutData;
                if (spShortData != null)
                {
                    SkillItemElement ele = spShortData.ele;
                    if (ele != null)
                    {
                        m_shortCutName.text = ele.japanese_name;
                        m_itemTexture.spriteName = ele.icon_texture_name;
                    }
                }
                break;

            // Any other kind shows a placeholder name from the string table with the generic skill
            // sprite.
            default:
                m_skillLevelLabel.enabled = false;
                m_skillLevel.enabled = false;
                m_skillUseSp.enabled = false;

                m_shortCutName.text = StringTable.GetStringTable((StringTable.TableData)1141);

                m_itemTexture.atlas = AtlasResources.inst.novice_atlas1;
                m_itemTexture.spriteName = "skill";
                m_frameTexture.atlas = m_itemTexture.atlas;
                m_frameTexture.spriteName = "waku";

                break;
        }

        // The slot number shown is the raw index, so index 0 displays 0.
        m_shortCutNumLabel.text = myIndex.ToString();
    }

    /// <summary>
    /// The bar itself is the argument, so the receiver can call GetShortcutData on it.
    /// </summary>
    private void OnClick()
    {
        eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
    }
}
