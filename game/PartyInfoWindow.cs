/*
 * The party menu's party information window (ui/PartyWindow/PartyInfoWindow), which the party window manager
 * opens for a character in a party and destroys with the other party windows. It shows a PartyMemberInfoBar for
 * each of the party's places (PartyManager.PARTY_MEMBER_MAX, named by their number from 0): a member, marked when it leads, or an empty place.
 * A member's bar opens its menu (PartyMemberSelectWindow, the leader's one with expelling for the leader); an
 * empty place opens the friend list, from whose profiles friends are invited. Leave leaves the party after the
 * game's question (CommonApi.PartyRejectTask); Close closes the party windows.
 */
using System.Collections;
using UnityEngine;

public class PartyInfoWindow : UiPanelControl
{
	const string kBarPath = "ui/PartyWindow/PartyMemberInfoBar";

	[SerializeField]
	ScrollBarPanel m_ScrollBarPanel;

	IEnumerator Start()
	{
		yield return Refresh();
	}

	/// <summary>Reads the party again and shows its places.</summary>
	IEnumerator Refresh()
	{
		yield return PartyManager.inst.GetPartyInfoExecCor();
		PartyManager manager = PartyManager.inst;
		m_ScrollBarPanel.AllBarDestroy();
		m_ScrollBarPanel.CreateAndSetBar<PartyMemberInfoBar>((bar, i) =>
		{
			PartyMemberInfo? member = null;
			if (i < manager.memberInfoS.Length)
			{
				member = manager.memberInfoS[i];
			}
			bar.name += i;
			bar.SetInfo(gameObject, "OnSelectMember", member, member.HasValue && member.Value.playerNo == manager.leaderCharaNo);
		}, PartyManager.PARTY_MEMBER_MAX, kBarPath);
	}

	/// <summary>A member's bar: its menu.</summary>
	void OnSelectMember(PartyMemberInfo member)
	{
		bool leader = PartyManager.inst.leaderCharaNo == PlayerController.inst.fieldPlayer.playerNo;
		gameObject.SetActive(false);
		PartyMemberSelectWindow.Create(res =>
		{
			gameObject.SetActive(true);
			StartCoroutine(Refresh());
		}, leader ? PartyMemberSelectWindow.SelectKind.Leader : PartyMemberSelectWindow.SelectKind.Member).SetInfo(member.playerNo, member.name, gameObject);
	}

	/// <summary>An empty place: the friend list, to invite a friend.</summary>
	void OnSelectMember()
	{
		PartyWindowManager.m_inst.PartyInfoAllDelete();
		FriendManager.m_inst.Create();
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "LeaveButton":
			StartCoroutine(LeaveTask());
			break;
		case "CloseButton":
			PartyWindowManager.m_inst.PartyInfoAllDelete();
			break;
		}
	}

	/// <summary>Leaves the party when the player says yes to the question, and closes the party windows.</summary>
	IEnumerator LeaveTask()
	{
		yield return CommonApi.PartyRejectTask(PlayerController.inst.fieldPlayer.playerNo, PlayerController.inst.fieldPlayer.playerName);
		yield return PartyManager.inst.GetPartyInfoExecCor();
		if (!PartyManager.inst.leaderInfo.HasValue)
		{
			PartyWindowManager.m_inst.PartyInfoAllDelete();
		}
	}

	public override void OnBackKey()
	{
		PartyWindowManager.m_inst.PartyInfoAllDelete();
	}
}
