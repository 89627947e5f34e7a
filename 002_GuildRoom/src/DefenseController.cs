/*
 * The defense (tower defense) room on the group room state machine; instance is the room being played.
 */
using System.Collections.Generic;

public class DefenseController : DungeonControllerSuperClass
{
    public static DefenseController instance;

    public override RoomType roomType
    {
        get { return RoomType.Defense; }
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
        instance = this;
    }
}
