/*
 * Lists condition kinds; Max comes last, so its value 8 counts the members before it.
 */
namespace MovieSystem
{
	public enum Expression
	{
		None,
		Achievement,
		Level,
		Job,
		Npc,
        NotChatUse,
        ClearAchievement,
        QuestTransfer,

		Max,
	}
}
