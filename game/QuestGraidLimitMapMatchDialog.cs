/*
 * Waiting dialog that asks the server to make an instance world boss map for a quest. Update
 * counts time. After WAIT_TIME seconds it starts one request, and on failure it resets the timer
 * so the next request starts WAIT_TIME later. After a success no further request is made and
 * MatchSuccess turns true. Meanwhile the second message is redrawn about every DOT_WAIT_TIME
 * seconds with zero to three trailing dots. Create sets the quest before any Update can start a
 * request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class QuestGraidLimitMapMatchDialog : OkWindowExec {

	[SerializeField]
	UILabel m_Message2Label;

	[SerializeField]
	UILabel m_ButtonLabel;

	string m_message2 = string.Empty;

	QuestElement m_questElement = null;

	float m_timer = 0f;

	bool m_isRequest = false;

	bool m_success = false;

	const float WAIT_TIME = 2f;

	//　文字送り
	float m_dot_timer = 0f;
	const float DOT_WAIT_TIME = 1f;
	int m_dot_count = 0;
	const int DOT_COUNT_MAX = 3;
	public bool MatchSuccess {
		get { return m_success; }
	}

	//	インストール
	public static QuestGraidLimitMapMatchDialog Create(System.Action<bool> result, QuestElement _questElement, string title, string message, string message2, string buttonLabel)
	{
		var go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestGraidLimitMapMatchDialog");
		QuestGraidLimitMapMatchDialog wnd = go.GetComponent<QuestGraidLimitMapMatchDialog>();

		wnd.SetLabel(title, message, message2, buttonLabel);
		wnd.result = result;
		wnd.m_questElement = _questElement;
		// Starting the dot timer at its limit makes the first Update with any elapsed time redraw
		// the message at once, with no dots.
		wnd.m_dot_timer = DOT_WAIT_TIME;

		return wnd;
	}

	public void SetLabel(string title, string message, string message2, string buttonLabel)
	{
		this.SetLabel(title, message);
		this.m_message2 = message2;
		this.m_Message2Label.text = message2;
		this.m_ButtonLabel.text = buttonLabel;
	}

	void Update()
	{
		this.m_timer += Time.deltaTime;
		this.m_dot_timer += Time.deltaTime;

		//　一定時間経過していたら、処理を開始(一度きり)
		if(this.m_timer > WAIT_TIME && this.m_isRequest == false)
		{
			this.m_isRequest = true;
			this.StartCoroutine(MakeInstanceWorldBossMap());
		}

		//　文字送り
		if(this.m_dot_timer > DOT_WAIT_TIME)
		{
			this.m_Message2Label.text = this.m_message2;
			for(int i = 0; i < m_dot_count; i++)
			{
				this.m_Message2Label.text += ".";
			}

			this.m_dot_timer = 0f;
			m_dot_count++;
			// The count cycles 0, 1, 2, 3, 0, so the label shows at most DOT_COUNT_MAX dots.
			m_dot_count = m_dot_count > DOT_COUNT_MAX ? 0 : m_dot_count;
		}
	}

	IEnumerator	MakeInstanceWorldBossMap()
	{
		yield return QuestUtil.MakeInstanceWorldBossMap(delegate(ServerApiResult _res, MapApiResult _result_as_mapapi){
			this.m_success = (_res == ServerApiResult.Success);
		},
		m_questElement
		);

		if(!this.m_success)
		{
			//　失敗した場合リトライ
			m_isRequest = false;
			// Clearing m_isRequest and the timer lets Update start the next attempt after another
			// WAIT_TIME seconds.
			this.m_timer = 0f;
		}
	}
}
