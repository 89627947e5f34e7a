// Stand-in for the game's server: the trade board. An offer takes items from the bag (and gold) as it goes
// up: a first offer, open to all (or to limit_player_no), or the answer to another's offer (target_display_no), which
// is then paired with it. The list names the asker's own offers when the client sends no numbers (an empty array),
// the offers open to it (first offers of others, not yet answered nor refused) when it sends none (null), and
// the offers of the numbers it names otherwise; an offer's exchange_display_no is the offer paired with it. The
// exchange agrees a pair; the same number twice refuses an offer, which is paired with itself and so goes back to its
// owner's list; the download gives the asker the partner's side of an agreed pair, or else takes its own offer back
// (a refused one too), and the offer ends (an ended offer is still found by its number).
// Each listed offer names its owner. An item that trades only in a premium offer (tradeState 2: ItemData's isTrade 1 on
// an isTradeMaster item, GameState.AddItem) goes up with one premium ticket (ConstData's PREMIUM_TICKET_ITEM_NO) from
// the bag for each such item, by the tickets' unique numbers (pay_premium_uidS), and is flagged used_premium_flgS; an
// upload whose tickets don't match its premium items is refused. The tickets go with the offer to the partner, or
// back to the owner when it is taken back.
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
        public bool[] premium;
    }

    readonly List<TradeOffer> tradeOffers = new List<TradeOffer>();
    static int? PremiumTicketNo { get { return Table<ConstData>().GetIntValueTry(GameConstants.PREMIUM_TICKET_ITEM_NO); } }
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
        var premium = items.Select(i => c.bag.Find(b => b.itemUniqueNo == i.item_uid).tradeState == 2).ToArray();
        var tickets = request.pay_premium_uidS ?? new long[0];
        if (tickets.Length != premium.Count(p => p) || tickets.GroupBy(uid => uid).Any(t => !c.bag.Any(b => b.itemUniqueNo == t.Key && b.itemNo == PremiumTicketNo && b.itemCount >= t.Count()))) return;
        foreach (var i in items) TakeFromBag(c, i.item_uid, i.item_amount);
        foreach (var uid in tickets) TakeFromBag(c, uid, 1);
        c.money -= request.pay_money;
        var offer = new TradeOffer { no = nextTradeNo++, ownerNo = c.no, limitPlayerNo = request.limit_player_no, money = request.pay_money, items = items, premium = premium, isAnswer = target != null };
        if (target != null) { offer.pairNo = target.no; target.pairNo = offer.no; }
        tradeOffers.Add(offer);
        response.result = ServerApiResult.SUCCESS;
    }

    void On(Session session, TradeListRequest request, List<ResponsePacket> answers)
    {
        int me = session.character.no;
        var nos = request.option_display_noS;
        var found = nos == null ? tradeOffers.Where(o => !o.ended && o.ownerNo != me && !o.isAnswer && o.pairNo == 0 && (o.limitPlayerNo == 0 || o.limitPlayerNo == me))
            : nos.Length == 0 ? tradeOffers.Where(o => !o.ended && o.ownerNo == me)
            : tradeOffers.Where(o => nos.Contains(o.no));
        answers.Add(new TradeListResponse
        {
            infoS = found.Select(o => new TradeListResponse.TradeDisplayInfo
            {
                display_no = o.no, exchange_display_no = o.pairNo, itemS = o.items, money = o.money, used_premium_flgS = o.premium,
                owner_player_no = o.ownerNo, owner_name = FindCharacter(o.ownerNo).name,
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
        if (request.exchange_display_no == request.display_no)
        {
            if (offer.ownerNo != me && offer.pairNo == 0 && !offer.ended) offer.pairNo = offer.no;
            response.result = ServerApiResult.SUCCESS;
            return;
        }
        var partner = tradeOffers.Find(o => o.no == request.exchange_display_no);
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
        int tickets = gets.premium.Count(p => p);
        if (tickets > 0) AddItem(c, PremiumTicketNo.Value, tickets);
        c.money += gets.money;
        offer.ended = true;
        response.result = ServerApiResult.SUCCESS;
    }
}
