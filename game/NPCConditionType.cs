/// <summary>
/// Kinds of condition passed to NPCController.CheckDisp when an NPC's display is rechecked.
/// </summary>
public enum NPCConditionType
{
    ACHIEVEMENT,
    OTHER,
    QUEST_END_TIME,
    QUEST_PROCESSING,
    QUEST_START_TIME
}
