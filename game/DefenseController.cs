/*
 * The defense (tower defense) room; instance is the room being played. It waits, plays for its time and
 * ends as a challenge dungeon room does (CDgnController).
 */
public class DefenseController : CDgnController
{
    public static DefenseController instance;

    public override RoomType roomType
    {
        get { return RoomType.Defense; }
    }

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }
}
