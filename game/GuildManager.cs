/*
 * Opens the guild NPC, menu and board windows and keeps a static handle to the instance that woke
 * last, along with the member-cap default read from the const table. An application is tracked by
 * a flag in PlayerPrefs for each character. guildApplyCheck contacts the server only while that
 * flag is set, shows an accept or reject OK window and then clears the flag. getGuildPermmision
 * refreshes the player's guild name and stores the scout permission in a static flag. The
 * remaining static helpers build OK, Yes/No and join-apply dialogs; each Task variant yields until
 * its dialog is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

//ギルド管理用クラス
public class GuildManager : MonoBehaviour
{
    /// <summary>
    /// Outcome sent to a window's creator. The guild list sends Back when closed by its own button
    /// and Close when a detail window closes everything. Any other detail result makes the list
    /// show itself again.
    /// </summary>
    public enum Result
    {
        Close,
        Update,
        Back,
    }

    /// <summary>
    /// Suffixed with the player number in SaveGuildApplyFlag and LoadGuildApplyFlag, so each
    /// character has its own flag.
    /// </summary>
    private static readonly string GUILD_APPLY_FLAG_KEY = "guild_apply_flag";

    public GuildNpcMenu guildNpcMenu;
    public GuildMenuExec guildMenu;
    public GuildBoardMenu guildBoardMenu;
    /// <summary>
    /// The base member cap. The guild list adds skill bonuses to it. It stays 10 unless the const
    /// table has an entry.
    /// </summary>
    public static int DefaultMemberMax = 10;

    /// <summary>
    /// Holds the scout value from the last permission fetch.
    /// </summary>
    public static bool permmisionFlag = false;

    /// <summary>
    /// Points at whichever instance ran Awake last.
    /// </summary>
    public static GuildManager m_inst = null;

    // Use this for initialization
    private void Awake()
    {
        m_inst = this;
        ConstElement ele = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_DEFAULT_MAX_MEMBER_CONST_NAME);
        if (ele != null)
        {
            // Only the first value of the const entry is parsed. int.Parse throws if that value is
            // not an integer.
            DefaultMemberMax = int.Parse(ele.value[0]);
        }
    }

    /// <summary>
    /// ギルド加入メニュー作成
    /// </summary>
    public GameObject GuildNpcMenuCreate()
    {
        // Each menu creator keeps the component reference in its field and returns the window's
        // GameObject.
        guildNpcMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/" + "GuildNpcMenu").GetComponent<GuildNpcMenu>();
        return guildNpcMenu.gameObject;
    }

    /// <summary>
    /// ギルド操作メニューの作成
    /// </summary>
    public GameObject GuildMenuCreate()
    {
        guildMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/" + "GuildMenuWindow").GetComponent<GuildMenuExec>();
        return guildMenu.gameObject;
    }
    /// <summary>
    /// 掲示板メニューの作成
    /// </summary>
    public GameObject GuildBoardMenuCreate()
    {
        guildBoardMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/" + "GuildBoardMenu").GetComponent<GuildBoardMenu>();
        return guildBoardMenu.gameObject;
    }

    /// <summary>
    /// ギルド申請フラグを保存
    /// </summary>
    public static void SaveGuildApplyFlag(int value)
    {
        // For example, player number 1234 stores under "guild_apply_flag1234".
        PlayerPrefs.SetInt(GUILD_APPLY_FLAG_KEY + PlayerController.inst.fieldPlayer.playerNo, value);
    }

    /// <summary>
    /// ギルド申請フラグを読み込み
    /// </summary>
    public static int LoadGuildApplyFlag()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a character with no saved flag reads
        // as having no pending application.
        return PlayerPrefs.GetInt(GUILD_APPLY_FLAG_KEY + PlayerController.inst.fieldPlayer.playerNo);
    }

    /// <summary>
    /// ギルドに新しくメンバーが加入した時の処理
    /// </summary>
    public void JoinMemberGuildNameUpdate(string join_player_name)
    {//プレイヤー情報が表示されているキャラクター情報を取得してギルド情報の再取得
        // Only players that OPCManager currently knows are found. For anyone else, nothing is
        // refreshed.
        FieldPlayerController opc = OPCManager.inst.GetOPCByPlayerName(join_player_name);
        if (opc == null)
        {
            return;
        }
        opc.GuildInfoUpdate();
    }

    /// <summary>
    /// ギルドからのUDPが飛んできた時のOKウィンドウタスク
    /// </summary>
    /// <param name="guildName"></param>
    public void GuildApplyOkTask(string guildName)
    {
        // Clears the flag so that guildApplyCheck does not report this join again.
        SaveGuildApplyFlag(0);

        PlayerController.inst.guildName = guildName;

        // Refreshes the player's life bar so that the new guild name appears.
        PlayerController.inst.LifeBarUpdate(true, true);
    }

    /// <summary>
    /// ギルド加入申請結果チェック
    /// </summary>
    public Coroutine GuildApplyCheck()
    {
        return StartCoroutine(guildApplyCheck());
    }

    private IEnumerator guildApplyCheck()
    {
        int flag = LoadGuildApplyFlag();
        // With no positive flag, the check ends without contacting the server.
        if (flag <= 0)
        {
            yield break;
        }

        bool enable = false;
        int guildNo = 0;
        bool? result = null;
        yield return CommonApi.GetGuildApplicationStart((bool in_enable, int in_no, bool? in_result) =>
        {
            enable = in_enable;
            guildNo = in_no;
            result = in_result;
        });

        // Acts only when no application is open and a decision exists. Otherwise the flag stays
        // set and the next check asks again.
        if (enable == false)
        {
            if (result != null)
            {
                // The cancel call is not waited on. The guild name lookup goes ahead at once.
                CommonApi.CancelGuildApplicationStart((obj) => { });

                string guildName = string.Empty;
                // The guild name fills the message. It stays empty if the callback never runs.
                yield return CommonApi.GetGuildInfoStart((GuildInfo in_info, GuildMemberInfo[] in_member) =>
                {
                    guildName = in_info.name;
                }, guildNo, false);

                GameObject go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/" + "OkWindow") as GameObject;
                OkWindowExec ok = go.GetComponent<OkWindowExec>();
                // On acceptance, the player's guild info is fetched again.
                if (result == true)
                {
                    ok.SetLabel(StringTable.GetStringTable(StringTable.TableData.eData_GuildApplyTitle),
                        string.Format(StringTable.GetStringTable(StringTable.TableData.eData_GuildApplyOKText), guildName));
                    PlayerController.inst.GuildInfoUpdate();
                }
                else
                {
                    ok.SetLabel(StringTable.GetStringTable(StringTable.TableData.eData_GuildApplyNGTitle),
                        string.Format(StringTable.GetStringTable(StringTable.TableData.eData_GuildApplyNGText), guildName));
                }
                SaveGuildApplyFlag(0);
            }
        }
    }

    /// <summary>
    /// ギルドパーミッション情報の取得
    /// </summary>
    public Coroutine GetGuildPermmision()
    {
        return StartCoroutine(getGuildPermmision());
    }
    /// <summary>
    /// Requests guild info with 0 as the guild number and stops if no info arrives or guild_no is
    /// negative. Otherwise it updates the player's guild name and then fetches the permissions for
    /// the player's number.
    /// </summary>
    public IEnumerator getGuildPermmision()
    {//ギルドパーミッション情報の取得
        GuildInfo? guildInfo = null;
        GuildMemberInfo[] memberInfoArray = null;
        yield return CommonApi.GetGuildInfoStart(
            (GuildInfo info, GuildMemberInfo[] memberInfo) =>
            {
                guildInfo = info;
                memberInfoArray = memberInfo;
            }
        , 0, false);
        if (guildInfo == null || ((GuildInfo)guildInfo).guild_no < 0)
        {
            yield break;
        }

        //プレイヤー名の更新
        PlayerController.inst.guildName = ((GuildInfo)guildInfo).name;

        int player_no = PlayerController.inst.fieldPlayer.playerNo;

        yield return CommonApi.GetGuildPermmisionStart(
            (int g_no, bool scout, bool garage) =>
            {
                // Only the scout permission is kept; the garage value is not stored.
                permmisionFlag = scout;
            }, player_no);
    }

    public Coroutine createOkWindowTask(string title, string text)
    {
        return StartCoroutine(CreateOkWindowTask(title, text));
    }

    public static IEnumerator CreateOkWindowTask(string title, string text)
    {//OK窓作成
        GameObject ui = CreateOkWindow(title, text);
        // A destroyed Unity object compares as false, so this loop ends when the dialog closes.
        while (ui)
        {
            yield return null;
        }
    }

    public static IEnumerator CreateOkWindowTask(string title, string text, Vector3 pos)
    {//OK窓作成
        GameObject ui = CreateOkWindow(title, text);
        // Moves the dialog to the given position right after it is created.
        ui.transform.localPosition = pos;
        while (ui)
        {
            yield return null;
        }
    }

    public static GameObject CreateOkWindow(string title, string text)
    {//OK窓作成
        OkWindowExec ok =
            CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/" + "OkWindow").GetComponent<OkWindowExec>();
        ok.SetLabel(title, text);
        return ok.gameObject;
    }

    public static GameObject CreateOkWindow(string title, string text,
        UIWidget.Pivot pivot, Vector3 messagePos)
    {//OK窓作成
        OkWindowExec ok =
            CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/" + "OkWindow").GetComponent<OkWindowExec>();
        // The pivot and position apply to the dialog's message text.
        ok.SetLabel(title, text, pivot, messagePos);
        return ok.gameObject;
    }


    public static IEnumerator CreateOkWindow2Task(string title, string text1, string text2)
    {//OK2窓作成
        GameObject ui = CreateOkWindow2(title, text1, text2);
        while (ui)
        {
            yield return null;
        }
    }

    public static GameObject CreateOkWindow2(string title, string text1, string text2)
    {//OK2窓作成
        OkWindowExec2 ok =
            CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/" + "OkWindow2").GetComponent<OkWindowExec2>();
        // OkWindow2 takes two separate texts under one title.
        ok.SetLabel(title, text1, text2);
        return ok.gameObject;
    }


    public static IEnumerator CreateYesNoWindowTask(Action<bool> flag, string title, string text)
    {//YesNo窓作成
        GameObject ui = CreateYesNoWindow(flag, title, text);
        while (ui)
        {
            yield return null;
        }
    }

    public static IEnumerator CreateYesNoWindowTask(Action<bool> flag, string title, string text, string parentPath)
    {//YesNo窓作成
        GameObject ui = CreateYesNoWindow(flag, title, text, parentPath);
        // Same wait as the other Task variants, but the dialog is created under parentPath.
        while (ui)
        {
            yield return null;
        }
    }

    public static IEnumerator CreateJoinApplyWindowTask(Action<sbyte> res, string title, string text)
    {
        GameObject ui = CreateJoinApplyWindow(res, title, text);
        while (ui)
        {
            yield return null;
        }
    }

    public static GameObject CreateYesNoWindow(Action<bool> flag, string title, string text)
    {//YesNo窓作成
        YesNoExec ok = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/" + "YesNoWindow").GetComponent<YesNoExec>();
        // The callback is set before the labels. Each Yes/No overload differs only in what it
        // passes to SetLabel.
        ok.yes_noFlag = flag;
        ok.SetLabel(title, text);
        return ok.gameObject;
    }

    public static GameObject CreateYesNoWindow(Action<bool> flag, string title, string text, string yesLabel, string noLabel)
    {//YesNo窓作成
        YesNoExec ok = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/" + "YesNoWindow").GetComponent<YesNoExec>();
        ok.yes_noFlag = flag;
        ok.SetLabel(title, text, yesLabel, noLabel);
        return ok.gameObject;
    }

    public static GameObject CreateYesNoWindow(Action<bool> flag, string title, string text, string yesLabel, string noLabel, UIWidget.Pivot pivot)
    {//YesNo窓作成
        YesNoExec ok = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/" + "YesNoWindow").GetComponent<YesNoExec>();
        ok.yes_noFlag = flag;
        ok.SetLabel(title, text, yesLabel, noLabel, pivot);
        return ok.gameObject;
    }

    public static GameObject CreateYesNoWindow(Action<bool> flag, string title, string text,
        string yesLabel, string noLabel, UIWidget.Pivot pivot, Vector3 messagePos)
    {//YesNo窓作成
        YesNoExec ok = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/" + "YesNoWindow").GetComponent<YesNoExec>();
        ok.yes_noFlag = flag;
        ok.SetLabel(title, text, yesLabel, noLabel, pivot, messagePos);
        return ok.gameObject;
    }

    public static GameObject CreateYesNoWindow(Action<bool> flag, string title, string text, string parentPath)
    {//YesNo窓作成
        // Builds under parentPath instead of the default UI root.
        YesNoExec ok = CommonApiBase.CreateUi(parentPath, "ui/PartyWindow/" + "YesNoWindow").GetComponent<YesNoExec>();
        ok.yes_noFlag = flag;
        ok.SetLabel(title, text);
        return ok.gameObject;
    }

    public static GameObject CreateJoinApplyWindow(Action<sbyte> res, string title, string text)
    {
        YesNoWindowWithButton ok = YesNoWindowWithButton.CreateWithButton2(res);
        ok.SetMsgLabel(title, text);
        // Three buttons labelled OK, cancel and join notification. The chosen button is reported
        // to res as an sbyte.
        ok.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.eData_CommonOK), StringTable.GetStringTable(StringTable.TableData.eData_CommonCansel), StringTable.GetStringTable(StringTable.TableData.eData_GuildNpcMenuJoinNotification));
        return ok.gameObject;
    }
}
