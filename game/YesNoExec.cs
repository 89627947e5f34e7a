/*
 * Modal yes/no prompt. Create instantiates the YesNoWindow prefab under the 2D UI root, stores
 * the callback and fills the title and message (opacity darkens the screen behind it). The yes
 * button reports true, the no button and the back key false; the window then destroys itself.
 * SetLabel, SetPivot and SetButtonText change the texts, SetHelpBookElement shows a help-book button when
 * the window has an enabled help entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class YesNoExec : OverlayUiPanelControl
{
	public const string kResourcePath = "ui/PartyWindow/YesNoWindow";

	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_MessageLabel;
	[SerializeField]
	private UILabel m_YesButtonLabel;
	[SerializeField]
	private UILabel m_NoButtonLabel;
	[SerializeField]
	private UISlicedSprite m_Background;
	[SerializeField]
	private GameObject m_HelpBookButton;

	/// <summary>選択結果（はい：true）</summary>
	public Action<bool> yes_noFlag;

	private HelpBookElement m_HelpBookElement;

	public static YesNoExec Create(Action<bool> res, string title, string message)
	{
		// Same as the four-argument Create with opacity false, so the background keeps its prefab
		// look.
		return Create(res, title, message, false);
	}

	public static YesNoExec Create(Action<bool> res, string title, string message, bool opacity)
	{
		YesNoExec window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<YesNoExec>();
		// The callback is stored before anything else, so Answer can always report to it once the
		// window exists.
		window.yes_noFlag = res;
		window.SetLabel(title, message);
		// With opacity, the background becomes the opaque matte sprite at full alpha, hiding the
		// screen behind.
		if (opacity)
		{
			window.m_Background.spriteName = "bg_matte";
			window.m_Background.alpha = 1f;
		}
		Vector3 vec = window.transform.localPosition;
		// Only z changes, to -600; x and y stay where the prefab put them.
		window.transform.localPosition = new Vector3(vec.x, vec.y, -600f);
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		// Both buttons are wired to Answer, which reports the choice and destroys the window.
		SetYesNoButtons(m_YesButtonLabel, m_NoButtonLabel, Answer);
		// The help-book button reports its clicks to this panel and stays hidden until
		// SetHelpBookElement finds an entry.
		m_HelpBookButton.AddComponent<UiComponentControl>().panelControll = this;
		m_HelpBookButton.SetActive(false);
		// Default button texts; they are set here when the window is created, so SetButtonText or
		// a longer SetLabel overload called afterwards replaces them.
		m_YesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.KOZENI_YES);
		m_NoButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.KOZENI_NO);
		// Left-right focus runs over the no button, listed first, and the yes button.
		UIFocusableComponent.CreateAndSetFocus(
			new GameObject[] { m_NoButtonLabel.transform.parent.gameObject, m_YesButtonLabel.transform.parent.gameObject },
			UIFocusableComponent.OperationMode.LEFT_RIGHT, gameObject);
	}

	public void SetLabel(string title, string message)
	{
		m_TitleLabel.text = title;
		m_MessageLabel.text = message;
	}

	public void SetLabel(string title, string message, string yes_text, string no_text)
	{
		SetLabel(title, message);
		SetButtonText(yes_text, no_text);
	}

	public void SetLabel(string title, string message, string yes_text, string no_text, UIWidget.Pivot pivot)
	{
		SetLabel(title, message, yes_text, no_text);
		m_MessageLabel.pivot = pivot;
	}

	/// <summary>
	/// Each longer SetLabel overload calls the next shorter one and adds one step: button texts,
	/// then the message pivot, then the message position.
	/// </summary>
	public void SetLabel(string title, string message, string yes_text, string no_text, UIWidget.Pivot pivot, Vector3 message_pos)
	{
		SetLabel(title, message, yes_text, no_text, pivot);
		m_MessageLabel.transform.localPosition = message_pos;
	}

	/// <summary>メッセージの寄せ</summary>
	public void SetPivot(UIWidget.Pivot pivot)
	{
		m_MessageLabel.pivot = pivot;
	}

	public void SetButtonText(string yes_text, string no_text)
	{
		m_YesButtonLabel.text = yes_text;
		m_NoButtonLabel.text = no_text;
	}

	/// <summary>ヘルプブック設定（有効な項目がある時だけボタンを出す）</summary>
	public void SetHelpBookElement(UiWindowNameEnum name)
	{
		// The found entry is kept for the help click; null hides the button.
		m_HelpBookElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.FindHelpBook(name);
		m_HelpBookButton.SetActive(m_HelpBookElement != null);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_HelpBookButton)
		{
			// ヘルプ表示中は隠す
			gameObject.SetActive(false);
			// The window hides while the help shows and reappears when the help closes, unless it
			// was destroyed meanwhile; this != null is Unity's destroyed-object check.
			HelpContentExec.Create(res => { if (this != null) { gameObject.SetActive(true); } }, m_HelpBookElement);
		}
		// Base click handling still runs for every child, the help-book button included.
		base.OnChildClick(component);
	}

	public override void OnBackKey()
	{
		Answer(false);
	}

	/// <summary>
	/// Reports to the callback only when one was set, then destroys the window either way.
	/// </summary>
	private void Answer(bool yes)
	{
		if (yes_noFlag != null)
		{
			yes_noFlag(yes);
		}
		Destroy(gameObject);
	}
}
