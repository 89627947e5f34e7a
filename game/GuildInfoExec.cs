/*
 * Runs the guild information panel. Awake fills fixed labels from the string table, hides the
 * help-book button when no enabled help entry is found, and registers focus targets. Start writes
 * the player's master and sub-master flags and the sub-master count into the shared guild menu,
 * then refetches guild info and the newest bulletin board message. Most child buttons hide this
 * panel and open another window whose callback either shows it again with a refreshed board or
 * closes the whole guild menu through AllDelete. The notice text is typed on the touchscreen
 * keyboard, which Update polls each frame, then cut to length, filtered and sent to the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドインフォ
/// </summary>
public class GuildInfoExec : UiPanelControl
{
	/* インスペクタ参照 */
	[SerializeField]
	private UILabel GuildNameLabel;
	[SerializeField]
	private UILabel GuildMemberLabel;
	[SerializeField]
	private UILabel GuildSkillLabel;
	[SerializeField]
	private UILabel GuildStatusLabel;
	[SerializeField]
	private UILabel NotificationsButtonLabel;
	[SerializeField]
	private UILabel CloseLabel;
	[SerializeField]
	private UILabel InspectionTitleLabel;
	[SerializeField]
	private UILabel InspectionIndexLabel;
	[SerializeField]
	private UILabel EstablishmentTitleLabel;
	[SerializeField]
	private UILabel EstablishmentDateLabel;
	[SerializeField]
	private UILabel NoticeTitleLabel;
	[SerializeField]
	private UILabel NoticeCuttingLabel;
	[SerializeField]
	private UILabel BulletinBoardTitleLabel;
	[SerializeField]
	private UIDraggablePanel DraggablePanel;
	[SerializeField]
	private UILabel NoticeComment;
	[SerializeField]
	private GameObject NoticeButton;
	[SerializeField]
	private UILabel BoardNameLabel;
	[SerializeField]
	private UILabel BoardCommentLabel;
	[SerializeField]
	private GameObject BulletinBoardWindow;
	[SerializeField]
	private GameObject m_helpBookButton;

    //ヘルプブック要素
    private HelpBookElement helpBookElement;

	/* キャッシュ */
	private GuildMenuExec guildMenu;

	// キーボード
	private TouchScreenKeyboard NoticeKeyboard;
	/// <summary>
	/// Set true only when the keyboard is opened from NoticeButton. It is cleared on cancel and at
	/// the start of noticeSend, so one finished keyboard session sends at most once.
	/// </summary>
	private bool NoticeSendFlag = false;
	private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Passed to GetGuildMessageCommentString as 18 characters per line and 18 * 6 = 108 characters
    /// in total for the board preview.
    /// </summary>
    private readonly int MAX_WORD_COUNT = 18;
    private readonly int MAX_LINAGE_COUNT = 6;
    [SerializeField]
    private Int32 MaxNoticeTextCount = 150;
    /// <summary>
    /// Holds the last notice after symbol stripping, NG-word filtering and invalid-character
    /// replacement; it is also what NoticeComment shows after sending.
    /// </summary>
    private string m_text = string.Empty;

	/// <summary>
	/// 作る
	/// </summary>
	/// <returns>ギルドメニュー</returns>
	public static GuildInfoExec Create()
	{
		// Instantiates the info window prefab under the UI root and returns its component; Awake
		// has run by the time this returns.
		GuildInfoExec work = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,"ui/GuildWindow/GuildInfoWindow").GetComponent<GuildInfoExec>();
		return work;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// 各インスタンスの取得
		guildMenu = GuildManager.m_inst.guildMenu;

		//掲示板イベントをコンテンツとして登録する為、そのイベント用スクリプト追加
		BulletinBoardWindow.AddComponent<UiComponentControl>().panelControll =this;

        // Only the fixed captions are set here; guild name, level, inspection, date and notice are
        // filled later by BulletinBoardInfoUpdate.
        SetTexts();


        //ヘルプブックボタン表示判定

        //コンテンツ取得、ヘルプブック存在フラグチェック
        var content = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.ui_label_guild_main_infomation);

        // The content entry is nullable. helpBookElement is looked up only when the entry exists
        // and isEnable is set; otherwise it stays null.
        if ( content != null )
        {
            if (content.GetValueOrDefault().isEnable)
            {
                //データベースに存在するなら、
                helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(content.GetValueOrDefault().help_book_id);
            }
        }

        // Also reached when helpBookData.find finds nothing. OnClickHelpBook checks the same null,
        // so a hidden button cannot open a help book.
        if (helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }

		// Called after the help-book decision; the focus list is built from GetFocusObjList.
		SetFocus();
	}

	/// <summary>
	/// テキストを更新
	/// </summary>
	private void SetTexts()
	{
		GuildMemberLabel.text = StringTable.GetStringTable(StringTable.TableData.menu_guild_member);
		GuildSkillLabel.text = StringTable.GetStringTable(StringTable.TableData.menu_guild_skill);
		CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.menu_close);
		GuildStatusLabel.text = StringTable.GetStringTable(StringTable.TableData.window_title_guild_status);
		NotificationsButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.window_title_guild_push_notifications);

		InspectionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.menu_guild_inspection);
		EstablishmentTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.menu_guild_establishment_date);
		NoticeTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.menu_guild_notice);
        BulletinBoardTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.menu_guild_bulletin_board_map);
	}

	/// <summary>
	/// スタート
	/// </summary>
	/// <returns>コルーチン</returns>
	private IEnumerator Start()
	{
		// Start runs after Awake, so guildMenu is already cached. The flags are computed from the
		// member list held before the refetch, and BulletinBoardInfoUpdate reads them to decide
		// whether NoticeButton stays visible.
		int player_no = PlayerController.inst.fieldPlayer.playerNo;
		guildMenu.m_masterFlag = guildMenu.m_guildInfo.leader_no == player_no;
		//自分のサブマスター判定と特権判定の実装
		GuildMemberInfo myinfo = Array.Find(guildMenu.m_member_infos,
			(info) => player_no == info.charactor_no);
		guildMenu.m_subMasterFlag = myinfo.sub_leader_flg == 1;

		//サブマスター人数を計算
		GuildMemberInfo[] sub_leader_infos = Array.FindAll(guildMenu.m_member_infos,
			(info) => info.sub_leader_flg == 1);
		// Counts every member whose sub_leader_flg is 1 and stores the count on the shared guild
		// menu.
		guildMenu.m_subMasterCount = sub_leader_infos.Length;

		//通知設定は権限がない場合と設定が外部webで行われる場合非表示にする。
		if ((!guildMenu.m_masterFlag && !guildMenu.m_subMasterFlag) ||
			!GameSystemBase.IsEnablePushNotifications)
		{
			// Destroys the notification button's parent object when the player is neither master
			// nor sub-master, or when push notifications are disabled in this build.
			UnityEngine.Object.Destroy(NotificationsButtonLabel.transform.parent.gameObject);
		}

		// ギルド掲示板の更新
		yield return BulletinBoardInfoUpdate();
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update ()
	{
		// Polled every frame because TouchScreenKeyboard has no completion callback; only one
		// keyboard is tracked at a time.
		if(NoticeKeyboard != null)
		{
			// Sends only when input finished without cancel and the session came from
			// NoticeButton. For example, 200 typed characters send only the first 150 by default.
			if (NoticeKeyboard.done && !NoticeKeyboard.wasCanceled && NoticeSendFlag)
			{
				NoticeSend(StringLengthCheck(NoticeKeyboard.text, MaxNoticeTextCount));
				NoticeKeyboard = null;
			}
			else if (!NetManager.inst.isLogin)
			{
				// On logout the keyboard is closed and dropped without sending.
				NoticeKeyboard.active = false;
				NoticeKeyboard = null;
			}

			// Runs after the checks above, so a cancel seen in the same frame clears the flag and
			// the reference.
			if(NoticeKeyboard != null)
			{
				if(NoticeKeyboard.wasCanceled)
				{
					NoticeSendFlag = false;
					NoticeKeyboard = null;
				}
			}
		}
	}

	/// <summary>
	/// ギルド掲示板情報更新
	/// </summary>
	/// <returns></returns>
	public IEnumerator BulletinBoardInfoUpdate()
	{
		// 掲示板ラベルの初期化
		LabelReset();

		// 掲示板の編集許可判定
		if ((!guildMenu.m_masterFlag) && (!guildMenu.m_subMasterFlag))
		{
			// Non-masters lose the notice edit button. Nothing in this class reactivates it.
			CommonUtilBase.SetActiveRecursively(NoticeButton, false);
		}

		// Kept open across the info refetch and the nested BulletinBoardUpdate, which shows and
		// removes its own dialog, and removed at the end.
		CommonUtilBase.CreateConnectDialog();

		// ギルド情報の再取得 お知らせの更新のため
		yield return CommonApi.GetGuildInfoStart((info, memberinfo) => { guildMenu.m_guildInfo = info;}, 0);

		// The callback replaced m_guildInfo, but its member list argument is ignored, so
		// m_member_infos and the flags from Start are unchanged.
		GuildInfo info1 = guildMenu.m_guildInfo;

		GuildNameLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.guild_name_level), info1.name, info1.lv);

		InspectionIndexLabel.text = CommonUtil.GetTextOfMoneyAmount(info1.guild_inspection);

		// create_date is a Unix timestamp; it is converted and shown in year.month.day form.
		EstablishmentDateLabel.text = CommonUtilBase.UnixTimeStampToDateTime(info1.create_date).ToString("yyyy.MM.dd");

		// お知らせ文章のNGワード変換
		NoticeComment.text = GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(NGUITools.StripSymbols(info1.message, "*"));

		// スクロールバー位置の初期化
		DraggablePanel.ResetPosition();

		// ギルド掲示板の更新
		yield return BulletinBoardUpdate();

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// ギルド掲示板更新
	/// </summary>
	/// <returns>コルーチン</returns>
	private IEnumerator BulletinBoardUpdate()
	{
		CommonUtilBase.CreateConnectDialog();

		// 初期化しておかないとコンパイルエラーが出る
		GuildMessageElement[] eles = new GuildMessageElement[0];

		// 一つだけ新しいメッセージを取得する
		int limit_start = 0;
		// Start offset 0 with one row asks only for the newest message.
		int row_count = 1;
		yield return CommonApi.GuildMessageListStart(
			(messages, isNext) => { eles = messages; },
			limit_start, row_count);

		// eles starts as an empty array, so if the callback returns nothing the labels keep the
		// empty text from LabelReset.
		if(eles.Length > 0)
		{
			BoardNameLabel.text = GuildUtil.GetGuildMessageNameString(eles[0]);
			BoardCommentLabel.text = GuildUtil.GetGuildMessageCommentString(eles[0], MAX_WORD_COUNT, MAX_WORD_COUNT * MAX_LINAGE_COUNT);
		}

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// ギルド掲示板ラベルの空っぽ化
	/// </summary>
	private void LabelReset()
	{
		// 空っぽにする
		BoardNameLabel.text = "";
		// Clears the preview before each refresh so an old message does not stay when the board
		// comes back empty.
		BoardCommentLabel.text = "";
	}

	/// <summary>
	/// ギルドマスターからのお知らせを送信する
	/// </summary>
	/// <param name="in_text">入力としての文章</param>
	/// <returns>コルーチン</returns>
	private Coroutine NoticeSend(string in_text)
	{
		// Wraps the send in a coroutine so Update can start it without waiting.
		return StartCoroutine(noticeSend(in_text));
	}

	/// <summary>
	/// ギルドマスターからのお知らせを送信する(IEnumrator)
	/// </summary>
	/// <param name="in_text">入力としての文章</param>
	/// <returns>コルーチン</returns>
	private IEnumerator noticeSend(string in_text)
	{
		// Cleared first so a later Update frame cannot start a second send.
		NoticeSendFlag = false;
		in_text = NGUITools.StripSymbols(in_text, "*");
		m_text = in_text;
		// NGワード変換と不正文字の置換
		m_text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_text));
		// The server result is ignored; the filtered text is shown locally at once without a
		// refetch.
		yield return CommonApi.SetGuildMessageStart(obj => { }, m_text);

		NoticeComment.text = m_text;
		DraggablePanel.ResetPosition();
	}

	/// <summary>
	/// ウィンドウON-OFF
	/// </summary>
	/// <param name="enable">TRUEで表示</param>
	private void WindowOnOff(bool enable)
	{
		// Toggles each direct child recursively while the root object itself stays active.
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject go = transform.GetChild(i).gameObject;
			CommonUtilBase.SetActiveRecursively(go,enable);
		}
	}

	/// <summary>
	/// ストリングの長さチェック
	/// </summary>
	/// <param name="in_text">入力文字列</param>
	/// <param name="textMax">テキストの長さ</param>
	/// <returns>最大長で切り詰めた文字列</returns>
	private string StringLengthCheck(string in_text, int textMax)
	{
		string str = in_text;
		// Remove(textMax) keeps the first textMax characters, so 160 characters with a limit of
		// 150 become 150; shorter text is returned unchanged.
		if(str.Length > textMax)
		{
			str = str.Remove(textMax);
		}
		return str;
	}

	/// <summary>
	/// デバグインプットタスク
	/// </summary>
	/// <param name="text">テキスト</param>
	/// <returns>コルーチン</returns>
	private IEnumerator DebugInputTask(Action<string> text)
	{
		yield return CommonApi.DebugInputTask((in_text) =>
		{
			// Forwards the text from CommonApi.DebugInputTask to the caller's callback.
			text(in_text);
		});
	}

	/// <summary>
	/// 子クリック
	/// </summary>
	/// <param name="component">コンポーネント</param>
	public override void OnChildClick(GameObject component)
	{
		// Runs as a coroutine because the StatusButton branch waits for the status panel to load.
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// 子クリックタスク
	/// </summary>
	/// <param name="component">コンポーネント</param>
	/// <returns>コルーチン</returns>
	private IEnumerator OnClickTask(GameObject component)
	{
		// Branches on the clicked object's name, so button names in the prefab must match these
		// strings exactly.
		switch (component.name)
		{
			// ギルドマスターからのお知らせ
			case "NoticeButton":
				//お知らせ入力用キーボードを開く
				NoticeKeyboard = TouchScreenKeyboard.Open(guildMenu.guildInfo.m_text,
					TouchScreenKeyboardType.Default, false, false, false, false , StringTable.GetStringTable(StringTable.TableData.big_notice));
				// Marks this keyboard session for sending; the keyboard opens prefilled with
				// guildMenu.guildInfo.m_text.
				NoticeSendFlag = true;
				break;

			// ギルドスキル
			case "SkillButton":
                // This panel is hidden while the skill menu is open; its callback shows it again
                // and refreshes the info and board.
                CommonUtilBase.SetActiveRecursively(this.gameObject, false);
				GuildSkillMenu.Create((res) =>
					{
						CommonUtilBase.SetActiveRecursively(this.gameObject, true);
						StartCoroutine(BulletinBoardInfoUpdate());
					});
				break;

			// ギルドメンバー
			case "MemberButton":
                CommonUtilBase.SetActiveRecursively(this.gameObject, false);
				GuildMemberInfoExec.Create((res) =>
				{
                    // A Close result from the member window tears down the whole guild menu; any
                    // other result returns here and refreshes.
                    if (res == GuildManager.Result.Close)
					{
						guildMenu.AllDelete();
					}
					else
					{
                        CommonUtilBase.SetActiveRecursively(this.gameObject, true);
						StartCoroutine(BulletinBoardInfoUpdate());
					}
				});
				break;

			//ギルドメンバー掲示板
			case "BulletinBoardWindow":
                CommonUtilBase.SetActiveRecursively(this.gameObject, false);
				GuildBulletinBoardWindow.Create((res) =>
				{
					CommonUtilBase.SetActiveRecursively(this.gameObject, true);
					StartCoroutine(BulletinBoardInfoUpdate());
				});
				break;

			// 閉じる
			case "CloseButton":
				guildMenu.AllDelete();
				break;
			// ギルドスターテス
			case "StatusButton":
				// The status panel is activated and its InitInfo awaited before this panel is
				// hidden.
				CommonUtilBase.SetActiveRecursively(guildMenu.guildStatus.gameObject, true);
				yield return guildMenu.guildStatus.InitInfo();
				CommonUtilBase.SetActiveRecursively(this.gameObject, false);
				break;
			//ギルド通知設定
			case "NotificationsButton":
				GuildPushNotifications.WindowController controller =
					GuildPushNotifications.WindowController.Create();

				// BACK returns to this panel; any other result closes the whole guild menu.
				controller.callback = (result) =>
				{
					//通知設定画面で戻るを選択した場合ギルドインフォの制御に戻る。それ以外はギルドメニューまで戻る。
					if (result == GameConstants.WindowResult.BACK)
					{
						gameObject.SetActive(true);
					}
					else
					{
						//それ以外は全部閉じる
						guildMenu.AllDelete();
					}
				};
				
				controller.CreateMainWindow();
				// Hidden only after the notification main window has been created.
				gameObject.SetActive(false);
				break;
            
            //ヘルプブック
            case "HelpBookButton":
                OnClickHelpBook();
                break;
		}
	}

    // ヘルプブック実行
    private void OnClickHelpBook()
    {
        // ヘルプブックの存在チェック
        if (helpBookElement == null)
        {
            // Guards against a click when no help book was found in Awake.
            return;
        }

        //非表示に
        gameObject.SetActive(false);

        //開く
        HelpContentExec helpBook = HelpContentExec.Create(
            (result) =>
            {
                //パネルを再度表示
                gameObject.SetActive(true);
            },helpBookElement);
    }

	/// <summary>
	/// バックキー
	/// </summary>
	public override void OnBackKey()
	{
		// The back key closes the whole guild menu, not just this panel.
		guildMenu.AllDelete();
	}

	/// <summary>
	/// フォーカスセット
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray() , UIFocusableComponent.OperationMode.Default, gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		
			// Each caption label's parent object is registered as a focus target, together with
			// the board window.
			objList.Add(GuildStatusLabel.transform.parent.gameObject);
			objList.Add(GuildMemberLabel.transform.parent.gameObject);
			objList.Add(GuildSkillLabel.transform.parent.gameObject);
			objList.Add(NotificationsButtonLabel.transform.parent.gameObject);
			objList.Add(CloseLabel.transform.parent.gameObject);
			objList.Add(NoticeCuttingLabel.transform.parent.gameObject);
			objList.Add(BulletinBoardWindow);
		return objList;
	}
}
