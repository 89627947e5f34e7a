/*
 * The shortcut slots of a character (items, skills, emotions and special actions), in slot order.
 * Lookups find the slots that hold an item (by unique id or item number), a skill (by skill item
 * number) or an emotion, and the slots of skill boost actions.
 */
using System.Collections.Generic;

public class Shortcut
{
    /// <summary>Slots when the slot count is not known yet.</summary>
    const int DEFAULT_SLOT_COUNT = 30;

    public ShortcutData[] shortcutData;

    public Shortcut()
    {
        int count = ShortCutManager.SHORTCUT_MAX_COUNT > 0 ? ShortCutManager.SHORTCUT_MAX_COUNT : DEFAULT_SLOT_COUNT;
        shortcutData = new ShortcutData[count];
        for (int i = 0; i < count; i++)
        {
            shortcutData[i] = new ShortcutData();
        }
    }

    public void ShortcutSet<T>(int index, T data) where T : ShortcutData
    {
        if (index >= 0 && index < shortcutData.Length)
        {
            shortcutData[index] = data;
        }
    }

    /// <summary>Slots holding the item with unique id uniqueId.</summary>
    public int[] GetItemIndexs(long uniqueId)
    {
        List<int> result = new List<int>();
        for (int i = 0; i < shortcutData.Length; i++)
        {
            ItemShortcutData item = shortcutData[i] as ItemShortcutData;
            if (item != null && item.itemUniqueID == uniqueId)
            {
                result.Add(i);
            }
        }
        return result.ToArray();
    }

    /// <summary>Slots holding an item of number itemNo.</summary>
    public List<int> GetItemIndexs(int itemNo)
    {
        List<int> result = new List<int>();
        for (int i = 0; i < shortcutData.Length; i++)
        {
            ItemShortcutData item = shortcutData[i] as ItemShortcutData;
            if (item != null && item.itemInfo != null && item.itemInfo.m_itemNo == itemNo)
            {
                result.Add(i);
            }
        }
        return result;
    }

    /// <summary>Slots holding the skill of skill item number skillItemNo.</summary>
    public int[] GetSkillIndexs(int skillItemNo)
    {
        List<int> result = new List<int>();
        for (int i = 0; i < shortcutData.Length; i++)
        {
            SkillShortcutData skill = shortcutData[i] as SkillShortcutData;
            if (skill != null && skill.skill != null && skill.skill.SkillItemNo == skillItemNo)
            {
                result.Add(i);
            }
        }
        return result.ToArray();
    }

    /// <summary>Slots holding any of skills.</summary>
    public List<int> GetSkillIndexs(List<SkillItemElement> skills)
    {
        List<int> result = new List<int>();
        foreach (SkillItemElement skill in skills)
        {
            if (skill != null)
            {
                result.AddRange(GetSkillIndexs(skill.skill_item_no));
            }
        }
        return result;
    }

    /// <summary>Slots holding the skill boost action.</summary>
    public List<int> GetSkillBoostList()
    {
        List<int> result = new List<int>();
        for (int i = 0; i < shortcutData.Length; i++)
        {
            if (shortcutData[i] != null && shortcutData[i].kind == ShortcutKind.SkillBoost)
            {
                result.Add(i);
            }
        }
        return result;
    }

    public bool IsShortCut(long itemUniqueId)
    {
        return GetItemIndexs(itemUniqueId).Length > 0;
    }

    /// <summary>True when the skill of skill item number skillItemNo is on a slot.</summary>
    public bool IsShortCut(int skillItemNo)
    {
        return GetSkillIndexs(skillItemNo).Length > 0;
    }

    public bool IsShortCut(EmotionElement emotion)
    {
        foreach (ShortcutData data in shortcutData)
        {
            EmotionShortcutData emo = data as EmotionShortcutData;
            if (emo != null && emo.emotionEle != null && emotion != null && emo.emotionEle.emotion_no == emotion.emotion_no)
            {
                return true;
            }
        }
        return false;
    }
}
