/*
 * Runs party flows against other players from Social.Nearby, each an OtherPlayer on its own server
 * connection that sends raw packets while the test taps the game's windows. Each step waits on
 * screen text, on the chat, or on a packet the other player receives, so the server has acted
 * before the next check. Bar reads a member's name from the party window, and OpenParty waits
 * until the game's party list has the expected size before opening that window. The other players
 * are disposed at the end of each using block.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Party. A friend invited from its profile joins, the party's member bars show both, and the leader
// expels it; an invitation from another player comes through the Apply icon and the invited one leaves again;
// a recruiting party is listed and joined, the quick join needs one and no party and joins an open one, and a party
// recruited from the menu is found by another's quick join.
public class PartyTests
{
    /// <summary>
    /// Prefix of the windows under the 2D UI root; the YesNoDialog paths are found without it.
    /// </summary>
    const string Root = "UI Root (2D)/";

    [Fact]
    public void FriendInvitedFromItsProfileJoinsBothBarsShowThePartyAndTheLeaderExpelsIt()
    {
        GameStart.ToField("Pirkko");
        using (var quirin = Social.Nearby("Quirin"))
        {
            Social.BeFriends(quirin);
            Social.OpenMenu("OnFriend");
            GameStart.Tap(Root + "FriendMenuWindow/m_ScrollBarPanel/m_BarRoot/FriendBar");
            GameStart.Tap(Root + "FriendProfileWindow/ApplyButton");
            GameStart.Until(() => GameStart.Screen().Contains("Invite Quirin to the party."), 300, "invitation's message");
            GameStart.Tap(Root + "FriendInputWindow/OkButton");
            // The prompt carries the inviter's character number, which the answer sends back to
            // accept.
            var prompt = quirin.Receive<PartyInvitePromptRespons>();
            Assert.Equal("Pirkko", prompt.charactor_name);
            quirin.Exchange<PartyInviteAnswerRespons>(new PartyInviteAnswerRequest(prompt.charactor_no, true));
            // The join notice on Quirin's side shows the server took the answer before the game's
            // chat is checked.
            quirin.Receive<CommandPacket>(c => c.command == "notify_party_join");
            GameStart.Until(() => Social.ChatSays("Quirin joined the party."), 300, "joined");
            GameStart.Tap(Root + "OkWindow/Button");

            // Waits for two members, since the game only takes in the new member when it next
            // reads the party.
            OpenParty(2);
            Assert.Equal(Social.Me, PartyManager.inst.leaderCharaNo);
            GameStart.Until(() => Bar(1) == "Quirin", 300, "Quirin's bar");
            Assert.Equal("Pirkko", Bar(0));
            // A third bar exists and shows "(empty)", so the window lists free places beyond the
            // members.
            Assert.Equal("(empty)", Bar(2));
            // The server's own list gives the leader first, then the new member.
            var members = quirin.Exchange<PartyInfoResponse>(new PartyInfoRequest(true)).memberInfoS.Select(m => m.name);
            Assert.Equal(new[] { "Pirkko", "Quirin" }, members);

            // Bar 1 is Quirin's; the leader's menu for it expels with its Reject button.
            GameStart.Tap(Root + "PartyInfoWindow/m_ScrollBarPanel/m_BarRoot/PartyMemberInfoBar1");
            GameStart.Tap(Root + "PartyLeaderSelectWindow/RejectButton");
            GameStart.Until(() => GameStart.Screen().Contains("Expel Quirin from the party?"), 300, "question");
            GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
            quirin.Receive<CommandPacket>(c => c.command == "notify_party_expel");
            Assert.Empty(quirin.Exchange<PartyInfoResponse>(new PartyInfoRequest(true)).memberInfoS);
            // Pirkko's own character is left with a party id of zero after the expel.
            Assert.Equal(0L, (long)GameStart.Field(Social.Character(Social.Me), "partyId"));
        }
    }

    [Fact]
    public void InvitationComesThroughTheApplyIconItsYesJoinsAndLeavingEndsTheParty()
    {
        GameStart.ToField("Runa");
        using (var sindri = Social.Nearby("Sindri"))
        {
            // Sindri invites Runa by her character number, with a comment that the prompt shows.
            sindri.Send(new PartyInviteAskRequest(Social.Me, "join us"));
            GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_menuIconPanel/Apply");
            Social.UntilApplications("Party invitations: 1");
            GameStart.Tap(Root + "ApplyCheckWindow/m_ScrollBarPanel/m_BarRoot/FriendApplyPlayerBar");
            GameStart.Until(() => GameStart.Screen().Contains("Sindri invites you to a party.") && GameStart.Screen().Contains("join us"), 300, "prompt");
            GameStart.Until(() => GameStart.Screen().Contains("Members 0/4"), 300, "no party yet, of the data's size (ConstData's PartyMaxMember)");
            GameStart.Tap(Root + "PartyPromptWithMemberWindow/Yes");
            // userResult is read only after the Yes tap, so it carries Runa's answer.
            Assert.True(sindri.Receive<PartyInviteAskRespons>().userResult);
            GameStart.Until(() => GameStart.Screen().Contains("You joined the party."), 300, "joined");
            GameStart.Tap(Root + "OkWindow/Button");
            GameStart.Tap(Root + "ApplyCheckWindow/CloseButton");

            OpenParty(2);
            GameStart.Until(() => Bar(1) == "Runa", 300, "Runa's bar");
            // Sindri, who invited, leads the party.
            Assert.Equal(sindri.CharacterNo, PartyManager.inst.leaderCharaNo);
            GameStart.Tap(Root + "PartyInfoWindow/LeaveButton");
            GameStart.Tap("YesNoDialog/_yesButton");
            // The leave notice names the member who left.
            sindri.Receive<CommandPacket>(c => c.command == "notify_party_leave" && c.all_args == "Runa");
            GameStart.Until(() => EngineLoop.FindActive(Root + "PartyInfoWindow") == null, 300, "party windows closed");
            Assert.Empty(sindri.Exchange<PartyInfoResponse>(new PartyInfoRequest(true)).memberInfoS);
            // With no party left, the game holds no leader.
            Assert.False(PartyManager.inst.leaderInfo.HasValue);
        }
    }

    [Fact]
    public void RecruitingPartiesAreListedAndJoinedAndTheQuickJoinNeedsOneAndNoParty()
    {
        GameStart.ToField("Tove");
        Social.OpenMenu("OnPartyJoin");
        // Before anyone recruits, the quick join finds nothing.
        GameStart.Until(() => GameStart.Screen().Contains("No party is recruiting now."), 300, "quick join finds none");
        GameStart.Tap(Root + "OkWindow/Button");
        using (var ulla = Social.Nearby("Ulla"))
        using (var vidar = Social.Nearby("Vidar"))
        {
            // The two recruitings differ in name and in the sixth argument, which is empty for
            // Ulla's open party.
            vidar.Send(new PartyChangeAcceptAllChannelRequest(true, 3, 1, 99, "Secret hunt", "kiwi", 1, 99999, 0, new int[0]));
            ulla.Send(new PartyChangeAcceptAllChannelRequest(true, 3, 1, 99, "Open hunt", string.Empty, 1, 99999, 0, new int[0]));
            Social.OpenMenu("OnParty");
            GameStart.Tap(Root + "PartyMenuWindow/SearchButton");
            // the parties with a password are listed only when asked for
            GameStart.Until(() => GameStart.Screen().Contains("Open hunt"), 300, "the open party");
            Assert.DoesNotContain("Secret hunt", GameStart.Screen());
            // The one listed bar is Ulla's open party.
            GameStart.Tap(Root + "PartyMenuWindow/m_ScrollBarPanel/m_BarRoot/PartyRecruitingBar");
            GameStart.Tap(Root + "PartyJoinCheckWithMemberWindow/m_ApplyButton");
            GameStart.Tap("YesNoDialog/_yesButton");
            ulla.Receive<CommandPacket>(c => c.command == "notify_party_join" && c.all_args == "Tove");
            // The new member follows the leader in the server's list.
            Assert.Equal(new[] { "Ulla", "Tove" }, ulla.Exchange<PartyInfoResponse>(new PartyInfoRequest(true)).memberInfoS.Select(m => m.name));
            GameStart.Tap(Root + "OkWindow/Button");

            Social.OpenMenu("OnPartyJoin");
            // Tove is now in Ulla's party, so a second quick join is refused.
            GameStart.Until(() => GameStart.Screen().Contains("You are already in a party."), 300, "quick join in a party");
        }
    }

    [Fact]
    public void QuickJoinJoinsAnOpenRecruitingParty()
    {
        GameStart.ToField("Oddny");
        using (var pelle = Social.Nearby("Pelle"))
        {
            pelle.Send(new PartyChangeAcceptAllChannelRequest(true, 3, 1, 99, "Open hunt", string.Empty, 1, 99999, 0, new int[0]));
            // Waiting for a list answer after the send gives the server time to take the
            // recruiting before Oddny's quick join.
            pelle.Exchange<PartyListAcceptAllChannelResponse>(new PartyListAcceptAllChannelRequest());
            Social.OpenMenu("OnPartyJoin");
            GameStart.Until(() => GameStart.Screen().Contains("You joined the party."), 300, "quick join's confirmation");
            pelle.Receive<CommandPacket>(c => c.command == "notify_party_join" && c.all_args == "Oddny");
        }
    }

    [Fact]
    public void PartyRecruitedFromTheMenuIsFoundByTheQuickJoinOfAnother()
    {
        GameStart.ToField("Wenke");
        Social.OpenMenu("OnParty");
        GameStart.Tap(Root + "PartyMenuWindow/CreateButton");
        GameStart.Tap(Root + "PartyMenuWindow/m_CommentInput");
        // Types into the comment input focused by the tap above.
        Assert.True(EngineLoop.TypeText("Come along"));
        GameStart.Tap(Root + "PartyMenuWindow/RecruitButton");
        GameStart.Tap(Root + "PartyJoinCheckWindow/m_RecruitButton");
        GameStart.Until(() => EngineLoop.FindActive(Root + "PartyMenuWindow") == null, 300, "recruiting");
        using (var xaver = Social.Nearby("Xaver"))
        {
            // Single fails if Wenke's party is listed twice or not at all.
            var recruiting = xaver.Exchange<PartyListAcceptAllChannelResponse>(new PartyListAcceptAllChannelRequest()).infoS.Single(i => i.leader_no == Social.Me);
            Assert.Equal(("Come along", "Wenke"), (recruiting.comment, recruiting.leader_name));
            // The join shows in Wenke's chat as well as in Xaver's result.
            Assert.Equal(ServerApiResult.SUCCESS, xaver.Exchange<PartyApplyAutoResponse>(new PartyApplyAutoRequest()).Result);
            GameStart.Until(() => Social.ChatSays("Xaver joined the party."), 300, "joined");
        }
    }

    /// <summary>The name on a place's bar of the party window.</summary>
    static string Bar(int place)
    {
        // Bars are named by place from 0, and an inactive or missing bar gives null.
        var bar = EngineLoop.FindActive(Root + "PartyInfoWindow/m_ScrollBarPanel/m_BarRoot/PartyMemberInfoBar" + place);
        // The name comes from the bar's private label field, not from screen text.
        return bar == null ? null : ((UILabel)GameStart.Field(bar.GetComponent<PartyMemberInfoBar>(), "NameLabel")).text;
    }

    /// <summary>Opens the party menu once the game has read its party (it does every ten seconds).</summary>
    static void OpenParty(int members)
    {
        // Up to 6000 frames, so several of the game's ten-second party reads can pass.
        GameStart.Until(() => PartyManager.inst.memberInfoS.Length == members, 6000, "party read");
        Social.OpenMenu("OnParty");
        GameStart.Until(() => EngineLoop.FindActive(Root + "PartyInfoWindow") != null, 300, "the party window");
    }
}
