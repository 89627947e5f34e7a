// Stand-in for the game's server: the rooms. A character buys (opens) its my room with money and
// enters it, and so may its friends; the room's owner places the furniture items of the bag in it and
// publishes the room's layout when editing ends.
// A guild's master opens the guild's room (its members hear it), which its members enter: its house
// makes furniture of a category from the guild's stone and wood in production frames (a member holds
// an empty frame while choosing; the master opens more frames), and a finished furniture goes to the
// guild's garage, from which members place it in the room (and move it, or put it back) or sell it; the master rents facilities in the rental frames (and opens more sections), and a
// rented guild farm is entered as a room of its own (map 2100000000 + its room number). A farm has a
// field, whose plots grow the seeds planted in them into items, and a mine, which gives ore and the
// guild's stone and wood again and again; a ready plot's harvest is taken item by item (to the bag),
// and what is left is thrown away.
using System;
using System.Collections.Generic;
using System.Linq;

partial class GameState
{
    public class MyRoom
    {
        public int type;
        public bool published;
        /// <summary>The furniture of the owner's bag placed in the room.</summary>
        public List<MyRoomLayoutInfo> layout = new List<MyRoomLayoutInfo>();
    }

    /// <summary>The my rooms by their owner's character number.</summary>
    readonly Dictionary<int, MyRoom> myRooms = new Dictionary<int, MyRoom>();

    /// <summary>Visitors a room takes (its base info's capacity; 0 says the character has no room yet).</summary>
    public const int MyRoomCapacity = 10;

    /// <summary>Price and level of a room (the client's MyRoomTypeData and MyRoomCreateLevel).</summary>
    public const int MyRoomCost = 1000;
    public const int MyRoomLevel = 1;

    void On(Session session, MyRoomGetBaseInfoRequestPacket request, List<ResponsePacket> answers)
    {
        var info = new MyRoomBaseInfo { Capacity = myRooms.ContainsKey(request.character_no) ? MyRoomCapacity : 0 };
        answers.Add(new MyRoomGetBaseInfoResponsePacket { Info = info, Result = ServerApiResult.SUCCESS });
    }

    /// <summary>Opens the character's room of the asked type, paying its price.</summary>
    void On(Session session, MyRoomOpenRoomRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new MyRoomOpenRoomResponsePacket { Result = ServerApiResult.SUCCESS };
        if (c == null || myRooms.ContainsKey(c.no)) response.Result = ServerApiResult.ERROR;
        else if (c.money < MyRoomCost) response.Result = ServerApiResult.not_enough_money;
        else if (c.level < MyRoomLevel) response.Result = ServerApiResult.ERROR;
        else
        {
            c.money -= MyRoomCost;
            myRooms[c.no] = new MyRoom { type = request.myroom_type };
        }
        answers.Add(response);
        if (c != null) answers.Add(Status(session));
    }

    /// <summary>A character enters its own room and the rooms of the characters it is friends with.</summary>
    bool MayEnterMyRoom(Character visitor, int owner)
    {
        if (visitor == null || !myRooms.ContainsKey(owner)) return false;
        return owner == visitor.no || visitor.friendNos.Contains(owner);
    }

    void On(Session session, MyRoomCheckEnterRequestPacket request, List<ResponsePacket> answers)
    {
        var result = MayEnterMyRoom(session.character, request.character_no) ? ServerApiResult.SUCCESS : ServerApiResult.NOT_FOUND;
        answers.Add(new MyRoomCheckEnterResponsePacket { Result = result });
    }

    void On(Session session, MyRoomGetLayoutInfoRequestPacket request, List<ResponsePacket> answers)
    {
        var result = MayEnterMyRoom(session.character, request.character_no) ? ServerApiResult.SUCCESS : ServerApiResult.NOT_FOUND;
        MyRoom room;
        var infos = myRooms.TryGetValue(request.character_no, out room) ? room.layout.ToArray() : new MyRoomLayoutInfo[0];
        answers.Add(new MyRoomGetLayoutInfoResponsePacket { Infos = infos, Result = result });
    }

    /// <summary>The owner places a furniture item of the bag in the room (once), moves a placed one, or takes it away.</summary>
    void On(Session session, MyRoomChangeLayoutRequestPacket request, List<ResponsePacket> answers)
    {
        MyRoom room = null;
        var c = session.character;
        var info = request.layoutInfo;
        var result = ServerApiResult.NOT_FOUND;
        var placed = c != null && info != null && myRooms.TryGetValue(c.no, out room) ? room.layout.Find(p => p.ItemUniqueNo == info.ItemUniqueNo) : null;
        switch ((GuildRoomLayoutChangeType)request.changeType)
        {
            case GuildRoomLayoutChangeType.PLACEMENT:
                if (room == null || placed != null || !c.bag.Any(b => b.itemUniqueNo == info.ItemUniqueNo)) break;
                room.layout.Add(new MyRoomLayoutInfo { ItemNo = c.bag.Find(b => b.itemUniqueNo == info.ItemUniqueNo).itemNo, ItemUniqueNo = info.ItemUniqueNo, Position = info.Position, Direction = info.Direction });
                result = ServerApiResult.SUCCESS;
                break;
            case GuildRoomLayoutChangeType.MOVE:
                if (placed == null) break;
                placed.Position = info.Position;
                placed.Direction = info.Direction;
                result = ServerApiResult.SUCCESS;
                break;
            case GuildRoomLayoutChangeType.REMOVAL:
                if (placed == null) break;
                room.layout.Remove(placed);
                result = ServerApiResult.SUCCESS;
                break;
        }
        answers.Add(new MyRoomChangeLayoutResponsePacket { Result = result });
    }

    /// <summary>The other characters' rooms that the character may enter.</summary>
    void On(Session session, MyRoomGetEnableRoomsRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var infos = myRooms.Keys.Where(owner => c != null && owner != c.no && MayEnterMyRoom(c, owner))
            .Select(owner => new MyRoomFriendInfo { CharacterNo = owner, Name = FindCharacter(owner).name });
        answers.Add(new MyRoomGetEnableRoomsResponsePacket { Infos = infos.ToArray(), Result = ServerApiResult.SUCCESS });
    }

    /// <summary>The owner ends the editing of its room: the layout is published.</summary>
    void On(Session session, MyRoomFinishLayoutChangeRequestPacket request, List<ResponsePacket> answers)
    {
        MyRoom room;
        bool own = session.character != null && myRooms.TryGetValue(session.character.no, out room) && (room.published = true);
        answers.Add(new MyRoomFinishLayoutChangeResponsePacket { Result = own ? ServerApiResult.SUCCESS : ServerApiResult.NOT_FOUND });
    }

    public class GuildRoom
    {
        public bool open;
        public int stone, wood;
        public List<HouseFrame> frames = new List<HouseFrame> { new HouseFrame(), new HouseFrame { locked = true } };
        public List<KeyValuePair<int, long>> garage = new List<KeyValuePair<int, long>>();
        /// <summary>The furniture placed in the room.</summary>
        public List<PlacedFurniture> layout = new List<PlacedFurniture>();
        /// <summary>The facility rented in each rental frame (0: none), and until when.</summary>
        public List<int> rentals = new List<int> { 0 };
        public List<DateTime> rentalEnds = new List<DateTime> { DateTime.MinValue };
    }

    public class PlacedFurniture
    {
        public int id;
        public long uid;
        public UnityEngine.Vector3 position;
        public int direction;
    }

    /// <summary>A production frame of the guild house: not open yet (locked), held by a member choosing what to
    /// make, or making a furniture until finish.</summary>
    public class HouseFrame
    {
        public bool locked;
        public int holderNo;
        public int furniture;
        public DateTime finish;
    }

    /// <summary>The guild rooms by guild number.</summary>
    readonly Dictionary<int, GuildRoom> guildRooms = new Dictionary<int, GuildRoom>();

    /// <summary>Furniture categories the house makes (the client's GuildRoomHouseCategoryData): stone, wood and the
    /// furniture made.</summary>
    public static readonly Dictionary<int, int[]> HouseCategories = new Dictionary<int, int[]>
    {
        { 1, new[] { 10, 10, 70001 } },
        { 2, new[] { 20, 5, 70003 } },
    };

    public const int HouseCreateSeconds = 2;
    public const int HouseFramesMax = 3;
    public const int RentalFramesMax = 3;
    public const int GarageMax = 50;
    /// <summary>The guild's materials as items (the client's StoneItemID and WoodItemID).</summary>
    public const int StoneItemNo = 70301, WoodItemNo = 70302;
    /// <summary>The facility that may be rented (the client's GuildRoomFacilityData): the guild farm.</summary>
    public const int FarmFacilityId = 1;
    /// <summary>The guild points a day of the farm and an opened frame cost (the client's GuildRoomFacilityData and
    /// GuildRoomFrameOpenGP).</summary>
    public const int FarmCostPerDay = 100, FrameOpenGP = 500;
    /// <summary>The field a guild farm's rooms show (the client's FieldData).</summary>
    public const int FarmFieldNo = 72;
    /// <summary>Number of the first farm room: below it are the battle rooms (Battle.cs), on the same room maps.</summary>
    public const int FarmRoomUidBase = 10000000;

    /// <summary>The room of c's guild, made when first asked; null when c is in no guild.</summary>
    GuildRoom GuildRoomOf(Character c)
    {
        if (c == null || !guilds.ContainsKey(c.guildNo)) return null;
        GuildRoom room;
        if (!guildRooms.TryGetValue(c.guildNo, out room)) guildRooms[c.guildNo] = room = new GuildRoom();
        return room;
    }

    bool IsGuildMaster(Character c)
    {
        Guild guild;
        return c != null && guilds.TryGetValue(c.guildNo, out guild) && guild.leaderNo == c.no;
    }

    /// <summary>The guild room commands: the master opens the room, whose members hear it; asking (and a member's login)
    /// tells whether it is open; a finished furniture is taken from its frame to the garage.</summary>
    void RoomCommand(Session session, string command, string[] args)
    {
        var c = session.character;
        var room = GuildRoomOf(c);
        if (room == null) return;
        if (command == "GuildRoomOpen" && IsGuildMaster(c))
        {
            room.open = true;
            foreach (var no in guilds[c.guildNo].memberNos) Notify(no, "notify_guild_room_open", string.Empty);
        }
        else if (command == "GuildRoomOpenCheck" && room.open)
        {
            Notify(c.no, "notify_guild_room_open", string.Empty);
        }
        else if (command == "GuildRoomTakeFurniture" && args.Length > 0)
        {
            int index = int.Parse(args[0]);
            var frame = index < room.frames.Count ? room.frames[index] : null;
            if (frame != null && frame.furniture != 0 && frame.finish <= DateTime.Now && room.garage.Count < GarageMax)
            {
                room.garage.Add(new KeyValuePair<int, long>(frame.furniture, nextItemUniqueNo++));
                frame.furniture = 0;
            }
        }
    }

    /// <summary>The field a map change goes to: a guild farm's room shows the farm's field, and the character is
    /// in that farm (a battle room's map stays, Battle.cs).</summary>
    int RoomMap(Session session, int map)
    {
        if (map <= RoomMapNoBase + FarmRoomUidBase || session.character == null) return map;
        farmOf[session.character.no] = map - RoomMapNoBase;
        return FarmFieldNo;
    }

    void On(Session session, GuildRoomHouseLevelGetRequestPacket request, List<ResponsePacket> answers)
    {
        answers.Add(new GuildRoomHouseLevelGetResponsePacket { level = 1 });
    }

    void On(Session session, GuildRoomMaterialInfoRequestPacket request, List<ResponsePacket> answers)
    {
        var room = GuildRoomOf(session.character) ?? new GuildRoom();
        answers.Add(new GuildRoomMaterialInfoResponsePacket { info = new[]
        {
            new GuildRoomMaterialInfo { item_id = StoneItemNo, item_count = room.stone },
            new GuildRoomMaterialInfo { item_id = WoodItemNo, item_count = room.wood },
        } });
    }

    void On(Session session, GuildRoomHouseSlotInfoRequestPacket request, List<ResponsePacket> answers)
    {
        var room = GuildRoomOf(session.character) ?? new GuildRoom();
        answers.Add(new GuildRoomHouseSlotInfoResponsePacket { info = room.frames.Select((frame, i) => new GuildRoomHouseSlotInfo
        {
            slot_index = i,
            recipe_no = frame.furniture,
            left_time = Math.Max(0, (int)Math.Ceiling((frame.finish - DateTime.Now).TotalSeconds)),
            state = frame.locked ? GuildRoomHouseSloteState.LOCKED : frame.furniture == 0 ? GuildRoomHouseSloteState.EMPTY
                : frame.finish <= DateTime.Now ? GuildRoomHouseSloteState.COMPLETED : GuildRoomHouseSloteState.UNDER_PRODUCTION,
        }).ToArray() });
    }

    /// <summary>A member holds an empty frame while choosing what to make in it, and lets it go.</summary>
    void On(Session session, GuildRoomHouseSlotLockRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var room = GuildRoomOf(c);
        var frame = room != null && request.slot_index < room.frames.Count ? room.frames[request.slot_index] : null;
        var result = ServerApiResult.ERROR;
        if (frame != null && !frame.locked && frame.furniture == 0 && (frame.holderNo == 0 || frame.holderNo == c.no))
        {
            frame.holderNo = request.lock_start ? c.no : 0;
            result = ServerApiResult.SUCCESS;
        }
        answers.Add(new GuildRoomHouseSlotLockResponsePacket { result = result });
    }

    void On(Session session, GuildRoomHouseCreateCategoryGetRequestPacket request, List<ResponsePacket> answers)
    {
        answers.Add(new GuildRoomHouseCreateCategoryGetResponsePacket { categories = HouseCategories.Keys.ToArray() });
    }

    /// <summary>Makes a furniture of the category in an empty frame (not held by another), paying its materials.</summary>
    void On(Session session, GuildRoomHouseCreateRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var room = GuildRoomOf(c);
        var frame = room != null && request.slot_index < room.frames.Count ? room.frames[request.slot_index] : null;
        int[] cost;
        var result = ServerApiResult.SUCCESS;
        if (frame == null || frame.locked || frame.furniture != 0 || (frame.holderNo != 0 && frame.holderNo != c.no)
            || !HouseCategories.TryGetValue(request.category, out cost)) result = ServerApiResult.ERROR;
        else if (room.stone < cost[0] || room.wood < cost[1]) result = ServerApiResult.not_enough_item;
        else
        {
            room.stone -= cost[0];
            room.wood -= cost[1];
            frame.furniture = cost[2];
            frame.finish = DateTime.Now.AddSeconds(HouseCreateSeconds);
            frame.holderNo = 0;
        }
        answers.Add(new GuildRoomHouseCreateResponsePacket { result = result });
    }

    /// <summary>The master opens the frame that is not open yet, paying the guild's points (the client's
    /// GuildRoomFrameOpenGP); another follows it while there is room.</summary>
    void On(Session session, GuildRoomHouseSlotOpenRequestPacket request, List<ResponsePacket> answers)
    {
        var room = GuildRoomOf(session.character);
        var frame = room != null && request.slot_id < room.frames.Count ? room.frames[request.slot_id] : null;
        var result = ServerApiResult.ERROR;
        if (frame != null && frame.locked && IsGuildMaster(session.character) && guilds[session.character.guildNo].points < FrameOpenGP)
        {
            result = ServerApiResult.SHORTAGE;
        }
        else if (frame != null && frame.locked && IsGuildMaster(session.character))
        {
            guilds[session.character.guildNo].points -= FrameOpenGP;
            frame.locked = false;
            if (room.frames.Count < HouseFramesMax) room.frames.Add(new HouseFrame { locked = true });
            result = ServerApiResult.SUCCESS;
        }
        answers.Add(new GuildRoomHouseSlotOpenResponsePacket { result = result });
    }

    void On(Session session, GuildRoomHouseGarageGetRequestPacket request, List<ResponsePacket> answers)
    {
        var room = GuildRoomOf(session.character) ?? new GuildRoom();
        answers.Add(new GuildRoomHouseGarageGetResponsePacket
        {
            garage_max = GarageMax,
            furniture_ids = room.garage.Select(f => f.Key).ToArray(),
            furniture_uids = room.garage.Select(f => f.Value).ToArray(),
        });
    }

    void On(Session session, GuildRoomRentalInfoRequestPacket request, List<ResponsePacket> answers)
    {
        var room = GuildRoomOf(session.character) ?? new GuildRoom();
        answers.Add(new GuildRoomRentalInfoResponsePacket
        {
            facility_ids = room.rentals.ToArray(),
            facility_exps = new int[room.rentals.Count],
            rest_seconds = room.rentalEnds.Select(end => Math.Max(0, (int)(end - DateTime.Now).TotalSeconds)).ToArray(),
        });
    }

    void On(Session session, GuildRoomFacilityEnableRentalRequestPacket request, List<ResponsePacket> answers)
    {
        answers.Add(new GuildRoomFacilityEnableRentalResponsePacket { facility_type = new[] { FarmFacilityId }, facility_exp = new[] { 0 } });
    }

    /// <summary>The master rents a facility in an empty rental frame for some days, paying the guild's points (the
    /// game's own rental price of the facility's cost a day).</summary>
    void On(Session session, GuildRoomFacilityRentalRequestPacket request, List<ResponsePacket> answers)
    {
        var room = GuildRoomOf(session.character);
        int i = request.facility_index;
        var result = ServerApiResult.ERROR;
        int cost = CommonApi.CalculateGuildFacilityRentalGP(FarmCostPerDay, request.rental_date);
        if (room != null && IsGuildMaster(session.character) && i < room.rentals.Count && room.rentalEnds[i] <= DateTime.Now
            && request.facility_type == FarmFacilityId && request.rental_date > 0 && guilds[session.character.guildNo].points < cost)
        {
            result = ServerApiResult.SHORTAGE;
        }
        else if (room != null && IsGuildMaster(session.character) && i < room.rentals.Count && room.rentalEnds[i] <= DateTime.Now
            && request.facility_type == FarmFacilityId && request.rental_date > 0)
        {
            guilds[session.character.guildNo].points -= cost;
            room.rentals[i] = request.facility_type;
            room.rentalEnds[i] = DateTime.Now.AddDays(request.rental_date);
            result = ServerApiResult.SUCCESS;
        }
        answers.Add(new GuildRoomFacilityRentalResponsePacket { result = result });
    }

    /// <summary>The master opens a new section: one more rental frame.</summary>
    void On(Session session, GuildRoomRentalSectionOpenRequestPacket request, List<ResponsePacket> answers)
    {
        var room = GuildRoomOf(session.character);
        var result = ServerApiResult.ERROR;
        if (room != null && IsGuildMaster(session.character) && room.rentals.Count < RentalFramesMax)
        {
            room.rentals.Add(0);
            room.rentalEnds.Add(DateTime.MinValue);
            result = ServerApiResult.SUCCESS;
        }
        answers.Add(new GuildRoomRentalSectionOpenResponsePacket { result = result });
    }

    /// <summary>A member enters the facility rented in a frame: its room number.</summary>
    void On(Session session, GuildRoomFacilityEntryRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var room = GuildRoomOf(c);
        int i = request.facility_index;
        var response = new GuildRoomFacilityEntryResponsePacket { result = ServerApiResult.ERROR, info = new GuildRoomFacilityInfo[0] };
        if (room != null && i < room.rentals.Count && room.rentals[i] != 0 && room.rentalEnds[i] > DateTime.Now)
        {
            response.result = ServerApiResult.SUCCESS;
            response.room_uid = FarmRoomUidBase + c.guildNo * RentalFramesMax + i + 1;
        }
        answers.Add(response);
    }

    /// <summary>A plot of a guild farm: the seed growing (or the mine's last dig) until finish, and the harvest not
    /// taken yet (items, then the mine's materials).</summary>
    public class Plot
    {
        public int seed;
        public DateTime finish;
        public List<int[]> items;
        public List<int[]> materials;
    }

    /// <summary>The farms by room number: kind 1 (the field) has FieldPlots plots, kind 2 (the mine) one.</summary>
    readonly Dictionary<int, Dictionary<int, Plot[]>> farms = new Dictionary<int, Dictionary<int, Plot[]>>();
    /// <summary>The farm room each character is in.</summary>
    readonly Dictionary<int, int> farmOf = new Dictionary<int, int>();

    public const int FieldPlots = 3, FieldKind = 1, MineKind = 2;
    public const int GrowSeconds = 2, MineSeconds = 2;
    /// <summary>What a seed grows into (the client's GuildRoomSeedItemData names the seeds): item, amount, ...</summary>
    public static readonly Dictionary<int, int[]> SeedHarvests = new Dictionary<int, int[]>
    {
        { 70101, new[] { 70201, 3 } },
        { 70102, new[] { 70202, 2, 70201, 1 } },
    };
    /// <summary>What the mine gives: ore, and the guild's stone and wood.</summary>
    public static readonly int[] MineItems = { 70211, 2 };
    public static readonly int[] MineMaterials = { StoneItemNo, 10, WoodItemNo, 10 };
    /// <summary>The most stone and wood a guild keeps (the client's GuildRoomHouseLevelUpData).</summary>
    public const int MaterialMax = 100;

    /// <summary>The plot of c's farm, or null.</summary>
    Plot FarmPlot(Character c, int kind, int index)
    {
        int room;
        if (c == null || !farmOf.TryGetValue(c.no, out room) || (kind != FieldKind && kind != MineKind)) return null;
        Dictionary<int, Plot[]> farm;
        if (!farms.TryGetValue(room, out farm))
        {
            farms[room] = farm = new Dictionary<int, Plot[]>
            {
                { FieldKind, Enumerable.Range(0, FieldPlots).Select(i => new Plot()).ToArray() },
                { MineKind, new[] { new Plot { finish = DateTime.Now } } },
            };
        }
        var plots = farm[kind];
        return index >= 0 && index < plots.Length ? plots[index] : null;
    }

    /// <summary>1 empty, 2 growing, 3 ready (the mine is never empty).</summary>
    static int PlotState(Plot plot, int kind)
    {
        if (kind == FieldKind && plot.seed == 0) return 1;
        return plot.finish > DateTime.Now ? 2 : 3;
    }

    void On(Session session, GuildRoomFarmSingleGetRequestPacket request, List<ResponsePacket> answers)
    {
        var plot = FarmPlot(session.character, request.farm_kind, request.farm_index);
        var response = new GuildRoomFarmSingleGetResponsePacket { result = plot != null ? ServerApiResult.SUCCESS : ServerApiResult.NOT_FOUND };
        if (plot != null)
        {
            response.state = PlotState(plot, request.farm_kind);
            response.seed_id = plot.seed;
            response.left_time = Math.Max(0, (int)Math.Ceiling((plot.finish - DateTime.Now).TotalSeconds));
        }
        answers.Add(response);
    }

    /// <summary>Plants a seed of the bag in an empty plot of the field.</summary>
    void On(Session session, GuildRoomFarmPlantSeedPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var plot = FarmPlot(c, request.farm_kind, request.farm_index);
        int stack = c == null ? -1 : c.bag.FindIndex(b => b.itemUniqueNo == request.item_unique_id && b.itemNo == request.item_id);
        var result = ServerApiResult.SUCCESS;
        if (plot == null || request.farm_kind != FieldKind || PlotState(plot, FieldKind) != 1 || !SeedHarvests.ContainsKey(request.item_id)) result = ServerApiResult.ERROR;
        else if (stack < 0) result = ServerApiResult.not_enough_item;
        else
        {
            var seeds = c.bag[stack];
            seeds.itemCount--;
            if (seeds.itemCount > 0) c.bag[stack] = seeds; else c.bag.RemoveAt(stack);
            plot.seed = request.item_id;
            plot.finish = DateTime.Now.AddSeconds(GrowSeconds);
        }
        answers.Add(new GuildRoomFarmPlantSeedResponsePacket { result = result });
    }

    /// <summary>The harvest of a ready plot: its items (and the mine's materials), kept until taken or thrown away.</summary>
    void On(Session session, GuildRoomFarmHarvestRequestPacket request, List<ResponsePacket> answers)
    {
        var plot = FarmPlot(session.character, request.farm_kind, request.farm_index);
        var response = new GuildRoomFarmHarvestResponsePacket { result = ServerApiResult.NOT_FOUND, items = new CatalogItemInfo[0], materials = new HarvestInfo[0] };
        if (plot != null && PlotState(plot, request.farm_kind) == 3)
        {
            if (plot.items == null)
            {
                var yields = request.farm_kind == MineKind ? MineItems : SeedHarvests[plot.seed];
                plot.items = Pairs(yields);
                plot.materials = request.farm_kind == MineKind ? Pairs(MineMaterials) : new List<int[]>();
            }
            response.result = ServerApiResult.SUCCESS;
            response.items = plot.items.Select(p => new CatalogItemInfo { item_no = p[0], item_amount = p[1] }).ToArray();
            response.materials = plot.materials.Select(p => new HarvestInfo { item_id = p[0], amount = p[1] }).ToArray();
        }
        answers.Add(response);
    }

    static List<int[]> Pairs(int[] flat)
    {
        var list = new List<int[]>();
        for (int i = 0; i + 1 < flat.Length; i += 2) list.Add(new[] { flat[i], flat[i + 1] });
        return list;
    }

    /// <summary>Takes gain_count of a harvest item into the bag, or with is_bag false into the item warehouse (harvest_index -1: the mine's materials into the
    /// guild's store, as much as it keeps; the rest is lost).</summary>
    void On(Session session, GuildRoomFarmHarvestGainRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var plot = FarmPlot(c, request.farm_kind, request.farm_index);
        var result = ServerApiResult.ERROR;
        if (plot != null && plot.items != null && request.is_gain)
        {
            if (request.harvest_index == -1 && GuildRoomOf(c) is GuildRoom room)
            {
                foreach (var p in plot.materials)
                {
                    if (p[0] == StoneItemNo) room.stone = Math.Min(MaterialMax, room.stone + p[1]);
                    if (p[0] == WoodItemNo) room.wood = Math.Min(MaterialMax, room.wood + p[1]);
                }
                plot.materials.Clear();
                result = ServerApiResult.SUCCESS;
            }
            else if (request.harvest_index >= 0 && request.harvest_index < plot.items.Count && request.gain_count > 0
                && request.gain_count <= plot.items[request.harvest_index][1])
            {
                var p = plot.items[request.harvest_index];
                if (request.is_bag ? c.bag.Count >= BagCapacity && c.bag.FindIndex(b => b.itemNo == p[0]) < 0 : !ToWarehouse(c, p[0], request.gain_count)) result = ServerApiResult.error_exceeding_upper_limit;
                else
                {
                    if (request.is_bag) AddItem(c, p[0], request.gain_count);
                    p[1] -= request.gain_count;
                    result = ServerApiResult.SUCCESS;
                }
            }
        }
        answers.Add(new GuildRoomFarmHarvestGainResponsePacket { result = result });
    }

    /// <summary>Throws away what is left of the harvest: the field's plot is empty again, the mine digs anew.</summary>
    void On(Session session, GuildRoomFarmHarvestClearRequestPacket request, List<ResponsePacket> answers)
    {
        var plot = FarmPlot(session.character, request.farm_kind, request.farm_index);
        if (plot != null && PlotState(plot, request.farm_kind) == 3)
        {
            plot.items = null;
            plot.materials = null;
            plot.seed = 0;
            plot.finish = DateTime.Now.AddSeconds(request.farm_kind == MineKind ? MineSeconds : 0);
        }
        answers.Add(new GuildRoomFarmHarvestClearResponsePacket { result = plot != null ? ServerApiResult.SUCCESS : ServerApiResult.NOT_FOUND });
    }

    /// <summary>A member starts or ends the editing of the guild room's layout (ending it applies the layout).</summary>
    void On(Session session, GuildRoomHouseLayoutStartRequestPacket request, List<ResponsePacket> answers)
    {
        var result = GuildRoomOf(session.character) is GuildRoom room && room.open ? ServerApiResult.SUCCESS : ServerApiResult.ERROR;
        answers.Add(new GuildRoomHouseLayoutStartResponsePacket { result = result });
    }

    /// <summary>A member places a piece of the garage in the guild room, moves a placed one, or puts it back in the
    /// garage.</summary>
    void On(Session session, GuildRoomHouseLayoutChangeRequestPacket request, List<ResponsePacket> answers)
    {
        var room = GuildRoomOf(session.character);
        var result = ServerApiResult.NOT_FOUND;
        var placed = room?.layout.Find(f => f.uid == request.item_no);
        switch ((GuildRoomLayoutChangeType)request.change_type)
        {
            case GuildRoomLayoutChangeType.PLACEMENT:
                int index = room == null ? -1 : room.garage.FindIndex(f => f.Value == request.item_no);
                if (index < 0) break;
                room.layout.Add(new PlacedFurniture { id = room.garage[index].Key, uid = request.item_no, position = request.pos, direction = request.direction });
                room.garage.RemoveAt(index);
                result = ServerApiResult.SUCCESS;
                break;
            case GuildRoomLayoutChangeType.MOVE:
                if (placed == null) break;
                placed.position = request.pos;
                placed.direction = request.direction;
                result = ServerApiResult.SUCCESS;
                break;
            case GuildRoomLayoutChangeType.REMOVAL:
                if (placed == null) break;
                if (room.garage.Count >= GarageMax) { result = ServerApiResult.ERROR; break; }
                room.layout.Remove(placed);
                room.garage.Add(new KeyValuePair<int, long>(placed.id, placed.uid));
                result = ServerApiResult.SUCCESS;
                break;
        }
        answers.Add(new GuildRoomHouseLayoutChangeResponsePacket { result = result });
    }

    /// <summary>A member sells a piece of the guild's garage for its item's sell price.</summary>
    void On(Session session, GuildRoomFirnitureSelRequestPacket request, List<ResponsePacket> answers)
    {
        var room = GuildRoomOf(session.character);
        int index = room == null ? -1 : room.garage.FindIndex(f => f.Value == request.item_no);
        if (index >= 0)
        {
            var item = ItemOf(room.garage[index].Key);
            session.character.money += item != null ? item.sellPrice : 0;
            room.garage.RemoveAt(index);
        }
        answers.Add(new GuildRoomFurnitureSelResponsePacket { result = index >= 0 ? ServerApiResult.SUCCESS : ServerApiResult.NOT_FOUND });
        if (index >= 0) answers.Add(Status(session));
    }

    void On(Session session, GuildRoomHouseLayoutGetRequestPacket request, List<ResponsePacket> answers)
    {
        var layout = (GuildRoomOf(session.character) ?? new GuildRoom()).layout;
        answers.Add(new GuildRoomHouseLayoutGetResponsePacket
        {
            furniture_ids = layout.Select(f => f.id).ToArray(),
            furniture_uids = layout.Select(f => f.uid).ToArray(),
            positions = layout.Select(f => f.position).ToArray(),
            directions = layout.Select(f => f.direction).ToArray(),
        });
    }
}
