/*
 * Text-entry dialog for a different labelled screen. Start fills the title, explanation and two
 * button labels from the string table and sets focus order input, decide button, return button.
 * SpeechButton passes the typed text to m_InputText; BackButton and the back key pass an empty
 * string. Every path then destroys the dialog with Destroy, which takes effect at the end of the
 * frame.
 */
using System;
using UnityEngine;

public class LineInputMessageExec : UiPanelControl
{
    [SerializeField]
    private UIInput m_Input;

    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_ExpainLabel;

    [SerializeField]
    private UILabel m_DecideButtonLabel;

    [SerializeField]
    private UILabel m_ReturnButtonLabel;

    /// <summary>
    /// 入力した文字列出力処理
    /// </summary>
    public Action<string> m_InputText;

    private void Start()
    {
        this.m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_LOG_LINE_TITLE);
        this.m_ExpainLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_LOG_LINE_EXPLAIN);
        this.m_DecideButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_LOG_LINE_DECIDE);
        this.m_ReturnButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_LOG_LINE_RETURN);

        // Focus is built here in Start, after the labels are set.
        this.SetFocus();
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "BackButton":
                {
                    if (this.m_InputText != null)
                    {
                        this.m_InputText(string.Empty);
                    }
                    // Destroy is deferred to the end of the frame, unlike the DestroyImmediate
                    // used by InputMessageExec.
                    GameObject.Destroy(this.gameObject);
                    break;
                }
            case "SpeechButton":
                {
                    if (this.m_InputText != null)
                    {
                        // Passes the input exactly as typed, with no trimming or length check
                        // here.
                        this.m_InputText(this.m_Input.text);
                    }
                    GameObject.Destroy(this.gameObject);
                    break;
                }
        }
    }

    /// <summary>
    /// The back key behaves the same as BackButton: it reports an empty string and closes the
    /// dialog.
    /// </summary>
    public override void OnBackKey()
    {
        if (this.m_InputText != null)
        {
            this.m_InputText(string.Empty);
        }
        GameObject.Destroy(this.gameObject);
    }

    private void SetFocus()
    {
        var focusObjList = new System.Collections.Generic.List<GameObject>(3);
        focusObjList.Add(this.m_Input.gameObject);
        // The label's parent is the button object, so focus lands on the decide and return buttons
        // themselves.
        focusObjList.Add(this.m_DecideButtonLabel.transform.parent.gameObject);
        focusObjList.Add(this.m_ReturnButtonLabel.transform.parent.gameObject);

        UIFocusableComponent.CreateAndSetFocus(
            focusObjList.ToArray(),
            UIFocusableComponent.OperationMode.FORMAL,
            this.gameObject
        );
    }
}
