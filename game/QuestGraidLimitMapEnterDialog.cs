/*
 * Yes/no dialog with a second message label, built from its prefab under the UI root. Create fills
 * the labels, using the shared yes/no strings when no button labels are given, and stores the
 * callback in yes_noFlag. SetLabel passes the title, message and button texts to the base dialog
 * and puts message2 in its own label.
 */
using UnityEngine;
using System;

public class QuestGraidLimitMapEnterDialog : YesNoExec {

	[SerializeField]
	UILabel m_Message2Label;

	//	インストール
	public static QuestGraidLimitMapEnterDialog Create(System.Action<bool> result, string title, string message, string message2)
	{
		return Create(result, title, message, message2, StringTable.GetStringTable(StringTable.TableData.COMMON_YES), StringTable.GetStringTable(StringTable.TableData.COMMON_NO));
	}
	//	インストール
	public static QuestGraidLimitMapEnterDialog Create(System.Action<bool> result, string title, string message, string message2, string yesLabel, string noLabel)
	{
		var go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestGraidLimitMapEnterDialog");
		QuestGraidLimitMapEnterDialog wnd = go.GetComponent<QuestGraidLimitMapEnterDialog>();
		wnd.SetLabel(title, message, message2, yesLabel, noLabel);
		wnd.yes_noFlag = result;
		return wnd;
	}
	public void SetLabel(string title, string message, string message2, string yesLabel, string noLabel)
	{
		this.SetLabel(title, message, yesLabel, noLabel);
		this.m_Message2Label.text = message2;
	}
}
