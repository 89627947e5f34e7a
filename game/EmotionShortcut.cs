/*
 * The emotion shortcut slots of a character, saved per character and slot in PlayerPrefs
 * ("EmoShortcut_<character>_<slot>" = the emotion number).
 */
using UnityEngine;

public class EmotionShortcut : Shortcut
{
    static string Key(int charaNo, int index)
    {
        return "EmoShortcut_" + charaNo + "_" + index;
    }

    /// <summary>Reads the saved emotion slots of charaNo.</summary>
    public void LoadData(int charaNo)
    {
        for (int i = 0; i < shortcutData.Length; i++)
        {
            string key = Key(charaNo, i);
            int emotionNo;
            EmotionElement element = null;
            if (PlayerPrefs.HasKey(key) && int.TryParse(PlayerPrefs.GetString(key), out emotionNo))
            {
                element = GlobalResources.GLOBAL_RESOURCES.emotionData.find(emotionNo);
            }
            shortcutData[i] = element != null ? new EmotionShortcutData(element) : new ShortcutData();
        }
    }

    /// <summary>Puts data on slot index and saves its id for charaNo.</summary>
    public void ShortcutSave(EmotionShortcutData data, ShortcutKind kind, int index, string id, int charaNo)
    {
        if (index < 0 || index >= shortcutData.Length)
        {
            return;
        }
        data.kind = kind;
        shortcutData[index] = data;
        PlayerPrefs.SetString(Key(charaNo, index), id);
    }

    /// <summary>Empties slot index of charaNo.</summary>
    public void ShortcutReset(int index, int charaNo)
    {
        if (index < 0 || index >= shortcutData.Length)
        {
            return;
        }
        shortcutData[index] = new ShortcutData();
        PlayerPrefs.DeleteKey(Key(charaNo, index));
    }
}
