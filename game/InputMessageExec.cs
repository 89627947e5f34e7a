/*
 * Text-entry dialog. Awake sets the two button labels and the focus order input, speech button,
 * back button. A SpeechButton click passes the typed text to inputText, while BackButton passes an
 * empty string; either way the dialog then destroys itself immediately.
 */
using System;
using UnityEngine;

public class InputMessageExec : UiPanelControl
{
    [SerializeField]
    private UIInput m_Input;
    /// <summary>
    /// 入力した文字列出力処理
    /// </summary>
    public Action<string> inputText;

    protected override void Awake()
    {
        base.Awake();

        UILabel speechLabel = transform.Find("SpeechButton/Label").GetComponent<UILabel>();
        UILabel backLabel = transform.Find("BackButton/Label").GetComponent<UILabel>();

        speechLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_LOG_SPEECH_BUTTON);
        backLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_LOG_BACK_BUTTON);

        this.SetFocus();
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "BackButton":
                if (this.inputText != null)
                {
                    this.inputText(string.Empty);
                }
                // DestroyImmediate removes the dialog at once rather than at the end of the frame;
                // the true argument also allows destroying assets.
                GameObject.DestroyImmediate(this.gameObject, true);
                break;

            case "SpeechButton":
                if (this.inputText != null)
                {
                    // Sends the text exactly as typed, so an empty input reaches the caller as the
                    // same empty string as Back.
                    this.inputText(this.m_Input.text);
                }
                GameObject.DestroyImmediate(this.gameObject, true);
                break;
        }
    }

    //--- フォーカス関連

    private void SetFocus()
    {
        var focusObjList = new System.Collections.Generic.List<GameObject>(3);
        focusObjList.Add(this.m_Input.gameObject);
        // Finding the label and taking its parent yields the button object itself for the focus
        // list.
        focusObjList.Add(this.transform.Find("SpeechButton/Label").transform.parent.gameObject);
        focusObjList.Add(this.transform.Find("BackButton/Label").transform.parent.gameObject);

        UIFocusableComponent.CreateAndSetFocus(
            focusObjList.ToArray(),
            UIFocusableComponent.OperationMode.FORMAL,
            this.gameObject
        );
    }
}
