// Stand-in for the game's server: shops, the copper coin gacha and the warehouses. Prices, stacks and
// gachas are read from the client's shipped data (ItemData, GameGachasData, ConstData). Merchants sell
// for an item's cost and buy for its sell price; the item warehouse (a garage by inventory type) takes
// stacks from the bag and gives them back within stack limits; the gold warehouse keeps deposited money
// less its fee; the SyvoDex keeps deposited items one by one under a serial code that retrieves them;
// a gacha draw takes its coins from the bag and adds items drawn at random from the gacha's lineup.
using System;
using System.Collections.Generic;
using System.IO;
using Bag = InventoryListResponsePacket.Bag;

partial class GameState
{
    public const int GarageCapacity = 100;
    public const int SyvoDexCapacity = 20;
    /// <summary>Draws of a set draw (GameGachaDoRequest.do_set).</summary>
    public const int GachaSetCount = 10;

    /// <summary>What a character keeps beside its bag.</summary>
    class Storage
    {
        public readonly Dictionary<InventoryType, List<Bag>> garages = new Dictionary<InventoryType, List<Bag>>();
        public long bank;
        public readonly List<SyvodexItemListResponsePacket.RetrieveItem> syvodex = new List<SyvodexItemListResponsePacket.RetrieveItem>();

        public List<Bag> Garage(InventoryType type)
        {
            // the temporary bag that EvolutionRewardWindow lists (EVOLUTION_BAG) is the Evolution_Item its count window moves from
            if (type == InventoryType.Evolution_Item) type = InventoryType.EVOLUTION_BAG;
            List<Bag> garage;
            if (!garages.TryGetValue(type, out garage)) garages.Add(type, garage = new List<Bag>());
            return garage;
        }
    }

    readonly Dictionary<int, Storage> storages = new Dictionary<int, Storage>();
    int nextSerialNo = 1;
    readonly Random gachaRandom = new Random(1);

    Storage StorageOf(Character c)
    {
        return StateOf(storages, c);
    }

    static ItemElement Item(int itemNo) { return Table<ItemData>().find(itemNo); }

    static int MaxStack(int itemNo)
    {
        var item = Item(itemNo);
        return item != null ? Math.Max(1, item.maxStack) : 1;
    }

    /// <summary>A tradable item may go to the SyvoDex market.</summary>
    static bool SyvoDexEnabled(int itemNo)
    {
        var item = Item(itemNo);
        return item != null && item.isTrade != 0;
    }

    /// <summary>Count of an item in the bag.</summary>
    static int CountOf(Character c, int itemNo)
    {
        int count = 0;
        foreach (var b in c.bag) if (b.itemNo == itemNo) count += b.itemCount;
        return count;
    }

    /// <summary>Takes count of a bag stack (by index), dropping it when empty.</summary>
    static void TakeFrom(List<Bag> list, int index, int count)
    {
        var stack = list[index];
        stack.itemCount -= count;
        if (stack.itemCount <= 0) list.RemoveAt(index);
        else list[index] = stack;
    }

    /// <summary>Takes count of an item from the bag's stacks.</summary>
    static void TakeItem(Character c, int itemNo, int count)
    {
        for (int i = c.bag.Count - 1; i >= 0 && count > 0; i--)
        {
            if (c.bag[i].itemNo != itemNo) continue;
            int taken = Math.Min(count, c.bag[i].itemCount);
            TakeFrom(c.bag, i, taken);
            count -= taken;
        }
    }

    /// <summary>Takes cost gold from c when it has that much; false (nothing taken) when it has less.</summary>
    static bool PayMoney(Character c, int cost)
    {
        if (c.money < cost) return false;
        c.money -= cost;
        return true;
    }

    /// <summary>Whether amount of an item fits in the bag: onto its stack within the item's stack limit, or in a free frame.</summary>
    bool FitsInBag(Character c, int itemNo, int amount)
    {
        int index = c.bag.FindIndex(b => b.itemNo == itemNo);
        if (index >= 0 && Stacks(itemNo)) return c.bag[index].itemCount + amount <= MaxStack(itemNo);
        return c.bag.Count < BagCapacity && amount <= MaxStack(itemNo);
    }

    // ---- shops

    void On(Session session, BuyRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new BuyResponsePacket();
        var item = Item(request.item_id);
        long price = item != null ? (long)item.cost * request.amount : 0;
        if (c == null || item == null || request.amount <= 0) response.result = ServerApiResult.FAILED;
        else if (c.money < price) response.result = ServerApiResult.not_enough_money;
        else if (!FitsInBag(c, request.item_id, request.amount)) response.result = ServerApiResult.BAG_IS_EXCEEDED;
        else
        {
            c.money -= (int)price;
            AddItem(c, request.item_id, request.amount);
            response.result = ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }

    /// <summary>Sells amount of a bag stack for its sell price; false when the stack has less.</summary>
    bool Sell(Character c, long itemUid, int amount)
    {
        int index = BagIndex(c, itemUid);
        if (index < 0 || amount <= 0 || amount > c.bag[index].itemCount) return false;
        var item = Item(c.bag[index].itemNo);
        c.money += (item != null ? item.sellPrice : 0) * amount;
        TakeFrom(c.bag, index, amount);
        return true;
    }

    void On(Session session, SelRequestPacket request, List<ResponsePacket> answers)
    {
        var response = new SelResponsePacket();
        bool sold = session.character != null && Sell(session.character, request.item_uid, request.amount);
        response.result = sold ? ServerApiResult.SUCCESS : ServerApiResult.FAILED;
        answers.Add(response);
    }

    void On(Session session, SellSomeItemsRequestPacket request, List<ResponsePacket> answers)
    {
        if (session.character != null && request.item_uids != null && request.amounts != null)
        {
            for (int i = 0; i < request.item_uids.Length && i < request.amounts.Length; i++)
            {
                Sell(session.character, request.item_uids[i], request.amounts[i]);
            }
        }
        answers.Add(new SellSomeItemsResponsePacket());
    }

    // ---- the copper coin gacha

    void On(Session session, GameGachaListRequest request, List<ResponsePacket> answers)
    {
        var response = new GameGachaListLineupResponse();
        var gacha = Table<GameGachasData>().find(request.gacha_no);
        var lineup = gacha != null ? gacha.lineup : new int[0];
        response.dataS = Array.ConvertAll(lineup, no => new GameGachaListLineupResponse.LineupData { item_no = no });
        answers.Add(response);
    }

    /// <summary>One draw (or a set of draws) takes the coins and adds the drawn items; without the coins or the room in
    /// the bag nothing is drawn.</summary>
    void On(Session session, GameGachaDoRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new GameGachaDoResponse();
        response.gain_pet_infoS = new GameGachaDoResponse.GainPetInfo[0];
        var gains = new List<GameGachaDoResponse.GainItemInfo>();
        var gacha = Table<GameGachasData>().find(request.gacha_no);
        int draws = request.do_set ? GachaSetCount : 1;
        if (c != null && gacha != null && gacha.lineup.Length > 0 && CountOf(c, gacha.cost_item_no) >= gacha.cost_count * draws
            && c.bag.Count + draws <= BagCapacity)
        {
            TakeItem(c, gacha.cost_item_no, gacha.cost_count * draws);
            for (int i = 0; i < draws; i++)
            {
                int itemNo = gacha.lineup[gachaRandom.Next(gacha.lineup.Length)];
                AddItem(c, itemNo, 1);
                gains.Add(new GameGachaDoResponse.GainItemInfo { item_no = itemNo });
            }
        }
        response.gain_item_infoS = gains.ToArray();
        answers.Add(response);
    }

    // ---- the item warehouse (and the other garages of an inventory type)

    void On(Session session, GarageListByPageRequest request, List<ResponsePacket> answers)
    {
        var response = new GarageListByPageResponsePacket();
        var garage = session.character != null ? StorageOf(session.character).Garage(request.inventoryType) : new List<Bag>();
        int start = Math.Min(request.idx * BagPageSize, garage.Count);
        response.dataS = garage.GetRange(start, Math.Min(BagPageSize, garage.Count - start)).ToArray();
        response.splitIdx = request.idx;
        response.maxSplit = Math.Max(1, (garage.Count + BagPageSize - 1) / BagPageSize);
        response.capacity = GarageCapacity;
        answers.Add(response);
    }

    void On(Session session, GarageListRequest request, List<ResponsePacket> answers)
    {
        var response = new GarageListResponsePacket();
        response.dataS = session.character != null ? StorageOf(session.character).Garage(request.type).ToArray() : new Bag[0];
        response.capacity = GarageCapacity;
        answers.Add(response);
    }

    /// <summary>A positive amount moves from the garage to the bag (with to_type Garage: to the item warehouse, the list that
    /// CommonApi asks for), a negative one from the bag to the garage.</summary>
    void On(Session session, GarageMovetoBagRequest request, List<ResponsePacket> answers)
    {
        var response = new GarageMovetoBagRespons();
        var c = session.character;
        if (c == null) response.result = ServerApiResult.FAILED;
        else if (request.amount < 0) response.result = ToGarage(c.bag, StorageOf(c).Garage(request.type), request.item_uid, -request.amount);
        else if (request.to_type == InventoryType.Garage) response.result = ToGarage(StorageOf(c).Garage(request.type), StorageOf(c).Garage(InventoryType.GUILD_GARAGE), request.item_uid, request.amount);
        else response.result = FromGarage(c, StorageOf(c).Garage(request.type), request.item_uid, request.amount);
        answers.Add(response);
    }

    ServerApiResult ToGarage(List<Bag> from, List<Bag> garage, long itemUid, int amount)
    {
        int index = from.FindIndex(b => b.itemUniqueNo == itemUid);
        if (index < 0) return ServerApiResult.NOT_EXSIST;
        var stack = from[index];
        var item = Item(stack.itemNo);
        if (item != null && item.isDeposit == 0) return ServerApiResult.NOT_EXSIST;
        if (amount <= 0 || amount > stack.itemCount) return ServerApiResult.STACK_IS_ZERO;
        if (!JoinStack(garage, stack, amount, MaxStack(stack.itemNo), GarageCapacity)) return ServerApiResult.GARAGE_OVER;
        TakeFrom(from, index, amount);
        return ServerApiResult.OK;
    }

    /// <summary>Puts amount of stack's item into list: onto a stack of the item with room for it below limit, else, while
    /// the list holds fewer than capacity stacks, as a stack of its own (a new unique number unless the whole stack
    /// moves); false when it has no room.</summary>
    bool JoinStack(List<Bag> list, Bag stack, int amount, int limit, int capacity)
    {
        int kept = list.FindIndex(g => g.itemNo == stack.itemNo && g.itemCount + amount <= limit);
        if (kept < 0 && list.Count >= capacity) return false;
        if (kept >= 0)
        {
            var into = list[kept];
            into.itemCount += amount;
            list[kept] = into;
            return true;
        }
        if (stack.itemCount != amount) stack.itemUniqueNo = nextItemUniqueNo++;
        stack.itemCount = amount;
        stack.index = list.Count;
        list.Add(stack);
        return true;
    }

    /// <summary>Puts amount of a new itemNo into c's item warehouse; false when it is full.</summary>
    bool ToWarehouse(Character c, int itemNo, int amount)
    {
        return JoinStack(StorageOf(c).Garage(InventoryType.GUILD_GARAGE), new Bag { itemNo = itemNo }, amount, MaxStack(itemNo), GarageCapacity);
    }

    ServerApiResult FromGarage(Character c, List<Bag> garage, long itemUid, int amount)
    {
        int index = garage.FindIndex(g => g.itemUniqueNo == itemUid);
        if (index < 0) return ServerApiResult.BAG_ITEM_NOT_FOUND;
        var stack = garage[index];
        if (amount > stack.itemCount) return ServerApiResult.GARAGE_NOT_ENOUGH;
        if (!FitsInBag(c, stack.itemNo, amount)) return ServerApiResult.STACK_NOT_ENOUTH;
        AddItem(c, stack.itemNo, amount);
        TakeFrom(garage, index, amount);
        return ServerApiResult.OK;
    }

    // ---- the gold warehouse

    void On(Session session, BankStatusRequest request, List<ResponsePacket> answers)
    {
        var response = new BankStatusResponse();
        if (session.character != null) response.money = StorageOf(session.character).bank;
        answers.Add(response);
    }

    /// <summary>Keeps the deposit less the fee (BANK_DEPOSIT_COMMISSION percent, 5 by default) up to BANK_STORED_MAX.</summary>
    void On(Session session, BankDepositRequest request, List<ResponsePacket> answers)
    {
        var response = new BankDepositResponse();
        var c = session.character;
        var consts = Table<ConstData>();
        int commission = consts.GetIntValueTry(GameConstants.BANK_DEPOSIT_COMMISSION) ?? 5;
        var max = consts.Find(GameConstants.BANK_STORED_MAX);
        long storedMax = max != null ? long.Parse(max.value[0]) : 50000000000L;
        long kept = request.depositMoney - (long)request.depositMoney * commission / 100;
        if (c == null || request.depositMoney <= 0) response.result = ServerApiResult.FAILED;
        else if (c.money < request.depositMoney) response.result = ServerApiResult.NO_MONEY;
        else if (StorageOf(c).bank + kept > storedMax) response.result = ServerApiResult.BANK_STORED_MAX_OVER;
        else
        {
            c.money -= request.depositMoney;
            StorageOf(c).bank += kept;
            response.result = ServerApiResult.NONE_;
        }
        answers.Add(response);
    }

    void On(Session session, BankWithdrawRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        if (c != null && request.withdrawMoney > 0 && StorageOf(c).bank >= request.withdrawMoney)
        {
            StorageOf(c).bank -= request.withdrawMoney;
            c.money += request.withdrawMoney;
        }
        answers.Add(new BankWithdrawResponse());
    }

    // ---- the SyvoDex

    void On(Session session, SyvodexItemListRequestPacket request, List<ResponsePacket> answers)
    {
        var response = new SyvodexItemListResponsePacket();
        response.result = ServerApiResult.OK;
        response.retrieveItems = session.character != null ? StorageOf(session.character).syvodex.ToArray() : new SyvodexItemListResponsePacket.RetrieveItem[0];
        answers.Add(response);
    }

    /// <summary>Takes one of the bag stack into the SyvoDex under a new serial code.</summary>
    void On(Session session, SyvodexDepositRequestPacket request, List<ResponsePacket> answers)
    {
        var response = new SyvodexDepositResponsePacket();
        var c = session.character;
        int index = c != null ? BagIndex(c, request.itemUniqueNo) : -1;
        if (index < 0 || StorageOf(c).syvodex.Count >= SyvoDexCapacity) response.result = ServerApiResult.KEY_COUNT_FULL;
        else
        {
            var kept = new SyvodexItemListResponsePacket.RetrieveItem();
            kept.itemNo = c.bag[index].itemNo;
            kept.serialCode = "SD" + (nextSerialNo++).ToString("D8");
            kept.itemCount = 1;
            StorageOf(c).syvodex.Add(kept);
            TakeFrom(c.bag, index, 1);
            response.result = ServerApiResult.OK;
        }
        answers.Add(response);
    }

    void On(Session session, SyvodexRetrieveRequestPacket request, List<ResponsePacket> answers)
    {
        var response = new SyvodexRetrieveResponsePacket();
        var c = session.character;
        int index = c != null ? StorageOf(c).syvodex.FindIndex(s => s.serialCode == request.serialCode) : -1;
        if (index < 0) response.result = ServerApiResult.NO_SUCH_KEY;
        else if (!FitsInBag(c, StorageOf(c).syvodex[index].itemNo, 1)) response.result = ServerApiResult.KEY_COUNT_FULL;
        else
        {
            AddItem(c, StorageOf(c).syvodex[index].itemNo, 1);
            StorageOf(c).syvodex.RemoveAt(index);
            response.result = ServerApiResult.OK;
        }
        answers.Add(response);
    }
}
