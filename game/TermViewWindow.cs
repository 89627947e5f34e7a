/*
 * A two-page terms viewer whose yes and no buttons change meaning by page. On page 0, yes closes
 * and no moves to page 1. On page 1, the buttons are relabelled so that yes goes back to page 0
 * and no closes. A page flip reports false to the callback, and closing reports true before the
 * window is destroyed.
 */
using UnityEngine;

public class TermViewWindow : UGUI.UIPanel {
	[SerializeField]
	private UnityEngine.UI.Text m_TitleLabel;

	[SerializeField]
	private UnityEngine.UI.Text m_YesButtonLabel;

	[SerializeField]
	private UnityEngine.UI.Text m_NoButtonLabel;

	[SerializeField]
	private UnityEngine.UI.Button m_YesButton;

	[SerializeField]
	private UnityEngine.UI.Button m_NoButton;

	[SerializeField]
	private UnityEngine.UI.Text m_Msg;

	[SerializeField]
	private UnityEngine.UI.ScrollRect m_Scroll;

	private System.Action<bool> action;

	/// <summary>
	/// Holds only 0 or 1 and is toggled with XOR.
	/// </summary>
	private byte currentPage;

	public string[] pageText = new string[2];

	public static TermViewWindow Create(System.Action<bool> buttonAction)
	{
		TermViewWindow component = UGUI.UIUtil.CreateUI<TermViewWindow>("UGUI/TermWindow/TermWindow", UGUI.CanvasManager.Layer.LEVEL_WINDOW);
		component.action = buttonAction;
		return component;
	}

	private void Awake()
	{
		this.m_YesButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickYes));
		this.m_NoButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickNo));
	}

	private void OnClickYes()
	{
		if(this.currentPage == 0)
		{
			this.Close(true);
		}
		else
		{
			this.m_YesButtonLabel.text = StringTable.GetStringTable(StringTable.TABLE_NO_TITLE.TERM_VIEW_WINDOW_YES_BUTTON);
			this.m_NoButtonLabel.text = StringTable.GetStringTable(StringTable.TABLE_NO_TITLE.TERM_VIEW_WINDOW_NO_BUTTON);
			this.currentPage ^= 1;
			this.m_Msg.text = this.pageText[0];
			this.m_Scroll.verticalNormalizedPosition = 1f;
			// False tells the owner the window is still open.
			this.action(false);
		}
	}

	private void OnClickNo()
	{
		if(this.currentPage == 0)
		{
			this.m_YesButtonLabel.text = StringTable.GetStringTable(StringTable.TABLE_NO_TITLE.TERM_VIEW_WINDOW_PREV_BUTTON);
			this.m_NoButtonLabel.text = StringTable.GetStringTable(StringTable.TABLE_NO_TITLE.TERM_VIEW_WINDOW_YES_BUTTON);
			this.currentPage ^= 1;
			this.m_Msg.text = this.pageText[1];
			this.m_Scroll.verticalNormalizedPosition = 1f;
			this.action(false);
		}
		else
		{
			this.Close(true);
		}
	}

	/// <summary>
	/// The back key closes from either page and reports true, the same as a closing button.
	/// </summary>
	public override bool OnBackKey()
	{
		this.Close(true);
		return true;
	}

	private void Close(bool actionParam)
	{
		// The callback runs before Destroy, so the owner gets the result while the window still
		// exists.
		this.action(actionParam);
		Destroy(gameObject);
	}

	public void SetMsgLabel(string title, string msg)
	{
		this.m_TitleLabel.text = title;
		this.m_Msg.text = msg;
	}

	public void SetButtonLabel(string yesButtonStr, string noButtonStr)
	{
		this.m_YesButtonLabel.text = yesButtonStr;
		this.m_NoButtonLabel.text = noButtonStr;
	}
}
