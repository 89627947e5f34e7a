/*
 * Spawns and runs a modal OK prompt. Each static Create overload instantiates an OkWindow prefab
 * under the 2D UI root, stores the caller's callback and fills the title and message. Most
 * overloads then move the window to local z -600. Awake puts focus on the child named Button.
 * Clicking that child or pressing the device back key both invoke the callback with true and then
 * destroy the window. Every SetLabel call also stretches the box collider to the full UI root
 * size. The callback field is protected so subclasses can assign it in their own Create methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// OKウィンドウ
/// </summary>
public class OkWindowExec : OverlayUiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_MessageLbel;
    [SerializeField]
    private UISlicedSprite Background;
    [SerializeField]
    private BoxCollider m_Collider;
    
    /// <summary>
    /// Called with true on both the OK and back paths; it may be null, in which case the window
    /// just closes.
    /// </summary>
    protected Action<bool> result;

    /// <summary>
    /// インスタンス生成
    /// </summary>
    /// <param name='res'>ユーザーが「OK」を選択したかどうかを指定する引数</param>
    /// <param name='title'>タイトルラベルテキスト</param>
    /// <param name='message'>メッセージラベルテキスト</param>
    public static OkWindowExec Create(Action<bool> res)
    {
        return Create(res, string.Empty, string.Empty);
    }

    public static OkWindowExec Create(Action<bool> res, string title, string message)
    {
        OkWindowExec result = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow").GetComponent<OkWindowExec>();
        result.result = res;
        result.SetLabel(title, message);
        Vector3 vec = result.transform.localPosition;
        // Only z changes and x and y keep the prefab's placement, e.g. (0, 20, 0) becomes (0, 20,
        // -600).
        result.transform.localPosition = new Vector3(vec.x, vec.y, -600f);
        return result;
    }

    /// <summary>
    /// インスタンス生成
    /// </summary>
    /// <param name='res'>ユーザーが「OK」を選択したかどうかを指定する引数</param>
    /// <param name='title'>タイトルラベルテキスト</param>
    /// <param name='message'>メッセージラベルテキスト</param>
    /// <param name='pivot'>メッセージラベルのPivot</param>
    public static OkWindowExec Create(Action<bool> res, string title, string message, UIWidget.Pivot pivot)
    {
        OkWindowExec result = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow").GetComponent<OkWindowExec>();
        result.result = res;
        result.SetLabel(title, message);
        // The pivot is applied after the text and replaces whatever pivot the prefab's message
        // label had.
        result.m_MessageLbel.pivot = pivot;
        Vector3 vec = result.transform.localPosition;
        result.transform.localPosition = new Vector3(vec.x, vec.y, -600f);
        return result;
    }

    /// <summary>
    /// インスタンス生成
    /// </summary>
    /// <param name='res'>ユーザーが「OK」を選択したかどうかを指定する引数</param>
    /// <param name='title'>タイトルラベルテキスト</param>
    /// <param name='message'>メッセージラベルテキスト</param>
    /// <param name='opacity'>画面を薄暗くする</param>
    public static OkWindowExec Create(Action<bool> res, string title, string message, bool opacity, bool multiOk = false)
    {
        // multiOk is forwarded to CreateUi as its third argument; this is the only overload in
        // this class that passes it.
        OkWindowExec result = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow", multiOk).GetComponent<OkWindowExec>();
        result.result = res;
        result.SetLabel(title, message);
        // With opacity false the background keeps the prefab's sprite and no frame copy is added.
        if (opacity) result.SetBackgroundAlpha();
        Vector3 vec = result.transform.localPosition;
        result.transform.localPosition = new Vector3(vec.x, vec.y, -600f);
        return result;
    }

    /// <summary>
    /// インスタンス生成
    /// </summary>
    /// <param name='res'>ユーザーが「OK」を選択したかどうかを指定する引数</param>
    /// <param name='name'>ゲームオブジェクト名</param>
    /// <param name='title'>タイトルラベルテキスト</param>
    /// <param name='message'>メッセージラベルテキスト</param>
    public static OkWindowExec Create(Action<bool> res, string name, string title, string message)
    {
        OkWindowExec result = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow").GetComponent<OkWindowExec>();
        result.result = res;
        result.name = name;
        result.SetLabel(title, message);
        Vector3 vec = result.transform.localPosition;
        // Unlike the other overloads this one sets z to 0 instead of -600, and it gives the object
        // the caller's name.
        result.transform.localPosition = new Vector3(vec.x, vec.y, 0f);
        return result;
    }

    public static OkWindowExec CreateLabelScrollMenu(Action<bool> res, string title, string message)
    {
        // Same setup as the basic overload, but it loads a different prefab under ui/Common.
        OkWindowExec result = CommonApiBase.CreateUi("UI Root (2D)", "ui/Common/OkWindowLabelScroll").GetComponent<OkWindowExec>();
        result.result = res;
        result.SetLabel(title, message);
        Vector3 vec = result.transform.localPosition;
        result.transform.localPosition = new Vector3(vec.x, vec.y, -600f);
        return result;
    }

    protected override void Awake()
    {
        base.Awake();

        // フォーカスを「OK」ボタンにあてる
        List<GameObject> list = new List<GameObject>();
        // transform.Find searches only direct children, so the prefab needs an immediate child
        // called Button.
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
        // Dispatch is by object name, so the OK child must keep the name Button in the prefab for
        // clicks to be handled.
        switch (component.name)
        {
            case "Button":
                {
                    if (result != null)
                    {
                        // The argument is always true, so this window has no cancel result.
                        result(true);
                    }
                    Destroy(gameObject);
                }
                break;
            default:
                break;
        }
    }

    public override void OnBackKey()
    {
        // The back key behaves exactly like pressing OK: the callback gets true, then the window
        // is destroyed.
        if (result != null)
        {
            result(true);
        }
        Destroy(gameObject);
    }

    public void SetLabel(string title, string message)
    {
        m_TitleLabel.text = title;
        m_MessageLbel.text = message;

        // The collider is resized on every SetLabel, so the Create overloads need no separate call
        // to cover the screen.
        ColliderSet();
    }

    public void SetLabel(string title, string message, UIWidget.Pivot pivot, Vector3 messagePos)
    {
        SetLabel(title, message);
        m_MessageLbel.pivot = pivot;
        // messagePos is a local position relative to the label's parent and replaces the prefab
        // layout.
        m_MessageLbel.transform.localPosition = messagePos;
    }

    public void SetButtonLabelText(string text)
    {
        // Reaches the text through the path Button/Label under the window.
        transform.Find("Button").transform.Find("Label").GetComponent<UILabel>().text = text;
    }

    public void SetBackgroundAlpha(float alpha = 1f)
    {
        // The existing background becomes a matte layer whose alpha defaults to fully opaque.
        Background.spriteName = "bg_matte";
        Background.alpha = alpha;

        // A copy of the background object is added as a child of the window and reused as the
        // frame, drawn at depth 1 with the original background's local scale.
        UISlicedSprite sprite = NGUITools.AddChild(gameObject, Background.gameObject).GetComponent<UISlicedSprite>();
        sprite.spriteName = "windowFrame";
        sprite.depth = 1;
        sprite.transform.localScale = Background.transform.localScale;
    }

    /// <summary>
    /// コライダー設定
    /// </summary>
    private void ColliderSet()
    {
        // A z size of 0 gives a flat box spanning the UI root's width and height.
        this.m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);
    }
}
