/*
 * Displays one guild member in a list row: assigning MemberInfo writes the name and level and
 * looks up the job's short name by job number.
 */
using UnityEngine;

public class SiegeAllianceGuildMemberBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_LevelLabel;
	[SerializeField]
	private UILabel m_LevelTextLabel;
	[SerializeField]
	private UILabel m_JobLabel;

	private readonly int WINDOW_HALF_SIZE = 175;

	#region アクセサ

	public GuildMemberInfo MemberInfo
	{
		set
		{
			m_NameLabel.text = value.name;
			m_LevelLabel.text = value.lv.ToString();
			m_JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(value.job_no);
		}
	}

	#endregion
}
