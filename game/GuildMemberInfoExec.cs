/*
 * Shows the guild member list window. Create instantiates it and stores the result callback. Start
 * runs InfoUpdate, which refetches guild data, puts the leader first and sub-leaders next, and
 * builds one GuildMemberBar per member. Picking a bar hides the window while a profile opens. The
 * OK button sends every changed permission one at a time and stops at the first failure. Every
 * exit path reports a GuildManager.Result through result and destroys the window.
 * PermmisionButton, the per-click toggle the bars use, is declared here as well.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GuildMemberInfoExec : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel CharaLabel;
	[SerializeField]
	private UILabel PermmisionLabel;
	[SerializeField]
	private UILabel MemberCountLabel;
	[SerializeField]
	private UILabel OkLabel;
	[SerializeField]
	private UILabel MemberCount;
	[SerializeField]
	private UILabel LoginDateLabel;
	[SerializeField]
	private UIDraggablePanel draggablePanel;
	[SerializeField]
	private UIGrid Grid;

	List<GuildMemberBar> m_memberList;
	GameObject m_barPrefab;

	int memberNum;
	/// <summary>
	/// This default applies until InfoUpdate computes the limit from the guild's member-extension
	/// level.
	/// </summary>
	int memberMax = 10;
	Action<GuildManager.Result> result;
	GuildMenuExec guildMenu;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Must match SelectExec, because bars call it by name through SendMessage.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";

	public static GuildMemberInfoExec Create(Action<GuildManager.Result> res)
	{
		GameObject windowObject = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH,"ui/GuildWindow/GuildMemberInfoWindow");
		GuildMemberInfoExec exec = windowObject.GetComponent<GuildMemberInfoExec>();
		exec.result = res;

		return exec;
	}

	protected override void Awake() 
	{
		base.Awake();

		m_barPrefab = Resources.Load("ui/GuildWindow/GuildMemberBar") as GameObject;
		// The list is created before SetFocus, because GetFocusObjList iterates it. At that point
		// only the OK button becomes focusable.
		m_memberList = new List<GuildMemberBar>();

		guildMenu = GuildManager.m_inst.guildMenu;

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GST_GUILD_ADD_MEMBER_NUM);
		CharaLabel.text = StringTable.GetStringTable(StringTable.TableData.GST_GUILD_ADD_MEMBER_STATUS);
		PermmisionLabel.text = StringTable.GetStringTable(StringTable.TableData.GST_GUILD_ADD_MEMBER_HALT);

		MemberCountLabel.text = StringTable.GetStringTable(StringTable.TableData.GST_GUILD_MEMBER_NUM);
		OkLabel.text = StringTable.GetStringTable(StringTable.TableData.GST_PERMMISION_PERMIT);
		LoginDateLabel.text = StringTable.GetStringTable(StringTable.TableData.GST_GUILD_ADD_LASTLOG);

		SetFocus();
	}

	IEnumerator Start()
	{
		yield return InfoUpdate();
	}

	public IEnumerator InfoUpdate()
	{
		// Removes bars from an earlier call so repeated updates don't duplicate rows.
		DeleteBar();

		CommonUtil.CreateConnectDialog();
		// The friend list request is not yielded, so m_friendInfo is filled whenever its callback
		// runs.
		CommonApi.ListingFriend((FriendInfo[] info) => {
			guildMenu.m_friendInfo = info;
		}, false);
		List<GuildMemberInfo> m_Infos = new List<GuildMemberInfo>();
		yield return CommonApi.GetGuildInfoStart((GuildInfo info, GuildMemberInfo[] member)=>{
			guildMenu.m_guildInfo = info;
			guildMenu.m_member_infos = member;
			m_Infos.AddRange( member );

			// 人数上限設定
			GuildSkillElement ele = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find( 2, (byte)info.extend_member_lv );
			// The limit is DefaultMemberMax plus the matching skill's effect_value. For example,
			// an effect_value of 5 adds five slots; with no matching skill the default alone
			// applies.
			if( ele != null )
			{
				memberMax = GuildManager.DefaultMemberMax + ele.effect_value;
			}
			else
			{
				memberMax = GuildManager.DefaultMemberMax;
			}
		}, 0, true, true, true);


		// ギルド長
		GuildMemberInfo leader = m_Infos.Find( ( info ) => info.charactor_no == guildMenu.m_guildInfo.leader_no );
		// The leader is moved to index 0 only when the match has a positive number.
		if( leader.charactor_no > 0 )
		{
			m_Infos.Remove( leader );
			// 先頭に動かす
			m_Infos.Insert( 0, leader );
		}

		// 副団長
		List<GuildMemberInfo> sub_leader_infos = m_Infos.FindAll( ( info ) => info.sub_leader_flg == 1 );
		// Sub-leaders are reinserted from index 1 in their current order. For example, [L, A, S1,
		// B, S2] becomes [L, S1, A, B, S2] and then [L, S1, S2, A, B].
		if( sub_leader_infos != null && sub_leader_infos.Count > 0 )
		{
			int setPos = 1;
			foreach( var info in sub_leader_infos )
			{
				m_Infos.Remove( info );
				m_Infos.Insert( setPos, info );
				setPos++;
			}
		}


		// 現在の人数
		memberNum = m_Infos.Count;
		// Shows the count against the limit, for example "12/20".
		MemberCount.text = memberNum + "/" + memberMax;


		foreach(GuildMemberInfo i in m_Infos)
		{
			GameObject barObject = CommonApi.CreatePreUI( m_barPrefab, Grid.transform );
			if( barObject != null )
			{
				// Each bar points at draggablePanel so that dragging a row scrolls the list. A
				// null bar object is skipped.
				UIDragPanelContents contents = barObject.AddComponent<UIDragPanelContents>();
				contents.draggablePanel = draggablePanel;
				GuildMemberBar bar = barObject.GetComponent<GuildMemberBar>();
				bar.SetInfo(this.gameObject, SELECT_METHOD_NAME, i, guildMenu.m_masterFlag, guildMenu.m_subMasterFlag );
				m_memberList.Add(bar);
			}
		}

		Grid.Reposition();
		CommonUtil.DeleteConnectDialog();

		// Rebuilds the focus targets now that the bars exist.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	void DeleteBar()
	{
		if (m_memberList != null)
		{
			for (int i = 0; i < m_memberList.Count; i++)
			{
				Destroy(m_memberList[i].gameObject);
			}
			m_memberList.Clear();
		}
	}

	void SelectExec(GuildMemberBar bar)
	{
		// The window stays hidden while the profile is open. Update and any unlisted result close
		// it and forward the result, and Back shows it again.
		CommonUtil.SetActiveRecursively(this.gameObject, false);
		GuildProfileExec.Create((GuildManager.Result res) =>{

			// アップデート
			if (res == GuildManager.Result.Update)
			{
				result(GuildManager.Result.Update);
				DestroyImmediate(this.gameObject);
			}
			// 自動でUI移行として戻る
			else if (res == GuildManager.Result.Back)
			{
				CommonUtil.SetActiveRecursively(this.gameObject, true);
			}
			// 閉じる
			else
			{
				result(GuildManager.Result.Close);
				DestroyImmediate(this.gameObject);
			}
			}, bar.GetMasterFlag(),bar.GetSubMasterFlag(), bar.GetMemberInfo()
		);
	}

	public IEnumerator SendPermmision()
	{
		// Viewers without leader or sub-leader rights have nothing to send, so the window just
		// returns Back.
		if( !guildMenu.m_masterFlag && !guildMenu.m_subMasterFlag )
		{
			result(GuildManager.Result.Back);
			DestroyImmediate(this.gameObject);
			yield break;
		}
		CommonUtil.CreateConnectDialog();
		// Starting at Error means a send whose callback never sets a value counts as a failure.
		ServerApiResult s_result = ServerApiResult.Error;
		bool failFlag = false;
		foreach (GuildMemberBar bar in m_memberList)
		{
			if (bar != null && bar.IsPermmisionChanged())
			{
				yield return bar.SendPermmision((ServerApiResult apiResult) => {
					s_result = apiResult;
				});

				if (s_result != ServerApiResult.OK)
				{
					failFlag = true;
					// Sends made before the failure are not undone. The error window then reports
					// Back once it is dismissed.
					break;
				}
			}
		}
		CommonUtil.DeleteConnectDialog();
		yield return null;
		if (failFlag)
		{
			CommonUtil.SetActiveRecursively(this.gameObject, false);
			OkWindowExec.Create((bool res) =>{
				result(GuildManager.Result.Back);
				DestroyImmediate(this.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.GST_ERROR_WINDOW_TITLE), StringTable.GetStringTable(StringTable.TableData.GST_ERROR_WINDOW_BODY));
		}
		else
		{
			result(GuildManager.Result.Back);
			DestroyImmediate(this.gameObject);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Only the child named "OkButton" triggers an action.
		switch (component.name)
		{
		case "OkButton":
			yield return SendPermmision();
			break;
		}
	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel is open.
		if(OverlayUiPanelControl.isExist)
		{
			return;
		}

		result(GuildManager.Result.Back);
		DestroyImmediate(this.gameObject);
	}


	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Focus, gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		foreach(var itr in m_memberList)
		{
			list.Add(itr.gameObject);
			// Each row contributes itself and its "JoinAuthorityButton" child, and the OK button,
			// the parent of OkLabel, comes last.
			list.Add(itr.transform.Find("JoinAuthorityButton").gameObject);
		}

		list.Add(OkLabel.transform.parent.gameObject);

		return list;
	}
}

/// <summary>
/// Each click flips permmisionFlag. GuildMemberBar polls the flag in Update to relabel its row.
/// </summary>
public class PermmisionButton : MonoBehaviour
{
	public bool permmisionFlag;

	void OnClick()
	{
		permmisionFlag = !permmisionFlag;
	}
}
