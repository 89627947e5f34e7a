/*
 * The status preview panel of the furniture windows: the title and status texts of a
 * StatusPreviewInfo, and its model shown in a furniture viewer.
 */
using UnityEngine;
using UGUI;

namespace GuildRoom
{
	public class StatusPreviewUI : MonoBehaviour
	{
		[SerializeField]
		private UILabel m_title_label;
		[SerializeField]
		private UILabel m_status_label;
		[SerializeField]
		private FurnitureViewer m_viewer;

		public void SetInfo( StatusPreviewInfo info )
		{
			m_title_label.text = info.title_text;
			m_status_label.text = info.status_text;
			if( m_viewer != null && info.preview_starter != null )
			{
				m_viewer.PreviewStart( info.preview_starter );
			}
		}

		public GameObject[] GetFocusObjects()
		{
			return new GameObject[0];
		}
	}
}
