/*
 * Yes/no dialog from its own prefab that adds a second message line below the inherited title and
 * message, set through overloads that delegate to the base labels.
 */
using UnityEngine;

public class GuildDedicatedMapCheckDialog : YesNoExec {

	[SerializeField]
	protected UILabel m_Message2Label;

	/// <summary>
	/// Uses the string table's Yes and No texts for the buttons.
	/// </summary>
	public static GuildDedicatedMapCheckDialog Create(System.Action<bool> result, string title, string message, string message2)
	{
		return Create(result, title, message, message2, StringTable.GetStringTable(StringTable.TableData.YES), StringTable.GetStringTable(StringTable.TableData.NO));
	}

	public static GuildDedicatedMapCheckDialog Create(System.Action<bool> result, string title, string message, string message2, string yesLabel, string noLabel)
	{
		// Instantiates the prefab under the 2D UI root, fills all labels, then stores the callback
		// in the inherited yes_noFlag.
		var component = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildDedicatedMap/GuildDedicatedMapCheckDialog").
			GetComponent<GuildDedicatedMapCheckDialog>();
		component.SetLabel(title, message, message2, yesLabel, noLabel);
		component.yes_noFlag = result;
		return component;
	}

	public void SetLabel(string title, string message, string message2)
	{
		// The base overload fills the title and message; only the second line is set here.
		SetLabel(title, message);
		m_Message2Label.text = message2;
	}

	public void SetLabel(string title, string message, string message2, string yesLabel, string noLabel)
	{
		SetLabel(title, message, yesLabel, noLabel);
		m_Message2Label.text = message2;
	}
}
