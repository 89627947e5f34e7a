/*
 * Drives the mail menu by tapping UI paths while other players, from Social.Nearby or OtherPlayer,
 * send and fetch mail through request packets. Results are checked on screen, in the shared game
 * state and in those players' replies. Count and Mails read a character's bag and mail list
 * through Social.Read, and Join edits the guild state directly. Each test enters the field first,
 * and a player made in a using block is disposed when its test ends.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Mail. From the main menu's mail list a mail is written to a friend with an item of the bag attached;
// a mail with an item that a friend sends raises the mail icon, is listed, read, its item taken into the bag and
// the mail deleted; the server's notice is read; a guild mail goes to the other members.
public class MailTests
{
    /// <summary>
    /// Prefix of the paths the mail windows sit under.
    /// </summary>
    const string Root = "UI Root (2D)/";
    /// <summary>
    /// Item numbers of the ribbon and potion; the screen names them Gift Ribbon and Potion.
    /// </summary>
    const int Ribbon = 90001, Potion = 3001;

    [Fact]
    public void MailWithAnItemGoesToAFriendAndOneComingBackIsReceivedIntoTheBagAndDeleted()
    {
        GameStart.ToField("Maeve");
        using (var rurik = Social.Nearby("Rurik"))
        {
            Social.BeFriends(rurik);
            // Needed before attaching: level 10 opens attachments.
            CanAttach();
            CommonApi.CheatGetItem(Ribbon, 3);
            // Counts the bag in the game state, not on screen.
            GameStart.Until(() => Count(Social.Me, Ribbon) == 3, 300, "ribbons in the bag");

            Social.OpenMenu("OnMail");
            GameStart.Until(() => GameStart.Screen().Contains("No mail"), 300, "no mail yet");
            GameStart.Tap(Root + "MailMenuWindow/MakeButton");
            GameStart.Tap(Root + "MailMakeWindow/AddressInput");
            GameStart.Tap(Root + "MailAddressSelectWindow/m_ScrollBarPanel/m_BarRoot/FriendAddressBar");
            GameStart.Tap(Root + "MailMakeWindow/AttachItem");
            GameStart.Until(() => GameStart.Screen().Contains("Gift Ribbon"), 300, "the bag");
            GameStart.Tap(Root + "AttachItemSelectDetailWindow/AttachButton");
            GameStart.Tap(Root + "MailMakeWindow/SubjectInput");
            Assert.True(EngineLoop.TypeText("Ribbons"));
            // The make window shows name and count as Gift Ribbonx3, so all three are attached.
            Assert.Contains("Gift Ribbonx3", GameStart.Screen());
            GameStart.Tap(Root + "MailMakeWindow/TransmissionButton");
            GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => GameStart.Screen().Contains("The mail was sent."), 300, "sent");
            // The attached ribbons leave the sender's bag when the mail is sent.
            Assert.Equal(0, Count(Social.Me, Ribbon));
            // Rurik must first get the receive notice; then his listing holds exactly this mail.
            rurik.Receive<CommandPacket>(c => c.command == "notify_mail_recieve");
            var got = rurik.Exchange<FriendMailResponsePacket>(new FriendMailRequestPacket(0, 10)).MailInfos.Single();
            Assert.Equal(("Ribbons", "Maeve", Ribbon, 3), (got.title, got.player_name, got.appended_item_no, got.appended_item_count));
            GameStart.Tap(Root + "OkWindow/Button");

            // Rurik cheats two potions, finds their bag entry's unique number and posts both to
            // Maeve as a player mail.
            rurik.Send(new CommandRequestPacket("cheatItem", Potion + " 2", true));
            var bag = rurik.Exchange<InventoryListResponsePacket>(new InventoryListRequestPacket()).inBag.Single(b => b.itemNo == Potion);
            rurik.Exchange<MailPostResponse>(new MailPostRequest(MailGroup.PLAYER, Social.Me, "Potions", "for you", bag.itemUniqueNo, 2));
            GameStart.Until(() => MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.Mail), 300, "mail icon");
            Social.OpenMenu("OnMail");
            GameStart.Until(() => GameStart.Screen().Contains("From: Rurik") && GameStart.Screen().Contains("Subject: Potions"), 300, "listed");
            // Opening the list clears the mail icon.
            Assert.False(MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.Mail));
            GameStart.Tap(Root + "MailMenuWindow/m_ScrollBarPanel/m_BarRoot/MailListBar0");
            GameStart.Until(() => GameStart.Screen().Contains("Potionx2") && GameStart.Screen().Contains("for you"), 300, "read");
            GameStart.Tap(Root + "FriendAttachMailWindow/ReceiptButton");
            GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => GameStart.Screen().Contains("The item is in the bag."), 300, "received");
            // Receiving puts both potions in Maeve's bag.
            Assert.Equal(2, Count(Social.Me, Potion));
            GameStart.Tap(Root + "OkWindow/Button");
            // Opens the same mail again, now in the plain mail window, to delete it.
            GameStart.Tap(Root + "MailMenuWindow/m_ScrollBarPanel/m_BarRoot/MailListBar0");
            GameStart.Tap(Root + "FriendMailWindow/DeleteButton");
            GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => GameStart.Screen().Contains("The mail was deleted."), 300, "deleted");
            GameStart.Tap(Root + "OkWindow/Button");
            // With the one mail gone, the list shows No mail again.
            GameStart.Until(() => GameStart.Screen().Contains("No mail"), 300, "no mail left");
        }
    }

    [Fact]
    public void MailIsNotSentWithoutAnAddressAndBelowLevelTenNoItemCanBeAttached()
    {
        GameStart.ToField("Minna");
        Social.OpenMenu("OnMail");
        GameStart.Tap(Root + "MailMenuWindow/MakeButton");
        // A fresh character is below level 10, so the make window states the lock.
        GameStart.Until(() => GameStart.Screen().Contains("Items can be attached from level 10."), 300, "attachment locked");
        GameStart.Tap(Root + "MailMakeWindow/AttachItem");
        EngineLoop.Frames(30);
        // Tapping Attach does nothing: no bag window is active after 30 frames.
        Assert.Null(EngineLoop.FindActive(Root + "AttachItemSelectBagWindow"));
        GameStart.Tap(Root + "MailMakeWindow/TransmissionButton");
        GameStart.Until(() => GameStart.Screen().Contains("Choose who the mail goes to."), 300, "no address");
        // Without an address the send stops at the message; no confirm window opens.
        Assert.Null(EngineLoop.FindActive(Root + "YesNoWindow"));
    }

    [Fact]
    public void ReplyToAFriendsMailIsRefusedUntilTheFriendIsChosenAndThenReachesIt()
    {
        GameStart.ToField("Wendla");
        using (var yrsa = Social.Nearby("Yrsa"))
        {
            Social.BeFriends(yrsa);
            // A plain mail: item 0 with count 0.
            yrsa.Exchange<MailPostResponse>(new MailPostRequest(MailGroup.PLAYER, Social.Me, "Hi", "meet me", 0, 0));
            Social.OpenMenu("OnMail");
            GameStart.Until(() => GameStart.Screen().Contains("From: Yrsa"), 300, "listed");
            GameStart.Tap(Root + "MailMenuWindow/m_ScrollBarPanel/m_BarRoot/MailListBar0");
            GameStart.Tap(Root + "FriendMailWindow/ReplyButton");
            // Reply opens MailMakeWindow2 with no address, so sending at once is refused.
            GameStart.Tap(Root + "MailMakeWindow2/m_SendButton");
            GameStart.Until(() => GameStart.Screen().Contains("Choose who the mail goes to."), 300, "no friend chosen");
            GameStart.Tap(Root + "OkWindow/Button");
            GameStart.Tap(Root + "MailMakeWindow2/m_AddressLabel/m_AddressLabel");
            GameStart.Tap(Root + "MailAddressSelectWindow/m_ScrollBarPanel/m_BarRoot/FriendAddressBar");
            GameStart.Tap(Root + "MailMakeWindow2/m_SendButton");
            GameStart.Until(() => GameStart.Screen().Contains("The mail was sent."), 300, "sent");
            yrsa.Receive<CommandPacket>(c => c.command == "notify_mail_recieve");
            // Yrsa gets one mail from Wendla, titled Hi as the mail replied to.
            Assert.Equal(("Hi", "Wendla"), yrsa.Exchange<FriendMailResponsePacket>(new FriendMailRequestPacket(0, 10)).MailInfos.Select(m => (m.title, m.player_name)).Single());
        }
    }

    [Fact]
    public void TheServersGreetingIsAmongTheNoticesAndReadingItMarksItRead()
    {
        GameStart.ToField("Nelka");
        Social.OpenMenu("OnMail");
        GameStart.Tap(Root + "MailMenuWindow/NoticeButton");
        GameStart.Until(() => GameStart.Screen().Contains("From: GM") && GameStart.Screen().Contains("Subject: Welcome"), 300, "notice listed");
        GameStart.Tap(Root + "MailMenuWindow/m_ScrollBarPanel/m_BarRoot/MailListBar0");
        GameStart.Until(() => GameStart.Screen().Contains("Welcome, Nelka."), 300, "notice read");
        // The only mail Nelka holds in the game state turns isRead true after reading.
        GameStart.Until(() => (bool)GameStart.Field(Mails(Social.Me).Single(), "isRead"), 100, "marked read on the server");
        GameStart.Tap(Root + "NoticeMailWindow/CloseButton");
        GameStart.Until(() => EngineLoop.FindActive(Root + "MailMenuWindow/m_ScrollBarPanel") != null, 300, "back to the list");
    }

    [Fact]
    public void GuildMailGoesToTheOtherMembersAndOutsideAGuildIsNotSent()
    {
        GameStart.ToField("Orla");
        // Solvi is not made a friend; only the guild links them.
        using (var solvi = new OtherPlayer("Solvi"))
        {
            Social.OpenMenu("OnMail");
            GameStart.Tap(Root + "MailMenuWindow/GuildMailButton");
            GameStart.Tap(Root + "MailMakeWindow2/m_SendButton");
            GameStart.Until(() => GameStart.Screen().Contains("The mail could not be sent."), 300, "no guild");
            GameStart.Tap(Root + "OkWindow/Button");
            // No GUILD_SEND mail was stored for the refused send.
            Assert.Empty(Mails(Social.Me).Where(m => (MailGroup)GameStart.Field(m, "group") == MailGroup.GUILD_SEND));

            Assert.Equal(ServerApiResult.SUCCESS, solvi.Exchange<GuildCreateRespons>(new GuildCreateRequest("Orlas", 0)).result);
            // Orla is put into the guild Solvi created, read from Solvi's guildNo.
            Join(Social.Me, (int)GameStart.Field(Social.Character(solvi.CharacterNo), "guildNo"));
            Social.OpenMenu("OnMail");
            GameStart.Tap(Root + "MailMenuWindow/GuildMailButton");
            GameStart.Tap(Root + "MailMakeWindow2/m_SubjectInput");
            Assert.True(EngineLoop.TypeText("Meeting"));
            GameStart.Tap(Root + "MailMakeWindow2/m_SendButton");
            GameStart.Until(() => GameStart.Screen().Contains("The mail was sent."), 300, "sent");
            solvi.Receive<CommandPacket>(c => c.command == "notify_guild_mail_recieve");
            var got = solvi.Exchange<GuildMailResponsePacket>(new GuildMailRequestPacket(0, 10)).MailInfos.Single();
            Assert.Equal(("Meeting", "Orla"), (got.title, got.player_name));
            // The sender gets no GUILD copy of its own mail.
            Assert.DoesNotContain(Mails(Social.Me), m => (MailGroup)GameStart.Field(m, "group") == MailGroup.GUILD);
        }
    }

    /// <summary>Level 10, from which items can be attached; the field's start loads no shortcuts yet, so the
    /// game's shortcut data, which a sent item is looked up in, is made empty.</summary>
    static void CanAttach()
    {
        // Only the client's level is raised; the game state's character is not edited here.
        PlayerController.inst.playerStatus.level = 10;
        ShortCutManager.m_inst.myCharaShortcut = new Shortcut();
    }

    static int Count(int characterNo, int itemNo)
    {
        // Sums itemCount over all bag entries with that item number, so split stacks add up and a
        // missing item gives 0.
        return Social.Read(() => ((IEnumerable)GameStart.Field(Social.Character(characterNo), "bag")).Cast<object>()
            .Where(b => (int)GameStart.Field(b, "itemNo") == itemNo).Sum(b => (int)GameStart.Field(b, "itemCount")));
    }

    /// <summary>
    /// The character's mails copied out as an array through Social.Read.
    /// </summary>
    static object[] Mails(int characterNo) { return Social.Read(() => ((IEnumerable)GameStart.Field(Social.Character(characterNo), "mails")).Cast<object>().ToArray()); }

    /// <summary>The character joins the guild on the server (joining is the guild job's).</summary>
    static void Join(int characterNo, int guildNo)
    {
        var c = Social.Character(characterNo);
        // Sets guildNo by reflection and appends the character to memberNos; a second call appends
        // it again.
        c.GetType().GetField("guildNo").SetValue(c, guildNo);
        var guild = ((IDictionary)GameStart.Field(GameStart.State, "guilds"))[guildNo];
        ((System.Collections.Generic.List<int>)GameStart.Field(guild, "memberNos")).Add(characterNo);
    }

    [Fact]
    public void TheDetailWindowStillAttachesAfterItsDescriptionIsTapped()
    {
        GameStart.ToField("Quill");
        CanAttach();
        CommonApi.CheatGetItem(Ribbon, 3);
        GameStart.Until(() => GameStart.BagCount(Ribbon) == 3, 300, "ribbons in the bag");
        Social.OpenMenu("OnMail");
        GameStart.Tap(Root + "MailMenuWindow/MakeButton");
        GameStart.Tap(Root + "MailMakeWindow/AttachItem");
        GameStart.Until(() => GameStart.Screen().Contains("Gift Ribbon"), 300, "the bag");
        // Tapping the description panel first must not stop AttachButton from attaching all three
        // ribbons.
        GameStart.Tap(Root + "AttachItemSelectDetailWindow/m_ItemDescPanel");
        GameStart.Tap(Root + "AttachItemSelectDetailWindow/AttachButton");
        Assert.Contains("Gift Ribbonx3", GameStart.Screen());
    }
}
