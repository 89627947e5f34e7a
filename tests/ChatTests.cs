using System.Linq;
using UnityEngine;
using Xunit;

// Chat in the field.
public class ChatTests
{
    static bool Logged(string name, string message)
    {
        return GameSystem.inst.chatDatas.allLogDatas.Any(l => l.name == name && l.message == message);
    }

    [Fact]
    public void ALineSaidInTheFieldReachesBothPlayersLogs()
    {
        GameStart.ToField("Cleo");
        using (var other = new OtherPlayer("Dax"))
        {
            other.Send(new MoveDetailRequestPacket(3, 0, 4, 0, 0, 0));
            other.Receive<MoveDetailResponsePacket>();
            // the main menu's chat opens the keyboard; the typed line goes out and comes back to both
            GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnChat");
            Assert.True(EngineLoop.TypeText("Hello all"));
            GameStart.Until(() => Logged("Cleo", "Hello all"), 300, "Cleo's line in her log");
            var heard = other.Receive<ChatResponsePacket>();
            Assert.Equal(("Cleo", "Hello all", (int)ChatType.SAY), (heard.inName, heard.inMessage, heard.inChatType));
            // what the other says in the field comes into Cleo's log; an empty keyboard sends nothing
            other.Send(new ChatRequestPacket(" ", "Hi Cleo", (sbyte)ChatType.SAY, 0));
            GameStart.Until(() => Logged("Dax", "Hi Cleo"), 300, "Dax's line in Cleo's log");
            GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnChat");
            Assert.True(EngineLoop.TypeText(""));
            EngineLoop.Frames(30);
            Assert.Equal(2, GameSystem.inst.chatDatas.allLogDatas.Count(l => l.name != ""));
            // the chat log window lists both lines
            GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnChatLog");
            GameStart.Until(() => Object.FindObjectsOfType<ChatLogBar>().Select(b => b.CharName + ": " + b.Msg).OrderBy(t => t)
                .SequenceEqual(new[] { "Cleo: Hello all", "Dax: Hi Cleo" }), 100, "the chat log");
        }
    }

    [Fact]
    public void AWhisperReachesOnlyTheFriendItIsFor()
    {
        GameStart.ToField("Wilma");
        using (var friend = Social.Nearby("Xeno"))
        using (var bystander = Social.Nearby("Yuri"))
        {
            Social.BeFriends(friend);
            Social.OpenMenu("OnWhisper");
            // the window's title, captions and buttons read their texts from the shipped table
            var window = Object.FindObjectOfType<WisperChatExec>();
            Assert.Equal(new[] { "Friend chat", "Name", "Job", "Last login", "Whisper:", "Whisper", "Close" },
                new[] { "TitleLabel", "PlayerNameTextLabel", "PlayerJobTextLabel", "PlayerLoginTextLabel", "SpeechTextLabel", "SpeechLabel", "CloseLabel" }
                    .Select(f => ((UILabel)GameStart.Field(window, f)).text));
            GameStart.Tap("UI Root (2D)/WisperChatWindow/MessageInput");
            Assert.True(EngineLoop.TypeText("Psst"));
            GameStart.Tap("UI Root (2D)/WisperChatWindow/m_Grid/WisperFriendBar");
            GameStart.Tap("UI Root (2D)/WisperChatWindow/SpeechButton");
            var heard = friend.Receive<ChatResponsePacket>();
            Assert.Equal(("Wilma", "Psst", (int)ChatType.WHIS), (heard.inName, heard.inMessage, heard.inChatType));
            GameStart.Until(() => Logged("Wilma", "Psst"), 300, "the whisper in Wilma's log");
            GameStart.Until(() => GameSystem.inst.chatDatas.remarkType == ChatType.SAY, 100, "the chat type said before");
            // the bystander in the same field hears a line said, but not the whisper before it
            friend.Send(new ChatRequestPacket(" ", "Hello", (sbyte)ChatType.SAY, 0));
            Assert.Equal("Hello", bystander.Receive<ChatResponsePacket>().inMessage);
        }
    }

    [Fact]
    public void SortingTheWhisperListFromItsLastPageShowsAWholeFirstPage()
    {
        GameStart.ToField("Ulrike");
        var friendNos = (System.Collections.Generic.List<int>)GameStart.Field(GameStart.Characters.Cast<object>().Single(), "friendNos");
        for (int i = 1; i <= 11; i++)
            using (var other = new OtherPlayer("Hushed" + i))
                GameStart.Locked(() => friendNos.Add(other.CharacterNo));
        Social.OpenMenu("OnWhisper");
        var window = Object.FindObjectOfType<WisperChatExec>();
        GameStart.Tap("UI Root (2D)/WisperChatWindow/RightPageButton");
        Assert.Equal("Page 2/2", ((UILabel)GameStart.Field(window, "m_pageLabel")).text);
        GameStart.Tap("UI Root (2D)/WisperChatWindow/m_SortPullDownButton/m_ButtonLabel");
        GameStart.Tap("UI Root (2D)/WisperChatWindow/m_SortPullDownButton/m_ListRoot/Name");
        Assert.Equal("Page 1/2", ((UILabel)GameStart.Field(window, "m_pageLabel")).text);
        Assert.Equal(10, Object.FindObjectsOfType<WisperFriendBar>().Count(b => b.gameObject.activeInHierarchy));
    }

    [Fact]
    public void AnEmotionOfTheMenuIsShownToBothPlayers()
    {
        GameStart.ToField("Emil");
        using (var other = new OtherPlayer("Faye"))
        {
            other.Send(new MoveDetailRequestPacket(3, 0, 4, 0, 0, 0));
            other.Receive<MoveDetailResponsePacket>();
            // the main menu's emotions list the released ones; the first is put on a shortcut slot
            GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnEmotion");
            GameStart.Until(() => Object.FindObjectsOfType<EmotionBar>().Any(b => b.Element?.emotion_name == "Wave"), 300, "the emotion list");
            GameStart.Tap("EmotionMenuWindow/ShortcutButton");
            GameStart.Tap("ShortCutRegistWindow/m_SlotGrid/Slot3");
            GameStart.Tap("EmotionMenuWindow/CloseButton");
            // (a blank model holds no weapon to hide, so an emotion starts once the weapon is sheathed)
            var slot = Enumerable.Range(0, PlayerController.inst.ShortcutButtonCount).First(i => PlayerController.inst.GetShortcutButton(i).kind == ShortcutKind.Emotion);
            GameStart.Until(() => PlayerController.inst.IsSheathe(), 600, "Emil's weapon sheathed");
            Assert.True(EngineLoop.Hold("MainUI/_skill/SkillTouchButton" + (slot + 1), 5, Vector2.zero, () => EngineLoop.Frames(1)));
            // the shortcut's press shows it on Emil, and the other player is told; the other's emotion is shown on Emil's screen
            GameStart.Until(() => PlayerController.inst.getIsEmotioning(), 100, "Emil's emotion");
            other.Receive<EmotionResponsePacket>(e => e.emotion_no == 1);
            GameStart.Until(() => SceneManager.opcManager.Any(o => o.fieldPlayer.playerName == "Faye"), 600, "Faye shown");
            var faye = SceneManager.opcManager.First(o => o.fieldPlayer.playerName == "Faye");
            GameStart.Until(() => faye.IsSheathe(), 600, "Faye's weapon sheathed");
            other.Send(new EmotionRequest(2, false, 0));
            GameStart.Until(() => faye.getIsEmotioning(), 100, "Faye's emotion");
        }
    }

    [Fact]
    public void AStampSentByAnotherPlayerShowsOverItsHead()
    {
        GameStart.ToField("Greta");
        using (var other = new OtherPlayer("Hugo"))
        {
            other.Send(new MoveDetailRequestPacket(3, 0, 4, 0, 0, 0));
            FieldPlayerController hugo = null;
            GameStart.Until(() => (hugo = SceneManager.opcManager.FirstOrDefault(o => o.fieldPlayer.playerName == "Hugo")) != null, 300, "Hugo shown");
            // a line with a stamp (StampData) shows the stamp over the sayer's head; one the table lacks shows none
            other.Send(new ChatRequestPacket(" ", "Yo", (sbyte)ChatType.SAY, 99));
            GameStart.Until(() => Logged("Hugo", "Yo"), 300, "Hugo's first line");
            System.Func<UGUI.AtlasImage> stamp = () => hugo.overheadPanel.stampIcon.GetComponentsInChildren<UGUI.AtlasImage>().FirstOrDefault(i => i.name == "Stamp");
            Assert.Null(stamp());
            other.Send(new ChatRequestPacket(" ", "Hi", (sbyte)ChatType.SAY, 2));
            GameStart.Until(() => Logged("Hugo", "Hi"), 300, "Hugo's line");
            Assert.Equal("stamp_thanks", stamp().spriteName);
        }
    }

    [Fact]
    public void AnEmotionForTheEmotionModeGoesOnItsOwnShortcuts()
    {
        GameStart.ToField("Iona");
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnEmotion");
        GameStart.Until(() => Object.FindObjectsOfType<EmotionBar>().Any(b => b.Element?.emotion_name == "Wave"), 300, "the emotion list");
        GameStart.Tap("EmotionMenuWindow/EmoShortCutButton");
        GameStart.Tap("ShortCutRegistWindow/m_SlotGrid/Slot0");
        GameStart.Tap("EmotionMenuWindow/CloseButton");
        // the normal shortcuts keep the attack; the menu icon's emotion mode shows the emotion on the first button
        Assert.Equal(ShortcutKind.Attack, PlayerController.inst.GetShortcutButton(0).kind);
        GameStart.Tap("_menuIconPanel/EmotionShortCutOff");
        GameStart.Until(() => PlayerController.inst.GetShortcutButton(0).emotionElement?.emotion_name == "Wave", 100, "the emotion mode's shortcut");
    }

    [Fact]
    public void AFixedMessageTypedIsMaskedKeptAndReadBackAfterARestart()
    {
        GameStart.ToField("Fenna");
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnFixedChatSetting");
        // a bar's message is typed over; the NG word list masks its word, and the window keeps it when it closes
        GameStart.Tap("m_BarRoot/OptionChatSettingInputBar(Clone)");
        GameStart.Tap("m_BarRoot/OptionChatSettingInputBar(Clone)/input");
        Assert.True(EngineLoop.TypeText("Go badword"));
        GameStart.Tap("OptionChatSettingInputWindow/CloseButton");
        var kept = GameSystem.inst.fixedChatMessageList.datas.Select(d => d.message).ToArray();
        Assert.Equal(15, kept.Length);
        Assert.Single(kept, m => m == "Go *******");
        PlayerPrefs.Save();
        GameStart.Boot(GameStart.Folder);
        var read = new FixedChatMessageList();
        read.LoadAllSettings();
        Assert.Equal(kept, read.datas.Select(d => d.message));
    }

    [Fact]
    public void AFixedChatBarSaysItsMessageWithItsStampAndTheNextWaitsFiveSeconds()
    {
        GameStart.ToField("Finja");
        using (var other = new OtherPlayer("Fiete"))
        {
            other.Send(new MoveDetailRequestPacket(3, 0, 4, 0, 0, 0));
            other.Receive<MoveDetailResponsePacket>();
            // the chat area's second bar says the second default message with its stamp
            GameStart.Tap("MainUI/_chat/FixedChatBar2");
            var heard = other.Receive<ChatResponsePacket>();
            Assert.Equal(("Finja", "Thank you!", 2), (heard.inName, heard.inMessage, heard.stampNo));
            // within five seconds the bars are grey and another says nothing; after them it is said
            System.Func<Color> colour = () => EngineLoop.FindActive("MainUI/_chat/FixedChatBar1").GetComponentsInChildren<UnityEngine.UI.Text>().Single(t => t.text == "Hello!").color;
            Assert.Equal(Color.gray, colour());
            GameStart.Tap("MainUI/_chat/FixedChatBar1");
            EngineLoop.Frames(30);
            Assert.Single(GameSystem.inst.chatDatas.allLogDatas, l => l.name == "Finja");
            GameStart.Until(() => colour().Equals(Color.white), 200, "the bars white again");
            GameStart.Tap("MainUI/_chat/FixedChatBar1");
            var again = other.Receive<ChatResponsePacket>();
            Assert.Equal(("Hello!", 1), (again.inMessage, again.stampNo));
        }
    }
}
