/*
 * Shows a confirmation panel for boosting one skill. When the player confirms, it checks job
 * experience, sends the use request and reports the outcome in an OK dialog. Create builds the
 * panel from its prefab, Awake limits input to the two buttons, and Init fills the labels from the
 * selected skill's buff data. Button clicks run OnClickTask as a coroutine. Cancel and back report
 * DEL and destroy the panel at once, while boost hides the panel and leaves reporting RETURN and
 * destruction to the result dialog's callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class SkillBoostWindow : UiPanelControl {
    //========================================================================
    // UIデータ
    //========================================================================
    [SerializeField] UILabel m_TitleLabel;          // タイトル
    [SerializeField] UILabel m_BoostButtonLabel;    // スキルブーストボタンテキスト
    [SerializeField] UILabel m_CancelButtonLabel;   // キャンセルボタンテキスト
    [SerializeField] UILabel m_DescLabel;           // 説明文
    [SerializeField] UILabel m_MessageLabel;        // メッセージ文
    
    //========================================================================
    // 固有データ
    //========================================================================
    private SkillItemElement m_SelectSkill;     // 選択したスキル
    /// <summary>
    /// Invoked once per close: DEL from the cancel button or back key, RETURN after the result
    /// dialog is dismissed.
    /// </summary>
    private Action<GameConstants.WindowResult> m_Result;    // 実行結果
    
    //========================================================================
    // 初期化
    //========================================================================
    public static SkillBoostWindow Create(Action<GameConstants.WindowResult> result, SkillItemElement selectEle) {
        // ウィンドウ生成と、各値のセット
        SkillBoostWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/SkillWindow/SkillBoostWindow").GetComponent<SkillBoostWindow>();
        window.Init(result, selectEle);
        return window;
    }

    //========================================================================
    // 生成時の処理
    //========================================================================
    protected override void Awake() {
        // Base setup runs first; focus is then restricted to the Boost and Cancel buttons, which
        // are taken as the parent objects of their labels.
        base.Awake();

        // 入力をこのウィンドウのみできるようにする
        SetFocus();
    }

    //========================================================================
    // 初期化
    //========================================================================
    private void Init(Action<GameConstants.WindowResult> result, SkillItemElement selectEle) {
        // 結果渡し先を設定
        m_Result = result;
        m_SelectSkill = selectEle;

        // 表示文字設定
        BuffExElementList buffData = GlobalResources.GLOBAL_RESOURCES.buffExData.find(selectEle.skillboost_buff_id);
        // The shown duration defaults to 5 when the buff has no entries. Otherwise it is the first
        // entry's effect_time divided by 60 with integer division, so 150 gives 2.
        int time = 5;
        if (buffData != null && buffData.list.Count > 0) {
            time = buffData.list[0].effect_time / 60;
        }

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_USE_TITLE);
        m_BoostButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_USE_OK);
        m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_DLG_CANCEL);
        m_DescLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SKILL_ENHANCE_ARRIVAL), time);
        m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_USE_MSG);
    }

    //========================================================================
    // スキルブースト
    //========================================================================
    private IEnumerator BoostTask() {
        // 処理結果表示文字
        string valueText = string.Empty;

        // 必要Jexpが現Jexpより多いか
        bool isJexpOK = (m_SelectSkill.skillboost_cost_jexp <= PlayerController.inst.playerStatus.jobExperience);
        // The job-experience check uses the cached player status, and a cost equal to the current
        // amount passes. A shortfall skips the server call and shows the STATUS_WARNING_TEXT_0013
        // text.
        if (isJexpOK) {
            // サーバー処理
            SkillBoostUseResponsePacket res_packet = null;
            yield return NetManager.inst.ExchangePacket(
                (SkillBoostUseResponsePacket useResponse) => { res_packet = useResponse; },
                new SkillBoostUseRequestPacket(m_SelectSkill.skill_item_no));

            // スキル名を取得
            if (!m_SelectSkill.japanese_name.Contains("Lv")) {
                // " Lv" and the level are appended only when the name does not already contain
                // "Lv". For example, "Slash" at level 3 becomes 「Slash Lv3」, while a name "Slash
                // Lv3" is wrapped as it is.
                valueText = "「" + m_SelectSkill.japanese_name + " Lv" + m_SelectSkill.skill_level + "」";
            } else {
                valueText = "「" + m_SelectSkill.japanese_name + "」";
            }

            // スキル使用成功
            if (res_packet.Result == ServerApiResult.OK) {
                // クライアント側でブースト処理
                bool isBoosted = this.ClientBoostTask();

                // Jexpを減らして更新
                if (isBoosted) {
                    // The server's JobExp replaces the local value only when the client-side step
                    // returned true, so a missing buff entry leaves the cached job experience
                    // unchanged.
                    PlayerController.inst.playerStatus.jobExperience = res_packet.JobExp;
                }

                // スキル名を表示
                valueText = string.Format(StringTable.GetStringTable(StringTable.TableData.SKILL_STARTUP_SUCCESSFULLY), valueText);
            }

            // スキル使用失敗
            else {
                // A server result other than OK wraps the same skill name in the
                // SKILL_UNABLE_STARTUP text.
                valueText = string.Format(StringTable.GetStringTable(StringTable.TableData.SKILL_UNABLE_STARTUP), valueText);
            }
        }

        // Jexp不足
        else {
            valueText = StringTable.GetStringTable(StringTable.TableData.STATUS_WARNING_TEXT_0013);
        }

        // 表示を消す
        this.gameObject.SetActive(false);

        // メッセージ表示
        OkWindowExec.Create((res) => {
            // 結果返し
            m_Result(GameConstants.WindowResult.RETURN);

            // 削除
            Destroy(this.gameObject);
        }, StringTable.GetStringTable(StringTable.TableData.SKILL_USE_TITLE), valueText);
    }
    
    //========================================================================
    // クライアント側でスキル使用
    //========================================================================
    private bool ClientBoostTask() {
        // バフ情報を取得
        var list = GlobalResources.GLOBAL_RESOURCES.buffExData.find(m_SelectSkill.skillboost_buff_id);
        // When no buff data is found, the method returns false, and BoostTask then leaves job
        // experience untouched.
        if (list == null)
            return false;

        // 最大効果時間を探す
        int time = 0;
        foreach (var item in list.list) {
            // Keeps the longest effect_time over all entries; for example, 300 and 600 give 600,
            // and an empty list leaves 0.
            time = System.Math.Max(item.effect_time, time);
        }

        // ブースト実行
        SkillBoostInfo info = new SkillBoostInfo();
        info.skill_item_no = m_SelectSkill.skill_item_no;
        info.is_cooldown = false;
        info.time = time;

        return true;
    }

    //========================================================================
    // ボタンを押された時の処理
    //========================================================================
    public override void OnChildClick(GameObject component) {
        // Runs the handler as a coroutine on this panel so the boost path can wait on the network
        // exchange.
        StartCoroutine(OnClickTask(component));
    }
    public IEnumerator OnClickTask(GameObject component) {
        // Buttons are matched by GameObject name, and clicks on any other child are ignored.
        switch (component.name) {
            case "CancelButton":
                //キャンセルを押された時の処理
                m_Result(GameConstants.WindowResult.DEL);

                // 削除
                Destroy(this.gameObject);
                break;
            case "BoostButton":
                //ブーストを押された時の処理
                yield return BoostTask();
                break;
        }
    }

    //========================================================================
    // 戻るキーの処理
    //========================================================================
    public override void OnBackKey() {
        // The back key is ignored while an overlay panel exists; otherwise it behaves like the
        // cancel button.
        if (OverlayUiPanelControl.isExist)
            return;

        // 結果を返す
        m_Result(GameConstants.WindowResult.DEL);

        // 削除
        Destroy(this.gameObject);
    }

    //========================================================================
    // 入力をこのウィンドウのみにする
    //========================================================================
    private void SetFocus() {
        // 強制フォーカス
        UIFocusableComponent.CreateAndSetFocus(new GameObject[] {
            m_BoostButtonLabel.transform.parent.gameObject,
            m_CancelButtonLabel.transform.parent.gameObject
        }, UIFocusableComponent.OperationMode.DIRECTED_STEPS, this.gameObject);
    }
}
