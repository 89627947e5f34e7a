/*
 * The objects of the current field that belong to quests: when a quest is accepted, progressed or
 * cleared (SetQuestState) its objects are shown or hidden; Update drops objects that are gone.
 */
using System.Collections.Generic;

public class FieldObjectManager
{
    readonly List<FieldObjectController> m_Objects = new List<FieldObjectController>();
    readonly Dictionary<int, bool> m_QuestStates = new Dictionary<int, bool>();

    public void Register(FieldObjectController obj)
    {
        if (!m_Objects.Contains(obj))
        {
            m_Objects.Add(obj);
            bool state;
            if (obj.element != null && obj.element.quest_no != 0 && m_QuestStates.TryGetValue(obj.element.quest_no, out state))
            {
                obj.SetQuestState(state);
            }
        }
    }

    public void Unregister(FieldObjectController obj)
    {
        m_Objects.Remove(obj);
    }

    public void SetQuestState(int questNo, bool accepted)
    {
        m_QuestStates[questNo] = accepted;
        foreach (FieldObjectController obj in m_Objects)
        {
            if (obj != null && obj.element != null && obj.element.quest_no == questNo)
            {
                obj.SetQuestState(accepted);
            }
        }
    }

    public void Update()
    {
        m_Objects.RemoveAll(obj => obj == null);
    }
}
