/*
 * Shows the guild level-up conditions. InitInfo fetches the conditions, shows the current level
 * and a detail text chosen by wording table name, and sets up the level-up button: a leader sees
 * it, enabled only when the server reports that a level-up is possible, while non-leaders and a
 * guild at maximum level see only a centered close button. LvUpButton hands control to
 * GuildLevelUpExec.LevelUpStart and then hides this window; the close button and the back key
 * return to the guild status panel through WindowClose. m_eventSkip blocks the back key once a
 * level-up has started and is reset by each InitInfo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドレベルアップインフォ
/// </summary>
public class GuildLevelUpInfoExec : UiPanelControl
{
    // インスペクタ参照
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_InfoLabel;
	[SerializeField]
	private UILabel m_GuildLvLabel;
	[SerializeField]
	private UILabel m_LvUpInfoTitleLabel;
	[SerializeField]
	private UILabel m_CloseBtnLabel;
    [SerializeField]
    private UILabel m_LevelUpBtnLabel;
    [SerializeField]
    private UILabel m_lvUpInfoDetailLabel;
    [SerializeField]
    private GameObject m_lvUpButtonObj;
    [SerializeField]
    private UISprite m_lvUpButtonSprite;
    [SerializeField]
    private UILabel m_lvUpButtonLabel;
    [SerializeField]
    private GameObject m_closeButtonObj;
    [SerializeField]
    private UIDraggablePanel m_LvUpInfoDetailPanel;

    // 変数
    private int m_guildLv = 1;
    /// <summary>
    /// True only when the latest check returned guild_levelup_success; it decides whether the
    /// leader's button is enabled.
    /// </summary>
    private bool m_isLvUp;
    /// <summary>
    /// Set when LvUpButton starts the level-up so the back key does not close this window
    /// meanwhile.
    /// </summary>
    private bool m_eventSkip;


    // ヘッダー
    const string HEADER = "・";
    // フッター
    const string FOOTER = "\n";


    // キャッシュ
    private Vector3 m_defaultPos = Vector3.zero;
    // ボタンオフカラー
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);


    /// <summary>
    /// ラベルの初期化と当たり判定などを行う
    /// </summary>
    protected override void Awake()
    {
        // Base setup runs before the close button position is cached.
        base.Awake();

        // キャッシュ
        m_defaultPos = m_closeButtonObj.transform.localPosition;

        // 各テキストの設定
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.guild_levelup_info_title);
        // The NGUI color prefix shows this info text in red.
        m_InfoLabel.text = "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.guild_levelup_info_text);
        m_GuildLvLabel.text = StringTable.GetStringTable(StringTable.TableData.guild_levelup_info_lvup);
        m_LvUpInfoTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.guild_levelup_info_condition);
        m_CloseBtnLabel.text = StringTable.GetStringTable(StringTable.TableData.window_btn_close);
        m_LevelUpBtnLabel.text = StringTable.GetStringTable(StringTable.TableData.btn_levelup);

        // ウィンドウをすべて表示オフ
        AllWindowOnOff(false);

		// フォーカスのセット
		SetFocus();
    }


    /// <summary>
    /// ギルドレベルアップ情報の初期化
    /// </summary>
    /// <returns>コルーチン</returns>
    public IEnumerator InitInfo()
    {
        // ギルドステータス取得
        GuildStatusExec _guildStatusExec = GuildManager.m_inst.guildMenu.guildStatus;

        // Reset on each open so the back key works again after an earlier level-up.
        m_eventSkip = false;


        // 子オブジェクトを非表示
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
		// Children stay hidden behind the connect dialog until the check returns.
		CommonUtilBase.CreateConnectDialog();

        // その他を初期化
        m_guildLv = _guildStatusExec.GuildLv;
        m_isLvUp = false;

        // ギルドレベルアップ条件情報取得
        ServerApiResult _result = ServerApiResult.stat_continue;
        GuildLevelUpCheckInfo[] _infoS = null;
        // An empty condition list is treated as maximum level, and m_isLvUp is set from the final
        // result, so an empty list always leaves the button disabled.
        yield return CommonApi.GuildLevelUpCheckStart((_ret_result, _ret_infoS) => { _result = _ret_result; _infoS = _ret_infoS;

            if(_infoS.Length == 0)
            {
               _result = ServerApiResult.guild_levelvalue_over;
            }
            
            m_isLvUp = (_result == ServerApiResult.guild_levelup_success);
        });

        // ギルドレベルアップ情報設定
        m_GuildLvLabel.text = StringTable.GetStringTable(StringTable.TableData.guild_levelup_info_lvup) + m_guildLv.ToString();

        // 通信ダイアログを閉じる
        CommonUtilBase.DeleteConnectDialog();
        // Waits one frame after removing the dialog before building the content.
        yield return null;

        // stat_continue here means the callback never set a result, which takes the error dialog
        // path.
        if (_result != ServerApiResult.stat_continue)
        {
            AllWindowOnOff(true);

            // スクロールバー位置の初期化
            m_LvUpInfoDetailPanel.ResetPosition();

            // オブジェクトの位置
            Vector3 _pos = m_defaultPos;

            // ラベル初期化
            m_lvUpInfoDetailLabel.text = string.Empty;

			// Not at maximum level: the detail text comes from the first condition's wording
			// title.
			if (_result != ServerApiResult.guild_levelvalue_over)
            {
                m_lvUpInfoDetailLabel.text = CreateLevelUpInfoString(_infoS[0].wordingTitle, _infoS);

                // ギルドリーダーかどうか
                if (_guildStatusExec.isLeader == true)
                {
                    CommonUtilBase.SetActiveRecursively(m_lvUpButtonObj, true);

                    // The button is shown to leaders either way but only clickable when a level-up
                    // is possible.
                    if (m_isLvUp == true)
                    {
                        // レベルアップボタンアクティブ化
                        m_lvUpButtonObj.GetComponent<Collider>().enabled = true;
                        m_lvUpButtonSprite.color = Color.white;
                        m_lvUpButtonLabel.color = Color.white;
                    }
                    else
                    {
                        // レベルアップボタン非アクティブ化
                        m_lvUpButtonObj.GetComponent<Collider>().enabled = false;
                        // Grey 121,121,121 with full alpha marks the disabled button.
                        m_lvUpButtonSprite.color = OFF_BUTTON_COLOR;
                        m_lvUpButtonLabel.color = OFF_BUTTON_COLOR;
                    }
                    
                    // Leaders keep the close button at the position cached in Awake, beside the
                    // level-up button.
                    m_closeButtonObj.transform.localPosition = _pos;
                }
                else
                {
                    CommonUtilBase.SetActiveRecursively(m_lvUpButtonObj, false);

                    // 閉じるボタンを中央に寄せる
                    _pos.x = 0f;
                    // Only x is changed to 0, keeping the cached y and z.
                    m_closeButtonObj.transform.localPosition = _pos;
                }
            }
            else
            {
                // At maximum level the detail shows the max-level text instead of conditions.
                m_lvUpInfoDetailLabel.text = StringTable.GetStringTable(StringTable.TableData.guild_levelup_info_MAXtext);

                CommonUtilBase.SetActiveRecursively(m_lvUpButtonObj, false);

                // 閉じるボタンを中央に寄せる
                _pos.x = 0f;
                m_closeButtonObj.transform.localPosition = _pos;
            }
        }
        else
        {
            string _title = StringTable.GetStringTable(StringTable.TableData.guild_levelup_info_title);
            string _msg = StringTable.GetStringTable(StringTable.TableData.guild_levelup_result_msg_other);

            yield return GuildManager.CreateOkWindowTask(_title, _msg);

            // After the error dialog the window returns to the status panel.
            yield return WindowClose();
        }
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
        // then is this window deactivated.
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);

        CommonUtilBase.SetActiveRecursively(GuildManager.m_inst.guildMenu.guildStatus.gameObject, true);
        yield return GuildManager.m_inst.guildMenu.guildStatus.InitInfo();

        AllWindowOnOff(false);
    }


    /// <summary>
    /// 取得できる情報の作成
    /// </summary>
    /// <param name="_table_name">テーブルの名前</param>
    /// <returns>表示する文字列</returns>
    private string CreateLevelUpInfoString(string _table_name, GuildLevelUpCheckInfo[] _infoS)
    {
        string tableText = string.Empty;
        string TableText = StringTable.StringTableGetValue(_table_name);

        switch (_table_name)
        {
            // スキル追加なし
            case "GuildLevelUpInfoDetailUI1":
                // UI1 is used as it is, with no format arguments.
                tableText = TableText;
                break;

            // スキル追加あり
            case "GuildLevelUpInfoDetailUI2":
            case "GuildLevelUpInfoDetailUI3":
            case "GuildLevelUpInfoDetailUI4":
                // {0} is the skill list built from the first condition's skill ids with HEADER and
                // FOOTER.
                tableText = string.Format(TableText, GuildUtil.ConvertGuildSkillString(_infoS[0].skillarray, HEADER, FOOTER));
                break;

            // メンバー追加のみ
            case "GuildLevelUpInfoDetailUI5":
                // The last condition of type Member wins; if none exists the count stays 0.
                int _member_cnt_only = 0;
                foreach(GuildLevelUpCheckInfo info in _infoS)
                {
                    if (info.condType == GuildLevelUpCondType.Member)
                    {
                        _member_cnt_only = info.member_cnt;
                    }
                }
                // {0} is the required member count.
                tableText = string.Format(TableText, _member_cnt_only);
                break;

            // スキル1つ追加_メンバー追加
            case "GuildLevelUpInfoDetailUI6":
            case "GuildLevelUpInfoDetailUI7":
            case "GuildLevelUpInfoDetailUI8":
                tableText = string.Format(TableText, GuildUtil.ConvertGuildSkillString(_infoS[0].skillarray, HEADER, FOOTER));
                break;

            // スキル複数追加_メンバー追加
            case "GuildLevelUpInfoDetailUI9":
            case "GuildLevelUpInfoDetailUI10":
            case "GuildLevelUpInfoDetailUI11":
            case "GuildLevelUpInfoDetailUI12":
                int _member_cnt_skill = 0;
                foreach(GuildLevelUpCheckInfo info in _infoS)
                {
                    if (info.condType == GuildLevelUpCondType.Member)
                    {
                        _member_cnt_skill = info.member_cnt;
                    }
                }
                // {0} is the skill list and {1} the member count, found the same way as in UI5.
                tableText = string.Format(TableText, GuildUtil.ConvertGuildSkillString(_infoS[0].skillarray, HEADER, FOOTER), _member_cnt_skill);
                break;

            // この時点ではありえないがアクセスされた場合に備えスキルまでのテーブルを返す
            default:
                // Unknown table names are formatted with the skill list only.
                tableText = string.Format(TableText, GuildUtil.ConvertGuildSkillString(_infoS[0].skillarray, HEADER, FOOTER));
                break;
        }

        return tableText;
    }


    /// <summary>
    /// 子クリック
    /// </summary>
    /// <param name="component">コンポーネント</param>
    public override void  OnChildClick(GameObject component)
    {
         // Runs as a coroutine because both buttons wait for other panels to load.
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
            case "CloseButton":
                yield return WindowClose();
                break;

            // レベルアップボタンが押された
            case "LvUpButton":
                // Set before the hand-off so the back key is ignored while LevelUpStart runs.
                m_eventSkip = true;
                CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);

                // The result window is activated before LevelUpStart is awaited; this window is
                // hidden only after that coroutine ends.
                CommonUtilBase.SetActiveRecursively(GuildManager.m_inst.guildMenu.guildLvUp.gameObject, true);
                yield return GuildManager.m_inst.guildMenu.guildLvUp.LevelUpStart();

                AllWindowOnOff(false);
                break;
        }

        yield return null;
    }

    /// <summary>
    /// バックキー
    /// </summary>
    public override void  OnBackKey()
    {
        // Ignored once the level-up has started.
        if (m_eventSkip == true)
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

		// The detail frame is found by path under Disp, so the prefab hierarchy must keep this
		// name.
		objList.Add(transform.Find("Disp/LvUpInfoFrame").gameObject);
        objList.Add(m_lvUpButtonObj);
        objList.Add(m_closeButtonObj);

		UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.Default, this.gameObject);
	}
}
