using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 7: friends. The friend list opens from the main menu; a player nearby is found, asked and accepts, and
// both lists hold each other until one removes the other; a request from another player comes in through the
// Apply menu icon; a notice goes to friends who are not logged in.
public class FriendTests
{
    const string Root = "UI Root (2D)/";

    [Fact]
    public void PlayerFoundNearbyIsAskedAcceptsAndIsInBothListsUntilRemoved()
    {
        GameStart.ToField("Alma");
        using (var gus = Social.Nearby("Gus"))
        {
            AskFirstNearby();
            Assert.Contains("Gus", GameStart.Screen());
            GameStart.Tap(Root + "FriendInputWindow/OkButton");
            var prompt = gus.Receive<FriendPromptRespons>();
            Assert.Equal("Alma", prompt.charactor_name);
            Assert.Equal(string.Empty, prompt.message); // the input's default text is sent as no message
            gus.Exchange<FriendAnswerRespons>(new FrinedAnswerRequest(prompt.charactor_no, true));
            GameStart.Until(() => Social.ChatSays("Gus is now your friend."), 300, "friend added");
            Assert.True(GameSystem.inst.friendDatas.IsFriend(gus.CharacterNo));
            Assert.Contains(gus.CharacterNo, Social.FriendNos(Social.Me));
            Assert.Contains(Social.Me, Social.FriendNos(gus.CharacterNo));
            GameStart.Tap(Root + "OkWindow/Button");

            Social.OpenMenu("OnFriend");
            GameStart.Until(() => GameStart.Screen().Contains("Friends:  1/"), 300, "one friend listed");
            GameStart.Tap(Root + "FriendMenuWindow/m_ScrollBarPanel/m_BarRoot/FriendBar");
            GameStart.Until(() => EngineLoop.FindActive(Root + "FriendProfileWindow") != null && GameStart.Screen().Contains("Gus"), 300, "Gus's profile");
            GameStart.Tap(Root + "FriendProfileWindow/RemoveButton");
            GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => GameStart.Screen().Contains("Gus is no longer your friend."), 300, "removed");
            Assert.Empty(Social.FriendNos(Social.Me));
            Assert.Empty(Social.FriendNos(gus.CharacterNo));
            Assert.False(GameSystem.inst.friendDatas.IsFriend(gus.CharacterNo));
        }
    }

    [Fact]
    public void RequestFromAnotherPlayerComesThroughTheApplyIconAndItsYesMakesBothFriends()
    {
        GameStart.ToField("Bree");
        using (var hugo = new OtherPlayer("Hugo"))
        {
            hugo.Send(new FrinedAskRequest(Social.Me, "hello"));
            GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_menuIconPanel/Apply");
            GameStart.Tap(Root + "ApplyCheckWindow/FriendApplyButton");
            GameStart.Until(() => GameStart.Screen().Contains("Friend requests: 1"), 300, "one request");
            GameStart.Tap(Root + "ApplyCheckWindow/m_ScrollBarPanel/m_BarRoot/FriendApplyPlayerBar");
            GameStart.Until(() => GameStart.Screen().Contains("Hugo asks to be friends.") && GameStart.Screen().Contains("hello"), 300, "the request");
            GameStart.Tap(Root + "FriendPromptWindow/Yes");
            var outcome = hugo.Receive<FriendAskRespons>();
            Assert.True(outcome.userResult);
            Assert.Contains(Social.Me, Social.FriendNos(hugo.CharacterNo));
            GameStart.Until(() => GameStart.Screen().Contains("Friend requests: 0"), 300, "request answered");
            Assert.False(MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.Apply) && FriendManager.m_inst.GetApplyList(FriendManager.ApplyKind.Friend).Count > 0);
        }
    }

    [Fact]
    public void DeclinedOrUnreachableRequestMakesNoFriend()
    {
        GameStart.ToField("Cleo");
        using (var ivo = Social.Nearby("Ivo"))
        {
            AskFirstNearby();
            GameStart.Tap(Root + "FriendInputWindow/OkButton");
            var prompt = ivo.Receive<FriendPromptRespons>();
            ivo.Exchange<FriendAnswerRespons>(new FrinedAnswerRequest(prompt.charactor_no, false));
            GameStart.Until(() => Social.ChatSays("Ivo declined to be friends."), 300, "declined");
            Assert.Empty(Social.FriendNos(Social.Me));
            GameStart.Tap(Root + "OkWindow/Button");

            AskFirstNearby();
            ivo.Dispose();
            GameStart.Tap(Root + "FriendInputWindow/OkButton");
            GameStart.Until(() => GameStart.Screen().Contains("The player can't be asked now."), 300, "unreachable");
            Assert.Empty(Social.FriendNos(Social.Me));
        }
    }

    [Fact]
    public void NoticeGoesToTheFriendsChosenAmongThoseNotLoggedInAndConfirmationKeepsTheChoice()
    {
        GameStart.ToField("Dina");
        int judeNo;
        using (var jude = new OtherPlayer("Jude"))
        {
            judeNo = jude.CharacterNo;
            Social.BeFriends(jude);
        }
        using (var kira = new OtherPlayer("Kira"))
        {
            Social.BeFriends(kira);
            Social.OpenMenu("OnFriend");
            GameStart.Tap(Root + "FriendMenuWindow/NotificationsButton");
            // only Jude, who is not logged in, can be notified
            GameStart.Until(() => GameStart.Screen().Contains("Jude"), 300, "Jude listed");
            Assert.DoesNotContain("Kira", GameStart.Screen());
        }
        GameStart.Tap(Root + "MainWindow/m_bar_manager/Bar0");
        GameStart.Tap(Root + "MainWindow/m_text_input");
        Assert.True(EngineLoop.TypeText("come back"));
        GameStart.Tap(Root + "MainWindow/m_send_button_label");
        GameStart.Until(() => GameStart.Screen().Contains("Send this notice?") && GameStart.Screen().Contains("Jude") && GameStart.Screen().Contains("ID " + judeNo), 300, "confirmation");
        GameStart.Tap(Root + "ConfirmationWindow/m_back_button_label");
        GameStart.Until(() => EngineLoop.FindActive(Root + "MainWindow/m_bar_manager/Bar0") != null, 300, "back to the choice");
        GameStart.Tap(Root + "MainWindow/m_send_button_label");
        GameStart.Until(() => GameStart.Screen().Contains("come back") && GameStart.Screen().Contains("Jude"), 300, "choice and text kept");
        GameStart.Tap(Root + "ConfirmationWindow/m_transmission_button_label");
        GameStart.Until(() => EngineLoop.FindActive(Root + "OKWindow2") != null && GameStart.Screen().Contains("Sent"), 300, "sent");
        GameStart.Tap(Root + "OKWindow2/m_ok_button_label");
        GameStart.Until(() => EngineLoop.FindActive(Root + "FriendMenuWindow") != null, 300, "back to the friend list");
    }

    /// <summary>From the friend list: the players nearby, the first one's profile, its friend request's message.</summary>
    static void AskFirstNearby()
    {
        Social.OpenMenu("OnFriend");
        GameStart.Tap(Root + "FriendMenuWindow/FriendSearchButton");
        GameStart.Tap(Root + "FriendSearchWindow/m_ScrollBarPanel/m_BarRoot/FriendSearchBar");
        GameStart.Tap(Root + "FriendProfileWindow/ApplyButton");
    }
}

/// <summary>Helpers of the social jobs' tests (friends, mail, party, trade).</summary>
static class Social
{
    /// <summary>Another player who steps into the field where the game's character stands.</summary>
    public static OtherPlayer Nearby(string name)
    {
        var other = new OtherPlayer(name);
        other.Send(new MoveDetailRequestPacket(1, 0, 1, 0, 0, 0));
        return other;
    }

    /// <summary>Presses a button of the main menu.</summary>
    public static void OpenMenu(string method)
    {
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/" + method);
    }

    /// <summary>The server's character of that number.</summary>
    public static object Character(int no)
    {
        foreach (var account in GameStart.Accounts.Values)
            foreach (var c in (IList)GameStart.Field(account, "characters"))
                if ((int)GameStart.Field(c, "no") == no) return c;
        return null;
    }

    /// <summary>The game's own character number.</summary>
    public static int Me { get { return (int)GameStart.Field(GameStart.Characters[0], "no"); } }

    public static int[] FriendNos(int no) { return ((IEnumerable)GameStart.Field(Character(no), "friendNos")).Cast<int>().ToArray(); }

    /// <summary>other asks the game's character to be friends, and the game answers yes.</summary>
    public static void BeFriends(OtherPlayer other)
    {
        other.Send(new FrinedAskRequest(Me, string.Empty));
        GameStart.Until(() => FriendManager.m_inst.GetApplyList(FriendManager.ApplyKind.Friend).Exists(a => a.playerNo == other.CharacterNo), 300, "friend request");
        GameStart.Run(NetManager.inst, Answer(other.CharacterNo));
    }

    static IEnumerator Answer(int askerNo)
    {
        yield return CommonApi.AnswerApplicationFriend(_ => { }, askerNo, true);
    }

    public static bool ChatSays(string line) { return GameSystem.inst.chatDatas.allLogDatas.Any(e => e.message == line); }
}
