/*
 * Drives start-up from boot through sign-in, the terms and the opening with GameStart.Boot or
 * ToTerms, then taps and waits on scenes and windows. Cases that need a release build, a store
 * build or maintenance flip static flags or a server-state field and restore them in finally,
 * because the next test shares them. Network checks run coroutines on NetManager.inst through
 * GameStart.Run. SignInTests calls CommonApi.AuthLoginTask directly on a bare MonoBehaviour
 * against a port that nothing listens on.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// From the start: the logo scene, game-system init, sign-in, the terms of use and the opening,
// driven as the host does against the server stand-in.
public class StartTests
{
    [Fact]
    public void NewAccountAgreesToTheTermsAndReachesCharacterCreation()
    {
        // ToTerms stops at the terms choice with a signed-in account.
        GameStart.ToTerms();
        Assert.Contains("Terms of use", GameStart.Screen());
        var account = GameStart.Account;
        // termAgreeTime stays empty until agreeing; the same account object is checked again after
        // the opening.
        Assert.Equal("", GameStart.Field(account, "termAgreeTime"));
        GameStart.Tap("YesNoCancelDialog/_yesButton");
        // The opening after agreeing is skipped to reach character creation.
        GameStart.Tap("DirectionSkipPanel/_skipButton");
        GameStart.Until(() => EngineLoop.ActiveScene == "SceneCharaMaking", 600, "character creation");
        Assert.NotEqual("", GameStart.Field(account, "termAgreeTime"));
    }

    [Fact]
    public void ReleaseAppOlderThanTheSettingsVersionAsksForTheUpdateAndQuits()
    {
        // Turning the develop flag off makes the start behave as a release build; finally puts it
        // back for the other tests.
        GameSystemBase.DevelopFlag = false;
        try
        {
            // The settings XML is rewritten so the required client version is 1.1.0 rather than
            // 1.0.0.
            GameStart.Boot(null, xml => xml.Replace("<NewClientVersion>1.0.0<", "<NewClientVersion>1.1.0<"));
            GameStart.Tap("UI Root (2D)/OkWindow/Button");
            GameStart.Tap("UI Root (2D)/OkWindow/Button");
            // Two OK windows in a row, then the app must quit by itself.
            GameStart.Until(() => Application.isQuitting, 100, "quit");
            // The account screen must never have opened.
            Assert.Null(EngineLoop.FindActive("InheritingMainWindow"));
        }
        finally
        {
            GameSystemBase.DevelopFlag = true;
        }
    }

    [Fact]
    public void ServerInMaintenanceStopsTheStartBeforeTheTerms()
    {
        // A store build asks the server's web API before the game starts.
        CommonUtilBase.IsPubPlayer = true;
        // The maintenance flag is a field on the server state, set by reflection and cleared in
        // finally.
        var maintenance = GameStart.State.GetType().GetField("isGameMaintenance");
        maintenance.SetValue(GameStart.State, true);
        try
        {
            GameStart.Boot();
            GameStart.Tap("UI Root (2D)/OkWindow/Button");
            GameStart.Tap("InheritingMainWindow/OnCloseButton");
            GameStart.Tap("UI Root (2D)/OkWindow/Button", 1000);
            GameStart.Until(() => Application.isQuitting, 100, "quit");
            // The start stops before the terms choice appears.
            Assert.Null(EngineLoop.FindActive("YesNoCancelDialog"));
        }
        finally
        {
            CommonUtilBase.IsPubPlayer = false;
            maintenance.SetValue(GameStart.State, false);
        }
    }

    [Fact]
    public void GuestIdOfTheSignInReachesTheServerOnceTheAccountScreenCloses()
    {
        GameStart.Boot();
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Until(() => EngineLoop.FindActive("InheritingMainWindow") != null, 600, "account screen");
        // its message and both buttons
        Assert.All(new[] { "carry over the data of another device", "Start", "Carry over" }, t => Assert.Contains(t, GameStart.Screen()));
        // No account exists while the account screen is open; sign-in only starts once the screen
        // is closed.
        Assert.Null(GameStart.Account);
        GameStart.Tap("InheritingMainWindow/OnCloseButton");
        GameStart.Until(() => GameStart.Account != null, 3000, "sign-in");
        Assert.Null(EngineLoop.FindActive("InheritingMainWindow"));
        // The guest id from sign-in must be set after signing in.
        Assert.False(string.IsNullOrEmpty(Avabel.Context.AlvotoAuthService.garnorexID));
    }

    [Fact]
    public void CarryOverThatIsCancelledOrNotDoneComesBackToTheAccountScreen()
    {
        GameStart.Boot();
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Tap("InheritingMainWindow/OnInheritButton");
        // The first cancel path closes the sign-in choice.
        GameStart.Tap("SelectSignInWindow/OnCloseButton");
        GameStart.Tap("InheritingMainWindow/OnInheritButton");
        // The second path leaves through OnCallAccountButton; both must lead back to the account
        // screen.
        GameStart.Tap("SelectSignInWindow/OnCallAccountButton");
        GameStart.Until(() => EngineLoop.FindActive("InheritingMainWindow") != null, 300, "account screen again");
        Assert.Null(EngineLoop.FindActive("SelectSignInWindow"));
        // No account is made by either path.
        Assert.Null(GameStart.Account);
        GameStart.Tap("InheritingMainWindow/OnCloseButton");
        GameStart.Until(() => GameStart.Account != null, 3000, "sign-in");
    }

    [Fact]
    public void NetManagerSignsInAgainListsCharactersAndAsksTheServerTime()
    {
        // At the terms of use the game holds its signed-in connection and waits for the player.
        GameStart.ToTerms();
        PlayerInfo[] characters = null;
        DateTime time = default(DateTime);
        // Hub's results come back through the two callbacks, which the asserts read after Run
        // returns.
        GameStart.Run(NetManager.inst, Hub(r => characters = r, t => time = t));
        Assert.Equal("Bobby", characters.Single().CharaName);
        Assert.Equal(2, characters.Single().SexNo);
        // The server time is compared with the local UTC clock, allowing five minutes either way.
        Assert.InRange(time, DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(5));
    }

    static IEnumerator Hub(Action<PlayerInfo[]> characters, Action<DateTime> time)
    {
        var net = NetManager.inst;
        // The connection is dropped first so StartAuth can be seen to sign in again.
        net.EndAuth();
        Assert.False(net.isAuthLogin);
        // The character is made before signing in again, so the list fetched afterwards contains
        // it.
        yield return CommonApi.MakePlayerStart(r => Assert.NotNull(r), "Bobby", 2, 1, 1, 1, 1, 1);
        yield return net.StartAuth();
        Assert.True(net.isAuthLogin);
        yield return CommonApi.GetMyCharaDetailList(characters);
        yield return CommonApi.GetServerTime(time);
    }

    [Fact]
    public void ReturningAccountWithACharacterSkipsTheTermsAndGoesToTheTitle()
    {
        GameStart.ToTerms();
        // A character is made while still at the terms, so the account is a returning one on the
        // next boot.
        GameStart.Run(NetManager.inst, CharacterMade());
        GameStart.Tap("YesNoCancelDialog/_yesButton");
        GameStart.Tap("DirectionSkipPanel/_skipButton");
        GameStart.Until(() => EngineLoop.ActiveScene == "SceneCharaMaking", 600, "character creation");
        // Prefs are saved so the reboot in the same folder finds this account.
        PlayerPrefs.Save();

        GameStart.Boot(GameStart.Folder);
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        // Either the opening or the terms choice may come first, so both are polled and the terms
        // choice is then ruled out.
        GameStart.Until(() => EngineLoop.FindActive("DirectionSkipPanel/_skipButton") != null || EngineLoop.FindActive("YesNoCancelDialog") != null, 3000, "opening");
        Assert.Null(EngineLoop.FindActive("YesNoCancelDialog"));
        GameStart.Tap("DirectionSkipPanel/_skipButton");
        GameStart.Until(() => EngineLoop.ActiveScene == "SceneTitle", 600, "title");
    }

    [Fact]
    public void TitleLinkIconOpensItsOwnUrlPastAnEntryWithoutAnImage()
    {
        GameStart.ToTerms();
        GameStart.Run(NetManager.inst, CharacterMade("Linnea"));
        GameStart.Tap("YesNoCancelDialog/_yesButton");
        GameStart.Tap("DirectionSkipPanel/_skipButton");
        GameStart.Until(() => EngineLoop.ActiveScene == "SceneCharaMaking", 600, "character creation");
        PlayerPrefs.Save();
        string image = System.IO.Path.Combine(GameStart.Folder, "link.png");
        // Writes a three-byte file for the second entry's image path.
        System.IO.File.WriteAllBytes(image, new byte[] { 1, 2, 3 });
        // Inserts two link entries before the first closing Data tag; the first entry has no
        // LinkImg, the second has the written file.
        GameStart.Boot(GameStart.Folder, xml => new System.Text.RegularExpressions.Regex("</Data>").Replace(xml,
            "<OtherLinkIconList><LinkIconData><LinkUrl>http://links.test/no-image</LinkUrl></LinkIconData>" +
            "<LinkIconData><LinkImg>file://" + image + "</LinkImg><LinkUrl>http://links.test/with-image</LinkUrl></LinkIconData></OtherLinkIconList></Data>", 1));
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Tap("DirectionSkipPanel/_skipButton", 3000);
        // The first link button must open the second entry's URL, as the entry without an image is
        // passed over.
        GameStart.Tap("OtherLinkButton_0");
        Assert.Equal("http://links.test/with-image", Application.openedUrls.Last());
    }

    static IEnumerator CharacterMade(string name = "Carol")
    {
        bool made = false;
        // The callback records whether a player came back; the assert fails the coroutine
        // otherwise.
        yield return CommonApi.MakePlayerStart(r => made = r != null, name, 1, 1, 1, 1, 1, 1);
        Assert.True(made);
    }

    static string[] TermButtons()
    {
        // Each button's text sits in a child with the same name as the button, read as a UI Text.
        return new[] { "m_YesButtonLabel", "m_NoButtonLabel" }
            .Select(l => EngineLoop.FindActive("TermWindow/" + l + "/" + l).GetComponent<UnityEngine.UI.Text>().text).ToArray();
    }

    [Fact]
    public void DisagreeingOrReadingTheTermsComesBackToTheChoiceAndRecordsNothing()
    {
        GameStart.ToTerms();
        GameStart.Tap("YesNoCancelDialog/_cancelButton");
        // Cancelling the terms shows a notice and does not quit.
        GameStart.Until(() => EngineLoop.FindActive("OkDialog/_button") != null, 100, "disagree notice");
        Assert.Contains("cannot be played without agreeing", GameStart.Screen());
        GameStart.Tap("OkDialog/_button");
        GameStart.Tap("YesNoCancelDialog/_noButton");
        // each page's buttons say what they do: on page 1 yes closes and no goes on, on page 2 yes goes back
        GameStart.Until(() => EngineLoop.FindActive("TermWindow/m_NoButton") != null, 100, "terms viewer");
        Assert.Equal(new[] { "Close", "Next" }, TermButtons());
        GameStart.Tap("TermWindow/m_NoButton");
        Assert.Equal(new[] { "Previous", "OK" }, TermButtons());
        GameStart.Tap("TermWindow/m_YesButton");
        // Going back to page 1 shows OK and Next, not the Close and Next it first showed.
        Assert.Equal(new[] { "OK", "Next" }, TermButtons());
        GameStart.Tap("TermWindow/m_NoButton");
        Assert.NotNull(EngineLoop.FindActive("TermWindow"));
        // OK on page 2 closes the viewer and returns to the choice.
        GameStart.Tap("TermWindow/m_NoButton");
        GameStart.Until(() => EngineLoop.FindActive("YesNoCancelDialog/_yesButton") != null, 100, "terms choice again");
        Assert.Null(EngineLoop.FindActive("TermWindow"));
        // Reading and disagreeing leave the agree time empty.
        Assert.Equal("", GameStart.Field(GameStart.Account, "termAgreeTime"));
    }

    [Fact]
    public void ExchangeThatGetsNoAnswerGivesUpAfterItsRetries()
    {
        GameStart.ToTerms();
        bool answered = false;
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // A ping gets no response of the awaited type. With a 0.3 second timeout and a count of 1,
        // two attempts take at least 0.6 seconds.
        GameStart.Run(NetManager.inst, Coroutine(NetManager.inst.ExchangePacket<ServerDebug.ServerDebugResponsePacket>(r => answered = true, new PingRequestPacket(), 0.3f, 1)));
        Assert.False(answered);
        Assert.InRange(clock.Elapsed.TotalSeconds, 0.6, 5);
        // Giving up must not drop the signed-in connection.
        Assert.True(NetManager.inst.isAuthLogin);
    }

    /// <summary>
    /// Wraps a Coroutine in an IEnumerator so GameStart.Run can drive it.
    /// </summary>
    static IEnumerator Coroutine(Coroutine c)
    {
        yield return c;
    }
}

// The sign-in's connection attempts when there is no id to sign in with, or no server to reach.
public class SignInTests
{
    /// <summary>
    /// An empty component that hosts the sign-in coroutines.
    /// </summary>
    class Holder : MonoBehaviour { }

    [Fact]
    public void SignInWithoutAnIdOrAServerGivesNoConnection()
    {
        EngineLoop.Init(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-signin"), null);
        var holder = new GameObject("holder").AddComponent<Holder>();
        // Port 0 gets a free port, and stopping the listener leaves that address with nothing
        // listening.
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        var closed = new HostAndPort("127.0.0.1", ((System.Net.IPEndPoint)listener.LocalEndpoint).Port);
        listener.Stop();
        int answers = 0;
        // Counts the answers; each must come with no response and no socket.
        Action<AuthResponse, TcpSocketWrapper> dst = (response, socket) =>
        {
            answers++;
            Assert.Null(response);
            Assert.Null(socket);
        };

        // With no default id, an empty AccountInfo gives sign-in nothing to use.
        AccountInfo.default_garnorex_id = null;
        GameStart.Run(holder, CommonApi.AuthLoginTask(dst, new AccountInfo(), new[] { closed }, 1f, holder), 1);
        Assert.Equal(1, answers);

        var signedIn = new AccountInfo { unique_id = "guest" };
        // With an id but no server the attempt still answers once, so the count goes to 2.
        GameStart.Run(holder, CommonApi.AuthLoginTask(dst, signedIn, new[] { closed }, 1f, holder), 300);
        Assert.Equal(2, answers);
    }
}
