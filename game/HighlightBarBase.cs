/*
 * A row that shows its selection: the highlight object is shown while IsSelected is true.
 */
using UnityEngine;

public abstract class HighlightBarBase : BarBase
{
	[SerializeField]
	GameObject m_highlight;

	public override bool IsSelected
	{
		get { return base.IsSelected; }
		set
		{
			base.IsSelected = value;
			if (m_highlight != null)
			{
				m_highlight.SetActive(value);
			}
		}
	}
}
