/*
 * Shows a modal yes/no prompt with a caller-supplied title and description, reports the choice
 * once through the callback given to Create, then destroys itself. Create builds and fills the
 * panel and Awake sets the button labels and focus. The back key or Close reports false and OK
 * reports true, and a click guard keeps the callback from firing twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuildGuardianRaiseConfirmWindow : UiPanelControl
{
	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_OKButtonLabel;
	[SerializeField] private UILabel m_CloseButtonLabel;
	[SerializeField] private ItemDescPanel m_DescPanel;

	/// <summary>
	/// Set on the first recognised click and left set, since the window is destroyed right after; a
	/// click on an unrecognised child clears it again.
	/// </summary>
	private bool m_IsClickDisable;
	private Action<bool> m_Result;
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Callers can hold the returned reference: after Delete it compares equal to null under
	/// Unity's destroyed-object rule, which is how the status window waits for the answer.
	/// </summary>
	public static GuildGuardianRaiseConfirmWindow Create(Action<bool> result, string title, string desc)
	{
		GameObject create = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianRaiseConfirmWindow");
		GuildGuardianRaiseConfirmWindow window = create.GetComponent<GuildGuardianRaiseConfirmWindow>();
		window.m_Result = result;
		window.m_TitleLabel.text = title;
		window.m_DescPanel.DescText = desc;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardianDecide);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Close);
		SetFocus();
	}

	private void Delete()
	{
		Destroy(gameObject);
	}

	public override void OnBackKey()
	{
		if (!m_IsClickDisable)
		{
			m_Result(false);
			Delete();
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (!m_IsClickDisable)
		{
			StartCoroutine(OnClickTask(component));
		}
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		m_IsClickDisable = true;
		switch (component.name)
		{
		case "CloseButton":
			m_Result(false);
			Delete();
			break;
		case "OKButton":
			m_Result(true);
			Delete();
			break;
		default:
			m_IsClickDisable = false;
			break;
		}
		yield break;
	}

	private void SetFocus()
	{
		List<GameObject> disabledfocusobjs = GetFocusObjList();
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(disabledfocusobjs.ToArray(), UIFocusableComponent.OperationMode.CONTINUOUS_PRESS, gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}
}
