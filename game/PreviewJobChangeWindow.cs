/*
 * The job change screen's window: the avatar preview, the job list (selectPanel), the chosen
 * job's description and skills, and the button row. JobChangeMode drives it. visible shows or
 * hides the whole window, previewVisible only the avatar; SetDesc shows what a locked job needs,
 * RemoveDesc hides it; SetFocus puts the pad cursor over the job list and the buttons. The back
 * key raises onBackKey.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PreviewJobChangeWindow : UiPanelControl
{
	[SerializeField]
	SkillAvatarPreview m_AvatarPreview;
	[SerializeField]
	JobChangeButtonPanel m_ButtonPanel;
	[SerializeField]
	JobSkillSelectPanel m_SkillPanel;
	[SerializeField]
	JobDescriptionPanel m_DescriptionPanel;
	[SerializeField]
	JobSelectPanel m_SelectPanel;
	[SerializeField]
	GameObject m_DescRoot;
	[SerializeField]
	UILabel m_DescLabel;

	readonly UnityEvent m_OnBackKey = new UnityEvent();

	public SkillAvatarPreview avatarPreview { get { return m_AvatarPreview; } }
	public JobChangeButtonPanel buttonPanel { get { return m_ButtonPanel; } }
	public JobSkillSelectPanel skillPanel { get { return m_SkillPanel; } }
	public JobDescriptionPanel descriptionPanel { get { return m_DescriptionPanel; } }
	public JobSelectPanel selectPanel { get { return m_SelectPanel; } }
	public UnityEvent onBackKey { get { return m_OnBackKey; } }

	public bool visible
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	public bool previewVisible
	{
		get { return m_AvatarPreview.gameObject.activeSelf; }
		set { m_AvatarPreview.gameObject.SetActive(value); }
	}

	public void SetDesc(JobElement element)
	{
		m_DescRoot.SetActive(true);
		m_DescLabel.text = element.descript;
	}

	public void RemoveDesc()
	{
		m_DescRoot.SetActive(false);
		m_DescLabel.text = string.Empty;
	}

	public void SetFocus()
	{
		List<GameObject> objects = m_SelectPanel.GetFocusObjects();
		objects.Add(m_ButtonPanel.backButton);
		objects.Add(m_ButtonPanel.okayButton);
		UIFocusableComponent.CreateAndSetFocus(objects.ToArray(), UIFocusableComponent.OperationMode.UP_DOWN, gameObject);
	}

	public override void OnBackKey()
	{
		m_OnBackKey.Invoke();
	}
}
