// Stand-in for the game's server: pets. Each character keeps its pets (PetData) and the pets it ever
// had (the collection); the first gift gives a pet of the gift list once, a pet is locked or taken along (one at
// a time), fed with food items for the experience the pet food table gives, mixed with other pets for their
// material experience (paid one gold a point), evolved at its top level into the next rank's pet, and sold. Levels follow the pet level table of the shipped data.
using System;
using System.Collections.Generic;

partial class GameState
{
    public const int PetBoxCapacity = 50;

    class PetState
    {
        public List<PetData> pets = new List<PetData>();
        public HashSet<int> collected = new HashSet<int>();
        public bool gifted;
    }

    readonly Dictionary<int, PetState> petStates = new Dictionary<int, PetState>();
    long nextPetUid = 1;

    PetState PetsOf(Character c)
    {
        return StateOf(petStates, c);
    }

    static PetsElement PetOf(int petNo)
    {
        return Table<PetsData>().find(petNo);
    }

    /// <summary>Total experience of a pet level of an experience table (-1: no such level).</summary>
    static int PetLevelExp(int expTableNo, int level)
    {
        var row = Table<PetLevelsData>().find(expTableNo, (short)level);
        return row != null ? row.total_exp : -1;
    }

    /// <summary>Adds experience to a pet and raises its level through the level table, up to its max_lv.</summary>
    static PetData GainPetExp(PetData pet, int exp)
    {
        var element = PetOf(pet.pet_no);
        pet.st_exp += exp;
        while (element != null && pet.st_lv < element.max_lv && PetLevelExp(element.exp_table_no, pet.st_lv + 1) >= 0
            && pet.st_exp >= PetLevelExp(element.exp_table_no, pet.st_lv + 1) - PetLevelExp(element.exp_table_no, pet.st_lv))
        {
            pet.st_exp -= PetLevelExp(element.exp_table_no, pet.st_lv + 1) - PetLevelExp(element.exp_table_no, pet.st_lv);
            pet.st_lv++;
        }
        return pet;
    }

    PetData NewPet(Character c, int petNo)
    {
        var pet = new PetData { pet_no = petNo, pet_uid = nextPetUid++, st_lv = 1 };
        var state = PetsOf(c);
        state.pets.Add(pet);
        state.collected.Add(petNo);
        return pet;
    }

    /// <summary>How many pets the box holds, and its capacity.</summary>
    string[] CommandGetPetAmount(Session session, string[] args)
    {
        // how many it holds first, as the box window reads the answer
        return new[] { session.character != null ? PetsOf(session.character).pets.Count.ToString() : "0", PetBoxCapacity.ToString(), "0" };
    }

    /// <summary>The pet box's capacity.</summary>
    string[] CommandGetPetLimit(Session session, string[] args)
    {
        return new[] { PetBoxCapacity.ToString(), "0", "0" };
    }

    void On(Session session, PetListingRequest request, List<ResponsePacket> answers)
    {
        answers.Add(new PetListingResponse { infoS = PetsOf(session.character).pets.ToArray() });
    }

    void On(Session session, PetCollectionListingRequest request, List<ResponsePacket> answers)
    {
        var list = new List<PetCollectionData>();
        foreach (var no in PetsOf(session.character).collected) list.Add(new PetCollectionData { pet_no = no });
        answers.Add(new PetCollectionListingResponse { infoS = list.ToArray() });
    }

    /// <summary>The first gift: one pet of a known number, once a character.</summary>
    void On(Session session, PetDrawSpecialEventRequest request, List<ResponsePacket> answers)
    {
        var state = PetsOf(session.character);
        var response = new PetDrawSpecialEventResponse { result = ServerApiResult.FAILED };
        answers.Add(response);
        if (state.gifted || PetOf(request.pet_no) == null || state.pets.Count >= PetBoxCapacity) return;
        state.gifted = true;
        NewPet(session.character, request.pet_no);
        response.result = ServerApiResult.SUCCESS;
        // the first pet had clears its achievement, by which the pet menu offers the gift no more
        CheckAchievements(session);
    }

    /// <summary>Locks a pet, or takes it along (the one taken before goes back to the box; the others in the field are told) or back.</summary>
    void On(Session session, PetChangeStateRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var pets = PetsOf(c).pets;
        var response = new PetChangeStateResponse { result = ServerApiResult.NOT_FOUND };
        answers.Add(response);
        int index = pets.FindIndex(p => p.pet_uid == request.pet_uid);
        if (index < 0) return;
        for (int i = 0; i < pets.Count; i++)
        {
            var pet = pets[i];
            if (i == index && request.locked.HasValue) pet.lock_flg = request.locked.Value;
            if (request.taking.HasValue && (i == index || request.taking.Value != 0))
            {
                pet.taking_mode = i == index ? request.taking.Value : 0;
                pet.taking_character_no = pet.taking_mode != 0 ? c.no : 0;
            }
            pets[i] = pet;
        }
        response.result = request.locked.HasValue ? ServerApiResult.CHG_LOCK_PET : ServerApiResult.CHG_TAKE_PET;
        // the others in the field see the pet taken along follow the character
        if (request.taking.HasValue && request.taking.Value != 0)
        {
            foreach (var other in Neighbours(session)) other.Push(new PetEquippingStateResponse { pet_no = pets[index].pet_no, seatNo = session.seatNo });
        }
    }

    /// <summary>Feeds a pet food items of the bag (the pet food table's experience each; other items give none).</summary>
    void On(Session session, PetFeedRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var pets = PetsOf(c).pets;
        var response = new PetFeedResponse { result = ServerApiResult.FAILED };
        answers.Add(response);
        int index = pets.FindIndex(p => p.pet_uid == request.pet_uid);
        var foods = request.cost_itemS ?? new MinimumItemInfo[0];
        if (index < 0 || foods.Length == 0) return;
        int exp = 0;
        foreach (var food in foods)
        {
            int bag = food.item_uid != 0 ? BagIndex(c, food.item_uid) : c.bag.FindIndex(b => b.itemNo == food.item_no);
            var row = Table<PetFoodItemData>().Find(food.item_no, pets[index].pet_no);
            if (bag < 0 || food.item_amount <= 0 || c.bag[bag].itemCount < food.item_amount || row == null) return;
            exp += row.exp * food.item_amount;
        }
        foreach (var food in foods)
        {
            TakeFromBag(c, food.item_uid != 0 ? food.item_uid : c.bag.Find(b => b.itemNo == food.item_no).itemUniqueNo, food.item_amount);
        }
        pets[index] = GainPetExp(pets[index], exp);
        response.result = ServerApiResult.SUCCESS;
    }

    /// <summary>
    /// Mixes pets into one: each material pet gives its material_exp and a third of the experience it holds, one gold
    /// a point; with the last flag the result is only reckoned. A locked or taken pet is no material.
    /// </summary>
    void On(Session session, PetMixRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var pets = PetsOf(c).pets;
        var response = new PetMixResponse { result = ServerApiResult.FAILED };
        answers.Add(response);
        int index = pets.FindIndex(p => p.pet_uid == request.pet_uid);
        var uids = request.cost_pet_uidS ?? new long[0];
        if (index < 0 || uids.Length == 0) return;
        int exp = 0;
        foreach (var uid in uids)
        {
            int m = pets.FindIndex(p => p.pet_uid == uid);
            var element = m >= 0 ? PetOf(pets[m].pet_no) : null;
            if (m < 0 || m == index || element == null || pets[m].lock_flg || pets[m].taking_mode != 0) return;
            exp += element.material_exp + (pets[m].st_exp + Math.Max(0, PetLevelExp(element.exp_table_no, pets[m].st_lv))) / 3;
        }
        var mixed = GainPetExp(pets[index], exp);
        response.gain_exp = exp;
        response.cost_money = exp;
        response.after_lv = mixed.st_lv;
        if (request.calc_only)
        {
            response.result = ServerApiResult.SUCCESS;
            return;
        }
        if (!PayMoney(c, exp))
        {
            response.result = ServerApiResult.not_enough_money;
            return;
        }
        pets[index] = mixed;
        pets.RemoveAll(p => Array.IndexOf(uids, p.pet_uid) >= 0);
        response.result = ServerApiResult.SUCCESS;
    }

    /// <summary>
    /// Evolves a pet at its top level into the next rank's pet (PetsData.FindNextRankPet), at level 1, for the
    /// evolution's gold (SHORTAGE when the gold falls short).
    /// </summary>
    void On(Session session, PetEvolveRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var pets = PetsOf(c).pets;
        var response = new PetEvolveResponse { result = ServerApiResult.FAILED };
        answers.Add(response);
        int index = pets.FindIndex(p => p.pet_uid == request.pet_uid);
        var element = index >= 0 ? PetOf(pets[index].pet_no) : null;
        var next = element != null ? Table<PetsData>().FindNextRankPet(element) : null;
        if (next == null || pets[index].st_lv < element.max_lv) return;
        int cost;
        int.TryParse(element.evo_cost, out cost);
        if (!PayMoney(c, cost))
        {
            response.result = ServerApiResult.SHORTAGE;
            return;
        }
        var pet = pets[index];
        pet.pet_no = next.pet_no;
        pet.st_lv = 1;
        pet.st_exp = 0;
        pets[index] = pet;
        PetsOf(c).collected.Add(next.pet_no);
        response.result = ServerApiResult.UPDATE_SUCCESS;
    }

    /// <summary>Sells pets that are neither locked nor taken along, as long as one pet stays.</summary>
    void On(Session session, PetSellRequest request, List<ResponsePacket> answers)
    {
        var pets = PetsOf(session.character).pets;
        var uids = request.pet_uidS ?? new long[0];
        var response = new PetSellResponse { result = ServerApiResult.FAILED };
        answers.Add(response);
        var sold = pets.FindAll(p => Array.IndexOf(uids, p.pet_uid) >= 0);
        if (sold.Count == 0 || sold.Count != uids.Length || sold.Count >= pets.Count || sold.Exists(p => p.lock_flg || p.taking_mode != 0)) return;
        pets.RemoveAll(p => Array.IndexOf(uids, p.pet_uid) >= 0);
        response.result = ServerApiResult.SUCCESS;
    }
}
