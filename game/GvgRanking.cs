/*
 * The GvG ranking window. The team info window opened from it hands the pad cursor back through
 * FocusCom, to DefaultFocusObj.
 */
using UnityEngine;

public class GvgRanking : UiPanelControl
{
	[SerializeField]
	GameObject m_DefaultFocusObj;

	UIFocusableComponent m_FocusCom;

	public UIFocusableComponent FocusCom { get { return m_FocusCom; } }
	public GameObject DefaultFocusObj { get { return m_DefaultFocusObj; } }

	protected override void Awake()
	{
		base.Awake();
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(new GameObject[] { m_DefaultFocusObj }, UIFocusableComponent.OperationMode.UP_DOWN, gameObject);
		inputEvent = () => Destroy(gameObject);
	}
}
