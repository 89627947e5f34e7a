/*
 * Lists event kinds; Max comes last, so its value 7 counts the members before it.
 */
namespace MovieSystem
{
	public enum Phenomenon
	{
		None,
		Achievement,
		NpcTalk,
		LevelUp,
		MapIn,
        QuestTransfer,
        BagFull,

		Max
	}
}
