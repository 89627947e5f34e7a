/*
 * The challenge dungeon (annihilation battle) room on the group room state machine; m_inst is
 * the room being played.
 */
using System.Collections.Generic;

public class CDgnController : DungeonControllerSuperClass
{
    public static CDgnController m_inst;

    public override RoomType roomType
    {
        get { return RoomType.Challenge; }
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
