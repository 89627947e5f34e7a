/*
 * Forms a party of the character and a nearby player by accepting his invitation through the
 * apply-check window, then checks the party's voice room and the voice-chat window. The room name
 * is the party id behind a "Party:" prefix. Turning receiving off leaves the room within the tap,
 * and the volume and mute settings are read from PlayerPrefs after OK.
 */
using ExitGames.Client.Photon.Voice;
using Xunit;

// Voice chat of the party.
public class VoiceChatTests
{
    const string Root = "UI Root (2D)/";

    [Fact]
    public void APartyOfTwoTalksInItsRoomUntilReceivingIsTurnedOff()
    {
        GameStart.ToField("Viveka");
        using (var wren = Social.Nearby("Wrenna"))
        {
            // The invitation is Wrenna's packet, addressed to the character's player number.
            wren.Send(new PartyInviteAskRequest(Social.Me, "talk"));
            GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_menuIconPanel/Apply");
            Social.UntilApplications("Party invitations: 1");
            // (the bar is tapped once it shows the applicant's profile)
            GameStart.Until(() => GameStart.Screen().Contains("Wrenna"), 300, "Wrenna's application");
            GameStart.Tap(Root + "ApplyCheckWindow/m_ScrollBarPanel/m_BarRoot/FriendApplyPlayerBar");
            GameStart.Tap(Root + "PartyPromptWithMemberWindow/Yes");
            GameStart.Tap(Root + "OkWindow/Button");
            GameStart.Tap(Root + "ApplyCheckWindow/CloseButton");
            // both members logged in: the party's voice room is joined
            GameStart.Until(() => PhotonVoiceNetwork.InRoom, 6000, "the party's voice room");
            Assert.Equal("Party:" + PartyManager.inst.partyId, PhotonVoiceNetwork.CurrentRoomName);
            Social.OpenMenu("OnVoiceChat");
            GameStart.Tap(Root + "VoiceChatWindow/ReceiveOnOffButton");
            // Checked without a wait: the receive toggle leaves the room at once.
            Assert.False(PhotonVoiceNetwork.InRoom);
            // the volume dragged from 80 to 60 is kept as 60
            Assert.True(UnityEngine.EngineLoop.Hold(Root + "VoiceChatWindow/m_voiceChatSlider", 5, new UnityEngine.Vector2(-40, 0), () => UnityEngine.EngineLoop.Frames(1)));
            GameStart.Tap(Root + "VoiceChatWindow/OkButton");
            // The mute flag is stored as 1 once receiving is off.
            Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("OptionSoundIsMuteVoiceChat"));
            Assert.Equal(60, UnityEngine.PlayerPrefs.GetInt("OptionSoundVoiceChatVol"));
        }
    }
}
