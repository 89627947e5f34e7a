/*
 * The button row of the job change screen: okay (with its label), back and help. Each button
 * raises its event.
 */
using UnityEngine;
using UnityEngine.Events;

public class JobChangeButtonPanel : UiPanelControl
{
	[SerializeField]
	GameObject m_OkayButton;
	[SerializeField]
	UILabel m_OkayLabel;
	[SerializeField]
	GameObject m_BackButton;
	[SerializeField]
	GameObject m_HelpButton;

	/// <summary>
	/// The events are made once and exposed only through getters, so callers add listeners to them
	/// but cannot replace them.
	/// </summary>
	readonly UnityEvent m_OnOkayButtonClick = new UnityEvent();
	readonly UnityEvent m_OnBackButtonClick = new UnityEvent();
	readonly UnityEvent m_OnHelpButtonClick = new UnityEvent();

	public GameObject okayButton { get { return m_OkayButton; } }
	public UILabel okayLabel { get { return m_OkayLabel; } }
	public GameObject backButton { get { return m_BackButton; } }
	public GameObject helpButton { get { return m_HelpButton; } }
	public UnityEvent onOkayButtonClick { get { return m_OnOkayButtonClick; } }
	public UnityEvent onBackButtonClick { get { return m_OnBackButtonClick; } }
	public UnityEvent onHelpButtonClick { get { return m_OnHelpButtonClick; } }

	protected override void Awake()
	{
		base.Awake();
		// Hooks the three buttons so their clicks arrive at OnChildClick, which tells them apart
		// by object identity.
		AddRedirectComponentToChild(m_OkayButton);
		AddRedirectComponentToChild(m_BackButton);
		AddRedirectComponentToChild(m_HelpButton);
	}

	public override void OnChildClick(GameObject component)
	{
		// A click on any other child is ignored, and each button raises only its own event.
		if (component == m_OkayButton)
		{
			m_OnOkayButtonClick.Invoke();
		}
		else if (component == m_BackButton)
		{
			m_OnBackButtonClick.Invoke();
		}
		else if (component == m_HelpButton)
		{
			m_OnHelpButtonClick.Invoke();
		}
	}
}
