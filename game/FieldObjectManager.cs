/*
 * The objects of the current field that belong to quests: when a quest is accepted, progressed or
 * cleared (SetQuestState) its objects are shown or hidden; Update drops objects that are gone.
 */
using System.Collections.Generic;

public class FieldObjectManager
{
    readonly List<FieldObjectController> m_Objects = new List<FieldObjectController>();
    readonly Dictionary<int, bool> m_QuestStates = new Dictionary<int, bool>();

    public void Register(FieldObjectController fieldObject)
    {
        if (!m_Objects.Contains(fieldObject))
        {
            m_Objects.Add(fieldObject);
            bool state;
            if (fieldObject.element != null && fieldObject.element.quest_no != 0 && m_QuestStates.TryGetValue(fieldObject.element.quest_no, out state))
            {
                fieldObject.SetQuestState(state);
            }
        }
    }

    public void Unregister(FieldObjectController fieldObject)
    {
        m_Objects.Remove(fieldObject);
    }

    public void SetQuestState(int questNo, bool accepted)
    {
        m_QuestStates[questNo] = accepted;
        foreach (FieldObjectController fieldObject in m_Objects)
        {
            if (fieldObject != null && fieldObject.element != null && fieldObject.element.quest_no == questNo)
            {
                fieldObject.SetQuestState(accepted);
            }
        }
    }

    public void Update()
    {
        m_Objects.RemoveAll(fieldObject => fieldObject == null);
    }
}
