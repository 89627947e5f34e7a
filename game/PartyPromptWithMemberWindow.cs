/*
 * Party-request version of the prompt that also lists the inviting party's current members. Create
 * runs the base Setup, then starts SetMemberTask, which fetches the members by party_no, fills
 * m_member_list and rebuilds focus so the member bars can be reached.
 */
using UnityEngine;
using System.Collections;

public class PartyPromptWithMemberWindow : FriendPromptExec
{
    //===Variable===
    //---Editor---
    [SerializeField] UILabel            m_right_title_label;
    [SerializeField] BarListManager     m_member_list;
    //---private---
	int m_max_member_count = 6;

    // Create
    public static PartyPromptWithMemberWindow Create
    (
          System.Action<GameConstants.WindowResult> res
        , int in_plNo
        , string in_name
        , string in_message
        , ApplyCheckExec.BarKind in_kind
		, long party_no
	)
	{
		// Create
        var window = CommonApiBase.CreateUi("UI Root (2D)","ui/FriendWindow/PartyPromptWithMemberWindow").GetComponent<PartyPromptWithMemberWindow>();
        window.Setup(res, in_plNo, in_name, in_message, in_kind);
        window.SetMemberStart(party_no);

		return window;
	}
    protected override void Awake()
    {
        base.Awake();

        // Each answer button gets a UiComponentControl whose panelControll is this window.
        yes_button.AddComponent<UiComponentControl>().panelControll     = this;
        no_button.AddComponent<UiComponentControl>().panelControll      = this;
        reserve_button.AddComponent<UiComponentControl>().panelControll = this;

        m_member_list.bar_command = new PartyJoinCheckMemberBar.FriendProfileDisplayCommand( this );
        m_right_title_label.text = string.Empty;

		//ConstDataからパーティーの人数を取得
		var const_max_member = GlobalResources.GLOBAL_RESOURCES.constData.Find("PartyMaxMember");
		// The default of 6 is replaced by the first value of the PartyMaxMember constant;
		// int.TryParse writes 0 when that value does not parse.
		if(const_max_member != null)
		{
			int.TryParse(const_max_member.value[0],out m_max_member_count);
		}
    }
    //SetMemberStart
    public void SetMemberStart(long party_no)
    {
        StartCoroutine(SetMemberTask(party_no));
    }
    //SetMemberTask
    public IEnumerator SetMemberTask(long party_no)
    {
        //--パーティメンバー情報取得--
        PartyInfoFromPartyNoResponse.MemberInfo[] member_infos=null;
        // If the callback never runs, member_count stays 0 and an empty member list is shown.
        int member_count=0;
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.GetPartyMemberInfoFromPartyNo(
            (ServerApiResult result, System.Collections.Generic.List<PartyInfoFromPartyNoResponse.MemberInfo> member_list) =>
            {
                member_infos = member_list.ToArray();
                member_count = member_list.Count;
            },party_no);
        CommonUtilBase.DeleteConnectDialog();

        //--メンバー情報作成--
        PartyJoinCheckMemberBar.BarMetaData[] meta_datas = new PartyJoinCheckMemberBar.BarMetaData[member_count];
        for(int i=0;i<member_count;++i) {
            meta_datas[i] = new PartyJoinCheckMemberBar.BarMetaData(member_infos[i].GetPartyMemberInfo());
        }
        m_member_list.meta_datas                = meta_datas;

		// The right title shows the member count against the maximum, for example 3 and 6.
		m_right_title_label.text				= string.Format(StringTable.GetStringTable((StringTable.TableData)619), meta_datas.Length, m_max_member_count);

        // Focus is rebuilt now that the member bars exist.
        SetFocus();
    }

    public override System.Collections.Generic.List<GameObject> GetFocusObjList()
    {
        // The profile button is left out; focus order is yes, no, reserve, then the member bars.
        System.Collections.Generic.List<GameObject> focusObjs = new System.Collections.Generic.List<GameObject>(new GameObject[]{ yes_button,no_button,reserve_button });
        focusObjs.AddRange(m_member_list.GetFocusObjects());
        return focusObjs;
    }
}
