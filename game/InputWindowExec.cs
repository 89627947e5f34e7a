/*
 * A text entry dialog: title, three lines of description, a text field and two buttons. The left
 * and right buttons and the back key hand the typed text to leftButtonAction, rightButtonAction
 * and backKeyAction; the caller decides what each does and destroys the dialog.
 */
using System;
using UnityEngine;

public class InputWindowExec : UiPanelControl
{
	public const string kResourcePath = "ui/Common/InputWindow";

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_Desc1Label;
	[SerializeField]
	UILabel m_Desc2Label;
	[SerializeField]
	UILabel m_Desc3Label;
	[SerializeField]
	UIInput m_Input;
	[SerializeField]
	UILabel m_LeftButtonLabel;
	[SerializeField]
	UILabel m_RightButtonLabel;

	public Action<string> leftButtonAction = text => { };
	public Action<string> rightButtonAction = text => { };
	public Action<string> backKeyAction = text => { };

	public string titleLabelText { set { m_TitleLabel.text = value; } }
	public string desc1LabelText { set { m_Desc1Label.text = value; } }
	public string desc2LabelText { set { m_Desc2Label.text = value; } }
	public string desc3LabelText { set { m_Desc3Label.text = value; } }
	public string leftButtonLabelText { set { m_LeftButtonLabel.text = value; } }
	public string rightButtonLabelText { set { m_RightButtonLabel.text = value; } }
	public string inputText { get { return m_Input.text; } set { m_Input.text = value; } }

	public static InputWindowExec Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<InputWindowExec>();
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_LeftButtonLabel.transform.parent.gameObject);
		AddRedirectComponentToChild(m_RightButtonLabel.transform.parent.gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_LeftButtonLabel.transform.parent.gameObject)
		{
			leftButtonAction(m_Input.text);
		}
		else if (component == m_RightButtonLabel.transform.parent.gameObject)
		{
			rightButtonAction(m_Input.text);
		}
	}

	public override void OnBackKey()
	{
		backKeyAction(m_Input.text);
	}
}
