/*
 * The evolution dungeon room on the group room state machine. isAuthorFirstEnter is set when the
 * player who made the room enters it first.
 */
public class EvolutionDungeonController : DungeonControllerSuperClass
{
    public static EvolutionDungeonController m_inst;
    public static bool isAuthorFirstEnter;

    public override RoomType roomType
    {
        get { return RoomType.Evolution; }
    }

    protected override bool isMemberDisp
    {
        get { return true; }
    }

    public override bool enableNameColorChange
    {
        get { return false; }
    }

    public override bool isWatching
    {
        get { return false; }
    }

    public override byte returnEntranceNo
    {
        get { return 1; }
    }

    protected override void Awake()
    {
        base.Awake();
        m_inst = this;
    }
}
