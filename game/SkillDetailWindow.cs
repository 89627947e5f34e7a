/*
 * Drives the skill detail panel. InfoUpdate takes a SkillItemElement chosen in the owning
 * SkillMenuWindow, works out whether it is learned, and then lays out the name, level, icon,
 * description, buttons and refresh gauge according to the skill's trigger type. Button clicks
 * reach OnChildClick and branch by object name to shortcut registration, level-up or refresh
 * toggling (EnterTask), learning (LearnTask) or the boost dialogs. Each of these hides both this
 * panel and the menu while a child dialog is open and shows both again from the dialog's callback.
 * Boost state is read from PlayerController every frame and through three events subscribed in
 * Awake and removed in OnDestroy, while LateUpdate keeps the refresh skill's text and gauge
 * current.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;
using SkillBoost;

/// <summary>
/// スキルの詳細窓設定
/// </summary>
public class SkillDetailWindow : UiPanelControl
{

    #region SerializeField
    // タイトル
    [SerializeField] private UILabel m_TitleLabel;
    // スキル名
    [SerializeField] private UILabel m_SkillNameLabel;
    // スキルレベル
    [SerializeField] private UILabel m_SkillLevelLabel;
    // スキルポイント
    [SerializeField] private UILabel m_SkillSpLabel;
    // スキルレベルテキスト
    [SerializeField] private UILabel m_SkillLvTextLabel;
    // スキルのテクスチャ
    [SerializeField] private UISprite m_SkillTexture;
    // スキルの詳細記載窓
    [SerializeField] private GameObject m_DetailWindow;
    // 短縮窓に登録ボタン
    [SerializeField] private GameObject m_ShortCutButton;
    // レベルアップボタン
    [SerializeField] private GameObject m_LevelUpButton;
    // スキルの詳細記載窓スクロールドラッガー
    [SerializeField] private UIDraggablePanel m_DraggablePanel;
    // スキルの詳細記載窓パネル
    [SerializeField] private UIPanel m_Panel;
    // スクロールバーの背景
    [SerializeField] private GameObject m_ScrollBarBackObj;
    // スクロールバーの前景
    [SerializeField] private GameObject m_ScrollBarForGrObj;
    // スキルの再使用までの時間ケージ
    [SerializeField] private UIFilledSprite m_ProgressBarSprite;
    // 短縮登録テキスト
    [SerializeField] private UILabel m_ShortCutButtonLabel;
    // レベルアップ/覚えるテキスト
    [SerializeField] private UILabel m_LevelUpButtonLabel;
    // スキル詳細テキスト
    [SerializeField] private UILabel m_SkillDetailLabel;
    // 疾走ボタンGameObject
    [SerializeField] private GameObject m_SkillBoostButton;
    // 疾走ボタンLabel
    [SerializeField] private UILabel m_SkillBoostButtonLabel;
    // 疾走ボタンCollider
    [SerializeField] private Collider m_SkillBoostButtonCollider;
    // 疾走ボタンSprite
    [SerializeField] private UISprite m_SkillBoostButtonSprite;
    // 疾走説明テキスト
    [SerializeField] private UILabel m_SkillBoostDescriptionLable;
    // 疾走持続時間テキスト
    [SerializeField] private UILabel m_SkillBoostEffectTimeTextLabel;
    // 疾走持続時間
    [SerializeField] private UILabel m_SkillBoostEffectTimeLabel;
    // 疾走クールダウン時間テキスト
    [SerializeField] private UILabel m_SkillBoostCoolTimeTextLabel;
    // 疾走クールダウン時間
    [SerializeField] private UILabel m_SkillBoostCoolTimeLabel;
    // 疾走必要ジョブ経験値テキスト
    [SerializeField] private UILabel m_SkillBoostNeedJexpTextLabel;
    // 疾走必要ジョブ経験値
    [SerializeField] private UILabel m_SkillBoostNeedJexpLabel;
    // 疾走設定テキスト
    [SerializeField] private UILabel m_SkillBoostSettingTextLabel;
    // 疾走設定スライダ
    [SerializeField] private UISlider skillBoostSettingSlider;
    // 持続/クールダウン残り時間テキスト
    [SerializeField] private UILabel m_SkillBoostRemainingTimeTextLabel;
    // 疾走残り時間root
    [SerializeField] private GameObject m_SkillBoostRemainingTimeDispRoot;
    // 通常スキル表示root
    [SerializeField] private GameObject m_NormalSkillDispRoot;
    // スキルブースト表示root
    [SerializeField] private GameObject m_SkillBoostDispRoot;
    #endregion

    /// <summary>
    /// Owning menu, assigned by Create after the prefab is instantiated. It is re-initialized after
    /// every server change made here and is hidden and shown together with this panel around child
    /// dialogs.
    /// </summary>
    private SkillMenuWindow m_SkillMenuWindow;
    /// <summary>
    /// Skill currently shown. It is null until the first InfoUpdate, which is why the refresh and
    /// boost helpers test it before use.
    /// </summary>
    private SkillItemElement m_SelectSkill;
    /// <summary>
    /// Next-level candidates for the selected skill, reloaded by InfoUpdate and CheckSKillLevelUp.
    /// EnterTask treats null or empty as nothing to level into, and more than one entry as a branch
    /// choice.
    /// </summary>
    private List<SkillItemElement> m_NextLvSkills;
    /// <summary>
    /// True when the selected skill number appears in any of the manager's three learned lists, or
    /// whenever the debug skill flag is on. It selects between learn and level-up texts, button
    /// layouts and the LevelUpButton action.
    /// </summary>
    private bool m_IsLearnFlag;
    /// <summary>
    /// Set by InfoUpdate. When true, the level-up button stays hidden for learned charge and
    /// passive-type skills.
    /// </summary>
    private bool m_IsMaster;
    /// <summary>
    /// Both maxima hold seconds: SetRefreshUsing divides them by 60 to compare with whole minutes
    /// of remaining time.
    /// </summary>
    private int m_RefreshSkillRestTimeMax;        // スキルリフレッシュ中の残り時間最大値(data_table.xmlの設定より読込み).
    private int m_RefreshSkillChargeTimeMax;      // スキルチャージ中の残り時間最大値(data_table.xmlの設定より読込み).
    /// <summary>
    /// Seconds left in the current boost or cool-down phase. SkillBoostDispChangeTask refreshes it
    /// each frame and InfoUpdate resets it to 0.
    /// </summary>
    private float m_BuffRemainingTime;
    /// <summary>
    /// Created in SetFocus and handed to UIFocusManager by ReqFocus.
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Row count of the boost table. It sets the slider's step count and is the upper bound for
    /// skillBoostSettingID.
    /// </summary>
    private int skillBoostTableNum;
    /// <summary>
    /// 1-based boost table row picked on the slider, kept within 1..skillBoostTableNum. It is
    /// passed to the use-boost dialog and written out by SaveSkillBoostInfo.
    /// </summary>
    private int skillBoostSettingID;

    /// <summary>
    /// Default layout values restored by InfoUpdate and NormalDetaileState.
    /// </summary>
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15.0f, -52.0f, 0.0f);
    /// <summary>
    /// Height 630 - 186 = 444, the same as the clip range height below, so in the normal layout the
    /// scaled window and the clipped area match. The boost layout takes a further 100 off this
    /// height.
    /// </summary>
    private readonly Vector3 DEFAULT_PANEL_SCALE = new Vector3(430.0f, 630.0f - 186.0f, 1.0f);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0.0f, 0.0f, 430.0f, 444.0f);
    /// <summary>
    /// Local position of the description label in the normal layout. The boost layout keeps x and z
    /// and moves y from 200 to 150.
    /// </summary>
    private readonly Vector3 DEFAULT_DETAIL_POS = new Vector3(-200, 200, -1);
    public SkillItemElement SelectSkill { get{ return m_SelectSkill; } }

    /// <summary>
    /// 生成処理
    /// </summary>
    /// <param name="menu">スキルメニューウィンドウ</param>
    /// <returns>子窓生成オブジェクト</returns>
    public static SkillDetailWindow Create(SkillMenuWindow menu)
    {
        // Instantiates the prefab under the 2D UI root and takes this component from it. The menu
        // reference is assigned only afterwards, so code running before Create returns cannot rely
        // on m_SkillMenuWindow.
        SkillDetailWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/SkillWindow/SkillDetailWindow").GetComponent<SkillDetailWindow>();
        window.m_SkillMenuWindow = menu;
        return window;
    }

    //　ウィンドウ初期化処理
    protected override void Awake()
    {
        base.Awake();

        // The static texts are filled first. The two refresh maxima are then parsed from the first
        // value of their constant entries, and int.Parse throws on a non-numeric value, stopping
        // the rest of Awake.
        SetText();

        // スキルリプレイ残り時間最大値.
        m_RefreshSkillRestTimeMax = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REFRESH_SKILL_REST_TIME_MAX).value[0]);
        // スキルチャージ残り時間最大値.
        m_RefreshSkillChargeTimeMax = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REFRESH_SKILL_CHARGE_TIME_MAX).value[0]);

        // m_SelectSkill is still null here, so ChangeSkillBoostDispState falls back to the normal
        // layout whatever the boost state is. The boost layout is chosen later by ChangeDispState
        // once a skill is shown.
        ChangeSkillBoostDispState(PlayerController.inst.skillBoostState != SKILLBOOST_STATE.NONE);

        // タッチ判定用当たり判定に遷移させるスクリプトを仕込む
        AddRedirectComponent();

        // スキルブースト初期情報取得.
        InitSkillBoostInfo();

        // フォーカス設定.
        SetFocus();
    }

    private void Update()
    {
        // Polled every frame only while a boost or cool-down phase is active. In that state the
        // button and the remaining-time text are repainted.
        if (PlayerController.inst.skillBoostState != SKILLBOOST_STATE.NONE)
        {
            SkillBoostDispChangeTask();
        }
    }

    // Detail画面Destroy時
    private void OnDestroy()
    {
        // イベントを解除.
        TermRegistEvent();
    }

    /// <summary>
    /// フレーム更新後処理
    /// </summary>
    protected override void LateUpdate()
    {
        base.LateUpdate();

        // Nothing is redrawn while the manager is missing or reports IsRefreshSkillUpdate.
        // ChangeDispState likewise passes 0 minutes while that flag is set.
        if (SkillWindowManager.m_inst == null || SkillWindowManager.m_inst.IsRefreshSkillUpdate)
        {
            return;
        }

        LerningSkillLoadResponsePacket.LerningSkillInfo? refreshSkill = SkillWindowManager.m_inst.RefreshSkill;
        // The per-frame redraw runs only when the selected skill is the refresh skill. It rewrites
        // the description and the gauge so the minute countdown stays current.
        if (m_SelectSkill == null || !refreshSkill.HasValue || refreshSkill.Value.skillitem_no != m_SelectSkill.skill_item_no)
        {
            return;
        }

        // A null enable counts as not in use, the same rule GetIsRefreshUsing applies.
        bool isRefreshUsing = (refreshSkill.Value.enable.HasValue) ? (bool)refreshSkill.Value.enable : false;
        int refreshMinute = GetRefreshSkillRestTime();

        // スキル詳細文字列設定処理.
        m_SkillDetailLabel.text = DetailTextSet(isRefreshUsing, refreshMinute);

        // リフレッシュ使用時間の処理.
        SetRefreshUsing(isRefreshUsing, refreshMinute);
    }

    // UiComponentControlの追加.
    private void AddRedirectComponent()
    {
        // Gives the boost button a UiComponentControl whose panelControll is this window.
        // OnClickTask matches that button by its object name SkillBoostButton.
        m_SkillBoostButton.AddComponent<UiComponentControl>().panelControll = this;
    }

    /// <summary>
    /// ウィンドウ内テキスト設定
    /// </summary>
    private void SetText()
    {
        // タイトルテキスト
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_WINDOW_TITLE);
        // ショートカット登録ボタンテキスト.
        m_ShortCutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_TO_SHORTCUT_WINDOW_END);
        // レベルアップ・覚える画面へボタンテキスト.
        m_LevelUpButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_TO_SKILL_ADD);
        // 疾走持続時間ラベル.
        m_SkillBoostEffectTimeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_BOOST_EFFECT_TIME);
        // 疾走クールダウン時間ラベル.
        m_SkillBoostCoolTimeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_BOOST_COOL_TIME);
        // 疾走必要ジョブ経験値ラベル.
        m_SkillBoostNeedJexpTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_BOOST_NEED_JEXP);
        // 疾走設定ラベル.
        m_SkillBoostSettingTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_BOOST_SETTING);
        // 疾走ボタンラベル.
        m_SkillBoostButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_BOOST_WINDOW_OPEN);
        // 持続時間説明ラベル.
        m_SkillBoostDescriptionLable.text = StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_BOOST_DESCRIPTION);
    }

    /// <summary>
    /// キャラクター情報更新.
    /// </summary>
    /// <param name="ele">スキルアイテムエレメント</param>
    /// <param name="isMaster">マスターフラグ</param>
    public void InfoUpdate(SkillItemElement ele, bool isMaster)
    {
        m_SelectSkill = ele;
        m_IsMaster = isMaster;

        // Clears the boost time and reloads the next-level list for the new skill before any
        // layout runs, because ChangeDispState and EnterTask read that list.
        m_BuffRemainingTime = 0;
        m_NextLvSkills = null;
        m_NextLvSkills = SkillWindowManager.m_inst.FindNextLevelSkill(m_SelectSkill.skill_item_no);

        // Learned if any of the three learned lists holds the number, or always when the debug
        // skill flag is set.
        m_IsLearnFlag = (IsLearnNormal(m_SelectSkill.skill_item_no) || ShortCutManager.m_inst.DebugSkillFlag) ? true : false;

        // スクロールスナップを戻す処理.
        m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        // Puts scroll offset, clip rect and spring back to the defaults, so a description scrolled
        // for the previous skill does not keep its offset.
        m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
        m_DraggablePanel.DisableSpring();

        // 選択したスキルの名称を反映
        m_SkillNameLabel.text = m_SelectSkill.japanese_name;
        // 選択したスキルのスキルレベルを反映
        m_SkillLevelLabel.text = (m_SelectSkill.skill_level).ToString();
        // 選択したスキルのテクスチャを反映
        AtlasResources.inst.SetSkillSpriteAtlas(m_SkillTexture, m_SelectSkill.icon_texture_name);

        // 各状態に応じた表示をする
        ChangeDispState(ele);

        // Runs after ChangeDispState has set the new text. The label's drawn height
        // (relativeSize.y × scale.y) is compared with the window height minus a 10-unit margin.
        // With a 444 window, a 400-high text fits and the drag collider is disabled, while a
        // 440-high text exceeds 434 and enables it.
        if (m_SkillDetailLabel.relativeSize.y * m_SkillDetailLabel.transform.localScale.y <= m_DetailWindow.transform.localScale.y - 10)
        {
            // スキルの説明文がウィンドウサイズを超えていない場合、表示ブロックのcolliderを無効にする
            m_DetailWindow.GetComponent<Collider>().enabled = false;
        }
        else
        {
            // スキルの説明文がウィンドウサイズを超えていた場合、表示ブロックのcolliderを有効にする
            m_DetailWindow.GetComponent<Collider>().enabled = true;
        }
    }

    /// <summary>
    /// 各状態に応じた表示切替
    /// </summary>
    /// <param name="setSkillItem">スキルアイテムエレメント.</param>
    private void ChangeDispState(SkillItemElement setSkillItem)
    {
        // Refresh state is read once for the whole layout. While the manager is updating refresh
        // data, the minutes passed on are forced to 0.
        bool isRefreshUsing = GetIsRefreshUsing();
        int refreshMinute = SkillWindowManager.m_inst.IsRefreshSkillUpdate ? 0 : GetRefreshSkillRestTime();
        // Button labels and shortcut visibility are set first. Several switch cases below
        // overwrite m_ShortCutButton and the level labels, so the switch has the final word.
        LearnButtonChange(m_IsLearnFlag, isRefreshUsing);

        // スキル詳細文字列設定処理.
        m_SkillDetailLabel.text = DetailTextSet(isRefreshUsing, refreshMinute);

        // ユニークスキルかどうかで、スキルレベル表示の制御
        m_SkillLevelLabel.enabled = !setSkillItem.unique_flg;
        // Unique skills hide their level. Some cases below hide these labels again whatever the
        // unique flag is.
        m_SkillLvTextLabel.enabled = !setSkillItem.unique_flg;

        // The stored int trigger is cast to the enum, and any value not listed lands in default.
        switch ((SkillItemElement.SkillTrigger)setSkillItem.trigger)
        {
            // コマンド選択物理攻撃＋アクティブスキル
            case SkillItemElement.SkillTrigger.CHARGE :
            // コマンド選択物理攻撃＋SPスキル.
            case SkillItemElement.SkillTrigger.CHARGE_COST :
                // The SP cost comes from the skill data row for charge0_normal_skill_id. When
                // there is no row, the SP label is hidden rather than showing a value.
                SkillElement skillData = GlobalResources.GLOBAL_RESOURCES.skillData.find(setSkillItem.charge0_normal_skill_id);
                if (skillData != null)
                {
                    m_SkillSpLabel.enabled = true;
                    m_SkillSpLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_SP), skillData.consume_skill_point);
                }
                else
                {
                    m_SkillSpLabel.enabled = false;
                }

                // Learned case: CheckSKillLevelUp reloads m_NextLvSkills, and the button then
                // appears only when that list has at least one entry and m_IsMaster is false.
                if (m_IsLearnFlag)
                {
                    // スキルアップ可能ならば、スキルアップボタンを表示する
                    bool isNextSkillFlag = CheckSKillLevelUp(setSkillItem.skill_item_no);
                    // スキルアップ可能な場合も、スレーブ（他プレイヤー等）がスキルの詳細を閲覧する際は、表示しない
                    m_LevelUpButton.SetActive(m_NextLvSkills != null && m_NextLvSkills.Count > 0 && !m_IsMaster ? true : false);
                }
                else
                {
                    // オフラインのみ
                    bool isFromSlot = SkillWindowManager.m_inst.IsSkillFromSlot(m_SelectSkill.skill_item_no);
                    // Unlearned case: the level-up button needs the skill to come from a slot, the
                    // menu not to be in the novice job and the skill not to be unique. The
                    // shortcut button follows the slot test alone.
                    m_LevelUpButton.SetActive(isFromSlot && m_SkillMenuWindow.IsJobNovice != true && setSkillItem.unique_flg != true);
                    m_ShortCutButton.SetActive(isFromSlot);
                }
                // The gauge is used only by refresh skills, so every other case hides it.
                m_ProgressBarSprite.enabled = false;
                // 通常スキル表示
                m_SkillBoostDispRoot.SetActive(false);
                m_NormalSkillDispRoot.SetActive(true);
                 
                break;

            // The level-up rules are the same as in the charge case. Here, though, there is no SP
            // label and the shortcut button is always hidden, overriding LearnButtonChange.
            case SkillItemElement.SkillTrigger.PASSIVE :              // パッシブスキル
            case SkillItemElement.SkillTrigger.ATTACK_NORMAL :        // 攻撃スキル
            case SkillItemElement.SkillTrigger.LISTEN :               // Ｌしゃがみ系スキル
            case SkillItemElement.SkillTrigger.CHARGE_COST_SWITCH :   // 爆弾スキル
                m_SkillSpLabel.enabled = false;

                if (m_IsLearnFlag)
                {
                    // スキルアップ可能ならば、スキルアップボタンを表示する
                    bool isNextSkillFlag = CheckSKillLevelUp(setSkillItem.skill_item_no);
                    // スキルアップ可能な場合も、スレーブ（他プレイヤー等）がスキルの詳細を閲覧する際は、表示しない
                    m_LevelUpButton.SetActive(m_NextLvSkills != null && m_NextLvSkills.Count > 0 && !m_IsMaster ? true : false);
                }
                else
                {
                    // オフラインのみ
                    bool isFromSlot = SkillWindowManager.m_inst.IsSkillFromSlot(m_SelectSkill.skill_item_no);
                    m_LevelUpButton.SetActive(isFromSlot && m_SkillMenuWindow.IsJobNovice != true && setSkillItem.unique_flg != true);
                }
                m_ShortCutButton.SetActive(false);
                m_ProgressBarSprite.enabled = false;
                // 通常スキル表示
                m_SkillBoostDispRoot.SetActive(false);
                m_NormalSkillDispRoot.SetActive(true);
                break;


            // PLAYER_APP falls through into this group. All four triggers show no level, no SP and
            // no level-up button.
            case SkillItemElement.SkillTrigger.PLAYER_APP :               // 補整スキル（底力）.
                
            case SkillItemElement.SkillTrigger.MUSIC :          // 楽曲スキル（音楽スキル）
            case SkillItemElement.SkillTrigger.PLAYER_SMASH :  // プレイヤースキル（歌唱スキル）
            case SkillItemElement.SkillTrigger.OTHER :         // その他スキル(召喚など)
                m_SkillSpLabel.enabled = false;
                m_SkillLevelLabel.enabled = false;
                m_SkillLvTextLabel.enabled = false;
                m_LevelUpButton.SetActive(false);
                m_ProgressBarSprite.enabled = false;
                // 通常スキル表示
                m_SkillBoostDispRoot.SetActive(false);
                m_NormalSkillDispRoot.SetActive(true);
                break;

            // The level-up button is always shown here because EnterTask uses it to toggle refresh
            // use. The gauge is shown only once the skill is learned and is filled from the
            // current use state.
            case SkillItemElement.SkillTrigger.REFRESH :                 // リフレッシュスキル
                m_SkillSpLabel.enabled = false;
                m_SkillLevelLabel.enabled = false;
                m_SkillLvTextLabel.enabled = false;

                // 常時アップデートボタン表示
                m_LevelUpButton.SetActive(true);
                m_ProgressBarSprite.enabled = m_IsLearnFlag;
                // リフレッシュスキル使用状態によるUI表示変更.
                SetRefreshUsing(isRefreshUsing, refreshMinute);
                // 通常スキル表示
                m_SkillBoostDispRoot.SetActive(false);
                m_NormalSkillDispRoot.SetActive(true);
                break;

            // The boost skill swaps the normal block for the boost block. Level label visibility
            // keeps the value set from the unique flag above.
            case SkillItemElement.SkillTrigger.SKILL_BOOST :         // スキルブースト
                m_SkillSpLabel.enabled = false;
                m_ProgressBarSprite.enabled = false;

                // 常時アップデートボタン非表示
                m_LevelUpButton.SetActive(false);
                // スキルブースト表示
                m_SkillBoostDispRoot.SetActive(true);
                m_NormalSkillDispRoot.SetActive(false);
                break;


            // Unknown triggers get the normal block with no SP, no level-up button and no gauge.
            default:
                m_SkillSpLabel.enabled = false;
                m_LevelUpButton.SetActive(false);
                m_ProgressBarSprite.enabled = false;
                // 通常スキル表示
                m_SkillBoostDispRoot.SetActive(false);
                m_NormalSkillDispRoot.SetActive(true);
                break;


        }

        // 疾走残り時間表示ON/OFF制御
        bool isSkillBoostButtonEnable = (PlayerController.inst.skillBoostState != SKILLBOOST_STATE.NONE && (PlayerController.inst.CheckSkillBoostTargetSkill(setSkillItem.skill_item_no) || setSkillItem.trigger == (int)SkillItemElement.SkillTrigger.SKILL_BOOST));
        // The remaining-time block and boost layout appear only while a boost phase is active and
        // the skill is either affected by boost or is the boost skill itself.
        m_SkillBoostRemainingTimeDispRoot.SetActive(isSkillBoostButtonEnable);

        // スキルブースト時表示.
        ChangeSkillBoostDispState(isSkillBoostButtonEnable);
    }

    // スキルレベルアップ
    private bool CheckSKillLevelUp(int skillNo)
    {
        // Looks up by m_SelectSkill and stores the result in m_NextLvSkills. It returns true when
        // no next level exists, whether the lookup gives null or an empty list.
        m_NextLvSkills = SkillWindowManager.m_inst.FindNextLevelSkill(m_SelectSkill.skill_item_no);
        // スキルアップ不可かのチェック.
        return m_NextLvSkills == null || !(m_NextLvSkills.Count > 0);
    }

    // スキル所持、未所持.
    public string DetailTextSet(bool isRefreshUsing, int refreshMinute)
    {
        string text = string.Empty;
        // All text comes from a SkillDescription built on the selected skill. The refresh minutes
        // are always set on it, and the in-use flag only for learned skills.
        SkillDescription dummy = new SkillDescription(m_SelectSkill);
        dummy.charged_time_minutes = refreshMinute;
        if (m_IsLearnFlag)
        {
            dummy.charged_enabled = isRefreshUsing;
        }
        // Unlearned skills get the learn-condition text and learned ones the level-up text. The
        // general description is appended after either one.
        if (!m_IsLearnFlag)
        {
            text += dummy.GetLeanConditionText();
        }
        else
        {
            text += dummy.GetLevelUpText();
        }
        text += dummy.GetDescriptionText();

        return text;
    }
    
    // リフレッシュスキル使用状態取得.
    public bool GetIsRefreshUsing()
    {
        LerningSkillLoadResponsePacket.LerningSkillInfo? refreshSkill = SkillWindowManager.m_inst.RefreshSkill;
        // False unless the manager holds refresh data for exactly the selected skill number. A
        // null enable also gives false.
        if (m_SelectSkill == null || !refreshSkill.HasValue || refreshSkill.Value.skillitem_no != m_SelectSkill.skill_item_no)
        {
            return false;
        }

        return (refreshSkill.Value.enable.HasValue) ? (bool)refreshSkill.Value.enable : false;
    }

    // リフレッシュスキル使用可能取得.
    public int GetRefreshSkillRestTime()
    {
        LerningSkillLoadResponsePacket.LerningSkillInfo? refreshSkill = SkillWindowManager.m_inst.RefreshSkill;
        // Returns 0 unless the manager's refresh data is for the selected skill.
        if (m_SelectSkill == null || !refreshSkill.HasValue || refreshSkill.Value.skillitem_no != m_SelectSkill.skill_item_no)
        {
            return 0;
        }

        // Rounds the remaining time up to whole minutes. For 2 min 30 s, TotalMinutes 2.5
        // truncates to 2, then 150 s > 120 s adds one to give 3. Exactly 120 s stays at 2.
        int minute = (int)refreshSkill.Value.charged_time.TotalMinutes;
        int totalSeconds = (int)refreshSkill.Value.charged_time.TotalSeconds;
        if (totalSeconds > minute * 60)
        {
            minute++;       // 端数の残り時間がある場合、1分加算.
        }

        return minute;
    }

    // リフレッシュスキル使用状態によるUI表示変更.
    public void SetRefreshUsing(bool enable, int minute)
    {
        // Draws the refresh gauge in six equal steps. Red means in use: the gauge shrinks as the
        // in-use minutes run out against the rest maximum. Green means charging: the gauge grows
        // as the charge minutes left fall.
        int maxMinute = 0;
        float fillPercentage = 0;
        int stepFill = 0;

        if (enable)
        {
            m_ProgressBarSprite.color = new Color(1f, 0.25f, 0.25f, 1f);
            // Example: a rest maximum of 3600 s gives 60 minutes, and 25 minutes left gives 25/60
            // ≈ 0.417.
            maxMinute = m_RefreshSkillRestTimeMax / 60;
            fillPercentage = (float)minute / (float)maxMinute;
            stepFill = 1;   // 6/6で1

        }
        else
        {
            m_ProgressBarSprite.color = new Color(0.2f, 1f, 0.36f, 1f);
            maxMinute = m_RefreshSkillChargeTimeMax / 60;
            // Example: a charge maximum of 7200 s gives 120 minutes, and 30 minutes left gives 1 -
            // 0.25 = 0.75.
            fillPercentage = 1f - ((float)minute / (float)maxMinute);
            stepFill = 0;  // 6/6で0
        }

        // Cleared first, so a maximum under 60 s, which truncates to 0 minutes, leaves the gauge
        // empty.
        m_ProgressBarSprite.fillAmount = 0f;
        if (maxMinute > 0)
        {
            // The clamped fraction is divided into sixths, floored, then offset by stepFill. For
            // the red example, 0.417 / 0.1667 = 2.5 → 2, + 1 = 3, so the fill is 3/6. For the
            // green example, 0.75 → 4.5 → 4, + 0 = 4, so the fill is 4/6.
            fillPercentage = Mathf.Clamp01(fillPercentage);

            // 6段階に切り捨てたあとにstepFillを足す.
            int stepValue = Mathf.FloorToInt(fillPercentage / 0.16666667f) + stepFill;
            m_ProgressBarSprite.fillAmount = (float)stepValue / 6.0f;
        }
    }

    // スキルのNo指定で、習得しているかのチェック.
    public bool IsLearnNormal(int _skillItemNo)
    {
        // Counts matches of the number across the learned-skill list, the slot list and the
        // reinforcement bonus list. baseCount stays 0, so one match anywhere makes the skill
        // learned, and duplicates only raise the count.
        int learnCount = 0;
        int baseCount = 0;

        foreach (LerningSkillLoadResponsePacket.LerningSkillInfo skills in SkillWindowManager.m_inst.LearnSkills)
        {
            if (skills.skillitem_no == _skillItemNo)
            {
                learnCount++;
            }
        }

        foreach (int skills in SkillWindowManager.m_inst.LearnSkillsFromSlot)
        {
            if (skills == _skillItemNo)
            {
                learnCount++;
            }
        }

        foreach (int skills in SkillWindowManager.m_inst.LearnSkillsFromReinBonus)
        {
            if (skills == _skillItemNo)
            {
                learnCount++;
            }
        }

        return learnCount > baseCount;

    }

    // スキル習得状態によるボタンの見た目変更.
    private void LearnButtonChange(bool learnFlag, bool isRefreshSkillUsing)
    {
        // Unlearned default attacks get the shortcut button. Other unlearned skills get the learn
        // label at a 30×30 scale and lose the shortcut button.
        if (learnFlag == false)
        {

            if (m_SelectSkill.IsDefaultSKill)
            {
                // 未習得の物理攻撃の場合、レベルアップはさせない
                m_ShortCutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_TO_SHORTCUT_WINDOW_END);
                m_ShortCutButton.SetActive(true);
            }
            else
            {
                m_LevelUpButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_TO_SKILL_ADD);
                m_LevelUpButtonLabel.transform.localScale = new Vector3(30, 30, 1);
                m_ShortCutButton.SetActive(false);
            }
        }
        else
        {
            // For learned skills, the refresh skill's label shows the use or charge action
            // according to its state, and every other skill shows the level check label. Both use
            // a narrower 25×30 scale.
            SkillItemElement.SkillTrigger trigger = (SkillItemElement.SkillTrigger)m_SelectSkill.trigger;
            if (trigger == SkillItemElement.SkillTrigger.REFRESH)
            {
                // リフレッシュスキル使用状態によるボタンラベル変更.
                m_LevelUpButtonLabel.text = (isRefreshSkillUsing) ? StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_TO_REFRESH_USING) : StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_TO_REFRESH_CHARGE);
            }
            else
            {
                m_LevelUpButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_TO_SKILL_LV_CHECK);
            }
            m_LevelUpButtonLabel.transform.localScale = new Vector3(25, 30, 1);
            // The shortcut button stays for the two charge triggers and for the default attack. It
            // is hidden for every other learned skill.
            if ((int)trigger == (int)SkillItemElement.SkillTrigger.CHARGE || (int)trigger == (int)SkillItemElement.SkillTrigger.CHARGE_COST)
            {
                m_ShortCutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_TO_SHORTCUT_WINDOW_END);
                m_ShortCutButton.SetActive(true);
            }
            else if (m_SelectSkill.IsDefaultSKill)
            {
                // 物理攻撃の場合、ショートカット登録ボタンを表示する
                m_ShortCutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_TO_SHORTCUT_WINDOW_END);
                m_ShortCutButton.SetActive(true);
            }
            else
            {
                m_ShortCutButton.SetActive(false);
            }
        }
    }

    // スキルブースト時表示フラグ.
    private void ChangeSkillBoostDispState(bool isSkillBoost)
    {
        // With no skill selected, the normal layout is always used.
        if (m_SelectSkill == null)
        {
            NormalDetaileState();
            return;
        }

        if (isSkillBoost)
        {
            SkillBoostDetailState();
        }
        else
        {
            NormalDetaileState();
        }
    }

    // 通常時の表示
    private void NormalDetaileState()
    {
        // スクロールスナップを戻す処理.
        m_DetailWindow.transform.localScale = DEFAULT_PANEL_SCALE;
        // Restores the 444-high window at its default position. Both scrollbar parts take the
        // background's x and z, and the clip rect and panel position follow the window so the
        // clipped area lines up with it.
        m_DetailWindow.transform.localPosition = DEFAULT_PANEL_POS;
        Vector3 vec = m_ScrollBarBackObj.transform.localScale;
        m_ScrollBarBackObj.transform.localScale = new Vector3(vec.x, DEFAULT_PANEL_SCALE.y, vec.z);
        m_ScrollBarForGrObj.transform.localScale = new Vector3(vec.x, DEFAULT_PANEL_SCALE.y, vec.z);
        m_Panel.clipRange = new Vector4(0, 0, DEFAULT_PANEL_SCALE.x, DEFAULT_PANEL_SCALE.y);
        m_Panel.transform.localPosition = m_DetailWindow.transform.localPosition;
        m_SkillDetailLabel.transform.localPosition = DEFAULT_DETAIL_POS;
        // 疾走時間非表示.
        m_SkillBoostRemainingTimeDispRoot.SetActive(false);
    }

    // スキルブースト時の表示
    private void SkillBoostDetailState()
    {

        // The boost layout makes room for the boost block: the height drops to 444 - 100 = 344 and
        // the centre moves from y -52 to -2. Both -52 + 222 and -2 + 172 equal 170, so a centred
        // window keeps its top edge.
        float posY = DEFAULT_PANEL_SCALE.y - 100.0f;
        m_DetailWindow.transform.localScale = new Vector3(DEFAULT_PANEL_SCALE.x, posY, DEFAULT_PANEL_SCALE.z);
        m_DetailWindow.transform.localPosition = new Vector3(DEFAULT_PANEL_POS.x, -2, DEFAULT_PANEL_POS.z);
        Vector3 vec = m_ScrollBarBackObj.transform.localScale;
        m_ScrollBarBackObj.transform.localScale = new Vector3(vec.x, posY, vec.z);
        m_ScrollBarForGrObj.transform.localScale = new Vector3(vec.x, posY, vec.z);
        m_Panel.clipRange = new Vector4(0, 0, DEFAULT_PANEL_SCALE.x, posY);
        // The panel follows the window as in the normal layout, and the label is lifted 50 units
        // to stay at the top of the shorter area.
        m_Panel.transform.localPosition = m_DetailWindow.transform.localPosition;
        // スキル詳細文字列.
        m_SkillDetailLabel.transform.localPosition = new Vector3(DEFAULT_DETAIL_POS.x, 150, DEFAULT_DETAIL_POS.z);
        // 疾走時間表示.
        m_SkillBoostRemainingTimeDispRoot.SetActive(true);
    }

    // 残り時間更新処理
    private void SkillBoostDispChangeTask()
    {
        // The button is repainted first. The NONE check then keeps the time text from being
        // rewritten outside a boost phase.
        SetSkillBoostButtonEnable(PlayerController.inst.skillBoostState);

        if (PlayerController.inst.skillBoostState == SKILLBOOST_STATE.NONE)
        {
            return;
        }

        // While boosting, the boost limit time is shown, otherwise the cool-down limit.
        // SetBoostTime receives isCool as the inverse of isSkillBoost.
        m_BuffRemainingTime = PlayerController.inst.isSkillBoost ? PlayerController.inst.GetBoostLimitTime() : PlayerController.inst.GetCoolLimitTime();

        SetBoostTime(!PlayerController.inst.isSkillBoost, m_BuffRemainingTime);
    }

    // 疾走ボタン使用可否.
    private void SetSkillBoostButtonEnable(SKILLBOOST_STATE state)
    {
        // Only cool-down disables the collider and greys the sprite and label. During BOOST the
        // label offers the cancel action, and in every other state the open action.
        bool isCooltime = (state == SKILLBOOST_STATE.COOL_TIME);
        m_SkillBoostButtonCollider.enabled = !isCooltime;
        Color enableColor = (!isCooltime) ? Color.white : Color.grey;
        m_SkillBoostButtonSprite.color = enableColor;
        m_SkillBoostButtonLabel.color = enableColor;

        m_SkillBoostButtonLabel.text = (state == SKILLBOOST_STATE.BOOST) ? StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_BOOST_CANCEL) : StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_BOOST_WINDOW_OPEN);
    }

    // 疾走持続時間テキスト/クールダウン時間テキスト表示処理.
    private void SetBoostTime(bool isCool, float time)
    {
        // The seconds are split with TimeSpan: 125.7 s gives Minutes 2 and Seconds 5. Minutes
        // wraps at 60, so an hour or more shows only the minutes within the hour.
        TimeSpan timeSpan = TimeSpan.FromSeconds(time);
        string timeText = string.Format(StringTable.GetStringTable(StringTable.TableData.RAID_BOSS_STAGE_TIME), timeSpan.Minutes, timeSpan.Seconds);
        // 残り時間.
        m_SkillBoostRemainingTimeTextLabel.text = ((isCool) ? StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_BOOST_COOL_TIME_REMAINING) : StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_BOOST_EFFECT_TIME_REMAINING)) + "(" +  timeText + ")";
    }

    // スキルブースト時の表示表示にする
    private void ChangeSkillBoostState()
    {
        // Handler for PlayerController's boost-start event: it switches to the boost layout and
        // the cancel label.
        ChangeSkillBoostDispState(true);
        SetSkillBoostButtonEnable(SKILLBOOST_STATE.BOOST);
    }

    // スキルブースト時クールタイムの表示にする
    private void ChangeSkillBoostCoolState()
    {
        // Handler for the cool-down event: it keeps the boost layout and greys out the button.
        ChangeSkillBoostDispState(true);
        SetSkillBoostButtonEnable(SKILLBOOST_STATE.COOL_TIME);
    }

    // スキルブースト時未使用表示にする
    private void ChangeSkillBoostNoneState()
    {
        // Handler for the boost-end event: it returns to the normal layout and the enabled open
        // button.
        ChangeSkillBoostDispState(false);
        SetSkillBoostButtonEnable(SKILLBOOST_STATE.NONE);
    }

    /// <summary>
    /// リフレッシュ開始処理.
    /// </summary>
    public IEnumerator EnterTask()
    {
        // リフレッシュスキル.
        if (m_SelectSkill.trigger == (int)SkillItemElement.SkillTrigger.REFRESH)
        {
            // For the refresh skill, the server is asked to switch use to the opposite of the
            // current state. The coroutine then waits for the menu to reload before the next-level
            // step.
            bool isRefreshSkillUsing = GetIsRefreshUsing();
            bool changeUsing = !isRefreshSkillUsing;

            ServerApiResult apiResult = ServerApiResult.RESULT;
            yield return CommonApi.LerningSkillUseStart((result) =>
            {
                apiResult = result;
            }, m_SelectSkill.skill_item_no, changeUsing);

            yield return StartCoroutine(m_SkillMenuWindow.Init());
        }

        // Without a next level, the panel stays visible and nothing more happens.
        if (m_NextLvSkills == null || m_NextLvSkills.Count <= 0)
        {
            yield break;
        }

        // 子窓生成
        m_SkillMenuWindow.gameObject.SetActive(false);
        // Both windows are hidden before the child window opens, and each callback shows both
        // again. No yield follows this point, so deactivating this object does not cut the
        // coroutine short.
        gameObject.SetActive(false);
        // 次のレベルのスキルが複数存在する場合、選択画面へ遷移
        if (m_NextLvSkills.Count > 1)
        {
            // With several candidates, a branch window lists them all. On any result other than
            // cancel, the chosen element becomes the selection and the menu reloads.
            SkillBranchWindow.Create((res, ele) =>
            {
                gameObject.SetActive(true);
                m_SkillMenuWindow.gameObject.SetActive(true);
                if (res != GameConstants.WindowResult.CANCEL)
                {
                    m_SelectSkill = ele;
                    StartCoroutine(m_SkillMenuWindow.Init());
                }
            }, m_SelectSkill, m_NextLvSkills.ToArray());
        }
        // レベルアップ可能時、ダイアログ作成
        else
        {
            // With exactly one candidate, a confirmation window opens for it. On any result other
            // than cancel, that candidate becomes the selection.
            SkillLevelUpWindow.Create((res) =>
            {
                gameObject.SetActive(true);
                m_SkillMenuWindow.gameObject.SetActive(true);
                if (res != GameConstants.WindowResult.CANCEL)
                {
                    m_SelectSkill = m_NextLvSkills[0];
                    StartCoroutine(m_SkillMenuWindow.Init());
                }
            }, m_NextLvSkills[0]);
        }
    }

    // スキル習得時の処理.
    private IEnumerator LearnTask()
    {
        // With nothing selected, the learn flow does nothing and the panel stays visible.
        if (m_SelectSkill == null)
        {
            yield break;
        }
        m_SkillMenuWindow.gameObject.SetActive(false);
        transform.gameObject.SetActive(false);

        string leanErrorText = string.Empty;
        // Learn conditions are checked in the order level, precondition skill, job experience, and
        // only the first one that fails is reported.
        if (m_SelectSkill.limitLv > PlayerController.inst.playerStatus.level)
        {
            // 必要レベルが満たされていない場合
            leanErrorText = StringTable.GetStringTable(StringTable.TableData.SKILL_LEAN_LEVEL);
        }
        else if (!SkillWindowManager.m_inst.IsPreconditionSkill(m_SelectSkill.precondition_skill_item_no))
        {
            // The missing precondition is named in the message as its Japanese name followed by Lv
            // and its level.
            SkillItemElement preconditionSkill = SkillWindowManager.m_inst.GetPreconditionSkill(m_SelectSkill.precondition_skill_item_no);
            if (preconditionSkill != null)
            {
                // 前提条件スキルが満たされていない場合
                leanErrorText = string.Format(StringTable.GetStringTable(StringTable.TableData.SKILL_LEAN_PRECONDITION), preconditionSkill.japanese_name + "Lv" + preconditionSkill.skill_level + "\n");
            }
        }
        else if (m_SelectSkill.costPoint > PlayerController.inst.playerStatus.jobExperience)
        {
            // 必要ジョブ経験値が満たされていない場合
            leanErrorText = StringTable.GetStringTable(StringTable.TableData.SKILL_LEAN_JEXP);
        }

        // 満たされていない修得条件あり → エラーダイアログ表示
        if (!string.IsNullOrEmpty(leanErrorText))
        {
            // An unmet condition shows an OK dialog whose callback restores both windows, and the
            // coroutine ends.
            OkWindowExec.Create(isOk =>
            {
                m_SkillMenuWindow.gameObject.SetActive(true);
                transform.gameObject.SetActive(true);
            }, StringTable.GetStringTable(StringTable.TableData.SKILL_DIALOG_WINDOW_TITLE), leanErrorText);
            yield break;
        }
        // 満たされている修得条件 → 習得確認ダイアログ表示処理
        bool leanConfirmationResult = false;
        YesNoExec leanConfirmationWindow = YesNoExec.Create((isYes) =>
        {
            leanConfirmationResult = isYes;
        },
        StringTable.GetStringTable(StringTable.TableData.SKILL_DIALOG_WINDOW_TITLE),
        StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_TO_SKILL_ADD_CONFIRMATION) + string.Format(StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_TO_SKILL_ADD_SPECIFY_SKILL), m_SelectSkill.japanese_name, m_SelectSkill.skill_level));

        // Polls the dialog reference. Unity's bool conversion treats a destroyed object as false,
        // so the wait ends when the dialog closes.
        yield return new WaitUntil(() => !leanConfirmationWindow);

        // キャンセルの場合
        if (!leanConfirmationResult)
        {
            m_SkillMenuWindow.gameObject.SetActive(true);
            transform.gameObject.SetActive(true);
            yield break;
        }

        // スキル習得処理
        bool skillUpdateResult = false;
        // A connecting dialog covers the learn request and is removed whatever the result. Only
        // SUCCESS counts as learned.
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.LerningSkillLernStart((result) =>
        {
            skillUpdateResult = result == ServerApiResult.SUCCESS ? true : false;
        }, m_SelectSkill.skill_item_no);
        CommonUtilBase.DeleteConnectDialog();
        if (skillUpdateResult != true)
        {
            // A failed request shows an error dialog that restores both windows.
            OkWindowExec.Create(isOk =>
            {
                m_SkillMenuWindow.gameObject.SetActive(true);
                transform.gameObject.SetActive(true);
            }, StringTable.GetStringTable(StringTable.TableData.SKILL_DIALOG_WINDOW_TITLE), StringTable.GetStringTable(StringTable.TableData.SKILL_LEAN_ERROR));
            yield break;
        }

        // スキル習得ボイス再生.
        UISoundManager.PlaySound(UISoundManager.SoundType.SkillLearn);

        // スキルリストを最新化する
        yield return m_SkillMenuWindow.Init();

        // Non-active skills end with a notice dialog after the menu reloads. Only active skills go
        // on to the shortcut prompt.
        if (!m_SelectSkill.IsActiveSkill) // 選択したスキルがアクティブスキルかどうか判定して分岐
        {
            // 通常スキル習得時 → 画面戻し
            OkWindowExec.Create(isOk =>
            {
                m_SkillMenuWindow.gameObject.SetActive(true);
                transform.gameObject.SetActive(true);
            }, StringTable.GetStringTable(StringTable.TableData.SKILL_DIALOG_WINDOW_TITLE), StringTable.GetStringTable(StringTable.TableData.SKILL_NORMAL_LEAN_WINDOW_RETURN));
            yield break;
        }

        // 習得したアクティブスキルを、ショートカットに登録するかどうかを確認するメッセージボックスを表示する
        bool isSetShortcut = false;
        // Asks whether to put the newly learned active skill on a shortcut, and waits the same way
        // until the dialog is destroyed.
        YesNoExec setShortcutConfirmationResult = YesNoExec.Create((isYes) =>
        {
            isSetShortcut = isYes;
        },
       StringTable.GetStringTable(StringTable.TableData.SHORTCUT_DIALOG_WINDOW_TITLE),
       StringTable.GetStringTable(StringTable.TableData.SHORTCUT_DIALOG_WINDOW_CONTENTS));

        yield return new WaitUntil(() => !setShortcutConfirmationResult);

        // ショートカットに登録しない＝キャンセルボタンを押下した場合 → 画面戻し
        if (!isSetShortcut)
        {
        	// Declining restores both windows without opening the shortcut window.
        	m_SkillMenuWindow.gameObject.SetActive(true);
        	transform.gameObject.SetActive(true);
            yield break;
        }

        // ショートカットに登録する＝アクティブスキルの場合のみ

        bool isShortCutChange = false;
        // SP計算用スキルデータ取得
        SkillElement ele = GlobalResources.GLOBAL_RESOURCES.skillData.find(m_SelectSkill.charge0_normal_skill_id);
        // スキル情報格納
        SkillInfo info = new SkillInfo(m_SelectSkill.japanese_name, m_SelectSkill.limitLv, ele.consume_skill_point, m_SelectSkill.icon_texture_name);
        // SkillInfo is built from the skill data row's SP cost and skill number plus the item's
        // number, name and level, the same way OnClickTask builds it.
        info.skillNo = ele.skill_no;
        info.skillItemNo = m_SelectSkill.skill_item_no;
        info.skillName = m_SelectSkill.japanese_name;
        info.skillLevel = m_SelectSkill.skill_level;
        // ショートカット登録実行
        ShortCutRegistExec shortCutWindow = ShortCutRegistExec.Create<SkillInfo>((res) =>
        {
            isShortCutChange = res;
        }, info, ShortcutKind.Skill, ShortcutMode.Normal);
        // The registration window reports whether shortcuts changed, and only then is the menu's
        // display refreshed.
        yield return new WaitUntil(() => !shortCutWindow);

        if (isShortCutChange)
        {
            m_SkillMenuWindow.InfoUpdate();
        }

        // Both windows are shown again after registration, whether shortcuts changed or not.
        transform.gameObject.SetActive(true);
        m_SkillMenuWindow.gameObject.SetActive(true);

    }

    /// <summary>
    /// ウィンドウ内ボタン実行処理
    /// </summary>
    /// <param name="component">実行ボタンウィンドウ</param>
    public override void OnChildClick(GameObject component)
    {
        // Runs as a coroutine so the button handlers can wait on dialogs and server calls.
        StartCoroutine(OnClickTask(component));
    }

    // ウィンドウ内ボタン実行タスク
    private IEnumerator OnClickTask(GameObject component)
    {
        // Dispatches on the clicked GameObject's name, so these strings must match the object
        // names in the prefab.
        switch (component.name)
        {
            // ショートウィンドウ登録
            case "ShortCutButton":
                // 子窓生成
                m_SkillMenuWindow.gameObject.SetActive(false);
                gameObject.SetActive(false);

                // The default attack is registered as an Attack shortcut using the element itself.
                // Every other skill becomes a Skill shortcut built from its skill data row.
                if (m_SelectSkill.IsDefaultSKill)
                {
                    // 通常攻撃
                    ShortCutRegistExec.Create<SkillItemElement>((res) =>
                    {
                        gameObject.SetActive(true);
                        m_SkillMenuWindow.gameObject.SetActive(true);
                        if (res)
                        {
                            m_SkillMenuWindow.InfoUpdate();
                        }
                    }, m_SelectSkill, ShortcutKind.Attack, ShortcutMode.Normal);
                }
                else
                {
                    // アクティブスキル
                    SkillElement ele = GlobalResources.GLOBAL_RESOURCES.skillData.find(m_SelectSkill.charge0_normal_skill_id);

                    SkillInfo info = new SkillInfo(m_SelectSkill.japanese_name, m_SelectSkill.limitLv, ele.consume_skill_point, m_SelectSkill.icon_texture_name);
                    info.skillNo = ele.skill_no;
                    info.skillItemNo = m_SelectSkill.skill_item_no;
                    info.skillName = m_SelectSkill.japanese_name;
                    info.skillLevel = m_SelectSkill.skill_level;
                    ShortCutRegistExec.Create<SkillInfo>((res) =>
                    {
                        gameObject.SetActive(true);
                        m_SkillMenuWindow.gameObject.SetActive(true);
                        if (res)
                        {
                            m_SkillMenuWindow.InfoUpdate();
                        }
                    }, info, ShortcutKind.Skill, ShortcutMode.Normal);
                }

                // The registration window's callback restores both windows and refreshes the menu
                // only when something changed.
                yield break;

            // スキルレベルアップ/習得
            case "LevelUpButton":
                // Learned skills go to EnterTask, unlearned ones to LearnTask. LearnTask
                // deactivates this object before waiting on dialogs, and in Unity that stops
                // coroutines running on it, so LearnTask is started through CommonUtilBase
                // instead.
                if (m_IsLearnFlag)
                {
                    // 覚えている、次のレベルのスキルが存在するかを確認するメソッド
                    yield return EnterTask();
                }
                else
                {
                    // 習得可能かを判定するメソッド
                    yield return CommonUtilBase.StartCoroutine(LearnTask());
                }
                break;

                // スキルブーストボタン押下時.
            case "SkillBoostButton":
                yield return ClickBoostButton();

                break;
        }

    }

    // 疾走ボタン押下時処理.
    private IEnumerator ClickBoostButton()
    {
        // クールダウン中.
        if (PlayerController.inst.skillBoostState == SKILLBOOST_STATE.COOL_TIME)
        {
            // Clicks during cool-down are ignored and both windows stay visible.
            yield break;
        }

        // ここで疾走設定画面（または使用確認ダイアログ）を表示させる.
        m_SkillMenuWindow.gameObject.SetActive(false);
        gameObject.SetActive(false);

        // With no boost running, the use dialog opens with the stored setting row. During a boost,
        // the cancel dialog opens instead. Both run through CommonUtilBase because this object has
        // just been deactivated.
        if (PlayerController.inst.skillBoostState == SKILLBOOST_STATE.NONE)
        {
            yield return CommonUtilBase.StartCoroutine(SkillBoostExec.UseSkillBoostExec((isBoost) =>
            {
                m_SkillMenuWindow.gameObject.SetActive(true);
                gameObject.SetActive(true);
                if (!isBoost)
                {
                    return;
                }
                // The menu reloads only when a boost actually started or was cancelled, while both
                // windows are shown in every case.
                StartCoroutine(m_SkillMenuWindow.Init());
            }, skillBoostSettingID, false));
        }
        else // 疾走中.
        {
            yield return CommonUtilBase.StartCoroutine(SkillBoostExec.CancelSkillBoostExec((isCancel) =>
            {
                m_SkillMenuWindow.gameObject.SetActive(true);
                gameObject.SetActive(true);
                if (!isCancel)
                {
                    return;
                }
                StartCoroutine(m_SkillMenuWindow.Init());
            }));
        }

        yield break;
    }


    // スキルブーストに必要な情報を取得/内部変数へ保存.
    private void InitSkillBoostInfo()
    {
        // Slider steps equal the table rows, so each step maps to one row.
        skillBoostTableNum = GlobalResources.GLOBAL_RESOURCES.skillBoostTableData.GetSkillBoostTableNum();

        skillBoostSettingSlider.numberOfSteps = skillBoostTableNum;
        // The saved setting is clamped into 1..skillBoostTableNum. With 5 rows, a saved 0 becomes
        // 1 and a saved 9 becomes 5.
        skillBoostSettingID = CommonApi.LoadSkillBoostSetting();
        if (skillBoostSettingID < 1)
        {
            skillBoostSettingID = 1;
        }
        else if (skillBoostSettingID > skillBoostTableNum)
        {
            skillBoostSettingID = skillBoostTableNum;
        }

        // スライダセット.
        float val = (1.0f / (skillBoostTableNum - 1) *  (skillBoostSettingID - 1));
        // Converts the row to a slider position: with 5 rows, row 3 gives 1/4 × 2 = 0.5, the
        // inverse of GetSkillBoostSettingSliderValueToStep.
        skillBoostSettingSlider.sliderValue = val;
        // Later slider moves update skillBoostSettingID and the three value labels.
        skillBoostSettingSlider.onValueChange = UpdateSkillBoostSettingInfo;

        // 疾走状態変更イベント登録
        PlayerController.inst.ChangeSkillBoostBoostState += ChangeSkillBoostState;
        // These subscriptions must be mirrored in TermRegistEvent, which OnDestroy calls, so that
        // PlayerController does not keep calling into a destroyed window.
        PlayerController.inst.ChangeSkillBoostCoolTimeState += ChangeSkillBoostCoolState;
        PlayerController.inst.ChangeSkillBoostNoneState += ChangeSkillBoostNoneState;
    }
    // セーブデータに疾走情報を保存します.
    public void SaveSkillBoostInfo()
    {
        // Writes the current slider row to the save data.
        CommonApi.SetSkillBoostSetting(skillBoostSettingID);
    }

    // イベント登録を解除する.
    public void TermRegistEvent()
    {
        // 疾走状態変更イベント解除
        PlayerController.inst.ChangeSkillBoostBoostState -= ChangeSkillBoostState;
        // Removes the same three handlers that InitSkillBoostInfo added.
        PlayerController.inst.ChangeSkillBoostCoolTimeState -= ChangeSkillBoostCoolState;
        PlayerController.inst.ChangeSkillBoostNoneState -= ChangeSkillBoostNoneState;
    }

    // 疾走設定スライダ値変更イベント処理.
    private void UpdateSkillBoostSettingInfo(float val)
    {
        // Maps the slider position to a row and looks it up. If no element exists for that row,
        // row 1 is used and the slider is moved back to 0.
        skillBoostSettingID = GetSkillBoostSettingSliderValueToStep(val);

        // テキストを変更.
        SkillBoostTableElement element = GlobalResources.GLOBAL_RESOURCES.skillBoostTableData.FindIdx(skillBoostSettingID);
        if (element == null)
        {
            element = GlobalResources.GLOBAL_RESOURCES.skillBoostTableData.FindIdx(1);
            skillBoostSettingID = 1;
            skillBoostSettingSlider.sliderValue = 0.0f;
        }

        // The effect time, cool time and required job experience labels all show values from the
        // chosen table row.
        m_SkillBoostEffectTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_SECOND), element.effectTime);
        m_SkillBoostCoolTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_SECOND), element.coolTime);
        m_SkillBoostNeedJexpLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SKILL_DETAIL_WINDOW_BOOST_NEED_JEXP_VAL), element.needJobExp);

    }

    // スキルブーストスライダーの値からstep値へ変換
    private int GetSkillBoostSettingSliderValueToStep(float sliderValue)
    {
        // step値を出す.
        int valMax = skillBoostTableNum - 1;
        // The slider range 0..1 is split into tableNum - 1 gaps and rounded to the nearest one.
        // With 5 rows the gap is 0.25, so 0.6 gives 2.4 → 2, and 2 + 1 = row 3.
        float skillBoostStepVal = 1.0f / valMax;
        int val = 1 + Mathf.RoundToInt(sliderValue / skillBoostStepVal);
        if (val > skillBoostTableNum)
        {
            val = skillBoostTableNum;
        }
        // The result is clamped back into 1..skillBoostTableNum whatever the slider position.
        if (val <= 0)
        {
            val = 1;
        }
        return val;
    }

    // フォーカス設定をする.
    private void SetFocus()
    {
        // Tab-mode focus covers the boost, level-up and shortcut buttons in that order, with this
        // window's object as owner.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
                GetFocusObjList().ToArray(),
                UIFocusableComponent.OperationMode.TAB,
                this.gameObject);
        // The cancel key hands focus back to the menu, and the null test covers the case where no
        // menu was assigned.
        m_FocusCom.onCancelKeyAction = () =>
        {
            if (m_SkillMenuWindow != null)
            {
                m_SkillMenuWindow.ReqFocus();
            }
        };
        // 通常フォーカスでのカーソル移動を無視
        m_FocusCom.defaultMoveIgnoreCond = (_selobj) =>
        {
            // クイックフォーカスモードは専用のフォーカス処理を行うのでデフォルトのフォーカスを無視する
            return (0 < infwnd_count) && infwnd_count <= focusList.IndexOf(_selobj);
        };
        // Registers item links between the three buttons for the focus component.
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_LevelUpButton, m_SkillBoostButton, null, m_ShortCutButton, null));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_ShortCutButton, m_SkillBoostButton, null, null, m_LevelUpButton));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_SkillBoostButton, null, m_LevelUpButton, null, null));
    }

    private int infwnd_count = -1;
    private List<GameObject> focusList;
    public List<GameObject> GetFocusObjList()
    {
        // Builds a fresh list on every call and also keeps it in focusList, which the move-ignore
        // condition searches.
        List<GameObject> list = new List<GameObject>();
        infwnd_count = list.Count;

        list.Add(m_SkillBoostButton);
        list.Add(m_LevelUpButton);
        list.Add(m_ShortCutButton);

        // デフォルトのフォーカス移動が有効なオブジェクトを登録
        focusList = list;
        return list;
    }

    public void ReqFocus()
    {
        // Asks the focus manager for focus, then refreshes the focus component with a newly built
        // button list.
        UIFocusManager.RequestFocus(m_FocusCom);
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }
}
