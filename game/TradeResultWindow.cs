/*
 * Shows a finished trade's outcome using texts supplied by the caller, with a single OK button.
 * Create builds the prefab and runs the private Init. Init stores the callback, sets the OK label
 * from the string table, copies the four texts into their labels and focuses the OK button.
 * Pressing OK reports NONE to the callback and destroys the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class TradeResultWindow : UiPanelControl {
    /// <summary>タイトル</summary>
    [SerializeField] private UILabel TitleLabel;
    /// <summary>OKボタンテキスト</summary>
    [SerializeField] private UILabel OkButtonLabel;
    /// <summary>結果テキスト</summary>
    [SerializeField] private UILabel ResultLabel;
    /// <summary>メッセージ</summary>
    [SerializeField] private UILabel MessageLabel;
    /// <summary>取引アイテム</summary>
    [SerializeField] private UILabel TradeItemLabel;

    // フォーカス
    UIFocusableComponent m_FocusCom = null;

    // 戻り値用コールバック
    private System.Action<GameConstants.WindowResult> result;

    /// <summary>
    /// title, res_text, mess_text and item_text are shown exactly as given, with no formatting or
    /// string-table lookup, so the caller must pass ready-to-display strings.
    /// </summary>
    public static TradeResultWindow Create(
        System.Action<GameConstants.WindowResult> res,
        string title,
        string res_text,
        string mess_text,
        string item_text) {

        TradeResultWindow work = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TradeWindow/TradeResultWindow").GetComponent<TradeResultWindow>();
        work.Init(res, title, res_text, mess_text, item_text);
        return work;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init(
        System.Action<GameConstants.WindowResult> res,
        string title,
        string res_text,
        string mess_text,
        string item_text) {

        result = res;

        // OKボタン
        OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);

        // タイトル
        TitleLabel.text = title;

        // 結果
        ResultLabel.text = res_text;

        // メッセージ
        MessageLabel.text = mess_text;

        // 取引アイテム
        TradeItemLabel.text = item_text;

        // フォーカスをセットします
        SetFocus();
    }

    /// <summary>
    /// 他ボタン入力
    /// </summary>
    /// <param name="component">Component.</param>
    public override void OnChildClick(GameObject component) {
        // Only the child named OkButton is handled; clicks on any other child are ignored.
        switch (component.name) {
        case "OkButton": {        // OKボタン
                // The callback is invoked before Destroy. It always receives NONE, because the
                // window offers only one choice.
                result(GameConstants.WindowResult.NONE);
                Destroy(gameObject);
                break;
            }
        }
    }

    /// <summary>
    /// フォーカスをセットする
    /// </summary>
    private void SetFocus() {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.SIMPLE_LIST,
            gameObject
        );
    }

    public List<GameObject> GetFocusObjList() {
        List<GameObject> list = new List<GameObject>();

        // The OK button is taken as the parent of its label, and it is the only focus target.
        list.Add(this.OkButtonLabel.transform.parent.gameObject);

        return list;
    }
}
