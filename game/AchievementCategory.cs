/*
 * One achievement's page, opened from the achievement list: its name and category, whether it is
 * cleared, and, once cleared and not yet taken, the button that takes its reward (the answer is
 * then UPDATE, so the list reloads). Back or the back key return to the list (ACHIEVE_CATEGORY);
 * close ends the achievement screens (BACK). When the page was opened directly
 * (WillCloseAll), back ends them as well.
 */
using System;
using System.Collections;
using UnityEngine;

public class AchievementCategory : UiPanelControl
{
	public const string kResourcePath = "ui/AchievementWindow/AchievementCategory";

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_CategoryLabel;
	[SerializeField]
	GameObject m_ClearMark;
	[SerializeField]
	GameObject m_GainButton;
	[SerializeField]
	GameObject m_BackButton;
	[SerializeField]
	GameObject m_CloseButton;

	Action<GameConstants.WindowResult> m_Result;
	AchievementManager.AchievementInfo m_Info;
	bool m_IsTask;

	/// <summary>戻るで一覧ではなく全て閉じる</summary>
	public bool WillCloseAll { get; set; }

	public static AchievementCategory Create(Action<GameConstants.WindowResult> result, AchievementManager.AchievementInfo info)
	{
		AchievementCategory window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<AchievementCategory>();
		window.m_Result = result;
		window.m_Info = info;
		window.m_NameLabel.text = info.element.name;
		window.m_CategoryLabel.text = info.element.categoryName;
		bool cleared = info.clearInfo.HasValue;
		window.m_ClearMark.SetActive(cleared);
		window.m_GainButton.SetActive(cleared && !info.clearInfo.Value.gained);
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_GainButton);
		AddRedirectComponentToChild(m_BackButton);
		AddRedirectComponentToChild(m_CloseButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsTask)
		{
			return;
		}
		if (component == m_GainButton)
		{
			StartCoroutine(GainTask());
		}
		else if (component == m_BackButton)
		{
			OnBackKey();
		}
		else if (component == m_CloseButton)
		{
			End(GameConstants.WindowResult.BACK);
		}
	}

	public override void OnBackKey()
	{
		if (!m_IsTask)
		{
			End(WillCloseAll ? GameConstants.WindowResult.BACK : GameConstants.WindowResult.ACHIEVE_CATEGORY);
		}
	}

	IEnumerator GainTask()
	{
		m_IsTask = true;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.AchieveGainStart(res => { }, m_Info.element.achive_no);
		CommonUtilBase.DeleteConnectDialog();
		m_IsTask = false;
		End(GameConstants.WindowResult.UPDATE);
	}

	void End(GameConstants.WindowResult result)
	{
		Destroy(gameObject);
		if (m_Result != null)
		{
			m_Result(result);
		}
	}
}
