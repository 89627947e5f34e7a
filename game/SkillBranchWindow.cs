/*
 * Lists the skills a chosen skill can branch into, one bar per branch, next to a
 * SkillLevelUpWindow that shows the highlighted branch. Awake loads the bar prefab, creates the
 * detail window and wires its close, visibility and bar-click callbacks. Init then builds the bars
 * and rebuilds the focus list. Selecting a bar highlights it and passes its skill to the detail
 * window, and submitting on a bar moves input focus there. This window is reported and destroyed
 * only from the detail window's result callback, which hands the selected skill to the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillBranchWindow : UiPanelControl {
    //========================================================================
    // UIデータ
    //========================================================================
    [SerializeField] ScrollBarPanel_lambda m_ScrollBarPanel;    // 枠移動用のパネル取得
    [SerializeField] UILabel m_TitleLabel;          // タイトル
    [SerializeField] UILabel m_BackButtonLabel;     // 戻るボタンテキスト
    [SerializeField] UILabel m_TextLabel;           // テキスト


    //========================================================================
    // 固有データ
    //========================================================================
    private List<SkillItemBar> m_BarList = null;        // 実際にスキルバーを参照するリスト
    private GameObject m_BarPrefab;     // バーのプレハブ
    private SkillItemElement m_TargetSkill;     // 選択したスキル
    /// <summary>
    /// The skill of the highlighted bar; CloseEvent passes it to the caller.
    /// </summary>
    private SkillItemElement m_SelectSkill;     // 選択したスキル
    private SkillItemElement[] m_NextSkills;    // 選択したスキルの進化先
    /// <summary>
    /// Tracked so ClickBar can remove the highlight from the previous bar before highlighting the
    /// new one.
    /// </summary>
    private SkillItemBar m_SelectSkillBar = null;       // 選択したスキルバー
    private SkillLevelUpWindow m_SkillDetailWindow;  // スキル詳細ウィンドウ
    private Action<GameConstants.WindowResult, SkillItemElement> m_Result;     // 実行結果
    /// <summary>
    /// Created in SetFocus during Awake and given its final parts in Init once the bars exist.
    /// </summary>
    private UIFocusableComponent m_FocusCom = null;     // 入力制限をかけるUIFocusableComponent

    //========================================================================
    // 初期化
    //========================================================================
    public static SkillBranchWindow Create(Action<GameConstants.WindowResult, SkillItemElement> result,
                                            SkillItemElement tgtSkill, SkillItemElement[] nextSkills)
    {
        // ウィンドウ生成と、各値のセット
        SkillBranchWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/SkillWindow/SkillBranchWindow").GetComponent<SkillBranchWindow>();
        window.Init(result, tgtSkill, nextSkills);
        return window;
    }

    //========================================================================
    // 生成時の処理
    //========================================================================
    protected override void Awake() {
        base.Awake();

        // 初期化
        m_BarList = new List<SkillItemBar>();
        // If the load fails, the prefab stays null and CreateBar makes no bars.
        m_BarPrefab = (GameObject)Resources.Load("ui/SkillWindow/SkillBar");

        // 表示文章設定
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_TITLE_3);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_BRANCH_002);
        m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_TEXT_1);

        // 枝詳細ウィンドウ生成
        m_SkillDetailWindow = SkillLevelUpWindow.Create(res => {
            // The detail window's result is what closes this window, through CloseEvent.
            CloseEvent(res);
        });
        // The detail window is placed at a local X of 300.
        m_SkillDetailWindow.transform.SetLocalPosX(300f);
        // The detail window's on/off event shows or hides this window along with it.
        m_SkillDetailWindow.OnOffEvent += value => {
            this.SetActive(value);
        };
        m_SkillDetailWindow.BranchWindow = this;

        // Bar clicks from the scroll panel go through ClickBar, the same path used for the initial
        // selection.
        m_ScrollBarPanel.BarClickFunc = bar => {
            ClickBar(bar);
        };

        // 入力をこのウィンドウのみできるようにする
        SetFocus();
    }

    //========================================================================
    // 初期化
    //========================================================================
    private void Init(Action<GameConstants.WindowResult, SkillItemElement> result,
                        SkillItemElement tgtSkill, SkillItemElement[] nextSkills) {
        // 結果渡し先を設定
        m_Result = result;

        m_TargetSkill = tgtSkill;

        m_NextSkills = nextSkills;

        // バー生成
        CommonUtilBase.CreateConnectDialog();
        // Each branch gets a bar along with its index, which GetTypeText turns into a letter when
        // the data has no branch type.
        for (int i = 0; i < m_NextSkills.Length; i++) {
            this.CreateBar(m_NextSkills[i], i);
        }
        // The scroll position is reset after all bars are added. The focus parts are rebuilt
        // afterwards because SetFocus in Awake ran with an empty bar list and registered only the
        // back button.
        m_ScrollBarPanel.ScrollReset();
        CommonUtilBase.DeleteConnectDialog();

        // フォーカス設定
        m_FocusCom.SetParts(this.GetFocusObjList(), true);
    }

    //========================================================================
    // バー生成
    //========================================================================
    private void CreateBar(SkillItemElement ele, int branch_cnt) {
        // プレハブ読み込まれていなかったら、処理を飛ばす
        if (m_BarPrefab == null) {
            return;
        }

        // Each bar is parented under the scroll panel's bar root and registered with the panel
        // before it is configured.
        GameObject bar = CommonApiBase.CreateUi(m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true);
        if (bar != null)
        {
            // バーリストに格納
            m_ScrollBarPanel.AddBar(bar);

            // スキル名、レベル、説明文、SPを設定
            SkillItemBar barCom = bar.GetComponent<SkillItemBar>();
            barCom.Element = ele;
            // Branch bars hide the equip mark and the job-experience label, and their SP label
            // shows the branch type instead.
            barCom.SetEquipMark(false);
            barCom.DesableJexpLabel();
            barCom.SetSpLabelText(this.GetTypeText(ele, branch_cnt));
            m_BarList.Add(barCom);

            // 初期選択対象があれば処理
            if (m_SelectSkill == null || m_SkillDetailWindow.SelectSkill == null || m_SkillDetailWindow.SelectSkill == ele)
            {
                // The first bar is always selected because m_SelectSkill is still null at that
                // point. Later bars are selected only when the detail window has no selected skill
                // or already holds this element.
                this.ClickBar(bar);
            }
        }
    }

    //========================================================================
    // タイプテキストを作成する
    //========================================================================
    private string GetTypeText(SkillItemElement ele, int branch_cnt) {
        string next_skill_type_text ="";
        // The text is the SKILL_TEXT_20 label, then a colon, then the type.
        next_skill_type_text = StringTable.GetStringTable(StringTable.TableData.SKILL_TEXT_20) + ":";
        if (string.IsNullOrEmpty(ele.branchType) == false) {
            // データに用意している場合はそのまま使用する
            next_skill_type_text += ele.branchType;
        }
        else {
            // データに用意してない場合は文字を作成する
            char char_type = 'A';
            // When the data gives no type, 'A' is advanced once per index, so index 0 gives "A"
            // and index 2 gives "C".
            for (int i = 0; i < branch_cnt; i++) {
                char_type++;
            }
            next_skill_type_text += char_type;
        }
        return next_skill_type_text;
    }

    //========================================================================
    // 対象のスキルブーを選択したときの処理
    //========================================================================
    private void ClickBar(GameObject barObject) {
        SkillItemBar bar = barObject.GetComponent<SkillItemBar>();
        // The previous selection loses its highlight before the new bar gets it.
        if(m_SelectSkillBar != null)
        {
            m_SelectSkillBar.ChangeColor(false);
        }
        bar.ChangeColor(true);
        m_SelectSkillBar = bar;
        m_SelectSkill = bar.Element;
        // The detail window is updated on every click, including the initial selections made in
        // CreateBar.
        m_SkillDetailWindow.InfoUpdate(m_SelectSkill);
    }

    //========================================================================
    // 終了時の処理
    //========================================================================
    private void CloseEvent(GameConstants.WindowResult result) {
        // Reports the result with whichever skill is selected at that moment, then destroys this
        // window.
        m_Result(result, m_SelectSkill);

        // 削除
        Destroy(this.gameObject);
    }

    //========================================================================
    // 表示・非表示切り替え
    //========================================================================
    private void SetActive(bool value) {
        this.gameObject.SetActive(value);
    }

    //========================================================================
    // ボタンを押された時の処理
    //========================================================================
    public override void OnChildClick(GameObject component) {
        // The back button does not destroy this window itself. It closes the detail window, and
        // this window closes only through the detail window's result callback set in Awake.
        switch (component.name) {
            case "BackButton":
                //閉じるボタンを押された時の処理
                m_SkillDetailWindow.Close();
                break;
        }
    }

    //========================================================================
    // 入力をこのウィンドウのみにする
    //========================================================================
    private void SetFocus() {
        // 強制フォーカス
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.DIRECTED_STEPS, this.gameObject);
        m_FocusCom.onSubmitKeyAction = (submitObject) => {
            // Submitting on an object named "SkillBar" passes input focus to the detail window;
            // other submits do nothing here.
            if (submitObject != null && submitObject.name == "SkillBar") {
                m_SkillDetailWindow.ReqFocus();
            }
        };
    }

    //========================================================================
    // ウィンドウの入力対象リストを取得
    //========================================================================
    private List<GameObject> GetFocusObjList() {
        List<GameObject> list = new List<GameObject>();
        // Bars come first, in creation order, followed by the back button, which is taken as its
        // label's parent object.
        foreach (var item in m_BarList) {
            list.Add(item.gameObject);
        }
        list.Add(m_BackButtonLabel.transform.parent.gameObject);
        return list;
    }

    //========================================================================
    // フォーカス要求
    //========================================================================
    public void ReqFocus() {
        // Public so other components can return input focus to this window's focus component.
        UIFocusManager.RequestFocus(m_FocusCom);
    }
}
