/*
 * One message of the guild bulletin board: its title (writer and date) and comment.
 */
using UnityEngine;

public class BulletinBoradLogBar : MonoBehaviour
{
	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_CommentLabel;

	public void SetInfo(string title, string comment)
	{
		m_TitleLabel.text = title;
		m_CommentLabel.text = comment;
	}
}
