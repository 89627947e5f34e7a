// Stand-in for the game's server: weapon making and the recycle point. Making (CreatinRequest, mode
// NPC) turns a ClientRecipesData row's materials, found among the bag's stacks that the request names, and its gold into
// its products; the recycle point turns bag items into points (their sell price a piece), which it keeps for each
// character, and trades points for the items of RecycleShopData.
using System;
using System.Collections.Generic;
using System.Linq;
using Recycle;

partial class GameState
{
    /// <summary>Recycle points by character number.</summary>
    readonly Dictionary<int, int> recyclePoints = new Dictionary<int, int>();

    static bool IsWorn(Character c, long uid)
    {
        return c.equipUids.Contains(uid) || c.avatarUids.Contains(uid);
    }

    /// <summary>Making by a builder recipe: its materials (item and count) must stand among the named stacks (not worn),
    /// and its create_cost in gold; short, it fails and nothing is taken. The products are given at their max_num.</summary>
    CreationResponsePacket Make(Character c, CreatinRequest request)
    {
        var recipe = Table<ClientRecipesData>().find(request.gain_item_no);
        var response = new CreationResponsePacket { result = ServerApiResult.FAILED, recipe_no = request.gain_item_no };
        if (c == null || recipe == null || recipe.recipeType != ClientRecipesElement.RecipeType.BUILDER || recipe.createProductInfos.Count == 0) return response;
        var stacks = (request.arrayCostitemUid ?? new long[0]).Distinct().Where(uid => BagIndex(c, uid) >= 0 && !IsWorn(c, uid))
            .Select(uid => c.bag[BagIndex(c, uid)]).ToList();
        var materials = recipe.createMaterialInfos.Where(m => m.item_no != 0).ToList();
        if (materials.Any(m => stacks.Where(b => b.itemNo == m.item_no).Sum(b => b.itemCount) < m.need_count)) return response;
        if (!PayMoney(c, recipe.create_cost))
        {
            response.result = ServerApiResult.ERR_MONEY_NOT_ENOUGH;
            return response;
        }
        foreach (var m in materials) TakeFromStacks(c, stacks.Select(b => b.itemUniqueNo), m.item_no, m.need_count);
        foreach (var product in recipe.createProductInfos) AddItem(c, product.item_no, Math.Max(1, product.max_num));
        response.result = ServerApiResult.SUCCESS;
        response.item_no = recipe.createProductInfos[0].item_no;
        response.amount = Math.Max(1, recipe.createProductInfos[0].max_num);
        return response;
    }

    int RecyclePoints(Character c)
    {
        int point;
        return c != null && recyclePoints.TryGetValue(c.no, out point) ? point : 0;
    }

    void On(Session session, RecycleGetInfoRequestPacket request, List<ResponsePacket> answers)
    {
        answers.Add(new RecycleGetInfoResponsePacket { point = RecyclePoints(session.character) });
    }

    /// <summary>Converts bag items (not worn, no more than the stack holds, each stack once) into their sell price a
    /// piece in points; one item wrong, nothing is converted.</summary>
    void On(Session session, RecycleExchageItemForPointRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new RecycleExchageItemForPointResponsePacket { result = ServerApiResult.FAILED, point = RecyclePoints(c) };
        answers.Add(response);
        var items = request.changeItems ?? new ExchangeItemInfo[0];
        if (c == null || items.Length == 0 || items.Select(i => i.item_uid).Distinct().Count() != items.Length
            || items.Any(i => BagIndex(c, i.item_uid) < 0 || IsWorn(c, i.item_uid) || i.item_amount <= 0 || i.item_amount > c.bag[BagIndex(c, i.item_uid)].itemCount)) return;
        int gain = items.Sum(i => ItemOf(c.bag[BagIndex(c, i.item_uid)].itemNo).sellPrice * i.item_amount);
        foreach (var i in items) TakeFromBag(c, i.item_uid, i.item_amount);
        recyclePoints[c.no] = response.point + gain;
        response.result = ServerApiResult.SUCCESS;
        response.gain_point = gain;
        response.point = recyclePoints[c.no];
    }

    /// <summary>Trades points for tradeCount of a RecycleShopData row; more points than held are refused and kept.</summary>
    void On(Session session, RecycleExchagePointForItemRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new RecycleExchagePointForItemResponsePacket { result = ServerApiResult.FAILED, point = RecyclePoints(c) };
        answers.Add(response);
        var row = Table<RecycleShopData>().find(request.shopItemID);
        if (c == null || row == null || request.tradeCount == 0 || row.point * request.tradeCount > response.point) return;
        recyclePoints[c.no] = response.point - row.point * request.tradeCount;
        AddItem(c, row.item_no, row.item_count * request.tradeCount);
        response.result = ServerApiResult.SUCCESS;
        response.point = recyclePoints[c.no];
    }
}
