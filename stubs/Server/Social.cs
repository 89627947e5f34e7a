// Stand-in for the game's server: friends, mail, party and trade. The characters seen
// nearby (the friend search) and the requests of these (a character's profile is answered in Character.cs), each answered from the
// run's state (GameState.cs keeps the characters, their friends, mails and parties).
// Mail: a mail to a character lands among its friend mails (FRIEND), with the item attached taken from the
// sender's bag, and the sender keeps a copy among its sent mails (SEND_FRIEND); a guild mail goes to every
// other member (GUILD) and the sender keeps a copy (GUILD_SEND); the server's own notices (GIFT) start with a
// greeting to each new character. A connected addressee is told at once (the client's notify_*_recieve
// commands). The client takes a mail as sent on MT_ITEM_MASTER_DELETE, the answer of a post that went out.
// Party: an invited character is prompted and answers later; on yes it joins the inviter's party (a new one that
// the inviter leads when there is none); members leave and are expelled with the client's party notices, and a
// party of one ends. A leader may recruit (a party of one is made for it), which lists its party to all channels;
// a character joins a recruiting party by its leader's seat and password, or the first one open to it.
// Stalls: an item of the bag is put up for sale at a unit price (with a password, if given) for ListingHours;
// the owner lists its own and takes back what is left (the client's True), others buy with the password.
using System;
using System.Collections.Generic;

partial class GameState
{
    /// <summary>The answer of a mail that went out (MailMakeWindow, MailMakeWindow2 check for it).</summary>
    const ServerApiResult MailSent = ServerApiResult.MT_ITEM_MASTER_DELETE;

    /// <summary>The server's name as the sender of its notices.</summary>
    public const string NoticeSender = "GM";

    /// <summary>The greeting notice a new character finds among its notices.</summary>
    public Mail Greeting(Character c)
    {
        return new Mail
        {
            no = nextMailNo++, group = MailGroup.GIFT, senderName = NoticeSender, title = "Welcome",
            message = "Welcome, " + c.name + ". Friends, mail and parties are in the menu.", created = DateTime.Now,
        };
    }

    /// <summary>Puts a mail in c's mailbox and tells c's connection, when there is one, with the notice command.</summary>
    void Deliver(Character c, Mail mail, string notice)
    {
        c.mails.Add(mail);
        Notify(c.no, notice, string.Empty);
    }

    /// <summary>
    /// Sends a mail from c to character tgt_no, with item_count of the bag stack item_uid attached
    /// (taken from c's bag); c keeps a copy among its sent mails.
    /// </summary>
    void On(Session session, MailPostRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new MailPostResponse();
        answers.Add(response);
        var target = FindCharacter(request.tgt_no);
        int stack = BagIndex(c, request.item_uid);
        if (target == null || target == c)
        {
            response.result = ServerApiResult.NOT_FOUND;
            return;
        }
        if (request.item_count > 0 && (stack < 0 || c.bag[stack].itemCount < request.item_count))
        {
            response.result = ServerApiResult.not_enough_item;
            return;
        }
        int itemNo = 0;
        if (request.item_count > 0)
        {
            itemNo = c.bag[stack].itemNo;
            TakeFrom(c.bag, stack, request.item_count);
        }
        var mail = new Mail
        {
            no = nextMailNo++, group = MailGroup.FRIEND, senderNo = c.no, senderName = c.name, title = request.title, message = request.message,
            itemNo = itemNo, itemCount = Math.Max(0, request.item_count), created = DateTime.Now,
        };
        Deliver(target, mail, "notify_mail_recieve");
        c.mails.Add(new Mail
        {
            no = nextMailNo++, group = MailGroup.SEND_FRIEND, senderNo = target.no, senderName = target.name, title = mail.title, message = mail.message,
            created = mail.created, isRead = true,
        });
        response.result = MailSent;
    }

    /// <summary>A mail to every other member of c's guild; c keeps a copy among its sent guild mails.</summary>
    void On(Session session, GuildAllMailRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new GuilAllMailResponsePacket();
        answers.Add(response);
        Guild guild;
        if (!guilds.TryGetValue(c.guildNo, out guild))
        {
            response.result = ServerApiResult.NOT_FOUND;
            return;
        }
        var created = DateTime.Now;
        foreach (var memberNo in guild.memberNos)
        {
            var member = FindCharacter(memberNo);
            if (member == null || member == c) continue;
            Deliver(member, new Mail { no = nextMailNo++, group = MailGroup.GUILD, senderNo = c.no, senderName = c.name, title = request.title, message = request.message, created = created },
                "notify_guild_mail_recieve");
        }
        c.mails.Add(new Mail { no = nextMailNo++, group = MailGroup.GUILD_SEND, senderNo = c.no, senderName = guild.name, title = request.title, message = request.message, created = created, isRead = true });
        response.result = MailSent;
    }

    void On(Session session, MailLoadRequest request, List<ResponsePacket> answers)
    {
        var response = new MailLoadResponse();
        response.infoS = MailInfos(session.character, request.group, 0, short.MaxValue).ToArray();
        answers.Add(response);
    }

    void On(Session session, FriendMailRequestPacket request, List<ResponsePacket> answers)
    {
        answers.Add(new FriendMailResponsePacket { MailInfos = MailInfos(session.character, MailGroup.FRIEND, request.startIndex, request.count) });
    }

    void On(Session session, FriendSendMailRequestPacket request, List<ResponsePacket> answers)
    {
        answers.Add(new FriendSendMailResponsePacket { MailInfos = MailInfos(session.character, MailGroup.SEND_FRIEND, request.startIndex, request.count) });
    }

    void On(Session session, GuildMailRequestPacket request, List<ResponsePacket> answers)
    {
        answers.Add(new GuildMailResponsePacket { MailInfos = MailInfos(session.character, MailGroup.GUILD, request.startIndex, request.count) });
    }

    void On(Session session, GuildSendMailRequestPacket request, List<ResponsePacket> answers)
    {
        answers.Add(new GuildSendMailResponsePacket { MailInfos = MailInfos(session.character, MailGroup.GUILD_SEND, request.startIndex, request.count) });
    }

    /// <summary>count mails of group from startIndex, newest first, as the client's MailInfo.</summary>
    List<MailInfo> MailInfos(Character c, MailGroup group, int startIndex, int count)
    {
        var infos = new List<MailInfo>();
        if (c == null) return infos;
        var found = c.mails.FindAll(m => m.group == group);
        found.Reverse();
        for (int i = Math.Max(0, startIndex); i < found.Count && infos.Count < count; i++)
        {
            var m = found[i];
            infos.Add(new MailInfo
            {
                mail_no = m.no, group = m.group, player_no = m.senderNo, player_name = m.senderName, title = m.title, messsage = m.message,
                appended_item_no = m.itemNo, appended_item_count = m.itemCount, is_already_read = m.isRead, protected_flg = m.isProtected, create_time = m.created,
            });
        }
        return infos;
    }

    /// <summary>Marks a mail read or protected.</summary>
    void On(Session session, MailModifyRequest request, List<ResponsePacket> answers)
    {
        var response = new MailModifyResponse();
        answers.Add(response);
        var mail = session.character.mails.Find(m => m.no == request.id);
        if (mail == null)
        {
            response.result = ServerApiResult.NOT_FOUND;
            return;
        }
        if (request.protected_flg.HasValue) mail.isProtected = request.protected_flg.Value;
        if (request.already_flg.HasValue) mail.isRead = request.already_flg.Value;
        response.result = ServerApiResult.SUCCESS;
    }

    /// <summary>Moves amount (0: all) of the attached item into the bag.</summary>
    void On(Session session, MailGainItemRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new MailGainItemResponse();
        answers.Add(response);
        var mail = c.mails.Find(m => m.no == request.id);
        if (mail == null || mail.itemCount <= 0)
        {
            response.result = ServerApiResult.NOT_FOUND;
            return;
        }
        int amount = request.amount > 0 ? Math.Min(request.amount, mail.itemCount) : mail.itemCount;
        AddItem(c, mail.itemNo, amount);
        mail.itemCount -= amount;
        mail.isRead = true;
        response.result = ServerApiResult.SUCCESS;
    }

    /// <summary>Deletes a mail that is neither protected nor still carrying an item.</summary>
    ServerApiResult DeleteMail(Character c, long no)
    {
        var mail = c.mails.Find(m => m.no == no);
        if (mail == null) return ServerApiResult.NOT_FOUND;
        if (mail.isProtected || mail.itemCount > 0) return ServerApiResult.FAILED;
        c.mails.Remove(mail);
        return ServerApiResult.SUCCESS;
    }

    void On(Session session, MailDeleteRequest request, List<ResponsePacket> answers)
    {
        answers.Add(new MailDeleteResponse { result = DeleteMail(session.character, request.id) });
    }

    void On(Session session, DeleteSendFriendMailRequestPacket request, List<ResponsePacket> answers)
    {
        var result = ServerApiResult.SUCCESS;
        foreach (var id in request.ids) if (DeleteMail(session.character, id) != ServerApiResult.SUCCESS) result = ServerApiResult.NOT_FOUND;
        answers.Add(new DeleteSendFriendMailResponsePacket { Result = result });
    }

    void On(Session session, DeleteSendGuildMailRequestPacket request, List<ResponsePacket> answers)
    {
        var result = ServerApiResult.SUCCESS;
        foreach (var id in request.ids) if (DeleteMail(session.character, id) != ServerApiResult.SUCCESS) result = ServerApiResult.NOT_FOUND;
        answers.Add(new DeleteSendGuildMailResponsePacket { Result = result });
    }
    /// <summary>The characters in sight: the others standing in the asker's field and channel.</summary>
    void On(Session session, NearCharacterInfoRequest request, List<ResponsePacket> answers)
    {
        var response = new NearCharacterInfoResponse();
        var near = new List<NearCharacterInfoResponse.NearCharacterInfo>();
        foreach (var other in Neighbours(session))
        {
            // a character seen once, and not the asker's own (the client may hold an older connection of it)
            var c = other.character;
            if (c == session.character || near.Exists(n => n.player_no == c.no)) continue;
            near.Add(new NearCharacterInfoResponse.NearCharacterInfo { player_no = c.no, name = c.name, level = c.level, job_no = c.jobNo, seat_no = other.seatNo });
        }
        response.infoS = near.ToArray();
        answers.Add(response);
    }

    /// <summary>The recruitment of a party, by the party's number.</summary>
    readonly Dictionary<long, PartyAcceptInfo> recruits = new Dictionary<long, PartyAcceptInfo>();

    /// <summary>Invites a connected character without a party; it is prompted and answers later.</summary>
    void On(Session session, PartyInviteAskRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var target = FindCharacter(request.charactor_no);
        var targetSession = SessionOf(request.charactor_no);
        Party party;
        bool full = parties.TryGetValue(c.partyId, out party) && party.memberNos.Count >= PartyMax;
        ServerApiResult refusal = ServerApiResult.SUCCESS;
        if (target == null || target == c || targetSession == null) refusal = ServerApiResult.NOT_FOUND;
        else if (target.partyId != 0) refusal = ServerApiResult.CE_CHARACTER_IS_ALREADY_AFFILIATED_PARTY;
        else if (full) refusal = ServerApiResult.CE_PARTY_FULL;
        if (refusal != ServerApiResult.SUCCESS)
        {
            answers.Add(new PartyInviteAskRespons { charactor_no = request.charactor_no, result = refusal });
            return;
        }
        if (!target.partyInviterNos.Contains(c.no)) target.partyInviterNos.Add(c.no);
        targetSession.Push(new PartyInvitePromptRespons { charactor_no = c.no, charactor_name = c.name, message = request.message, party_no = c.partyId });
    }

    /// <summary>The invited character answers; on yes it joins (the inviter's party, or a new one it leads).</summary>
    void On(Session session, PartyInviteAnswerRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new PartyInviteAnswerRespons();
        answers.Add(response);
        var inviter = FindCharacter(request.charactor_no);
        if (inviter == null || !c.partyInviterNos.Remove(inviter.no))
        {
            response.result = ServerApiResult.NOT_FOUND;
            return;
        }
        if (request.answer)
        {
            Party party;
            if (!parties.TryGetValue(inviter.partyId, out party)) party = NewParty(inviter);
            if (party.memberNos.Count >= PartyMax || c.partyId != 0)
            {
                response.result = ServerApiResult.CE_PARTY_FULL;
                return;
            }
            Join(party, c);
        }
        var inviterSession = SessionOf(inviter.no);
        if (inviterSession != null) inviterSession.Push(new PartyInviteAskRespons { charactor_no = c.no, result = ServerApiResult.SUCCESS, userResult = request.answer });
        response.result = ServerApiResult.SUCCESS;
    }

    Party NewParty(Character leader)
    {
        var party = new Party { id = nextPartyId++, leaderNo = leader.no };
        party.memberNos.Add(leader.no);
        parties.Add(party.id, party);
        leader.partyId = party.id;
        return party;
    }

    /// <summary>c joins the party; every member is told.</summary>
    void Join(Party party, Character c)
    {
        party.memberNos.Add(c.no);
        c.partyId = party.id;
        foreach (var no in party.memberNos) Notify(no, "notify_party_join", c.name);
    }

    PartyMemberInfo PartyMember(Character m)
    {
        var session = SessionOf(m.no);
        return new PartyMemberInfo
        {
            playerNo = m.no, name = m.name, lv = m.level, jobNo = m.jobNo, logined = session != null, login_channel = m.channelNo.ToString(),
            hpRate = 1f, mpRate = 1f, seatNo = session != null ? session.seatNo : default(SeatNo),
        };
    }

    List<PartyMemberInfo> PartyMembers(Party party)
    {
        var members = new List<PartyMemberInfo>();
        foreach (var no in party.memberNos)
        {
            var m = FindCharacter(no);
            if (m != null) members.Add(PartyMember(m));
        }
        return members;
    }

    void On(Session session, PartyInfoRequest request, List<ResponsePacket> answers)
    {
        var response = new PartyInfoResponse();
        Party party;
        if (parties.TryGetValue(session.character.partyId, out party))
        {
            response.party_id = party.id;
            response.leaderInfo = PartyMember(FindCharacter(party.leaderNo));
            response.memberInfoS = PartyMembers(party).ToArray();
        }
        else response.memberInfoS = new PartyMemberInfo[0];
        answers.Add(response);
    }

    void On(Session session, PartyGetInfoFromPartyNoRequest request, List<ResponsePacket> answers)
    {
        var response = new PartyInfoFromPartyNoResponse { MemberInfos = new List<PartyInfoFromPartyNoResponse.MemberInfo>() };
        Party party;
        if (parties.TryGetValue(request.party_no, out party))
        {
            foreach (var m in PartyMembers(party)) response.MemberInfos.Add(new PartyInfoFromPartyNoResponse.MemberInfo { info = m });
            response.Result = ServerApiResult.SUCCESS;
        }
        else response.Result = ServerApiResult.NOT_FOUND;
        answers.Add(response);
    }

    void On(Session session, PartyLeaveRequest request, List<ResponsePacket> answers)
    {
        PartyRemove(session.character, "notify_party_leave");
    }

    /// <summary>The leader expels a member; a character that names itself leaves.</summary>
    void On(Session session, PartyExpelRequest request, List<ResponsePacket> answers)
    {
        Party party;
        var target = FindCharacter(request.tgt_playerNo);
        if (target == session.character) PartyRemove(target, "notify_party_leave");
        else if (target != null && parties.TryGetValue(session.character.partyId, out party) && party.leaderNo == session.character.no && target.partyId == party.id)
        {
            PartyRemove(target, "notify_party_expel");
        }
    }

    /// <summary>target leaves (or is expelled from) its party; the lead passes on, a party of one ends.</summary>
    void PartyRemove(Character target, string command)
    {
        Party party;
        if (!parties.TryGetValue(target.partyId, out party)) return;
        party.memberNos.Remove(target.no);
        target.partyId = 0;
        Notify(target.no, command, target.name);
        foreach (var no in party.memberNos) Notify(no, "notify_party_leave", target.name);
        if (party.leaderNo == target.no && party.memberNos.Count > 0) party.leaderNo = party.memberNos[0];
        if (party.memberNos.Count <= 1) EndParty(party);
    }

    void EndParty(Party party)
    {
        foreach (var no in party.memberNos)
        {
            var m = FindCharacter(no);
            if (m != null) m.partyId = 0;
        }
        parties.Remove(party.id);
        recruits.Remove(party.id);
    }

    /// <summary>The leader starts (a party of one is made for one without a party) or stops recruiting.</summary>
    void On(Session session, PartyChangeAcceptAllChannelRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        Party party;
        bool has = parties.TryGetValue(c.partyId, out party);
        if (has && party.leaderNo != c.no) return;
        if (!request.recruit)
        {
            if (!has) return;
            recruits.Remove(party.id);
            if (party.memberNos.Count <= 1) EndParty(party);
            return;
        }
        if (!has) party = NewParty(c);
        recruits[party.id] = new PartyAcceptInfo
        {
            amount = request.amount, minLv = request.minLv, maxLv = request.maxLv, comment = request.sendComment ?? string.Empty,
            password = request.pass ?? request.password ?? string.Empty, minInspection = request.minInspection, maxInspection = request.maxInspection,
        };
    }

    /// <summary>The recruitment of party, as the client reads it: the leader's seat, name and channel.</summary>
    PartyAcceptInfo RecruitOf(Party party)
    {
        var info = recruits[party.id];
        var leader = FindCharacter(party.leaderNo);
        var leaderSession = SessionOf(leader.no);
        info.leader_no = leader.no;
        info.leader_name = leader.name;
        info.channel_no = leader.channelNo;
        info.seatNo = leaderSession != null ? leaderSession.seatNo : default(SeatNo);
        return info;
    }

    /// <summary>The recruiting parties whose leader is connected.</summary>
    List<Party> Recruiting()
    {
        var list = new List<Party>();
        foreach (var id in recruits.Keys)
        {
            Party party;
            if (parties.TryGetValue(id, out party) && SessionOf(party.leaderNo) != null) list.Add(party);
        }
        return list;
    }

    void On(Session session, PartyListAcceptAllChannelRequest request, List<ResponsePacket> answers)
    {
        answers.Add(new PartyListAcceptAllChannelResponse { infoS = Recruiting().ConvertAll(RecruitOf).ToArray() });
    }

    void On(Session session, PartyInfoByCharacterRequest request, List<ResponsePacket> answers)
    {
        var response = new PartyInfoByCharacterResponse();
        var c = FindCharacter(request.characterNumber);
        Party party;
        if (c != null && parties.TryGetValue(c.partyId, out party) && recruits.ContainsKey(party.id))
        {
            response.count = 1;
            response.info = RecruitOf(party);
        }
        answers.Add(response);
    }

    /// <summary>Why c may not join the recruiting party (SUCCESS: it may): in a party, a full party, a level outside the range.</summary>
    ServerApiResult JoinRefusal(Character c, Party party)
    {
        var info = recruits[party.id];
        if (c.partyId != 0) return ServerApiResult.CE_CHARACTER_IS_ALREADY_AFFILIATED_PARTY;
        if (party.memberNos.Count >= Math.Min(PartyMax, info.amount + 1)) return ServerApiResult.CE_PARTY_FULL;
        if (c.level < info.minLv || (info.maxLv > 0 && c.level > info.maxLv)) return ServerApiResult.FAILED;
        return ServerApiResult.SUCCESS;
    }

    /// <summary>Joins the party that the character of seat recruits, with its password (0: joined).</summary>
    void On(Session session, PartyTakeupRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new PartyTakeupResponse();
        answers.Add(response);
        var party = Recruiting().Find(p => RecruitOf(p).seatNo == request.seatNo);
        var refusal = party == null ? ServerApiResult.NOT_FOUND
            : recruits[party.id].password != (request.password ?? string.Empty) ? ServerApiResult.FAILED : JoinRefusal(c, party);
        response.result = (int)refusal;
        if (refusal == ServerApiResult.SUCCESS) Join(party, c);
    }

    /// <summary>Joins the first recruiting party without a password that the character may join.</summary>
    void On(Session session, PartyApplyAutoRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new PartyApplyAutoResponse { Result = ServerApiResult.SERVER_API_RESULT_NOT_HAVE_DATA };
        answers.Add(response);
        if (c.partyId != 0)
        {
            response.Result = ServerApiResult.CE_CHARACTER_IS_ALREADY_AFFILIATED_PARTY;
            return;
        }
        foreach (var party in Recruiting())
        {
            if (recruits[party.id].password != string.Empty) continue;
            response.Result = JoinRefusal(c, party);
            if (response.Result != ServerApiResult.SUCCESS) continue;
            Join(party, c);
            return;
        }
    }

    /// <summary>How long a stall's item stays up for sale.</summary>
    public const int ListingHours = 72;

    public class Listing
    {
        public AuctionDisplayNo no;
        public int ownerNo, itemNo, firstCount, count, unitPrice;
        public string password = string.Empty;
        public DateTime ends;
    }

    readonly List<Listing> listings = new List<Listing>();
    int nextListingNo = 1;

    /// <summary>Puts amount of the bag stack item_uid up for sale.</summary>
    void On(Session session, AuctionUploadRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new AuctionUploadRespons { result = ServerApiResult.not_enough_item };
        answers.Add(response);
        int stack = BagIndex(c, request.item_uid);
        if (stack < 0 || request.amount <= 0 || c.bag[stack].itemCount < request.amount) return;
        var bag = c.bag[stack];
        TakeFrom(c.bag, stack, request.amount);
        listings.Add(new Listing
        {
            no = (AuctionDisplayNo)nextListingNo++, ownerNo = c.no, itemNo = bag.itemNo, firstCount = request.amount, count = request.amount,
            unitPrice = request.unitprice, password = request.password ?? string.Empty, ends = DateTime.Now.AddHours(ListingHours),
        });
        response.result = ServerApiResult.SUCCESS;
    }

    /// <summary>The asker's own stall items (the request without a search), or the others' items on sale.</summary>
    void On(Session session, AuctionDisplayListRequest request, List<ResponsePacket> answers)
    {
        bool own = request.recnt_count == 0 && request.limit == 0 && (request.item_noS == null || request.item_noS.Length == 0);
        var found = listings.FindAll(l => own ? l.ownerNo == session.character.no : l.ownerNo != session.character.no && l.count > 0 && l.ends > DateTime.Now);
        answers.Add(new AuctionDisplayListRespons
        {
            infoS = found.ConvertAll(l => new AuctionDisplayInfo
            {
                display_no = l.no, item_no = l.itemNo, first_item_count = l.firstCount, current_item_count = l.count,
                rest_hour = Math.Max(0, (int)Math.Ceiling((l.ends - DateTime.Now).TotalHours)),
            }).ToArray(),
        });
    }

    /// <summary>amount below 0: the owner takes back what is left; else a buyer buys amount with the password.</summary>
    void On(Session session, AuctionDownloadRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new AuctionDownloadRespons { result = ServerApiResult.NotFoundUserDataError };
        answers.Add(response);
        var listing = listings.Find(l => l.no == request.auction_display_no);
        if (listing == null) return;
        if (request.amount < 0)
        {
            if (listing.ownerNo != c.no) return;
            if (listing.count > 0) AddItem(c, listing.itemNo, listing.count);
            listings.Remove(listing);
            response.result = ServerApiResult.True;
            return;
        }
        if (listing.password != (request.password ?? string.Empty)) response.result = ServerApiResult.FAILED;
        else if (request.amount == 0 || request.amount > listing.count || listing.ends <= DateTime.Now) response.result = ServerApiResult.not_enough_item;
        else if (c.money < request.amount * listing.unitPrice) response.result = ServerApiResult.not_enough_money;
        else
        {
            int price = request.amount * listing.unitPrice;
            c.money -= price;
            var owner = FindCharacter(listing.ownerNo);
            if (owner != null) owner.money += price;
            AddItem(c, listing.itemNo, request.amount);
            listing.count -= request.amount;
            response.result = ServerApiResult.SUCCESS;
        }
    }
}
