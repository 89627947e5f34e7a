/*
 * Switches the local player's party recruitment through a short-lived prefab that runs one
 * coroutine and then destroys itself. If a party leader exists and it is another character, an
 * error text is shown and nothing is sent. Otherwise saved recruit settings, when present, toggle
 * recruitment on or off with those settings. With no saved settings, recruitment is switched on
 * with built-in defaults. Both paths send the change request, refresh the member list, update
 * recruitFlag, reload the accept list and its party button, and then report the new state.
 */
using System.Collections;
using UGUI;
using UnityEngine;

public class PartyEasyAcceptManager : MonoBehaviour
{
    public static GameObject Create() => Instantiate((GameObject)Resources.Load("ui/PartyEasyManager/PartyEasyAcceptManager"));

    private void Start() => StartCoroutine(this.ChangeRecruitState());

    private IEnumerator ChangeRecruitState()
    {
        // Only a party leader may change recruiting, and a player with no leader set may also go
        // ahead.
        if (PartyManager.inst.leaderInfo.HasValue && PartyManager.inst.leaderCharaNo != PlayerController.inst.fieldPlayer.playerNo)
        {
            InformTextWindow.ShowText(StringTable.GetStringTable(550U), true);
            Object.Destroy(this.gameObject);
            yield break;
        }
        if (PartyManager.inst.myPartyAcceptInfo.HasValue)
            yield return this.RecruitParty();
        else
            yield return this.RecruitPartyDefaultSettings();

        // Runs after either branch has finished, so the object stays alive until the server
        // exchanges complete.
        Object.Destroy(this.gameObject);
    }

    private IEnumerator RecruitParty()
    {
        var myPartyAcceptInfo = PartyManager.inst.myPartyAcceptInfo;
        CommonUtilBase.CreateConnectDialog();
        // The comment passes through the NG-word filter first, and any characters still invalid
        // are then replaced before sending.
        var sendComment = CommonUtilBase.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(myPartyAcceptInfo.Value.comment));
        // The first argument asks for the opposite of the current recruitFlag, so this call
        // toggles recruiting on or off.
        NetManager.inst.SendPacket(new PartyChangeAcceptAllChannelRequest(!PartyManager.inst.recruitFlag, myPartyAcceptInfo.Value.amount, myPartyAcceptInfo.Value.minLv, myPartyAcceptInfo.Value.maxLv, sendComment, myPartyAcceptInfo.Value.password, myPartyAcceptInfo.Value.minInspection, myPartyAcceptInfo.Value.maxInspection, myPartyAcceptInfo.Value.featureFilterNum, myPartyAcceptInfo.Value.featureNo), true);
        yield return null;

        yield return CommonApi.GetPartyMemberListStart(new System.Action<PartyMemberInfo[], PartyMemberInfo, bool>((in_infos, in_leader, in_is_area) =>
        {
            PartyManager.inst.SetPartyInfo(in_infos, in_leader, in_is_area);
        }), false);
        // The flag is flipped only after the member list refresh, and the message chosen below
        // depends on its new value.
        PartyManager.inst.recruitFlag = !PartyManager.inst.recruitFlag;
        System.Action<PartyAcceptInfo[]> succeedAction = infos =>
        {
            PartyManager.inst.SetAcceptInfo(infos);
            if (!PartyManager.inst.myPartyAcceptInfo.HasValue)
                return;
            // The party button is rebuilt from the accept info just fetched, and only if that info
            // still holds this player's own entry.
            PartyManager.inst.AddPartyButton(PartyManager.inst.myPartyAcceptInfo.Value);
        };

        yield return PartyManager.GetPartyAccept(succeedAction);
        // The connect dialog stays up across the send, the member refresh and the accept fetch.
        CommonUtilBase.DeleteConnectDialog();
        if (PartyManager.inst.recruitFlag)
        {
            InformTextWindow.ShowText(StringTable.GetStringTable(620U), true);
        }
        else
        {
            InformTextWindow.ShowText(StringTable.GetStringTable(621U), true);
        }
    }

    private IEnumerator RecruitPartyDefaultSettings()
    {
        // Asks for one fewer member than PARTY_MEMBER_MAX.
        var amount = PartyManager.PARTY_MEMBER_MAX - 1;
        var minLv = 1;
        var maxLv = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
        var minInspection = 1;
        var maxData = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PARTY_MAX_INSPECTION);
        // Falls back to 99999 when the constant is missing, and int.Parse throws if its first
        // value is not an integer.
        var maxInspection = maxData != null ? int.Parse(maxData.value[0]) : 99999;
        // filterNum matches the nine entries in featureNo.
        var filterNum = 9;
        var featureNo = new int[9] {1, 11, 21, 31, 41, 51, 61, 71, 81};
        var comment = StringTable.GetStringTable(544U);
        // An empty password is sent with the defaults.
        var pass = string.Empty;
        CommonUtilBase.CreateConnectDialog();
        var sendComment = CommonUtilBase.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(comment));
        NetManager.inst.SendPacket(new PartyChangeAcceptAllChannelRequest(true, amount, minLv, maxLv, sendComment, pass, minInspection, maxInspection, filterNum, featureNo), true);
        yield return null;

        yield return CommonApi.GetPartyMemberListStart(new System.Action<PartyMemberInfo[], PartyMemberInfo, bool>((in_infos, in_leader, in_is_area) =>
        {
            PartyManager.inst.SetPartyInfo(in_infos, in_leader, in_is_area);
        }), false);
        // Set outright rather than toggled, because this path always turns recruiting on.
        PartyManager.inst.recruitFlag = true;
        System.Action<PartyAcceptInfo[]> succeedAction = infos =>
        {
            PartyManager.inst.SetAcceptInfo(infos);
            if (!PartyManager.inst.myPartyAcceptInfo.HasValue)
                return;
            PartyManager.inst.AddPartyButton(PartyManager.inst.myPartyAcceptInfo.Value);
        };

        yield return PartyManager.GetPartyAccept(succeedAction);
        CommonUtilBase.DeleteConnectDialog();
        InformTextWindow.ShowText(StringTable.GetStringTable(620U), true);
    }
}
