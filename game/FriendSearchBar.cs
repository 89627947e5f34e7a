/*
 * Fills one result row's name, level and job labels whenever CharInfo is assigned.
 */
using UnityEngine;

public class FriendSearchBar : MonoBehaviour 
{
	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private UILabel m_LevelLabel;

	[SerializeField]
	private UILabel m_JobLabel;

	public NearCharacterInfoResponse.NearCharacterInfo CharInfo
	{
		get{ return m_CharInfo; }
		set
		{
			// The entry is stored as well as drawn, so a click on this bar can hand the same
			// character to the profile window.
			m_CharInfo = value;

			m_NameLabel.text = m_CharInfo.name;
			m_LevelLabel.text = m_CharInfo.level.ToString();

			//職業
			if(m_CharInfo.job_no != 0)
			{
				// Only a job_no of exactly zero skips the short-name lookup; any other value is
				// looked up.
				m_JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(m_CharInfo.job_no);
			}
			else
			{
				// Clears the label so a reused bar shows no job left over from its previous entry.
				m_JobLabel.text = "";
			}
		}
	}

	private NearCharacterInfoResponse.NearCharacterInfo m_CharInfo;
}
