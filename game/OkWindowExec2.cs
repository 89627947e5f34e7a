/*
 * Shows a two-message variant of the OK prompt. Create loads the OkWindow prefab, stores the
 * callback and fills the title and both message labels. It does not move the window or resize any
 * collider. Awake focuses the Button child. Clicking that child or pressing the back key calls the
 * callback with true and then destroys the window immediately, not at the end of the frame.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// OKウィンドウ
/// </summary>
public class OkWindowExec2 : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_MessageLbel1;
    [SerializeField]
    private UILabel m_MessageLbel2;

    /// <summary>
    /// Private here and may be null; both close paths check it before calling.
    /// </summary>
    private Action<bool> result;

    /// <summary>
    /// インスタンス生成
    /// </summary>
    /// <param name='res'>ユーザーが「OK」を選択したかどうかを指定する引数</param>
    /// <param name='title'>タイトルラベルテキスト</param>
    /// <param name='message1'>メッセージラベルテキスト1</param>
    /// <param name='message2'>メッセージラベルテキスト2</param>
    public static OkWindowExec2 Create(Action<bool> res, string title, string message1, string message2)
    {
        OkWindowExec2 result = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow").GetComponent<OkWindowExec2>();
        result.result = res;
        result.SetLabel(title, message1, message2);
        return result;
    }

    protected override void Awake()
    {
        base.Awake();

        // フォーカスを「OK」ボタンにあてる
        List<GameObject> list = new List<GameObject>();
        // Requires a direct child named Button, the same name OnChildClick matches.
        list.Add(transform.Find("Button").gameObject);
        UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.LEFT_RIGHT, gameObject);
    }

    /// <summary>
    /// 自身がアタッチされたオブジェクト以下の特定の名前のオブジェクトがクリックされた時点で
    /// 個々の操作
    /// </summary>
    /// <param name='component'>クリックされたオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "Button":
                {
                    if (result != null)
                    {
                        result(true);
                    }
                    // The callback runs first, while the window still exists, and DestroyImmediate
                    // then removes it at once.
                    DestroyImmediate(gameObject);
                }
                break;
            default:
                break;
        }
    }

    public override void OnBackKey()
    {
        if (result != null)
        {
            result(true);
        }
        DestroyImmediate(gameObject);
    }

    public void SetLabel(string title, string message1, string message2)
    {
        m_TitleLabel.text = title;
        m_MessageLbel1.text = message1;
        m_MessageLbel2.text = message2;
    }

    /// <summary>
    /// Calls the three-text overload first, then sets each message label's pivot and local position
    /// independently.
    /// </summary>
    public void SetLabel(string title, string message1, string message2, UIWidget.Pivot pivot1, Vector3 messagePos1, UIWidget.Pivot pivot2, Vector3 messagePos2)
    {
        SetLabel(title, message1, message2);
        m_MessageLbel1.pivot = pivot1;
        m_MessageLbel1.transform.localPosition = messagePos1;

        m_MessageLbel2.pivot = pivot2;
        m_MessageLbel2.transform.localPosition = messagePos2;
    }
}
