/*
 * Guild recruitment window that shows a guild's name, master, rank, member count and inspection
 * money, and starts or stops a member search. Create stores the result callback and Awake fills
 * the fixed texts. Start builds the policy pull-down, waits for DisplayUpdate to load guild and
 * recruit data from the server, and then sets up focus. DisplayUpdate sets recruitState.
 * RecruitEnter reads it and either cancels the running search or submits a new one, using the
 * level range, message and policy that OnChildSubmit and the pull-down keep in fields. The close
 * button and back key report Back, result dialogs report Close, and each then destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class GuildAsyncRecruitExec : UiPanelControl
{

    /// <summary>
    /// Recruit settings as delivered by the GetGuildRecruitStart callback in DisplayUpdate; a maxLv
    /// of zero or below there is read as no search running.
    /// </summary>
    public struct RecruitData
    {
        public byte amount;
        public short minLv;
        public short maxLv;
        public string message;
        public int policy;

        public RecruitData(byte _amount, short _minLv, short _maxLv, string _message, int _policy)
        {
            this.amount = _amount;
            this.minLv = _minLv;
            this.maxLv = _maxLv;
            this.message = _message;
            this.policy = _policy;
        }
    }

    [SerializeField] private UILabel GuildNameLabel = null;
    [SerializeField] private UILabel GuildMasterLabel = null;
    [SerializeField] private UILabel GuildRankLabel = null;
    [SerializeField] private UILabel MemberNumLabel = null;
    [SerializeField] private UILabel GuildInspectionLabel = null;
    [SerializeField] private InputCheck m_limitMinInput = null;
    [SerializeField] private InputCheck m_limitMaxInput = null;
    [SerializeField] private PullDownListButton m_GuildPolicyPullDownListButton = null;
    [SerializeField] private UIButton m_GuildPolicyPullDownListStartButton = null;
    [SerializeField] private InputCheck messageInput = null;

    [SerializeField] private GameObject EnterButton = null;

    [SerializeField] private UILabel RecruitGuildMasterLabel = null;
    [SerializeField] private UILabel RecruitGuildRankLabel = null;
    [SerializeField] private UILabel RecruitMemberNumLabel = null;
    [SerializeField] private UILabel RecruitGuildInspectionLabel = null;
    [SerializeField] private UILabel RecruitLvLabel = null;
    [SerializeField] private UILabel RecruitPolicyLabel = null;
    [SerializeField] private UILabel RecruitCommentLabel = null;
    [SerializeField] private UILabel EnterButtonLabel = null;
    [SerializeField] private UILabel CloseButtonLabel = null;

    /// <summary>
    /// Member cap, shown as the denominator of the member count and used to size the search; 10
    /// holds only until DisplayUpdate recomputes it from the guild skill.
    /// </summary>
    private int MemberMaxCount = 10;
    private short minLv = 0;
    private short maxLv = 0;
    private string message = null;
    /// <summary>
    /// True once DisplayUpdate has found a running search; RecruitEnter then cancels instead of
    /// starting one.
    /// </summary>
    private bool recruitState = false;
    /// <summary>
    /// Index into GuildUtil.GetGuildPolicyList(). It is set by the pull-down, by the server data,
    /// or to 0 when no search runs, and SetGuildRecruitStart receives it as it stands.
    /// </summary>
    private int? policy = null;
    private int memberNum = 0;

    /// <summary>
    /// Callback given to Create; it receives Back when the window is closed without acting and
    /// Close after a start or stop result dialog.
    /// </summary>
    private Action<GuildManager.Result> result;

    //----------------------------------------------------------------
    // 作成
    //----------------------------------------------------------------
    //Create.
    public static GuildAsyncRecruitExec Create(Action<GuildManager.Result> res)
    {

        // Instantiates the window prefab under the 2D UI root and takes its component, then stores
        // the callback on it.
        GuildAsyncRecruitExec instance = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildWindow/GuildAsyncRecruitWindow").GetComponent<GuildAsyncRecruitExec>();

        instance.result = res;

        return instance;
    }


    //初期化
    //Initialization.
    protected override void Awake()
    {
        base.Awake();

        SetTexts();
    }

    /// <summary>
    /// Fills the fixed captions and the message placeholder from the string table, and puts the
    /// highest reachable level into the max-level input as its starting value.
    /// </summary>
    private void SetTexts()
    {
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_7115_TXT);
        RecruitGuildMasterLabel.text = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9006_TXT);
        RecruitGuildRankLabel.text = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9007_TXT);
        RecruitMemberNumLabel.text = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9009_TXT);
        RecruitGuildInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9010_TXT);
        RecruitLvLabel.text = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_7001_TXT);
        RecruitPolicyLabel.text = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9004_TXT);
        RecruitCommentLabel.text = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_7002_TXT);
        EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_7003_TXT);
        messageInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_2105_TXT);

        //user で表示している最大レベル
        m_limitMaxInput.text = ReincarnationUtilBase.GetMaxLevelFromReinCountMax().ToString();
    }


    /// <summary>
    /// Runs as a coroutine. The pull-down is set up first so that DisplayUpdate can select a bar in
    /// it, and focus is built only after the data load has finished.
    /// </summary>
    private IEnumerator Start()
    {
        List<string> guildPolicyList = new List<string>(GuildUtil.GetGuildPolicyList());
        // The pull-down is filled with the policy labels, and its callback turns the chosen label
        // back into the index stored in policy.
        m_GuildPolicyPullDownListButton.Init(guildPolicyList, (string selLabelText) =>
        {
            policy = GuildUtil.GetGuildPolicyIndex(selLabelText);
        });

        // Update display
        yield return DisplayUpdate();

        //Take 5 対応
        SetFocus();
    }

    //表示情報更新
    //Display Update;
    private IEnumerator DisplayUpdate()
    {
        // The connect dialog stays up for all three server calls and is removed only at the end of
        // this coroutine.
        CommonUtilBase.CreateConnectDialog();
        // Starts as an empty GuildInfo, so the labels below still have an object to read if the
        // callback never assigns one.
        GuildInfo guildInfo = new GuildInfo();
        yield return CommonApi.GetGuildInfoStart((GuildInfo info, GuildMemberInfo[] member) =>
        {
            guildInfo = info;

            // Guild skill 2 at the guild's extend_member_lv adds effect_value to DefaultMemberMax,
            // so a DefaultMemberMax of 10 with an effect_value of 5 gives a cap of 15; a missing
            // row leaves the default cap.
            GuildSkillElement skillElem = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find(2, (byte)info.extend_member_lv);
            if (skillElem != null)
            {
                MemberMaxCount = GuildManager.DefaultMemberMax + skillElem.effect_value;
            }
            else
            {
                MemberMaxCount = GuildManager.DefaultMemberMax;
            }
            // memberNum is the length of the returned member array.
            memberNum = member.Length;
        }, 0, true, false, true);


        GuildNameLabel.text = guildInfo.name;
        // For an enabled guild, the master name comes from a second server call on leader_no;
        // otherwise a fixed string replaces the guild name and the master stays blank.
        if (guildInfo.enable)
        {
            yield return CommonApi.GetCharacterProfileStart((GetCharacterProfileRespons.CharacterProfileInfo prof) =>
            {
                GuildMasterLabel.text = prof.character_name;
            }, guildInfo.leader_no);
        }
        else
        {
            guildInfo.name = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9013_TXT);
            GuildNameLabel.text = guildInfo.name;
            GuildMasterLabel.text = string.Empty;
        }
        GuildRankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9008_TXT), guildInfo.lv.ToString());
        // Shown as members over cap, for example 7/15.
        MemberNumLabel.text = string.Format("{0}/{1}", memberNum, MemberMaxCount);

        // Third call: the current recruit settings overwrite the level, message and policy fields.
        yield return CommonApi.GetGuildRecruitStart((RecruitData in_recruitData) =>
        { 
            minLv = in_recruitData.minLv;
            maxLv = in_recruitData.maxLv;
            // The server message is cleaned of invalid characters, with newlines kept.
            message = CommonUtilBase.ReplaceInvalidChars_ExcNewLine(in_recruitData.message);
            policy = in_recruitData.policy;
        });

        GuildInspectionLabel.text = CommonUtil.GetTextOfMoneyAmount(guildInfo.guild_inspection, false);

        // Are you recruiting?
        if (maxLv <= 0)
        {
            //Recruitment wait
            recruitState = false;
            // With no search running, the fields get defaults: a level range from 1 up to the
            // highest reachable level, and policy 0. A new search therefore starts from the full
            // range, and the message input gets only a default text.
            minLv = 1;
            maxLv = (short)ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
            m_limitMaxInput.text = maxLv.ToString();
            policy = 0;
            messageInput.defaultText = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9011_TXT);
        }
        else
        {
            //Recruiting
            m_limitMinInput.text = minLv.ToString();
            m_limitMaxInput.text = maxLv.ToString();
            // A null policy falls back to the first list entry before the bar is selected.
            int policySelectLabel = 0;
            if (policy != null)
            {
                policySelectLabel = (int)policy;
            }
            m_GuildPolicyPullDownListButton.SelectBar(GuildUtil.GetGuildPolicyList()[policySelectLabel]);
            messageInput.text = message;
            // While a search runs, the inputs are locked by disabling their colliders and the
            // message input component, so only stopping remains; the enter button text changes to
            // match.
            m_limitMinInput.GetComponent<Collider>().enabled = false;
            m_limitMaxInput.GetComponent<Collider>().enabled = false;
            m_GuildPolicyPullDownListStartButton.gameObject.GetComponent<Collider>().enabled = false;
            messageInput.enabled = false;
            EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9012_TXT);
            recruitState = true;
        }
        CommonUtilBase.DeleteConnectDialog();
    }

    //候補者の募集・終了
    // Start or stop the searching.
    public IEnumerator RecruitEnter()
    {
        string okTitle = string.Empty;
        string okText = string.Empty;

        // The branch follows recruitState from the last DisplayUpdate, not a fresh server check.
        if (recruitState)    // Stop the searching.
        {
            CommonUtilBase.CreateConnectDialog();

            // INVALID stays as the result if the callback never fires, and it then falls into the
            // second message pair below.
            ServerApiResult s_result = ServerApiResult.INVALID;
            yield return CommonApi.CancelGuildRecruitStart((ServerApiResult apiResult) =>
            {
                s_result = apiResult;
            });

            CommonUtilBase.DeleteConnectDialog();

            // ALREADY_JOINED gets its own title and text; every other result, success or failure,
            // shares the second pair.
            if (s_result == ServerApiResult.ALREADY_JOINED)
            {
                okTitle = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9014_TXT);
                okText = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9015_TXT);
            }
            else
            {
                okTitle = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9016_TXT);
                okText = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9017_TXT);
            }


            // The window is hidden while the OK dialog is up; confirming reports Close and
            // destroys the window, so it is not reused after a stop.
            CommonUtilBase.SetActiveRecursively(gameObject, false);
            OkWindowExec.Create((bool res) =>
            {
                result(GuildManager.Result.Close);

                DestroyImmediate(gameObject);
            }, okTitle, okText);
        }
        else                // Start the searching.
        {
            // A search is started only while the guild still has a free place.
            if (memberNum < MemberMaxCount)
            {
                ServerApiResult s_result = ServerApiResult.INVALID;

                // The message is taken from the rendered label text, adjusted to match the typed
                // text, and not from the message field.
                message = GetAdjustedMessageText(messageInput);

                CommonUtilBase.CreateConnectDialog();
                // The number of open places is sent as the amount, cast to byte; for example a cap
                // of 15 with 12 members gives 3.
                yield return CommonApi.SetGuildRecruitStart((ServerApiResult apiResult) =>
                {
                    s_result = apiResult;
                }
                                                            , (byte)(MemberMaxCount - memberNum)
                                                            , minLv
                                                            , maxLv
                                                            , message
                                                            , policy
                                                           );
                CommonUtilBase.DeleteConnectDialog();

                if (s_result == ServerApiResult.ALREADY_JOINED)
                {
                    okTitle = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9018_TXT);
                    okText = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9019_TXT)
                             + "\n"
                             + StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9020_TXT);
                }
                else
                {
                    okTitle = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9021_TXT);
                    okText = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9022_TXT);
                }

                CommonUtilBase.SetActiveRecursively(gameObject, false);
                OkWindowExec.Create((bool res) =>
                {
                    result(GuildManager.Result.Close);
                    DestroyImmediate(gameObject);
                }, okTitle, okText);
            }
            else
            {
                // A full guild gets a notice instead. Confirming shows the window again and
                // reloads its data, so the window stays open.
                okTitle = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9021_TXT);
                okText = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_9023_TXT);

                CommonUtilBase.SetActiveRecursively(gameObject, false);
                OkWindowExec.Create((bool res) =>
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                    StartCoroutine(DisplayUpdate());
                }, okTitle, okText);
            }
        }
    }

    private string GetAdjustedMessageText(InputCheck messageInputCheck)
    {
        // An empty typed text gives an empty message, without filtering.
        if (string.IsNullOrEmpty(messageInputCheck.text.ToString()))
        {
            return string.Empty;
        }

        // processedText is the label's rendered text, which can carry line breaks the label added
        // when wrapping. The typed text has its literal backslash-n sequences turned into real
        // newlines.
        StringBuilder labelText = new StringBuilder(messageInputCheck.label.processedText);
        int labelTextLength = labelText.Length;

        StringBuilder uiInputText = new StringBuilder(messageInputCheck.text.Replace("\\n", "\n"));
        int inputTextLength = uiInputText.Length;

        if (labelText != uiInputText)
        {
            // Walks both texts with one index until either length is reached; each newline found
            // in the label but not at the same place in the typed text is dropped.
            int i = 0;
            while (true)
            {
                if (labelTextLength < i + 1 || inputTextLength < i + 1)
                {
                    break;
                }
                if (labelText[i] == '\n' && uiInputText[i] != '\n')
                {
                    labelText = labelText.Remove(i, 1);

                    // If the typed text has a space at that place, the wrap replaced that space,
                    // so it is put back; otherwise the wrap only added the newline and the label
                    // length shrinks by one. Typed "ab cd" rendered as "ab", newline, "cd" becomes
                    // "ab cd" again, and typed "abcd" rendered the same way becomes "abcd".
                    if (uiInputText[i].ToString() == " ")
                    {
                        labelText = labelText.Insert(i, " ");
                    }
                    else
                    {
                        labelTextLength--;
                    }
                }
                else
                {
                    // The index advances only when nothing was removed, so after a removal the
                    // character that moved into position i is checked on the next pass.
                    i++;
                }
            }
        }

        //万が一、labelからの情報がちゃんと引ければわざわざreplaceする必要がない
        string _adjustedText = labelText.ToString();
        // The result goes through the wordNGChatData filter and then loses invalid characters,
        // with newlines kept.
        _adjustedText = CommonUtilBase.ReplaceInvalidChars_ExcNewLine(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(_adjustedText));
        return _adjustedText;
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "CloseButton":
                // Closing without acting reports Back before the window is destroyed.
                result(GuildManager.Result.Back);
                DestroyImmediate(gameObject);
                break;
            case "EnterButton":
                // The click coroutine waits for RecruitEnter, which opens its own dialogs.
                yield return RecruitEnter();
                break;
        }
    }

    public override void OnChildSubmit(GameObject component)
    {
        switch (component.name)
        {
            case "MessageInput":
                // Submitted text is run through the wordNGChatData filter and written back, so the
                // input shows the filtered text.
                message = GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(messageInput.text);
                messageInput.text = message;
                break;
            case "LimitMinLvInput":
                // The typed level is converted by StringToInt with the bounds 1 and the highest
                // reachable level, then capped at maxLv so that min never exceeds max; with maxLv
                // 50, an entry of 70 ends as 50.
                minLv = (short)CommonUtilBase.StringToInt(1, ReincarnationUtilBase.GetMaxLevelFromReinCountMax(), m_limitMinInput.text);
                if (minLv > maxLv)
                {
                    minLv = maxLv;
                }
                m_limitMinInput.text = minLv.ToString();
                break;
            case "LimitMaxLvInput":
                // The same for the upper bound, which is raised to minLv so that max never falls
                // below min.
                maxLv = (short)CommonUtilBase.StringToInt(1, ReincarnationUtilBase.GetMaxLevelFromReinCountMax(), m_limitMaxInput.text);
                if (maxLv < minLv)
                {
                    maxLv = minLv;
                }
                m_limitMaxInput.text = maxLv.ToString();
                break;

        }
    }

    public override void OnBackKey()
    {
        // The back key acts like the close button.
        result(GuildManager.Result.Back);
        DestroyImmediate(gameObject);
    }

    //----------------------------------------------
    // Take 5の対応　ここから
    //----------------------------------------------
    #region --- Take 5　対応 ---

    private UIFocusableComponent m_FocusCom = null;


    private void SetFocus()
    {
        // Focus moves only vertically through the list built below; Start builds it after the data
        // load.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL_ONLY, gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> gameObjectList = new List<GameObject>();
        // The list order is the focus order: the pull-down's own entries, the two level inputs,
        // the close button, the message input and the enter button.
        gameObjectList.AddRange(m_GuildPolicyPullDownListButton.GetFocusObjList());
        gameObjectList.Add(m_limitMinInput.gameObject);
        gameObjectList.Add(m_limitMaxInput.gameObject);
        gameObjectList.Add(transform.Find("CloseButton").gameObject);
        gameObjectList.Add(messageInput.gameObject);
        gameObjectList.Add(EnterButton);

        return gameObjectList;
    }
    #endregion
    //----------------------------------------------
    // Take 5の対応　ここまで
    //----------------------------------------------
}
