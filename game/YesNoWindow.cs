/*
 * Yes/no dialog that answers by hiding itself: Create opens it from the JobWindow prefab under the
 * 2D UI root (a window may also add it to a dialog object of its own). A click on yes or no (the
 * back key counts as no) stores the answer in m_result, passes it to ResFunc, and deactivates the
 * dialog; the caller waits for that and destroys it. SetModal stretches its collider over the
 * whole screen so nothing behind it can be touched.
 */
using System;
using UnityEngine;

public class YesNoWindow : UiPanelControl
{
	public const string kResourcePath = "ui/JobWindow/YesNoWindow";

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_MessageLabel;
	[SerializeField]
	UILabel m_YesButtonLabel;
	[SerializeField]
	UILabel m_NoButtonLabel;
	[SerializeField]
	BoxCollider m_Collider;
	[SerializeField]
	GameObject m_HelpBookButton;

	/// <summary>選択結果（はい：true）</summary>
	public bool m_result = false;

	/// <summary>選択された時の通知</summary>
	public Action<bool> ResFunc;

	HelpBookElement m_HelpBookElement;
	UIFocusableComponent m_FocusCom;

	public UILabel MessageLabel { get { return m_MessageLabel; } }

	public static YesNoWindow Create(Action<bool> res)
	{
		GameObject windowObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath);
		YesNoWindow window = windowObject.GetComponent<YesNoWindow>();
		if (window == null)
		{
			window = windowObject.AddComponent<YesNoWindow>();
		}
		window.ResFunc = res;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		SetYesNoButtons(m_YesButtonLabel, m_NoButtonLabel, Answer);
		m_HelpBookButton.AddComponent<UiComponentControl>().panelControll = this;
		m_HelpBookButton.SetActive(false);
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			new GameObject[] { m_NoButtonLabel.transform.parent.gameObject, m_YesButtonLabel.transform.parent.gameObject },
			UIFocusableComponent.OperationMode.LEFT_RIGHT, gameObject);
	}

	public void SetText(string title, string message)
	{
		m_TitleLabel.text = title;
		m_MessageLabel.text = message;
	}

	public void SetButtonText(string yes_text, string no_text)
	{
		m_YesButtonLabel.text = yes_text;
		m_NoButtonLabel.text = no_text;
	}

	/// <summary>画面全体の入力を塞ぐ</summary>
	public void SetModal()
	{
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
	}

	/// <summary>ヘルプブック設定（有効な項目がある時だけボタンを出す）</summary>
	public void SetHelpBookElement(UiWindowNameEnum name)
	{
		m_HelpBookElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.FindHelpBook(name);
		m_HelpBookButton.SetActive(m_HelpBookElement != null);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_HelpBookButton)
		{
			gameObject.SetActive(false);
			HelpContentExec.Create(res => { if (this != null) { gameObject.SetActive(true); } }, m_HelpBookElement);
		}
		base.OnChildClick(component);
	}

	public override void OnBackKey()
	{
		Answer(false);
	}

	void Answer(bool yes)
	{
		m_result = yes;
		if (ResFunc != null)
		{
			ResFunc(yes);
		}
		gameObject.SetActive(false);
	}
}
