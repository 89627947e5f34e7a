/*
 * Counts down before the rebirth runs and lets the player stop it. Update subtracts frame time
 * from a 30-second count, fills the progress bar and shows the whole seconds left. When the count
 * reaches zero it asks the manager to run the rebirth. Stop or the back key closes the whole
 * screen through the manager.
 */
using UnityEngine;

/// <summary>
/// 転生処理実行ウィンドウ
/// </summary>
public class ReincarnationCountWindow : UiPanelControl {

    /// <summary>タイトルテキスト</summary>
    [SerializeField] private UILabel m_titleLabel;
    /// <summary>やめるボタンテキスト</summary>
    [SerializeField] private UILabel m_cancelButtonLabel;
    /// <summary>進行バー</summary>
    [SerializeField] private UISlider m_progressBar;
    /// <summary>カウントテキスト</summary>
    [SerializeField] private UILabel m_countLabel;

    /// <summary>マネージャーのインスペクター</summary>
    private ReincarnationManager m_mane;

    /// <summary>カウント</summary>
    private float m_Count;
    /// <summary>
    /// Length of the countdown in seconds.
    /// </summary>
    private readonly float COUNT_MAX = 30.0f;

    /// <summary>マネージャー設定用</summary>
    public ReincarnationManager Manager { set { m_mane = value; } }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Awake() {
        base.Awake();
        m_Count = COUNT_MAX;
        SetText();
        SetFocus();
    }

    /// <summary>
    /// テキスト設定
    /// </summary>
    public void SetText() {
        m_titleLabel.text = StringTable.GetStringTable(StringTable.USER_COLOR_START + 99);
        m_cancelButtonLabel.text = StringTable.GetStringTable(StringTable.USER_COLOR_START + 118);
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update() {
        // Example: after 0.6 s the count is 29.4, the bar is at 0.02 and the label reads 30; with
        // 0.5 s left it reads 1.
        m_Count -= Time.deltaTime;
        m_progressBar.sliderValue = 1.0f - (m_Count / COUNT_MAX);
        m_countLabel.text = (Mathf.FloorToInt(m_Count) + 1).ToString();
        if (m_Count <= 0.0f) {
            // Within this call the manager hides the current window before its first yield, and
            // when this is the current window that stops Update from calling here again.
            m_mane.ReincarnationExc();
        }
    }

    /// <summary>
    /// ボタンクリック時のコールバック
    /// </summary>
    public override void OnChildClick(GameObject component) {
        switch (component.name) {
            case "StopButton":
                m_mane.Close();

                break;
        }
    }

    /// <summary>
    /// 戻るキーを押した時のコールバック
    /// </summary>
    public override void OnBackKey() {
        m_mane.Close();
    }

    /// <summary>
    /// フォーカスを設定する
    /// </summary>
    private void SetFocus() {
        GameObject[] objs = { m_cancelButtonLabel.transform.parent.gameObject };
        UIFocusableComponent.CreateAndSetFocus(objs, UIFocusableComponent.OperationMode.V, gameObject);
    }
}
