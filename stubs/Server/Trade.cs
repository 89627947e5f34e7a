// Stand-in for the game's server: the trade board (job 30). An offer takes items from the bag (and gold) as it goes
// up: a first offer, open to all (or to limit_player_no), or the answer to another's offer (target_display_no), which
// is then paired with it. The list names the asker's own offers when the client sends no numbers (an empty array),
// the offers open to it (first offers of others, not yet answered nor refused by it) when it sends none (null), and
// the offers of the numbers it names otherwise; an offer's exchange_display_no is the offer paired with it. The
// exchange agrees a pair (the same number twice refuses an offer); the download gives the asker the partner's side
// of an agreed pair, or else takes its own offer back, and the offer ends (an ended offer is still found by its number).
using System;
using System.Collections.Generic;
using System.Linq;

partial class GameState
{
    public class TradeOffer
    {
        public long no, pairNo;
        public int ownerNo, limitPlayerNo, money;
        public bool isAnswer, agreed, ended;
        public MinimumItemInfo[] items;
        public readonly List<int> refusedBy = new List<int>();
    }

    readonly List<TradeOffer> tradeOffers = new List<TradeOffer>();
    long nextTradeNo = 1;

    void On(Session session, TradeUploadRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new TradeUploadResponse { result = ServerApiResult.not_enough_item };
        answers.Add(response);
        var items = request.pay_itemS ?? new MinimumItemInfo[0];
        var target = request.target_display_no == 0 ? null : tradeOffers.Find(o => o.no == request.target_display_no && !o.ended && !o.isAnswer && o.pairNo == 0 && o.ownerNo != c.no);
        if (request.target_display_no != 0 && target == null) { response.result = ServerApiResult.NotFoundUserDataError; return; }
        if (items.Length == 0 && request.pay_money <= 0) return;
        if (items.Any(i => i.item_amount <= 0 || !c.bag.Any(b => b.itemUniqueNo == i.item_uid && b.itemNo == i.item_no && b.itemCount >= i.item_amount))) return;
        if (request.pay_money < 0 || c.money < request.pay_money) { response.result = ServerApiResult.not_enough_money; return; }
        foreach (var i in items) TakeFromBag(c, i.item_uid, i.item_amount);
        c.money -= request.pay_money;
        var offer = new TradeOffer { no = nextTradeNo++, ownerNo = c.no, limitPlayerNo = request.limit_player_no, money = request.pay_money, items = items, isAnswer = target != null };
        if (target != null) { offer.pairNo = target.no; target.pairNo = offer.no; }
        tradeOffers.Add(offer);
        response.result = ServerApiResult.SUCCESS;
    }

    void On(Session session, TradeListRequest request, List<ResponsePacket> answers)
    {
        int me = session.character.no;
        var nos = request.option_display_noS;
        var found = nos == null ? tradeOffers.Where(o => !o.ended && o.ownerNo != me && !o.isAnswer && o.pairNo == 0 && !o.refusedBy.Contains(me) && (o.limitPlayerNo == 0 || o.limitPlayerNo == me))
            : nos.Length == 0 ? tradeOffers.Where(o => !o.ended && o.ownerNo == me)
            : tradeOffers.Where(o => nos.Contains(o.no));
        answers.Add(new TradeListResponse
        {
            infoS = found.Select(o => new TradeListResponse.TradeDisplayInfo
            {
                display_no = o.no, exchange_display_no = o.pairNo, itemS = o.items, money = o.money, used_premium_flgS = new bool[o.items.Length],
            }).ToArray(),
        });
    }

    void On(Session session, TradeExchangeRequest request, List<ResponsePacket> answers)
    {
        int me = session.character.no;
        var response = new TradeExchangeResponse { result = ServerApiResult.NotFoundUserDataError };
        answers.Add(response);
        var offer = tradeOffers.Find(o => o.no == request.display_no);
        if (offer == null) return;
        if (request.arg1 == request.display_no)
        {
            if (offer.ownerNo != me) offer.refusedBy.Add(me);
            response.result = ServerApiResult.SUCCESS;
            return;
        }
        var partner = tradeOffers.Find(o => o.no == request.arg1);
        if (offer.ownerNo != me || offer.ended || partner == null || offer.pairNo != partner.no || partner.ended && !partner.agreed) return;
        offer.agreed = partner.agreed = true;
        response.result = ServerApiResult.SUCCESS;
    }

    void On(Session session, TradeDownloadRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new TradeDownloadResponse { result = ServerApiResult.NotFoundUserDataError };
        answers.Add(response);
        var offer = tradeOffers.Find(o => o.no == request.display_no && o.ownerNo == c.no && !o.ended);
        if (offer == null) return;
        var partner = tradeOffers.Find(o => o.no == offer.pairNo);
        var gets = offer.agreed && partner != null ? partner : offer;
        foreach (var i in gets.items) AddItem(c, i.item_no, i.item_amount);
        c.money += gets.money;
        offer.ended = true;
        response.result = ServerApiResult.SUCCESS;
    }
}
