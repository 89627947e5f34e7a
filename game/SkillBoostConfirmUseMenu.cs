/*
 * Confirmation before a skill boost is used: the job experience it costs against what the player
 * has, and how long the boost lasts and cools down. Use (only when the experience is enough)
 * answers true, cancel or the back key false; dstResult gets the answer and the menu destroys
 * itself.
 */
using System;
using UnityEngine;

public class SkillBoostConfirmUseMenu : UiPanelControl
{
	public const string kResourcePath = "ui/SkillBoost/SkillBoostConfirmUseMenu";

	[SerializeField]
	UILabel m_JexpLabel;
	[SerializeField]
	UILabel m_TimeLabel;
	[SerializeField]
	GameObject m_UseButton;
	[SerializeField]
	GameObject m_CancelButton;

	bool m_IsEnough;

	public Action<bool> dstResult { get; set; }

	public static SkillBoostConfirmUseMenu Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<SkillBoostConfirmUseMenu>();
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_UseButton);
		AddRedirectComponentToChild(m_CancelButton);
	}

	/// <summary>必要な JEXP と所持 JEXP</summary>
	public void SetJexp(string need, int possession)
	{
		int need_value;
		int.TryParse(need, out need_value);
		m_IsEnough = possession >= need_value;
		m_JexpLabel.text = need_value + "/" + possession;
		m_JexpLabel.color = m_IsEnough ? Color.white : Color.red;
	}

	/// <summary>効果時間とクールタイム</summary>
	public void SetSkillBoostEffectTime(string effect_time, string cool_time)
	{
		m_TimeLabel.text = effect_time + " / " + cool_time;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_UseButton && m_IsEnough)
		{
			End(true);
		}
		else if (component == m_CancelButton)
		{
			End(false);
		}
	}

	public override void OnBackKey()
	{
		End(false);
	}

	void End(bool use)
	{
		Destroy(gameObject);
		if (dstResult != null)
		{
			dstResult(use);
		}
	}
}
