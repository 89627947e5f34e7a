/*
 * Appraisal of a challenge dungeon reward box with the judge item: the item, whether the player
 * has one, and the floor the box is for. Judge (only with the item) spends it on the appraisal
 * and answers Yes (the box reloads); back or the back key answer Cancel. The window destroys
 * itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class ChallengeDungeonJudgeWindow : UiPanelControl
{
	public const string kResourcePath = "ui/ChallengeDungeon/ChallengeDungeonJudgeWindow";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_JudgeButton;
	[SerializeField]
	GameObject m_BackButton;

	Action<GameConstants.WindowResult> m_Result;
	bool m_HasItem;
	long m_ItemUid;
	bool m_IsTask;

	public static ChallengeDungeonJudgeWindow Create(Action<GameConstants.WindowResult> result, bool has_item, ItemElement item, long item_uid, int to_floor_no)
	{
		ChallengeDungeonJudgeWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<ChallengeDungeonJudgeWindow>();
		window.m_Result = result;
		window.m_HasItem = has_item;
		window.m_ItemUid = item_uid;
		window.m_InfoLabel.text = (item != null ? item.jpName : string.Empty) + " " + to_floor_no + "F";
		window.m_JudgeButton.SetActive(has_item);
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_JudgeButton);
		AddRedirectComponentToChild(m_BackButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsTask)
		{
			return;
		}
		if (component == m_JudgeButton && m_HasItem)
		{
			StartCoroutine(JudgeTask());
		}
		else if (component == m_BackButton)
		{
			End(GameConstants.WindowResult.Cancel);
		}
	}

	public override void OnBackKey()
	{
		if (!m_IsTask)
		{
			End(GameConstants.WindowResult.Cancel);
		}
	}

	IEnumerator JudgeTask()
	{
		m_IsTask = true;
		ServerApiResult result = ServerApiResult.NONE;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.ChallengeItemExpertStart(res => result = res, m_ItemUid);
		CommonUtilBase.DeleteConnectDialog();
		m_IsTask = false;
		End(result == ServerApiResult.OK ? GameConstants.WindowResult.Yes : GameConstants.WindowResult.Cancel);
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
