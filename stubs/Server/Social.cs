// Stand-in for the game's server: friends, mail, party and trade (jobs 7, 8, 9, 30). The characters seen
// nearby (the friend search) and the requests of these jobs (a character's profile is answered in Character.cs), each answered from the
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
        int stack = c.bag.FindIndex(b => b.itemUniqueNo == request.item_uid);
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
            var bag = c.bag[stack];
            itemNo = bag.itemNo;
            bag.itemCount -= request.item_count;
            if (bag.itemCount == 0) c.bag.RemoveAt(stack);
            else c.bag[stack] = bag;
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
        foreach (var id in request.arg0) if (DeleteMail(session.character, id) != ServerApiResult.SUCCESS) result = ServerApiResult.NOT_FOUND;
        answers.Add(new DeleteSendFriendMailResponsePacket { Result = result });
    }

    void On(Session session, DeleteSendGuildMailRequestPacket request, List<ResponsePacket> answers)
    {
        var result = ServerApiResult.SUCCESS;
        foreach (var id in request.arg0) if (DeleteMail(session.character, id) != ServerApiResult.SUCCESS) result = ServerApiResult.NOT_FOUND;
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
}
