/*
 * Toggle indicator: Update shows or hides the on/off sprite every frame to match FilterFlg;
 * LabelText writes the caption label.
 */
using UnityEngine;

public class FilterButton : MonoBehaviour
{
	[SerializeField] private UISprite m_onOffSprite;
	[SerializeField] private UILabel m_filterLabel;

	private bool m_filterFlg = true;
	public bool FilterFlg
	{
		get { return m_filterFlg; }
		set { m_filterFlg = value; }
	}
	public string LabelText
	{
		set { m_filterLabel.text = value; }
	}

	private void Update()
	{
		m_onOffSprite.gameObject.SetActive(m_filterFlg);
	}
}
