/*
 * Shows one guild as a clickable entry in a scrolling list and hands that guild's record back to
 * whoever filled it in. SetInfo must run before the entry is clicked: it stores the guild record
 * and the selection callback, then lays out the entry. The overload that takes a GuildListExec
 * shows the mark and the member labels. The overload without it centres the name, hides the mark
 * and the member labels, and shrinks the entry. OnClick sends the stored record to the callback.
 */
using UnityEngine;
using System;

public class GuildBar : MonoBehaviour
{
    [SerializeField] private UILabel nameLabel = null;
    [SerializeField] private UILabel memberNumLabel = null;
    [SerializeField] private UISprite eMark = null;
    [SerializeField] private UILabel memberTextLabel = null;

    //追加 ウインドウフレーム
    [SerializeField] private UISlicedSprite m_windowFrame = null;

    private GuildRecruitListRespons.GuildRecruitInfo m_guildInfo;
    private Action<GuildRecruitListRespons.GuildRecruitInfo> m_callWhenSelected;


    private UIPanel m_panel;

    private readonly int WINDOW_HALF_SIZE = 160;

    private void Awake()
    {
        // Installs an empty callback so that a click arriving before SetInfo does nothing instead
        // of calling a null delegate.
        memberTextLabel.text = StringTable.GetStringTable(StringTable.TableData.BUS_LINE_2179_TXT);
        m_callWhenSelected = (GuildRecruitListRespons.GuildRecruitInfo arg) =>
        {
        };
    }

    // Use this for initialization
    void Start()
    {
        //親
        parent = transform.parent;
        //X親
        m_panel = parent.parent.GetComponent<UIPanel>();
    }

    Transform parent;


    // Update is called once per frame
    void Update()
    {
    }


    public void SetInfo(GuildListExec listExec, Action<GuildRecruitListRespons.GuildRecruitInfo> dst, GuildRecruitListRespons.GuildRecruitInfo in_guildInfo)
    {
        m_callWhenSelected = dst;
        m_guildInfo = in_guildInfo;

        nameLabel.text = m_guildInfo.name;

        // The mark is shown only while an application is active and this guild matches either the
        // applied guild number or listExec.nonGuildInfo's number; in every other case it falls
        // through and is hidden.
        if (listExec.m_applyInfo.enable)
        {
            if (m_guildInfo.guild_no == listExec.m_applyInfo.guildNo || listExec.nonGuildInfo.guild_no == in_guildInfo.guild_no)
            {
                eMark.enabled = true;
                return;
            }
        }

        eMark.enabled = false;

        return;
    }

    public void SetInfo(Action<GuildRecruitListRespons.GuildRecruitInfo> dst, GuildRecruitListRespons.GuildRecruitInfo guildInfo)
    {
        m_callWhenSelected = dst;
        m_guildInfo = guildInfo;

        nameLabel.pivot = UIWidget.Pivot.Center;

        // Name-only layout: with a centre pivot and local x of 0, the name sits in the middle of
        // the entry, whose collider and frame shrink together to 250×80 so the clickable area
        // matches what is drawn.
        TransformExtend.SetLocalPosX(nameLabel.transform, 0);
        nameLabel.text = guildInfo.name;
        eMark.enabled = false;
        memberTextLabel.enabled = false;
        memberNumLabel.enabled = false;

        gameObject.GetComponent<BoxCollider>().size = new Vector3(250, 80, 1);
        m_windowFrame.transform.localScale = new Vector3(250, 80, 0);
    }

    public void SetMemberCount(int in_memberNum, int in_maxMember)
    {
        // For example, 12 members out of 30 gives "12/30".
        memberNumLabel.text = in_memberNum + "/" + in_maxMember;
    }

    void OnClick()
    {
        m_callWhenSelected(m_guildInfo);
    }
}
