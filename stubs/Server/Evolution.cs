// Stand-in for the game's server: the evolution dungeons. A room of one (PvpRoomMode.EvolutionDungeon, Battle.cs)
// is the client's EvolutionDungeonData row of its mission number: entering it costs the row's DP and takes the key item
// that the row names, and a character without that item is refused. A monster defeated in the room's map drops the item
// of its MonsterDropData row into the character's temporary bag (the garage of InventoryType.EVOLUTION_BAG, which the
// client lists as a garage), and the client hears of it (MobdropResponsePacket). Leaving the room's map, by its exit or at
// its time's end, gives the temporary bag's items into the bag.
using System.Collections.Generic;
using System.Linq;
using Bag = InventoryListResponsePacket.Bag;

partial class GameState
{
    /// <summary>A row of the shipped MonsterDropData as the server reads it: the item a monster drops.</summary>
    public class MonsterDropRow
    {
        public int monster_no;
        public int item_no;
    }

    public class MonsterDropRows : DatTable<MonsterDropRow>
    {
        public MonsterDropRows() : base("MonsterDropData") { }
    }

    /// <summary>The evolution dungeon a room plays (null for a room of another mode).</summary>
    static EvolutionDungeonElement EvolutionDungeonOf(BattleRoom room)
    {
        return room.mode == PvpRoomMode.EvolutionDungeon ? Table<EvolutionDungeonData>().find(room.missionNo) : null;
    }

    /// <summary>The key item that the room's dungeon names is not in c's bag.</summary>
    static bool LacksKeyItem(Character c, BattleRoom room)
    {
        var dungeon = EvolutionDungeonOf(room);
        return dungeon != null && dungeon.key_item_no != 0 && CountOf(c, dungeon.key_item_no) == 0;
    }

    /// <summary>Entering the room takes the key item that its dungeon names.</summary>
    static void TakeKeyItem(Character c, BattleRoom room)
    {
        var dungeon = EvolutionDungeonOf(room);
        if (dungeon != null && dungeon.key_item_no != 0) TakeItem(c, dungeon.key_item_no, 1);
    }

    /// <summary>A monster defeated in an evolution dungeon's map drops its item into the temporary bag.</summary>
    void DropInEvolutionDungeon(Session session, Mob mob, List<ResponsePacket> answers)
    {
        var c = session.character;
        var room = RoomOf(c);
        var drop = Table<MonsterDropRows>().elements.FirstOrDefault(d => d.monster_no == mob.monster.monster_no);
        if (room == null || EvolutionDungeonOf(room) == null || c.fieldNo != MapNoOf(room) || drop == null) return;
        var found = StorageOf(c).Garage(InventoryType.EVOLUTION_BAG);
        int index = found.FindIndex(b => b.itemNo == drop.item_no);
        if (index < 0) found.Add(new Bag { itemNo = drop.item_no, itemCount = 1, itemUniqueNo = nextItemUniqueNo++ });
        else found[index] = new Bag { itemNo = drop.item_no, itemCount = found[index].itemCount + 1, itemUniqueNo = found[index].itemUniqueNo };
        answers.Add(new MobdropResponsePacket { gainInventoryType = InventoryType.EVOLUTION_BAG, item_no = drop.item_no });
    }

    /// <summary>Leaving a room: the items of the temporary bag go into the bag.</summary>
    void GiveFoundItems(Character c)
    {
        var found = StorageOf(c).Garage(InventoryType.EVOLUTION_BAG);
        foreach (var b in found) AddItem(c, b.itemNo, b.itemCount);
        found.Clear();
    }
}
