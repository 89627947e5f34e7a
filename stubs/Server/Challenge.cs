// Stand-in for the game's server: the challenge dungeons' floors and reward boxes and the tech battles' end. A
// challenge or tech battle room (Battle.cs) holds its field's monsters (FieldMonsterData) once it starts; when the last
// one falls, the room is cleared (PVE_CLEAR). A challenge room then moves on to its dungeon's next floor
// (ChallengeDungeonFloorData, in the rows' order; after the last, the reward floor 999), whose field its map shows next,
// and each member keeps a reward box for the cleared floor: items drawn from the floor's rows of the shipped
// ChallengeDungeonRewardData. A box is appraised with the appraisal item (ConstData's REWARD_JUDGE_ITEM_NO, taken from
// the bag), opened (the first box free, then the dungeon's open fee, scaled for each box already open) and its items
// taken, into the bag or the garage, once each.
using System;
using System.Collections.Generic;
using System.Linq;

partial class GameState
{
    /// <summary>A row of the shipped ChallengeDungeonRewardData as the server reads it: an item that a floor's box may hold.</summary>
    public class ChallengeRewardRow
    {
        public int dungeon_no;
        public int floor_id;
        public int item_no;
        public int amount;
    }

    public class ChallengeRewardRows : DatTable<ChallengeRewardRow>
    {
        public ChallengeRewardRows() : base("ChallengeDungeonRewardData") { }
    }

    /// <summary>The floor number of a challenge dungeon's reward floor.</summary>
    const int RewardFloorId = 999;

    /// <summary>Items a floor's box draws from its reward rows.</summary>
    const int RewardBoxItems = 2;

    /// <summary>A reward box of a cleared floor.</summary>
    class RewardBox
    {
        public int dungeonNo;
        public int floorId;
        public bool appraised;
        public bool opened;
        public List<CatalogItemInfo> items = new List<CatalogItemInfo>();
    }

    /// <summary>The reward boxes by character number, and the floor whose box each last asked for by its number.</summary>
    readonly Dictionary<int, List<RewardBox>> rewardBoxes = new Dictionary<int, List<RewardBox>>();
    readonly Dictionary<int, int> askedFloor = new Dictionary<int, int>();
    readonly Random rewardRandom = new Random(7);

    List<RewardBox> BoxesOf(Character c)
    {
        return StateOf(rewardBoxes, c);
    }

    static bool ClearedByMonsters(BattleRoom room)
    {
        return room != null && (room.mode == PvpRoomMode.TEST_PVP_MISSION || room.mode == PvpRoomMode.Technical);
    }

    /// <summary>A room's map holds its field's monsters unless it is a battle between players.</summary>
    bool HoldsMonsters(Character c)
    {
        BattleRoom room;
        return c.fieldNo <= RoomMapNoBase || !battleRooms.TryGetValue(c.fieldNo - RoomMapNoBase, out room)
            || ClearedByMonsters(room) || room.mode == PvpRoomMode.EvolutionDungeon;
    }

    /// <summary>The monsters of a challenge or tech battle room wait until it starts.</summary>
    bool MonstersWait(Character c)
    {
        var room = RoomOf(c);
        return ClearedByMonsters(room) && c.fieldNo == MapNoOf(room) && !room.isStarted;
    }

    /// <summary>The last monster of a started room's map fell: the room is cleared, its members hear it, and a
    /// challenge room keeps each member's box and moves on to the next floor.</summary>
    void ClearRoomIfDone(Session session, List<ResponsePacket> answers)
    {
        var c = session.character;
        var room = RoomOf(c);
        if (!ClearedByMonsters(room) || c.fieldNo != MapNoOf(room) || !room.isStarted || room.finished || room.cleared || MobsOf(c).Any(m => m.hp > 0)) return;
        room.cleared = true;
        if (room.mode == PvpRoomMode.TEST_PVP_MISSION)
        {
            var floors = Table<ChallengeDungeonFloorData>().Find(room.missionNo);
            int index = Array.FindIndex(floors, f => f.field_no == room.fieldNo && f.floor_id != RewardFloorId);
            foreach (int no in room.memberNos) KeepBox(FindCharacter(no), room.missionNo, floors[index].floor_id);
            var next = floors.Skip(index + 1).FirstOrDefault();
            if (next != null)
            {
                room.fieldNo = next.field_no;
                room.cleared = next.floor_id == RewardFloorId;
                foreach (var key in mobs.Keys.Where(k => k.StartsWith(MapNoOf(room) + "/")).ToList()) mobs.Remove(key);
            }
        }
        foreach (int no in room.memberNos)
        {
            var member = SessionOf(no);
            var clear = new PvpNotifyResponsePacket { type = PvpNotifyType.PVE_CLEAR };
            if (member == session) answers.Add(clear);
            else if (member != null && member.character.fieldNo == MapNoOf(room)) member.Push(clear);
        }
    }

    /// <summary>A character's box of a cleared floor: its items drawn from the floor's reward rows (a box not yet
    /// emptied stays as it is).</summary>
    void KeepBox(Character c, int dungeonNo, int floorId)
    {
        if (c == null) return;
        var boxes = BoxesOf(c);
        var kept = boxes.Find(b => b.dungeonNo == dungeonNo && b.floorId == floorId);
        if (kept != null && kept.items.Any(i => i.item_amount > 0)) return;
        boxes.Remove(kept);
        var rows = Table<ChallengeRewardRows>().elements.Where(r => r.dungeon_no == dungeonNo && r.floor_id == floorId).ToList();
        var box = new RewardBox { dungeonNo = dungeonNo, floorId = floorId };
        for (int i = 0; i < RewardBoxItems && rows.Count > 0; i++)
        {
            var row = rows[rewardRandom.Next(rows.Count)];
            rows.Remove(row);
            box.items.Add(new CatalogItemInfo { item_no = row.item_no, item_amount = row.amount });
        }
        boxes.Add(box);
    }

    /// <summary>The boxes of the dungeon whose room c stands in (floor 0: all of them, else the floor's).</summary>
    IEnumerable<RewardBox> BoxesAt(Character c, int floorId)
    {
        var room = RoomOf(c);
        int dungeonNo = room != null ? room.missionNo : 0;
        return BoxesOf(c).Where(b => b.dungeonNo == dungeonNo && (floorId == 0 || b.floorId == floorId));
    }

    void On(Session session, ChallengeItemListRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        if (request.floor_id != 0) askedFloor[c.no] = request.floor_id;
        answers.Add(new ChallengeItemListResponse
        {
            infoS = BoxesAt(c, request.floor_id).Select(b => new ChallengeItemListResponse.BoxInfo { floor_id = b.floorId, is_opened = b.opened, is_readied = b.appraised, itemS = b.items.ToArray() }).ToArray(),
        });
    }

    /// <summary>The box last asked for is appraised with the appraisal item of the bag, which is taken.</summary>
    void On(Session session, ChallengeItemExpertRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        int floorId;
        var box = askedFloor.TryGetValue(c.no, out floorId) ? BoxesAt(c, floorId).FirstOrDefault() : null;
        var item = c.bag.FirstOrDefault(b => b.itemUniqueNo == request.cost_item_uid);
        var response = new ChallengeItemExpertResponse { result = ServerApiResult.Fail };
        if (box != null && !box.appraised && item.itemUniqueNo != 0 && item.itemNo == ConstNumber(GameConstants.REWARD_JUDGE_ITEM_NO, 0))
        {
            TakeFromBag(c, item.itemUniqueNo, 1);
            box.appraised = true;
            response.result = ServerApiResult.OK;
        }
        answers.Add(response);
    }

    /// <summary>A box is opened for its fee: none for the first, then the dungeon's open fee scaled for each box open.</summary>
    void On(Session session, ChallengeItemPayRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var box = BoxesAt(c, request.floor_id).FirstOrDefault();
        var dungeon = Table<ChallengeDungeonData>().Find(box != null ? box.dungeonNo : 0);
        int open = BoxesAt(c, 0).Count(b => b.opened), fee = open <= 0 || dungeon == null ? 0 : dungeon.open_fee;
        for (int i = 1; i < open; i++) fee = (int)Math.Floor(fee * dungeon.open_fee_scale);
        var response = new ChallengeItemPayResponse { result = ServerApiResult.Fail };
        if (box != null && !box.opened && PayMoney(c, fee))
        {
            box.opened = true;
            response.result = ServerApiResult.Success;
        }
        answers.Add(response);
    }

    /// <summary>An item of an opened box is taken into the bag or the garage, once.</summary>
    void On(Session session, ChallengeItemGainRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var box = BoxesAt(c, request.floor_id).FirstOrDefault();
        int index = box == null ? -1 : box.items.FindIndex(i => i.item_no == request.request_item.item_no);
        var response = new ChallengeItemGainResponse { result = ServerApiResult.RESULT_ERR_ACCEPT };
        if (index < 0 || !box.opened) response.result = ServerApiResult.CHALLENGE_DUNGEON_ITEM_HISTORY_NOT_FOUND;
        else if (box.items[index].item_amount < request.amount || request.amount <= 0) response.result = ServerApiResult.CHALLENGE_DUNGEON_ALREADY_TAKEN_ITEM;
        else if (request.to_garage && !ToWarehouse(c, request.request_item.item_no, request.amount)) response.result = ServerApiResult.WAREHOUSE_FULL;
        else
        {
            var item = box.items[index];
            item.item_amount -= request.amount;
            box.items[index] = item;
            if (!request.to_garage) AddItem(c, item.item_no, request.amount);
        }
        answers.Add(response);
    }
}
