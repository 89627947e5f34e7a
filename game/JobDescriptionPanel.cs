/*
 * The chosen job's name and description on the job change screen (SetJobInfo).
 */
using UnityEngine;

public class JobDescriptionPanel : MonoBehaviour
{
	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_DescriptionLabel;

	public void SetJobInfo(JobElement element)
	{
		m_NameLabel.text = element != null ? element.name : string.Empty;
		m_DescriptionLabel.text = element != null ? element.descript : string.Empty;
	}
}
