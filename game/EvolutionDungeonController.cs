/*
 * The evolution dungeon room, played as a challenge dungeon's (CDgnController). Its play shows the
 * reward box icon (RewardBoxIcon), which shakes at each item found and lists them when tapped; the
 * icon goes with the room. isAuthorFirstEnter is set when the player who made the room enters it
 * first.
 */
public class EvolutionDungeonController : CDgnController
{
    public static EvolutionDungeonController m_inst;
    public static bool isAuthorFirstEnter;

    public override RoomType roomType
    {
        get { return RoomType.Evolution; }
    }

    protected override void Awake()
    {
        base.Awake();
        m_inst = this;
    }

    protected override void PlayingStateExec()
    {
        base.PlayingStateExec();
        RewardBoxIcon.IconCreate();
    }

    public override void Delete()
    {
        RewardBoxIcon.IconDelete();
        base.Delete();
    }
}
