// Stand-in for the game's server: equipment. It reads the game's item tables (ItemData, ItemLevelData
// of the shipped data) as the server would: equipment is kept one piece a stack with its own values (upgrade
// count, experience, attack or defence), which the item info request reports; an item is put on in the slot of
// its kind and taken off; an upgrade spends materials and money for experience that raises the upgrade count
// through the level table; a type enhance gives it a monster type for items and gold; an evolution (ClientRecipesData)
// turns it into the recipe's product for materials and gold; an element upgrade material strengthens it; avatar items are recycled into the recycle gain item; an item of the gender change changes the character's gender.
using System;
using System.Collections.Generic;
using System.Linq;

partial class GameState
{
    static ItemElement ItemOf(int itemNo)
    {
        return Table<ItemData>().find(itemNo);
    }

    /// <summary>Experience an upgrade count starts at (the level table's exp).</summary>
    static int LevelExp(int upgradeCount)
    {
        var level = Table<ItemLevelData>().find(upgradeCount);
        return level != null ? level.exp : -1;
    }

    static bool IsEquipment(ItemElement item)
    {
        return item != null && (item.itemKind == ItemElementBase.ItemKind.WEAPON || item.itemKind == ItemElementBase.ItemKind.CLOTHING);
    }

    /// <summary>Items of one number share a stack, but equipment and what stacks by one are kept one a stack.</summary>
    static bool Stacks(int itemNo)
    {
        var item = ItemOf(itemNo);
        return item == null || !IsEquipment(item) && item.maxStack != 1;
    }

    /// <summary>A new piece of equipment: not upgraded yet (count 1), no experience, its table values, empty slots.</summary>
    static InventoryListResponsePacket.Bag NewItemValues(InventoryListResponsePacket.Bag bag)
    {
        var item = ItemOf(bag.itemNo);
        if (!IsEquipment(item)) return bag;
        bag.upgrade_count = 1;
        bag.uneven_reduce = 1;
        bag.slot_item_no = new int[0];
        bag.min_atk = item.min_atk;
        bag.max_atk = item.max_atk;
        bag.max_magatk = item.max_magatk;
        bag.min_magatk = item.min_magatk;
        bag.def = item.def;
        bag.magdef = item.magdef;
        return bag;
    }

    static int BagIndex(Character c, long uid)
    {
        return c.bag.FindIndex(b => b.itemUniqueNo == uid);
    }

    /// <summary>The item of the bag stack uid, and the stack's index (null and -1: no character, or no such stack).</summary>
    static ItemElement ItemAt(Character c, long uid, out int index)
    {
        index = c != null ? BagIndex(c, uid) : -1;
        return index >= 0 ? ItemOf(c.bag[index].itemNo) : null;
    }

    /// <summary>The item itemNo when it is of the subkind subKind and the bag holds it, and the index of its first stack
    /// (null and -1: not such an item, or none in the bag).</summary>
    static ItemElement MaterialAt(Character c, int itemNo, int subKind, out int index)
    {
        var material = ItemOf(itemNo);
        index = c != null && material != null && material.itemsubKind == subKind ? c.bag.FindIndex(b => b.itemNo == itemNo) : -1;
        return index >= 0 ? material : null;
    }

    /// <summary>The values of one piece of equipment; the unknown answer for anything else.</summary>
    void On(Session session, ItemInfoRequestPacket request, List<ResponsePacket> answers)
    {
        var item = ItemAt(session.character, request.m_itemUniqueID, out int index);
        if (item == null || !IsEquipment(item))
        {
            answers.Add(new ItemInfoUnkownResponsePacket { inUniqueNo = request.m_itemUniqueID });
            return;
        }
        var bag = session.character.bag[index];
        answers.Add(item.itemKind == ItemElementBase.ItemKind.WEAPON
            ? (ResponsePacket)CommonUtil.GetDisguiseWeaponUniquePacket(ref bag)
            : CommonUtil.GetDisguiseClothUniquePacket(ref bag));
    }

    /// <summary>The slot of inEquipItemList a site (of EquipPutOnRequestPacket) and an item go in, or -1.</summary>
    static int EquipSlot(ItemElement item, int site)
    {
        if (item.itemKind == ItemElementBase.ItemKind.WEAPON) return site == 4 ? (int)ItemElement.ClothingPosition.LHAND : (int)ItemElement.ClothingPosition.WEAPON;
        if (item.itemKind != ItemElementBase.ItemKind.CLOTHING) return -1;
        switch ((ItemElement.ClothingSubKind)item.itemsubKind)
        {
            case ItemElement.ClothingSubKind.HEAD: return (int)ItemElement.ClothingPosition.HEAD;
            case ItemElement.ClothingSubKind.BODY: return (int)ItemElement.ClothingPosition.BODY;
            case ItemElement.ClothingSubKind.BOOTS: return (int)ItemElement.ClothingPosition.BOOTS;
            case ItemElement.ClothingSubKind.ACCESSORY: return 5; // the first accessory's slot (EquipSetDebug's acc1)
            default: return -1;
        }
    }

    /// <summary>Puts on a piece of equipment the character's level and sex allow (16: done, 0: refused).</summary>
    void On(Session session, EquipPutOnRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new EquipPutOnResponsePacket();
        answers.Add(response);
        var item = ItemAt(c, request.itemUid, out int index);
        int slot = item != null ? EquipSlot(item, request.targetEquipSite) : -1;
        if (slot < 0 || c.level < item.equipLv || item.gender != 0 && item.gender - 1 != c.sexNo) return;
        for (int i = 0; i < c.equipUids.Length; i++)
        {
            if (c.equipUids[i] == request.itemUid) c.equipUids[i] = 0;
        }
        c.equipUids[slot] = request.itemUid;
        response.inResult = (int)ServerApiResult.TCP_SUCCEED;
        ReloadEquip(session, answers);
    }

    /// <summary>Takes off a worn piece (16: done, 0: it is not worn).</summary>
    void On(Session session, EquipTakeOffRequestPacket request, List<ResponsePacket> answers)
    {
        var response = new EquipTakeOffResponsePacket();
        answers.Add(response);
        var c = session.character;
        int slot = c != null && request.itemUniqueNo != 0 ? Array.IndexOf(c.equipUids, request.itemUniqueNo) : -1;
        if (slot < 0) return;
        c.equipUids[slot] = 0;
        response.inResult = (int)ServerApiResult.TCP_SUCCEED;
        ReloadEquip(session, answers);
    }

    /// <summary>What the character now wears, to it and to the others in its field (EquipReloadResponse), whose
    /// avatar of the character changes.</summary>
    void ReloadEquip(Session session, List<ResponsePacket> answers)
    {
        var c = session.character;
        Func<ItemElement.ClothingPosition, int> worn = slot => BagIndex(c, c.equipUids[(int)slot]) is int i && i >= 0 ? c.bag[i].itemNo : 0;
        var reload = new EquipReloadResponse
        {
            seatId = session.seatNo, Weapon1ItemNo = worn(ItemElement.ClothingPosition.WEAPON), Weapon2ItemNo = worn(ItemElement.ClothingPosition.LHAND),
            CapsItemNo = worn(ItemElement.ClothingPosition.HEAD), TopsItemNo = worn(ItemElement.ClothingPosition.BODY), BottomsItemNo = worn(ItemElement.ClothingPosition.BOOTS),
        };
        answers.Add(reload);
        foreach (var other in Neighbours(session)) other.Push(reload);
    }

    /// <summary>The arousal stone level of equipment of equipLv: the lowest of the constant STONE_LEVEL_LIST that reaches
    /// it, else the highest.</summary>
    static int StoneLevel(int equipLv)
    {
        var levels = (Table<ConstData>().Find("STONE_LEVEL_LIST")?.value ?? new string[0]).Select(v => int.TryParse(v, out int l) ? l : 0).ToList();
        return levels.Where(l => l >= equipLv).DefaultIfEmpty(levels.DefaultIfEmpty(0).Max()).Min();
    }

    /// <summary>
    /// Arousal (BuildArosalRequest): a piece of equipment at its upgrade maximum, aroused fewer than AROUSAL_MAX_COUNT
    /// times, takes 6 and one more an arousal done of the arousal stones stone_itemS (bag stacks of items whose equipLv
    /// is its stone level), and its arousal count rises; stones short or not such stones: FAILED, nothing taken.
    /// </summary>
    void On(Session session, BuildArosalRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new BuildArosalResponse { result = ServerApiResult.FAILED };
        answers.Add(response);
        var item = ItemAt(c, request.tgt_item_uid, out int target);
        var stones = request.stone_itemS ?? new AmountStackInfo[0];
        if (!IsEquipment(item)) return;
        int count = c.bag[target].arousal_count ?? 0, level = StoneLevel(item.equipLv);
        if (count >= ConstNumber("AROUSAL_MAX_COUNT", 0) || c.bag[target].upgrade_count < item.upgMaxLv || stones.Sum(s => s.amount) < 6 + count
            || stones.Any(s => s.amount <= 0 || BagIndex(c, s.item_uid) is int i && (i < 0 || c.bag[i].itemCount < s.amount
                || IsEquipment(ItemOf(c.bag[i].itemNo)) || ItemOf(c.bag[i].itemNo)?.equipLv != level))) return;
        int left = 6 + count;
        foreach (var stone in stones)
        {
            int taken = Math.Min(left, stone.amount);
            TakeFromBag(c, stone.item_uid, taken);
            left -= taken;
        }
        target = BagIndex(c, request.tgt_item_uid);
        var bag = c.bag[target];
        bag.arousal_count = (byte)(count + 1);
        c.bag[target] = bag;
        response.result = ServerApiResult.SUCCESS;
        response.sucess = true;
    }

    /// <summary>
    /// Upgrades item_uid with the materials cost_item_uidS (cost_amountS of each): each gives its upgExp a piece,
    /// half again when it is the same item, a quarter more of the same kind and sub kind, and a third of its own
    /// experience when it is equipment; the money paid is the materials' plain experience. The experience carries
    /// the upgrade count up through the level table, up to the item's upgMaxLv.
    /// </summary>
    void On(Session session, ItemBuildup2Request request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new ItemBuildup2Respons { result = ServerApiResult.FAILED, success_code = ItemBuildup2Respons.SUCCESS_CODE.NONE };
        answers.Add(response);
        var targetItem = ItemAt(c, request.item_uid, out int target);
        var uids = request.cost_item_uidS ?? new long[0];
        var amounts = request.cost_amountS ?? new int[0];
        if (!IsEquipment(targetItem) || uids.Length == 0 || uids.Length != amounts.Length) return;
        int gained = 0, price = 0;
        for (int i = 0; i < uids.Length; i++)
        {
            int index = BagIndex(c, uids[i]);
            var material = index >= 0 ? ItemOf(c.bag[index].itemNo) : null;
            if (material == null || uids[i] == request.item_uid || amounts[i] <= 0 || amounts[i] > c.bag[index].itemCount
                || Array.IndexOf(c.equipUids, uids[i]) >= 0 || material.upgExp <= 0) return;
            int exp = material.upgExp;
            if (material.itemNo == targetItem.itemNo) exp = exp * 3 / 2;
            else if (material.itemKind == targetItem.itemKind && material.itemsubKind == targetItem.itemsubKind) exp = exp * 5 / 4;
            if (IsEquipment(material)) exp += (c.bag[index].exp + Math.Max(0, LevelExp(c.bag[index].upgrade_count))) / 3;
            gained += exp * amounts[i];
            price += material.upgExp * amounts[i];
        }
        if (!PayMoney(c, price))
        {
            response.result = ServerApiResult.ERR_MONEY_NOT_ENOUGH;
            return;
        }
        for (int i = 0; i < uids.Length; i++) TakeFromBag(c, uids[i], amounts[i]);
        target = BagIndex(c, request.item_uid);
        var bag = c.bag[target];
        bag.exp += gained;
        while (bag.upgrade_count < targetItem.upgMaxLv && LevelExp(bag.upgrade_count + 1) >= 0
            && bag.exp >= LevelExp(bag.upgrade_count + 1) - LevelExp(bag.upgrade_count))
        {
            bag.exp -= LevelExp(bag.upgrade_count + 1) - LevelExp(bag.upgrade_count);
            bag.upgrade_count++;
        }
        c.bag[target] = bag;
        response.result = ServerApiResult.SUCCESS_CONSUME_ITEM;
        response.success_code = ItemBuildup2Respons.SUCCESS_CODE.NORMAL;
        response.buildup_value = bag.upgrade_count;
    }

    /// <summary>
    /// Type enhance: gives a piece of equipment of no monster type yet the type of the ItemTypeEnhanceData row
    /// enhanceTypeID, for the row's items (from the bag) and half the item's cost in gold.
    /// </summary>
    void On(Session session, ItemTypeEnhancesRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new ItemTypeEnhancesResponse { result = ServerApiResult.FAILED };
        answers.Add(response);
        var item = ItemAt(c, request.targetItemUniqueID, out int target);
        var row = Array.Find(Table<ItemTypeEnhanceData>().elements, e => e.id == request.enhanceTypeID);
        if (!IsEquipment(item) || c.bag[target].monster_type != 0 || row == null) return;
        var costs = Array.FindAll(new[] { row.cost_item1, row.cost_item2, row.cost_item3 }, cost => cost != null && cost.num > 0);
        foreach (var cost in costs)
        {
            if (CountOf(c, cost.id) < cost.num) return;
        }
        if (!PayMoney(c, item.cost / 2))
        {
            response.result = ServerApiResult.ERR_MONEY_NOT_ENOUGH;
            return;
        }
        foreach (var cost in costs) TakeItem(c, cost.id, cost.num);
        target = BagIndex(c, request.targetItemUniqueID);
        var bag = c.bag[target];
        bag.monster_type = row.type;
        c.bag[target] = bag;
        response.result = ServerApiResult.SUCCESS;
    }

    /// <summary>
    /// Creation by a ClientRecipesData row (gain_item_no: the recipe number) from the bag's stacks arrayCostitemUid:
    /// the recipe's materials (item and count) must stand among them, and its create_cost in gold. Evolution turns the
    /// first stack (the recipe's first material) into the product, keeping its unique number; the other materials
    /// and the gold are taken.
    /// </summary>
    void On(Session session, CreatinRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        if (request.mode == CreatinRequest.CreationMode.RECYCLE)
        {
            answers.Add(Recycle(c, request));
            return;
        }
        if (request.mode == CreatinRequest.CreationMode.NPC)
        {
            answers.Add(Make(c, request));
            return;
        }
        var recipe = Table<ClientRecipesData>().find(request.gain_item_no);
        var response = new CreationResponsePacket { result = ServerApiResult.FAILED, recipe_no = request.gain_item_no };
        answers.Add(response);
        var uids = request.arrayCostitemUid ?? new long[0];
        if (c == null || recipe == null || recipe.createMaterialInfos.Length == 0 || recipe.createProductInfos.Count == 0 || uids.Length == 0
            || request.mode != CreatinRequest.CreationMode.EVOLUTION) return;
        var stacks = uids.Select(uid => BagIndex(c, uid)).Where(index => index >= 0).Select(index => c.bag[index]).ToList();
        if (stacks.Count == 0 || stacks[0].itemNo != recipe.createMaterialInfos[0].item_no) return;
        var materials = recipe.createMaterialInfos.Skip(1).Where(m => m.item_no != 0).ToList();
        if (materials.Any(m => stacks.Skip(1).Where(b => b.itemNo == m.item_no).Sum(b => b.itemCount) < m.need_count)) return;
        if (!PayMoney(c, recipe.create_cost))
        {
            response.result = ServerApiResult.ERR_MONEY_NOT_ENOUGH;
            return;
        }
        foreach (var m in materials) TakeFromStacks(c, stacks.Skip(1).Select(b => b.itemUniqueNo), m.item_no, m.need_count);
        int target = BagIndex(c, uids[0]);
        var evolved = new InventoryListResponsePacket.Bag { itemNo = recipe.createProductInfos[0].item_no, itemCount = 1, itemUniqueNo = uids[0], index = c.bag[target].index, enable_mail_attach = true };
        c.bag[target] = NewItemValues(evolved);
        response.result = ServerApiResult.RESULT_SUCCESS;
        response.item_no = evolved.itemNo;
        response.amount = 1;
    }

    /// <summary>Gives a piece of equipment the element of an element stone (the item's generalValue1) for half the
    /// equipment's cost, as the element window asks: one stone and the gold are taken; a missing stone or short gold fails.</summary>
    void On(Session session, WeaponElementAddRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new WeaponElementAddResponse { result = ServerApiResult.FAILED };
        answers.Add(response);
        var item = ItemAt(c, request.weapon_uid, out int index);
        var stone = MaterialAt(c, request.insitem_no, (int)ItemElementBase.WeaponUniqueItemKind.GRANR_ITEM, out int stoneIndex);
        if (!IsEquipment(item) || stone == null || !PayMoney(c, item.cost / 2)) return;
        TakeFrom(c.bag, stoneIndex, 1);
        var bag = c.bag[BagIndex(c, request.weapon_uid)];
        bag.element = stone.generalValue1;
        c.bag[BagIndex(c, request.weapon_uid)] = bag;
        response.result = ServerApiResult.SUCCEEDED;
    }

    /// <summary>The avatar recycling (CreatinRequest, mode RECYCLE): RECYCLE_NEED_AVATAR_COUNT avatar items of the bag
    /// (avatar weapons and clothing, not worn) become one of RECYCLE_GAIN_ITEM_NO (the constant table's); too few, another
    /// gain or an item that is no avatar item fails and nothing is taken. By coins (costItems), each coin of
    /// AVATARRECYCLE_USE_ITEMNO gives one; coins that the bag's stacks do not hold fail.</summary>
    CreationResponsePacket Recycle(Character c, CreatinRequest request)
    {
        var response = new CreationResponsePacket { result = ServerApiResult.FAILED };
        var uids = (request.arrayCostitemUid ?? new long[0]).Distinct().ToArray();
        var coins = request.costItems ?? new MinimumItemInfo[0];
        int gain = ConstNumber(GameConstants.RECYCLE_GAIN_ITEM_NO, 0);
        if (c == null || gain == 0 || request.gain_item_no != gain) return response;
        if (coins.Length > 0)
        {
            int coin = ConstNumber(GameConstants.AVATARRECYCLE_USE_ITEMNO, 0);
            if (coins.Any(m => m.item_no != coin || m.item_amount <= 0 || BagIndex(c, m.item_uid) < 0 || c.bag[BagIndex(c, m.item_uid)].itemNo != coin
                || c.bag[BagIndex(c, m.item_uid)].itemCount < m.item_amount)) return response;
            foreach (var m in coins) TakeFromBag(c, m.item_uid, m.item_amount);
            AddItem(c, gain, coins.Sum(m => m.item_amount));
            response.result = ServerApiResult.OK;
            response.item_no = gain;
            response.amount = coins.Sum(m => m.item_amount);
            return response;
        }
        if (uids.Length < ConstNumber(GameConstants.RECYCLE_NEED_AVATAR_COUNT, 1)) return response;
        foreach (var uid in uids)
        {
            var item = ItemAt(c, uid, out _);
            if (item == null || item.itemKind != (int)CommonItemKind.AVATAR && item.itemKind != (int)CommonItemKind.COORDINATE
                || IsWorn(c, uid)) return response;
        }
        foreach (var uid in uids) TakeFromBag(c, uid, 1);
        AddItem(c, gain, 1);
        response.result = ServerApiResult.OK;
        response.item_no = gain;
        response.amount = 1;
        return response;
    }

    /// <summary>The element upgrade: a material of its subkind strengthens a piece of equipment by the material's
    /// generalValue1 (a weapon's attack and magic attack, armour's defence and magic defence) and is used up; a missing
    /// piece or material is not found.</summary>
    void On(Session session, WeaponElementStrRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new WeaponElementStrResponse { result = ServerApiResult.SERVER_API_RESULT_VALUE_INVENTORY_OR_EQUIP_NOT_FOUND };
        answers.Add(response);
        var item = ItemAt(c, request.weapon_uid, out int index);
        var material = MaterialAt(c, request.insitem_no, ITEM_ITEMSUBKIND.ELEMENT_UPGRADE, out int materialIndex);
        if (!IsEquipment(item) || material == null) return;
        TakeFrom(c.bag, materialIndex, 1);
        index = BagIndex(c, request.weapon_uid);
        var bag = c.bag[index];
        if (item.itemKind == ItemElementBase.ItemKind.WEAPON)
        {
            bag.max_atk += material.generalValue1;
            bag.max_magatk += material.generalValue1;
        }
        else
        {
            bag.def += material.generalValue1;
            bag.magdef += material.generalValue1;
        }
        c.bag[index] = bag;
        response.result = ServerApiResult.SUCCEEDED;
    }

    /// <summary>The gender change: an item of its subkind in the bag is used up, and the character takes the other
    /// gender with that gender's first hair style and face (Hairtypes, Facetypes); without the item it fails.</summary>
    void On(Session session, ChrGenderChangeRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new ChrGenderChangeResponse { result = ServerApiResult.FAILED };
        answers.Add(response);
        if (ItemAt(c, request.selectItemUID, out _)?.itemsubKind != ITEM_ITEMSUBKIND.GENDER_CHANGE) return;
        TakeFromBag(c, request.selectItemUID, 1);
        c.sexNo = 1 - c.sexNo;
        c.hairType = FirstPartOfSex("Hairtypes", c.sexNo, c.hairType);
        c.faceNo = FirstPartOfSex("Facetypes", c.sexNo, c.faceNo);
        response.gender = c.sexNo;
        response.hair_type = c.hairType;
        response.face_type = c.faceNo;
        response.result = ServerApiResult.Success;
    }

    /// <summary>The id of a sex's first part in a parts table (xml/dat/NAME.txt), or the id kept when it has none.</summary>
    static int FirstPartOfSex(string table, int sex, int kept)
    {
        var first = Loaded(new CharactorPartsData(table)).Find(p => p.sex == sex);
        return first != null ? first.id : kept;
    }

    /// <summary>Takes count from the stack uid; an emptied stack leaves the bag.</summary>
    static void TakeFromBag(Character c, long uid, int count)
    {
        int index = BagIndex(c, uid);
        if (index >= 0) TakeFrom(c.bag, index, count);
    }

    /// <summary>Takes count of itemNo from the named stacks, one after another.</summary>
    static void TakeFromStacks(Character c, IEnumerable<long> uids, int itemNo, int count)
    {
        foreach (long uid in uids)
        {
            int index = BagIndex(c, uid);
            if (count <= 0 || index < 0 || c.bag[index].itemNo != itemNo) continue;
            int taken = Math.Min(count, c.bag[index].itemCount);
            TakeFrom(c.bag, index, taken);
            count -= taken;
        }
    }
}
