/*
 * Quest helpers kept apart from QuestUtil: whether the player has already been told that a
 * guerrilla quest was accepted (one PlayerPrefs key per player and quest, "GrlAcc-<player>-<quest>",
 * plus the list of those quests per player so they can be cleared), and whether a quest belongs
 * to one of the shops of an NPC.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestUtilBase
{
    static string AcceptKey(int playerNo, int questNo)
    {
        return "GrlAcc-" + playerNo + "-" + questNo;
    }

    static string ListKey(int playerNo)
    {
        return "GrlAccList-" + playerNo;
    }

    static List<string> GetQuestList(int playerNo)
    {
        string list = PlayerPrefs.GetString(ListKey(playerNo), string.Empty);
        return new List<string>(list.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
    }

    /// <summary>Records for playerNo whether the acceptance of questNo was told (num 1) or not (0).</summary>
    public static void SetIntGuerrillaAccept(int playerNo, int questNo, int num)
    {
        PlayerPrefs.SetInt(AcceptKey(playerNo, questNo), num);
        List<string> quests = GetQuestList(playerNo);
        if (!quests.Contains(questNo.ToString()))
        {
            quests.Add(questNo.ToString());
            PlayerPrefs.SetString(ListKey(playerNo), string.Join(",", quests));
        }
    }

    /// <summary>True while the acceptance of questNo has not been told to playerNo.</summary>
    public static bool isGuerrillaAcceptNotify(int playerNo, int questNo)
    {
        return PlayerPrefs.GetInt(AcceptKey(playerNo, questNo)) == 0;
    }

    /// <summary>Forgets everything told to playerNo.</summary>
    public static void GuerrillaAcceptNotifyClear(int playerNo)
    {
        foreach (string quest in GetQuestList(playerNo))
        {
            PlayerPrefs.DeleteKey("GrlAcc-" + playerNo + "-" + quest);
        }
        PlayerPrefs.DeleteKey(ListKey(playerNo));
    }

    /// <summary>True when the quest's genre is one of shopNos (no shops: any quest).</summary>
    public static bool isEqualShopNo(QuestElement quest, int[] shopNos)
    {
        if (shopNos == null || shopNos.Length == 0)
        {
            return true;
        }
        return System.Array.IndexOf(shopNos, quest.genre) >= 0;
    }
}
