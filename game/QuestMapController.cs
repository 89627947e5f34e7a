/*
 * The quest map room (a map entered for a quest) on the group room state machine. ReturnEntrance
 * leaves it for the field it was entered from: on the player's wish (Normal) or because the
 * server ends it (Forcing).
 */
using UnityEngine;

public class QuestMapController : DungeonControllerSuperClass
{
    public enum ReturnType
    {
        Normal,
        Forcing,
    }

    static QuestMapController s_instance;

    public static QuestMapController instance
    {
        get { return s_instance; }
    }

    public override RoomType roomType
    {
        get { return RoomType.QuestMap; }
    }

    protected override bool isMemberDisp
    {
        get { return false; }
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

    public ReturnType lastReturnType { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        s_instance = this;
    }

    public void ReturnEntrance(ReturnType type)
    {
        lastReturnType = type;
        ExitStart();
    }
}
