/*
 * One member of the party shown before joining it (a BarListManager row): name, level and
 * whether the member is logged in. FriendProfileDisplayCommand, the list's bar command, opens the
 * clicked member's profile over the window and shows the window again when it closes.
 */
using UnityEngine;

public class PartyJoinCheckMemberBar : HighlightBarBase
{
	public class BarMetaData
	{
		public PartyMemberInfo member;

		public BarMetaData(PartyMemberInfo member)
		{
			this.member = member;
		}
	}

	/// <summary>クリックしたメンバーのプロフィールを出す</summary>
	public class FriendProfileDisplayCommand : IBarCommand
	{
		readonly UiPanelControl m_Window;

		public FriendProfileDisplayCommand(UiPanelControl window)
		{
			m_Window = window;
		}

		public void Execute(BarBase bar)
		{
			BarMetaData data = bar.MetaData as BarMetaData;
			if (data == null)
			{
				return;
			}
			m_Window.gameObject.SetActive(false);
			FriendProfileExec.Create(res => m_Window.gameObject.SetActive(true), data.member.playerNo);
		}
	}

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_LevelLabel;

	public override object MetaData
	{
		get { return base.MetaData; }
		set
		{
			base.MetaData = value;
			BarMetaData data = value as BarMetaData;
			m_NameLabel.text = data != null ? data.member.name : string.Empty;
			m_LevelLabel.text = data != null ? "Lv" + data.member.lv : string.Empty;
			m_NameLabel.color = (data != null && data.member.logined) ? Color.white : Color.gray;
		}
	}
}
