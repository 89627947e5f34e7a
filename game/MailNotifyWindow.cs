/*
 * Mail notice window of the menu's mail icon. SetNotifyFlag marks (or clears) that new mail of a
 * kind (GM, guild, friend) has arrived; the marks stay while the game runs. Create opens the
 * window (one at a time, inst) with a line per kind that shows whether it has news; picking a
 * line clears its mark. Delete, the close button and the back key close it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MailNotifyWindow : UiPanelControl
{
	public const string kResourcePath = "ui/MailWindow/MailNotifyWindow";

	public enum NotifyType
	{
		GM,
		Guild,
		Friend,
	}

	static readonly bool[] s_NotifyFlags = new bool[Enum.GetValues(typeof(NotifyType)).Length];

	public static MailNotifyWindow inst { get; private set; }

	[SerializeField]
	UILabel[] m_NotifyLabels = new UILabel[0];
	[SerializeField]
	UILabel m_CloseButtonLabel;

	public static void SetNotifyFlag(NotifyType type, bool flag)
	{
		s_NotifyFlags[(int)type] = flag;
		if (inst != null)
		{
			inst.UpdateView();
		}
	}

	public static GameObject Create()
	{
		inst = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<MailNotifyWindow>();
		inst.UpdateView();
		return inst.gameObject;
	}

	protected override void Awake()
	{
		base.Awake();
		List<GameObject> focus_objects = new List<GameObject>();
		foreach (UILabel label in m_NotifyLabels)
		{
			label.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			focus_objects.Add(label.gameObject);
		}
		m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE_WINDOW);
		focus_objects.Add(m_CloseButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(focus_objects.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}

	void UpdateView()
	{
		for (int i = 0; i < m_NotifyLabels.Length && i < s_NotifyFlags.Length; ++i)
		{
			m_NotifyLabels[i].color = s_NotifyFlags[i] ? Color.yellow : Color.gray;
		}
	}

	public override void OnChildClick(GameObject component)
	{
		int index = Array.FindIndex(m_NotifyLabels, label => label.gameObject == component);
		if (index >= 0 && index < s_NotifyFlags.Length)
		{
			SetNotifyFlag((NotifyType)index, false);
		}
		else if (component == m_CloseButtonLabel.transform.parent.gameObject)
		{
			Delete();
		}
	}

	public override void OnBackKey()
	{
		Delete();
	}

	public void Delete()
	{
		if (inst == this)
		{
			inst = null;
		}
		Destroy(gameObject);
	}
}
