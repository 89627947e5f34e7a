/*
 * Runs the guild level-up result window. Awake sets fixed captions, hides the window and registers
 * focus targets. LevelUpStart, started from GuildLevelUpInfoExec, asks the server to level up the
 * guild; on success it shows the new level and the unlock text from guildRankUpData, on failure it
 * shows an OK dialog and then WindowClose returns to the guild status panel. m_backEventSkip
 * blocks the back key during the failure path.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// ギルドレベルアップ
/// </summary>
public class GuildLevelUpExec : UiPanelControl
{
    // インスペクタ参照
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_GuildLvUpLabel;
    [SerializeField]
    private UILabel m_OKBtnLabel;
    [SerializeField]
    private UILabel m_enableSkillLabel;
    [SerializeField]
    private UIDraggablePanel m_enableSkillInfoPanel;

    // バックキー無効化フラグ
    private bool m_backEventSkip;


    // ヘッダー
    const string HEADER = "・";
    // フッター
    const string FOOTER = "\n";


    /// <summary>
    /// ラベルの初期化と当たり判定などを行う
    /// </summary>
    protected override void Awake()
    {
        // Base setup runs before the labels are filled.
        base.Awake();

        // 各テキストの設定
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.guild_levelup_title);
        m_OKBtnLabel.text = StringTable.GetStringTable(StringTable.TableData.window_btn_decision);

        // ウィンドウをすべて表示オフ
        AllWindowOnOff(false);

		// フォーカスのセット
		SetFocus();
    }


    /// <summary>
    /// レベルアップ関数部
    /// </summary>
    /// <returns>コルーチン</returns>
    public IEnumerator LevelUpStart()
    {
        // ギルドステータス取得
        GuildStatusExec _guildStatusExec = GuildManager.m_inst.guildMenu.guildStatus;

        // 子オブジェクトを非表示
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);

        // The dialog covers the level-up request and is removed before the result is shown.
        CommonUtilBase.CreateConnectDialog();

        // レベルアップ前のギルドレベル
        int _befor_guildLv = _guildStatusExec.GuildLv;

        // ギルドレベルアップ処理
        ServerApiResult _result = ServerApiResult.stat_continue;
        // _result starts as stat_continue, so if the callback never sets it the failure path shows
        // the generic message.
        yield return CommonApi.GuildLevelUpStart((result) => { _result = (ServerApiResult)result; });

        if (_result == ServerApiResult.guild_levelup_success)
        {
            // Shows the old level plus one, so level 4 displays as 5.
            m_GuildLvUpLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.guild_levelup_text), (_befor_guildLv + 1));
            string _wordingInfoTableName = string.Empty;
            int[] skillarray = null;
            // Looked up with the level before the level-up; fills the wording table name and the
            // unlocked skill ids by reference.
            GlobalResources.GLOBAL_RESOURCES.guildRankUpData.find_WordingInfo(_befor_guildLv, ref _wordingInfoTableName, ref skillarray);
            m_enableSkillLabel.text = CreateLevelUpString(_wordingInfoTableName, skillarray);
        }

            CommonUtilBase.DeleteConnectDialog();
        // Waits one frame after removing the connect dialog before showing the result or error.
        yield return null;

        if (_result != ServerApiResult.guild_levelup_success)
		{
            string _title = StringTable.GetStringTable(StringTable.TableData.guild_levelup_title);
			string _msg = string.Empty;

			switch(_result)
			{
                // Level already at maximum gets its own message; every other failure gets the
                // generic one.
                case ServerApiResult.guild_levelvalue_over:
                _msg = StringTable.GetStringTable(StringTable.TableData.guild_levelup_result_msg_failed);
					break;
				default:
					_msg = StringTable.GetStringTable(StringTable.TableData.guild_levelup_result_msg_other);
					break;
			}

            // Set before the OK dialog so the back key cannot run WindowClose while the failure
            // path is still running.
            m_backEventSkip = true;
			yield return GuildManager.CreateOkWindowTask(_title , _msg);

            // After the failure dialog the window goes straight back to the status panel.
            yield return WindowClose();
		}
        else
        {
            AllWindowOnOff(true);
            // スクロールバー位置の初期化
            m_enableSkillInfoPanel.ResetPosition();
            // Success leaves the back key enabled so it or the OK button can close the window.
            m_backEventSkip = false;
        }
    }


    /// <summary>
    /// 取得できる情報の作成
    /// </summary>
    /// <param name="_table_name">テーブルの名前</param>
    /// <returns>表示する文字列</returns>
    private string CreateLevelUpString(string _table_name, int[] _skill_array)
    {
        string tableText = string.Empty;
        string TableText = StringTable.StringTableGetValue(_table_name);

        // UI4 and UI5 are used as they are; every other table name is formatted with {0} set to
        // the skill list built from the ids with HEADER and FOOTER.
        switch (_table_name)
        {
            // スキル追加なし
            case "GuildLevelUpResultDetailUI4":
            case "GuildLevelUpResultDetailUI5":
                tableText = TableText;
                break;

            // スキル１項目追加
            case "GuildLevelUpResultDetailUI6":
            case "GuildLevelUpResultDetailUI7":
                tableText = string.Format(TableText, GuildUtil.ConvertGuildSkillString(_skill_array, HEADER, FOOTER));
                break;

            // スキル複数追加
            default:
                tableText = string.Format(TableText, GuildUtil.ConvertGuildSkillString(_skill_array, HEADER, FOOTER));
                break;
        }

        return tableText;
    }


    /// <summary>
    /// 全てのウィンドウの表示オンオフ
    /// </summary>
    /// <param name="_b">オンオフ</param>
    private void AllWindowOnOff(bool _b)
    {
        // Toggles the whole window object, not only its children.
        CommonUtilBase.SetActiveRecursively(this.gameObject, _b);
    }


    /// <summary>
    /// ウィンドウの閉じる処理
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator WindowClose()
    {
        // Children are hidden, the status panel is activated and its InitInfo awaited, and only
        // then is this window itself deactivated.
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);

        CommonUtilBase.SetActiveRecursively(GuildManager.m_inst.guildMenu.guildStatus.gameObject, true);
        yield return GuildManager.m_inst.guildMenu.guildStatus.InitInfo();

        AllWindowOnOff(false);
    }

    /// <summary>
    /// 子クリック
    /// </summary>
    /// <param name="component">コンポーネント</param>
    public override void  OnChildClick(GameObject component)
    {
         StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// ボタンが押された(IEnumerator)
    /// </summary>
    /// <param name="component">子要素のボタン</param>
    /// <returns>コルーチン</returns>
    private IEnumerator OnClickTask(GameObject component)
    {
        // 押された子要素のオブジェクトの名前を比較し処理を分岐する
        switch (component.name)
        {
            // 閉じるボタンが押された
            case "OKButton":
                // The OK button is the only handled button; it returns to the status panel.
                yield return WindowClose();
                break;
        }

        yield return null;
    }

    /// <summary>
    /// バックキー
    /// </summary>
    public override void OnBackKey()
    {
        // Ignored while the failure dialog is pending.
        if (m_backEventSkip == true)
        {
            return;
        }

        StartCoroutine(WindowClose());
    }

    /// <summary>
    /// このウィンドウ群のフォーカス設定
    /// </summary>
    private void SetFocus()
    {
        List<GameObject> objList = new List<GameObject>();

        // The skill list frame is found by path under Disp, so the prefab hierarchy must keep this
        // name.
        objList.Add(transform.Find("Disp/EnableSkillInfoFrame").gameObject);
        objList.Add(m_OKBtnLabel.transform.parent.gameObject);

        UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.Default, this.gameObject);
    }
}
