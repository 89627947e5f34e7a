/*
 * One item of a world quest delivery as QuestWorldItemSendRequest carries it; nothing reads its fields yet.
 */
namespace QuestUtilInfo
{
    public class WorldItemSendInfo
    {
    }
}
