/*
 * Description panel of a creation material with the owned count shown beside it (CountLabel).
 */
using UnityEngine;

public class MatDispPanel : ItemDescPanel
{
	[SerializeField]
	UILabel m_CountLabel;

	public UILabel CountLabel { get { return m_CountLabel; } }
}
