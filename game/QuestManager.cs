/*
 * The character's quest state as the field needs it: which quests are accepted and cleared.
 * LoadTask reads both lists from the server and sets isLoaded; the server's notifications then
 * arrive through OnAcceptQuest / OnStopQuest / OnClearQuest / OnProgressQuest /
 * OnClearAchievement, which update the sets and raise the matching events (NPCs listen to them).
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class QuestManager
{
    public event Action<int> OnAcceptQuestEvent = delegate { };
    public event Action<int> OnStopQuestEvent = delegate { };
    public event Action<int> OnClearQuestEvent = delegate { };
    public event Action<int, int> OnProgressQuestEvent = delegate { };
    public event Action<int> OnClearAchievementEvent = delegate { };

    readonly HashSet<int> m_Accepted = new HashSet<int>();
    readonly HashSet<int> m_Cleared = new HashSet<int>();

    /// <summary>True once both lists have been read for the current character.</summary>
    public bool isLoaded { get; private set; }

    /// <summary>Reads the accepted and cleared quests from the server.</summary>
    public IEnumerator LoadTask()
    {
        isLoaded = false;
        m_Accepted.Clear();
        m_Cleared.Clear();
        yield return CommonApi.QuestAcceptListStart(res =>
        {
            if (res != null && res.result == ServerApiResult.OK && res.infoS != null)
            {
                foreach (QuestAcceptInfo info in res.infoS)
                {
                    m_Accepted.Add(info.quest_id);
                }
            }
        });
        yield return CommonApi.QuestClearListStart(res =>
        {
            if (res != null && res.result == ServerApiResult.OK && res.infoS != null)
            {
                foreach (QuestClearInfo info in res.infoS)
                {
                    m_Cleared.Add(info.quest_id);
                }
            }
        });
        isLoaded = true;
    }

    public bool ContainsAcceptedQuest(int questNo)
    {
        return m_Accepted.Contains(questNo);
    }

    public bool ContainsClearedQuest(int questNo)
    {
        return m_Cleared.Contains(questNo);
    }

    public void OnAcceptQuest(int questNo)
    {
        m_Accepted.Add(questNo);
        OnAcceptQuestEvent(questNo);
    }

    public void OnStopQuest(int questNo)
    {
        m_Accepted.Remove(questNo);
        OnStopQuestEvent(questNo);
    }

    public void OnClearQuest(int questNo)
    {
        m_Accepted.Remove(questNo);
        m_Cleared.Add(questNo);
        OnClearQuestEvent(questNo);
    }

    public void OnClearAchievement(int achieveNo)
    {
        OnClearAchievementEvent(achieveNo);
    }
}
