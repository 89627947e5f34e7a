using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Friends. The friend list opens from the main menu; a player nearby is found, asked and accepts, and
// both lists hold each other until one removes the other; a request from another player comes in through the
// Apply menu icon; a notice goes to friends who are not logged in.
public class FriendTests
{
    const string Root = "UI Root (2D)/";

    [Fact]
    public void PlayerFoundNearbyIsAskedAcceptsAndIsInBothListsUntilRemoved()
    {
        GameStart.ToField("Aino");
        using (var gunnar = Social.Nearby("Gunnar"))
        {
            AskNearby("Gunnar");
            Assert.Contains("Gunnar", GameStart.Screen());
            GameStart.Tap(Root + "FriendInputWindow/OkButton");
            var prompt = gunnar.Receive<FriendPromptRespons>();
            Assert.Equal("Aino", prompt.charactor_name);
            Assert.Equal(string.Empty, prompt.message); // the input's default text is sent as no message
            gunnar.Exchange<FriendAnswerRespons>(new FrinedAnswerRequest(prompt.charactor_no, true));
            GameStart.Until(() => Social.ChatSays("Gunnar is now your friend."), 300, "friend added");
            Assert.True(GameSystem.inst.friendDatas.IsFriend(gunnar.CharacterNo));
            Assert.Contains(gunnar.CharacterNo, Social.FriendNos(Social.Me));
            Assert.Contains(Social.Me, Social.FriendNos(gunnar.CharacterNo));
            GameStart.Tap(Root + "OkWindow/Button");

            Social.OpenMenu("OnFriend");
            GameStart.Until(() => GameStart.Screen().Contains("Friends:  1/"), 300, "one friend listed");
            GameStart.Until(() => GameStart.Screen().Contains("\nch1\n"), 300, "Gunnar online in channel 1");
            GameStart.Tap(Root + "FriendMenuWindow/m_ScrollBarPanel/m_BarRoot/FriendBar");
            GameStart.Until(() => EngineLoop.FindActive(Root + "FriendProfileWindow") != null && GameStart.Screen().Contains("Gunnar"), 300, "Gunnar's profile");
            // Gunnar has no room: the room button is switched off and its tap asks nothing
            GameStart.Until(() => GameStart.Screen().Contains("No room"), 300, "no room");
            GameStart.Tap(Root + "FriendProfileWindow/MyRoomButton");
            Assert.DoesNotContain("Go to this friend's room?", GameStart.Screen());
            GameStart.Tap(Root + "FriendProfileWindow/RemoveButton");
            GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => GameStart.Screen().Contains("Gunnar is no longer your friend."), 300, "removed");
            Assert.Empty(Social.FriendNos(Social.Me));
            Assert.Empty(Social.FriendNos(gunnar.CharacterNo));
            Assert.False(GameSystem.inst.friendDatas.IsFriend(gunnar.CharacterNo));
        }
    }

    [Fact]
    public void RequestFromAnotherPlayerComesThroughTheApplyIconAndItsYesMakesBothFriends()
    {
        GameStart.ToField("Brisa");
        using (var hakon = new OtherPlayer("Hakon"))
        {
            hakon.Send(new FrinedAskRequest(Social.Me, "hello"));
            GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_menuIconPanel/Apply");
            GameStart.Tap(Root + "ApplyCheckWindow/FriendApplyButton");
            Social.UntilApplications("Friend requests: 1");
            GameStart.Tap(Root + "ApplyCheckWindow/m_ScrollBarPanel/m_BarRoot/FriendApplyPlayerBar");
            GameStart.Until(() => GameStart.Screen().Contains("Hakon asks to be friends.") && GameStart.Screen().Contains("hello"), 300, "the request");
            // held for later: the request stays in the list
            GameStart.Tap(Root + "FriendPromptWindow/Reserve");
            Social.UntilApplications("Friend requests: 1");
            GameStart.Tap(Root + "ApplyCheckWindow/m_ScrollBarPanel/m_BarRoot/FriendApplyPlayerBar");
            GameStart.Until(() => GameStart.Screen().Contains("Hakon asks to be friends."), 300, "the request again");
            GameStart.Tap(Root + "FriendPromptWindow/Yes");
            var outcome = hakon.Receive<FriendAskRespons>();
            Assert.True(outcome.userResult);
            Assert.Contains(Social.Me, Social.FriendNos(hakon.CharacterNo));
            GameStart.Until(() => GameStart.Screen().Contains("Friend requests: 0"), 300, "request answered");
            Assert.False(MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.Apply) && FriendManager.m_inst.GetApplyList(FriendManager.ApplyKind.Friend).Count > 0);
        }
    }

    [Fact]
    public void DeclinedOrUnreachableRequestMakesNoFriend()
    {
        GameStart.ToField("Cosima");
        using (var ignaz = Social.Nearby("Ignaz"))
        {
            AskNearby("Ignaz");
            GameStart.Tap(Root + "FriendInputWindow/OkButton");
            var prompt = ignaz.Receive<FriendPromptRespons>();
            ignaz.Exchange<FriendAnswerRespons>(new FrinedAnswerRequest(prompt.charactor_no, false));
            GameStart.Until(() => Social.ChatSays("Ignaz declined to be friends."), 300, "declined");
            Assert.Empty(Social.FriendNos(Social.Me));
            GameStart.Tap(Root + "OkWindow/Button");

            AskNearby("Ignaz");
            ignaz.Dispose();
            GameStart.Tap(Root + "FriendInputWindow/OkButton");
            GameStart.Until(() => GameStart.Screen().Contains("The player can't be asked now."), 300, "unreachable");
            Assert.Empty(Social.FriendNos(Social.Me));
        }
    }

    [Fact]
    public void NoticeGoesToTheFriendsChosenAmongThoseNotLoggedInAndConfirmationKeepsTheChoice()
    {
        GameStart.ToField("Dagny");
        int judeNo;
        using (var jorun = new OtherPlayer("Jorun"))
        {
            judeNo = jorun.CharacterNo;
            Social.BeFriends(jorun);
        }
        using (var kalle = new OtherPlayer("Kalle"))
        {
            Social.BeFriends(kalle);
            Social.OpenMenu("OnFriend");
            GameStart.Tap(Root + "FriendMenuWindow/NotificationsButton");
            // only Jorun, who is not logged in, can be notified
            GameStart.Until(() => GameStart.Screen().Contains("Jorun"), 300, "Jorun listed");
            Assert.DoesNotContain("Kalle", GameStart.Screen());
        }
        GameStart.Tap(Root + "MainWindow/m_bar_manager/Bar0");
        GameStart.Tap(Root + "MainWindow/m_text_input");
        Assert.True(EngineLoop.TypeText("come back"));
        GameStart.Tap(Root + "MainWindow/m_send_button_label");
        GameStart.Until(() => GameStart.Screen().Contains("Send this notice?") && GameStart.Screen().Contains("Jorun") && GameStart.Screen().Contains("ID " + judeNo), 300, "confirmation");
        GameStart.Tap(Root + "ConfirmationWindow/m_back_button_label");
        GameStart.Until(() => EngineLoop.FindActive(Root + "MainWindow/m_bar_manager/Bar0") != null, 300, "back to the choice");
        GameStart.Tap(Root + "MainWindow/m_send_button_label");
        GameStart.Until(() => GameStart.Screen().Contains("come back") && GameStart.Screen().Contains("Jorun"), 300, "choice and text kept");
        GameStart.Tap(Root + "ConfirmationWindow/m_transmission_button_label");
        GameStart.Until(() => EngineLoop.FindActive(Root + "OKWindow2") != null && GameStart.Screen().Contains("Sent"), 300, "sent");
        GameStart.Tap(Root + "OKWindow2/m_ok_button_label");
        GameStart.Until(() => EngineLoop.FindActive(Root + "FriendMenuWindow") != null, 300, "back to the friend list");
    }

    /// <summary>From the friend list: the players nearby, the first one's profile, its friend request's message.</summary>
    /// <summary>Finds the player of that name among those nearby (players of earlier tests may stand there too) and asks.</summary>
    static void AskNearby(string name)
    {
        Social.OpenMenu("OnFriend");
        GameStart.Tap(Root + "FriendMenuWindow/FriendSearchButton");
        string bar = Root + "FriendSearchWindow/m_ScrollBarPanel/m_BarRoot/FriendSearchBar#";
        int n = 0;
        GameStart.Until(() => Enumerable.Range(1, 50).Any(i => EngineLoop.FindActive(bar + (n = i)) is GameObject b && b.GetComponent<FriendSearchBar>().CharInfo?.name == name), 300, name + " nearby");
        GameStart.Tap(bar + n);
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

    /// <summary>Runs frames until the apply window says text and holds its applicants' profiles, which it asks
    /// behind the connecting dialog (that takes no taps).</summary>
    public static void UntilApplications(string text)
    {
        GameStart.Until(() => GameStart.Screen().Contains(text) && ConnectingDialogBase.Inst == null, 300, text);
    }

    /// <summary>Presses a button of the main menu.</summary>
    public static void OpenMenu(string method)
    {
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/" + method);
    }

    /// <summary>What f reads of the server's state, read while the server's threads leave it alone.</summary>
    public static T Read<T>(Func<T> f)
    {
        lock (GameStart.Field(GameStart.State, "gate")) return f();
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

    public static int[] FriendNos(int no) { return Read(() => ((IEnumerable)GameStart.Field(Character(no), "friendNos")).Cast<int>().ToArray()); }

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
