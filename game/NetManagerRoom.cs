/*
 * Entering a room's map (the map number of a room, CommonApi.PvpEnterMap, or the one the server moves a
 * room's members to when it starts): the room is read from the server and gets the controller of its mode
 * (GameSystem.inst.dungeonController), which a PvP notice kept from before then reaches. Leaving a room's map
 * ends its controller; a challenge dungeon's room on its reward floor (999) gets the floor's reward boxes
 * (ChallengeDungeonRewardManager) instead. A fort's field (SiegeFortsData) gets the tower attack's controller.
 */
using System.Collections;
using UnityEngine;

public partial class NetManager : MonoBehaviour
{
    /// <summary>Map number of room 0: room n's map is RoomMapNoBase + n.</summary>
    public const int RoomMapNoBase = 2100000000;

    public static bool IsRoomMap(int fieldNo)
    {
        return fieldNo > RoomMapNoBase;
    }

    /// <summary>The map number of the field entered last: a room's map (RoomMapNoBase + room), where channelFieldNo is the
    /// room's field, else the field's own number.</summary>
    public int channelMapNo { get; private set; }

    /// <summary>The room left ends with its field, before the main UI's reset: its controller, left running, made its exit
    /// button and counts again after the reset.</summary>
    void LeaveRoomMap()
    {
        if (GameSystem.inst.dungeonController)
        {
            GameSystem.inst.dungeonController.Delete();
        }
        GameSystem.inst.dungeonController = null;
        if (ChallengeDungeonRewardManager.inst)
        {
            Destroy(ChallengeDungeonRewardManager.inst.gameObject);
        }
        GameSystem.inst.dungeonRoomType = DungeonControllerSuperClass.RoomType.None;
    }

    IEnumerator SettingRoom()
    {
        if (TowerAttackController.CheckSiegeField(channelFieldNo))
        {
            yield return TowerAttackController.Create(controller => GameSystem.inst.dungeonController = controller);
            GameSystem.inst.dungeonRoomType = DungeonControllerSuperClass.RoomType.TowerAttack;
        }
        if (!IsRoomMap(channelMapNo))
        {
            yield break;
        }
        yield return CommonApi.PvpGetRoomDetailStart(info => SceneManager.roomDetailInfo = info);
        if (SceneManager.roomDetailInfo == null)
        {
            yield break;
        }
        PvpRoomDetailInfo room = SceneManager.roomDetailInfo.Value;
        switch (room.roomMode)
        {
            case PvpRoomMode.TEST_PVP_MISSION when GlobalResources.GLOBAL_RESOURCES.challeDungeonFloorData.Find(room.any_master_id, 999)?.field_no == SceneManager.currentField.field_no:
                ChallengeDungeonRewardManager.Create(room.any_master_id);
                break;
            case PvpRoomMode.TEST_PVP_MISSION:
            case PvpRoomMode.Defense:
            case PvpRoomMode.Technical:
            case PvpRoomMode.EvolutionDungeon:
                yield return CDgnController.Create(room);
                break;
            case PvpRoomMode.PVP:
                // the battle moves the player in: the lobby closes, its field and controls are the player's again
                if (PvRoomWindowManager.inst != null)
                {
                    PvRoomWindowManager.inst.Close();
                }
                yield return PvController.Create(room);
                break;
            case PvpRoomMode.Official:
                OfficialPvMenuManager.Delete();
                yield return OfficialPvController.Create(room);
                break;
            case PvpRoomMode.USER_RAID:
                yield return UserRaidMapController.Create(room);
                break;
        }
        if (GameSystem.inst.dungeonController)
        {
            GameSystem.inst.dungeonRoomType = GameSystem.inst.dungeonController.roomType;
        }
        StartCoroutine(CheckPvReserveInternal());
    }
}
