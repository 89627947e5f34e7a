/*
 * The result of an equipment upgrade: the great success effect shows on a great success. OK or the back key go back to
 * the upgrade's first window with the list refreshed.
 */
using System.Collections;
using UnityEngine;

public class EQUpgradeResultWindow : UiPanelControl
{
	[SerializeField]
	GameObject m_GreatSuccessEffect;
	[SerializeField]
	GameObject m_OkButton;

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_OkButton);
	}

	public IEnumerator Init(bool is_great_success)
	{
		m_GreatSuccessEffect.SetActive(is_great_success);
		yield break;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_OkButton)
		{
			OnBackKey();
		}
	}

	public override void OnBackKey()
	{
		if (EQUpgradeWindowManager.inst != null)
		{
			EQUpgradeWindowManager.inst.ChangeUpgradeSelectWindow(true, false);
		}
	}
}
