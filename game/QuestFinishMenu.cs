/*
 * Runs the quest-completion flow. InitInfo first hides the panel. It may then ask the player to
 * pick reward slots or confirm through nested dialogs. It reports completion to the server and
 * either shows the reward text and effects or an error dialog whose close returns to the menus
 * underneath. While a nested dialog is open, m_backEventSkip makes OnBackKey ignore the back key.
 * After success, the OK button or back key runs ClickOK. ClickOK may hand off to automatic
 * acceptance of a follow-up quest, or run OKTask, which reloads accepted quests, inventory,
 * equipment and achievements to rebuild the quest list or category screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// クエストの完了画面
/// </summary>
public class QuestFinishMenu : UiPanelControl
{
	//	宝珠クエスト 宝箱決定ウインドウ	2013/08/23
	bool		m_backEventSkip		=	false;		//	バックキーを禁止するフラグ	2013/08/28 (2013/10/09 OnBackKey()メソッドを修正)

    #region UI



	#region ラベル
	//====================================================================================//
	//	Text
	//====================================================================================//
	//タイトルラベル
	[SerializeField]
	private UILabel m_titleLabel;

	//終了ラベル
	[SerializeField]
	private UILabel m_finishLabel;

	//OKボタンラベル
	[SerializeField]
	private UILabel m_okButtonLabel;

	//クエスト情報ラベル
	[SerializeField]
	private UILabel m_questInfoLabel;

	//クエスト報酬ラベル
	[SerializeField]
	private UILabel m_rewardLabel;
    #endregion 

	//クエスト報酬のドラパネ
	[SerializeField]
	private UIDraggablePanel m_questRewardPanel;
    #endregion

    #region メンバ変数
	/// <summary>
	/// Set only by InitUseOpenItemStart. When true, InitInfo skips slot selection and
	/// reconfirmation and reports with m_OpenItemUID as the only finish item ID. The flag is also
	/// sent with the finish request.
	/// </summary>
	bool	m_useOpenItem		=	false;			//	開宝袋アイテムユニークIDを利用するか	2014/11/15

	/// <summary>
	/// Placed in slot 0 of the three finish item IDs when m_useOpenItem is true.
	/// </summary>
	long	m_OpenItemUID		=	0;				//	開宝袋アイテムユニークID				2014/11/15

    /// <summary>
    /// Quest being completed. ClickOK reads its auto-accept ID and type flags, and OKTask compares
    /// genres against it.
    /// </summary>
    private QuestElement m_Quest;
    /// <summary>
    /// Order category the window was opened from. OKTask builds a filtered list only for NPC accept
    /// and NPC report orders; every other category goes straight to the category window.
    /// </summary>
    private QuestUtilInfo.OrderCategory m_OrderCategory;

	/// <summary>
	/// When true, every exit refreshes QuestOrderCategoryMenu through InfoUpdateAfterWindowClose
	/// instead of reopening the quest list and detail menus.
	/// </summary>
	private bool m_closeAllWhenFinished;
    #endregion

    #region プロパティ
	/// <summary>
	/// Campaign passed to InitInfo. Its id, or 0 when it is null, is sent with the finish request.
	/// </summary>
	private RoutineCampaignElement campaignElement
	{
		get;set;
	}
    #endregion

    #region Create
    /// <summary>
    /// Instantiates the window prefab under the UI root and returns its component. The caller then
    /// starts InitStart or InitUseOpenItemStart.
    /// </summary>
    public static QuestFinishMenu Create()
    {
        GameObject go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestFinishWindow");
        return go.GetComponent<QuestFinishMenu>();
    }
    #endregion

    #region UiPanelControlBase

    /// <summary>
    /// 起動時に呼ばれる
    /// </summary>
    protected override void Awake()
    {
        // Only the fixed labels are set here. The quest info and reward labels are filled after a
        // successful server report.
        base.Awake();

        //テキストを作成する。
		this.m_titleLabel.text		=	StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_TITLE);
		this.m_finishLabel.text		=	StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_COMPLETION);
		this.m_okButtonLabel.text	=	StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_OK);

        //フォーカス
        this.SetFocus();
    }


	/// <summary>
	/// クエストの完了画面のセットアップ開始
	/// </summary>
	/// <param name="_questElement">クエストの完了したクエスト</param>
	/// <param name="_campaignElement"></param>
	/// <param name="_orderCategory">受注区分</param>
	/// <param name="_bag"></param>
	/// <param name="_eqinfo"></param>
	/// <param name="_infoText"></param>
	/// <param name="isReconfirmation"></param>
	/// <param name="_closeAllWhenFinished"></param>
	public Coroutine InitStart(QuestElement _questElement, RoutineCampaignElement _campaignElement, QuestUtilInfo.OrderCategory _orderCategory, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo, string _infoText,bool isReconfirmation = true, bool _closeAllWhenFinished = false)
    {
		// Returns the Coroutine so callers can yield until the whole flow is done, including
		// nested dialogs and the server report.
		return StartCoroutine(this.InitInfo(_questElement, _campaignElement, _orderCategory, _bag, _eqinfo, _infoText, isReconfirmation, _closeAllWhenFinished));
    }

	/// <summary>
	/// 開宝袋アイテムユニークIDを利用したクエスト完了報告	2014/11/15
	/// </summary>
	/// <param name="_questElement"></param>
	/// <param name="_orderCategory"></param>
	/// <param name="_bag"></param>
	/// <param name="_eqinfo"></param>
	/// <param name="_infoText"></param>
	public void InitUseOpenItemStart(QuestElement _questElement, RoutineCampaignElement _campaignElement, QuestUtilInfo.OrderCategory _orderCategory, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo, string _infoText, long _openItemUID, bool _closeAllWhenFinished = false)
	{

		// Must be set before InitInfo starts, because InitInfo reads it at once to skip the slot
		// selection path. Unlike InitStart, this entry gives the caller nothing to wait on.
		m_useOpenItem		=	true;

		m_OpenItemUID		=	_openItemUID;

		StartCoroutine(InitInfo(_questElement, _campaignElement, _orderCategory, _bag, _eqinfo, _infoText, true, _closeAllWhenFinished));
	}


	/// <summary>
	/// Coroutine behind both entry points. The order is: pick or confirm finish items, warn about
	/// other quests in the same group, warn about fixing_owner_flg rewards, report to the server,
	/// then show the result or an error. A No or cancel in any dialog ends with WindowCancelClose
	/// and stops the coroutine, so nothing is sent to the server until all checks pass.
	/// </summary>
	private IEnumerator InitInfo(QuestElement _questElement, RoutineCampaignElement _campaignElement, QuestUtilInfo.OrderCategory _orderCategory, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo, string _infoText,bool isReconfirmation, bool _closeAllWhenFinished = false)
	{
		// Hides all children while the dialogs and the request run. They are reactivated only on
		// success.
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
		
		this.m_Quest				=	_questElement;
		this.campaignElement		=	_campaignElement;
		this.m_OrderCategory		=	_orderCategory;
		this.m_closeAllWhenFinished	=	_closeAllWhenFinished;

		
		// Three slots of finish item unique IDs for the server. Unused slots stay 0 and are
		// skipped when the shortcut list is built. Event collection quests send all zeros.
		long[] _finishItemUniqueID = new long[3];
		if (!m_useOpenItem)
		{
			if (_questElement.isEventColQuest)
			{
				//	2015/02/10
				//	イベントコレクションクエストクリア用のユニークIDを作る必要がないので、そのまま進む
			}
			else{
				//宝箱　決定枠
				_finishItemUniqueID = QuestUtil.CreateFinishItemUniqueID(_questElement, _bag, _eqinfo);
				// When the finish items can fill more than one slot, the player picks them in a
				// separate selection window. Otherwise the IDs from CreateFinishItemUniqueID are
				// used as they are.
				if (QuestUtil.isFinishItemMultiSlot(_questElement, _bag, _eqinfo))
				{
				
					//	その場
					GameObject _obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestTargetItemSelectWindow");
					QuestTargetItemSelectMenu _cmp = _obj.GetComponent<QuestTargetItemSelectMenu>();

					_cmp.InitStart(_questElement, _bag, _eqinfo);

					m_backEventSkip	=	true;
					
					// Polls each frame until the selection window reports it has ended. The back
					// key is blocked meanwhile.
					while (_cmp.isEnd == false)
					{
						yield return null;
					}

					m_backEventSkip	=	false;
					
					bool _decide = _cmp.isDecide;

					// Only positive selected IDs overwrite the defaults, so a slot left empty in
					// the selection window keeps the ID that CreateFinishItemUniqueID chose.
					for (int _i = 0; _i < _cmp.FinishItemSelectUniqueID.Length; _i++)
					{
						if (_cmp.FinishItemSelectUniqueID[_i] > 0)
						{
							_finishItemUniqueID[_i] = _cmp.FinishItemSelectUniqueID[_i];
						}
					}


					// The selection window is destroyed before the cancel choice is handled, so it
					// is gone on both paths.
					Destroy(_obj);

					//	キャンセルしたのでこのウインドウを閉めて何もしない
					if (_decide == false)
					{
						WindowCancelClose();
						yield break;
					}
				}
                else if (isReconfirmation && QuestUtil.IsCollectQuest(_questElement))
                {
                    // Collection quests with a single-slot choice get a yes/no confirmation,
                    // unless the caller passed isReconfirmation as false.
                    bool isYES = false;
                    this.m_backEventSkip = true;
                    // Waits on the dialog task. isYES stays false unless the callback reports Yes.
                    yield return GuildManager.CreateYesNoWindowTask(
                        (bool ret) =>
                        {
                            isYES = ret;
                        },
                        StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_DECISION_CONFIRM),
                        StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_DECISION_CONFIRM_MESSAGE)
                    );
                    this.m_backEventSkip = false;

                    //	キャンセルしたのでこのウインドウを閉めて何もしない
                    if (isYES == false)
                    {
                        WindowCancelClose();
                        yield break;
                    }
                }
			}
		}
		else
		{
			//	[宝箱決定枠]の情報を使用して報告	2014/11/15
			_finishItemUniqueID[0] = m_OpenItemUID;
		}


		//同じグループIDがある場合、ダイアログ表示
        QuestGroupElement[] sameGroupList = GlobalResources.GLOBAL_RESOURCES.questGroupData.findSameGroupListFromQuestID(_questElement.quest_id);

        // A group holding only this quest has length 1 and skips the dialog. Otherwise the names
        // of the other quests are listed one per line, after a leading newline, in a scrolling
        // yes/no dialog.
        if (sameGroupList != null && sameGroupList.Length > 1)
            {
            string questString = String.Empty;
            questString += "\n";
            foreach (QuestGroupElement groupElement in sameGroupList)
            {
                // The quest being completed is left out of its own list.
                if (groupElement.questID == _questElement.quest_id) {
                    continue;
                }
                QuestElement targetElement = GlobalResources.GLOBAL_RESOURCES.questData.find(groupElement.questID);
                if (targetElement != null)
                {
                    questString += string.Format("{0}\n",targetElement.quest_name);
                }
            }


				bool isOK = false;
				// The loop below waits until wnd compares equal to null, which for a Unity object
				// happens once it has been destroyed.
				var wnd = YesNoWindowWithFrame.CreateWihtScroll(ok => isOK = ok);
				wnd.Msg.pivot = UIWidget.Pivot.Center;
				wnd.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_TITLE),
								StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_GROUP_MESSAGE),
								questString,
								string.Empty);
				wnd.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.COMMON_YES), StringTable.GetStringTable(StringTable.TableData.COMMON_NO));
				//	バックキーを弾くフラグ	2013/08/28
				m_backEventSkip	=	true;
				while (wnd != null) yield return null;
				//	バックキーを弾くフラグを戻す	2013/08/28
				m_backEventSkip	=	false;
				
				// キャンセルしたので、戻る
				if (isOK == false)
				{
					WindowCancelClose();
					yield break;
				}
			
		}
		
		
        //追加アイテム演出前の処理　2013/09/10
        {
            // Looks up the three fixed reward slots. An ID that finds no item gives null and drops
            // out of both the check and the name list.
            ItemElement reward_ele_01 = GlobalResources.GLOBAL_RESOURCES.itemData.find(_questElement.rewardItem1.id);
            ItemElement reward_ele_02 = GlobalResources.GLOBAL_RESOURCES.itemData.find(_questElement.rewardItem2.id);
            ItemElement reward_ele_03 = GlobalResources.GLOBAL_RESOURCES.itemData.find(_questElement.rewardItem3.id);

            // If any found reward has a positive itemNo and fixing_owner_flg set, the player must
            // confirm a warning dialog. The dialog lists every found reward name, not only the
            // flagged ones, and No cancels the whole completion.
            if ((reward_ele_01 != null && reward_ele_01.itemNo > 0 && reward_ele_01.fixing_owner_flg) ||
                (reward_ele_02 != null && reward_ele_02.itemNo > 0 && reward_ele_02.fixing_owner_flg) ||
                (reward_ele_03 != null && reward_ele_03.itemNo > 0 && reward_ele_03.fixing_owner_flg))
            {

                bool isOK = false;
                string itemNames = ((reward_ele_01 != null) ?  reward_ele_01.jpName+ "\n"  : String.Empty)
                                    +((reward_ele_02 != null) ?  reward_ele_02.jpName+ "\n"  : String.Empty)
                                    +((reward_ele_03 != null) ?  reward_ele_03.jpName : String.Empty);
                var wnd = YesNoWindowWithFrame.Create(ok => isOK = ok);
				wnd.Msg.pivot = UIWidget.Pivot.Center;
				wnd.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_WEAPON_ERR),
								StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_WEAPON_ERR_MESSAGE),
								itemNames,
								string.Empty);
				wnd.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.COMMON_YES), StringTable.GetStringTable(StringTable.TableData.COMMON_NO));
				//	バックキーを弾くフラグ	2013/08/28
				m_backEventSkip	=	true;
				while (wnd != null) yield return null;
				//	バックキーを弾くフラグを戻す	2013/08/28
				m_backEventSkip	=	false;

				// 武器あげなかったので、戻る
				if (isOK == false)
				{
					WindowCancelClose();
					yield break;
				}
            }
        }

		// The connection dialog covers the server report and the shortcut update. It is removed
		// before the result is shown.
		CommonUtilBase.CreateConnectDialog();

        // Defaults to a server error. If the callback never runs, the error path shows the generic
        // failure message.
        ServerApiResult _result = ServerApiResult.Internal_Server;
        QuestRewardInfo _rewardInfo = new QuestRewardInfo();

		int _campaignId = (campaignElement == null) ? 0 : campaignElement.id;

		// Sends the quest ID, the three finish item IDs, the open item flag and the campaign ID.
		// The callback copies back the result and the reward info.
		yield return CommonApi.QuestFinishStart(

            delegate (QuestFinishResponse _obj)
            {
                _result = _obj.result;
                _rewardInfo = _obj.rewardInfo;
            },
            _questElement.quest_id,
            _finishItemUniqueID,
			m_useOpenItem,
			_campaignId
        );

		yield return new WaitForSeconds(0.5f); //演出の為に少し停止

		if (_result == ServerApiResult.Success)
		{
			//	ショートカット機能	2015/01/07
			//	今回獲得したアイテムのユニークIDリストを生成する
			List<long> _uniqueList = new List<long>();

			// Handed-in items and the three rewards from the server are merged into one list of
			// positive unique IDs for the shortcut update. For example, finish IDs {12, 0, 0} and
			// rewards {0, 40, 41} give [12, 40, 41]. When every ID is zero the list is empty and
			// the update is skipped.
			long[] _rewardID = { _rewardInfo.reward1_unique, _rewardInfo.reward2_unique, _rewardInfo.reward3_unique };
			foreach(long _id in _finishItemUniqueID){
				if(_id > 0){
					_uniqueList.Add(_id);
				}
			}
			foreach(long _id in _rewardID){
				if(_id > 0){
					_uniqueList.Add(_id);
				}
			}

			//	リストに問題がなければ
			if(_uniqueList.Count > 0){

				yield return ShortCutManager.m_inst.ItemShortCutUpdate(_uniqueList.ToArray());
			}

			//	クエストアイコンを非表示にする
			SceneManager.questProgressManager.SuspendQuest(_questElement.quest_id);
		}

		CommonUtilBase.DeleteConnectDialog();

		// On success, reveals the panel filled with the passed info text and the reward string. It
		// then plays the effect and sound, and updates quest state in the progress, field,
		// order-list and guide systems.
		if (_result == ServerApiResult.Success)
		{
			m_backEventSkip			=	false;
			this.m_questInfoLabel.text	=	_infoText;
			this.m_rewardLabel.text		=	QuestUtil.ConvertQuestRewardString(_questElement, _rewardInfo);
			CommonUtilBase.SetChildActiveRecursively(gameObject, true);
			// Called after the children are reactivated, so the reward list starts from its reset
			// scroll position.
			this.m_questRewardPanel.ResetPosition();
			//====================================================================================//
			//	演出
			//====================================================================================//
			EffectManager.inst.StartCompleteEffect();
			// クエスト完了演出のサウンドを鳴らす
			UISoundManager.PlaySound(UISoundManager.SoundType.QuestResult);

			QuestUtil.DeleteNewAcceptQuest(this.m_Quest.quest_id);
			SceneManager.fieldObjectManager.SetQuestState(m_Quest.quest_id, true);

			// 最後に受けた受注リストを更新する
			QuestOrderCategoryMenu.OnQuestFinish(_questElement);

			// マーカーを非表示に
			if(PlayerController.inst)
				PlayerController.inst.autoGuideController.StopNode();

		}
		else
		{
			// Error path. Each listed result code picks its own message, and any other code falls
			// to the generic failure message. Only the first two collection errors use the
			// scrolling dialog, because their message lists reward items.
			string title = StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_TITLE);
			string msg = string.Empty;
			bool isLabelScroll = false;

			//	クエスト完了処理エラー	2013/10/04
			switch (_result)
			{
				
			case ServerApiResult.QUEST_COL_FINISH_ERR_01:
			case ServerApiResult.QUEST_COL_FINISH_ERR_02:
				
				isLabelScroll = true;
				
				string _itemNames = string.Empty;
				// World, world boss and guerrilla raid quests report their ranking reward as
				// name×count. Other quests list each fixed reward as name×count, with a newline
				// before slots 2 and 3 only when those slots have an ID.
				if(_questElement.isWorldQuest || _questElement.isWorldBossQuest || _questElement.isGuerrillaRaidQuest)
				{
					
					_itemNames += GlobalResources.GLOBAL_RESOURCES.itemData.find(_questElement.rankingReward.itemID).jpName + "×" + _questElement.rankingReward.num.ToString();
					
				}else
				{
					_itemNames += GetItemName(_questElement.rewardItem1) + (_questElement.rewardItem2.id != 0? "\n" : string.Empty) + GetItemName(_questElement.rewardItem2) + (_questElement.rewardItem3.id != 0? "\n" : string.Empty)
						+ GetItemName(_questElement.rewardItem3);
				}
				msg = StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_CALLBACK) + _itemNames;
				
				break;
				
			case ServerApiResult.QUEST_COL_FINISH_ERR_03:
				
				//繰り返しエラー
				string _itemWeightNames = StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_REWARD_PRESENT_WEIGHT) + this.CalcRewardItemWeight(_questElement);
				msg = StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_REWARD_PRESENT) + "\n\n" + _itemWeightNames;
				
				break;
				
			case ServerApiResult.QUEST_COL_FINISH_ERR_11:
				
				//	クエストを完了できない特殊エラー	2014/09/16
				msg = StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_CLEAR_TIMEOVER);
				
				break;
				
			case ServerApiResult.QUEST_COL_FINISH_ERR_12:
				
				//	自分のワールドクエスト以外を報告した
				msg = StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_DIFFERENT_USER_ERR);
				
				break;
			case ServerApiResult.GUIRAID_FINISH_ERR_14:
				
				//	ゲリラレイドクエストエラー
				msg = StringTable.GetStringTable(StringTable.TableData.QUESTPROGRESS_RAID_TIMEOVER);
				
				break;
				
			case ServerApiResult.QUEST_FINISH_ERR_10: 
				
				msg = StringTable.GetStringTable(StringTable.TableData.QUEST_CHALLENGE_SERVER_ERR);
				break;
				
			default:
				
				msg = StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_CLEAR_FAILED);
				break;
			}
			
			//	バックキーを弾くフラグ	2013/08/28
			m_backEventSkip	=	true;
			
			// The back key stays blocked, so this window closes only through the OK dialog's
			// callback, which runs WindowCancelClose.
			if(isLabelScroll){
				
				//	報酬アイテムが報告できなかったを表示する専用のダイアログ
				OkWindowExec.CreateLabelScrollMenu((_ret) =>
				                                   {
					WindowCancelClose();
				}, title, msg);
			}else{
				OkWindowExec.Create((_ret) =>
				                    {
					WindowCancelClose();
				}, title, msg);
			}
		}
	}

	/// <summary>
	/// Formats a reward as name×count; a found item with count 3 gives name×3. A missing item or an
	/// empty name yields an empty string, so the slot adds nothing.
	/// </summary>
	private string GetItemName(QuestRewardItemInfo item)
	{
		ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.id);
		if (ele == null || string.IsNullOrEmpty(ele.jpName))
		{
			return string.Empty;
		}

		return ele.jpName + "×" + item.num;
	}
	// クエストアイテムの重さを総計
	private int CalcRewardItemWeight(QuestElement qEle) {

		// Sums item weight times count. World, world boss and guerrilla raid quests use the
		// ranking reward; other quests use each fixed slot with a nonzero ID. For example, weights
		// 2 and 5 with counts 3 and 1 give 2×3+5×1 = 11.
		int total_weight = 0;
		if (qEle.isWorldQuest || qEle.isWorldBossQuest || qEle.isGuerrillaRaidQuest)
		{
			ItemElement rewardItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(qEle.rankingReward.itemID);
			total_weight += (rewardItemEle.weight * qEle.rankingReward.num);
		}else
		{
			if(qEle.rewardItem1.id != 0){
				ItemElement rewardItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(qEle.rewardItem1.id);
				total_weight += (rewardItemEle.weight * qEle.rewardItem1.num);
			}
			if(qEle.rewardItem2.id != 0){
				ItemElement rewardItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(qEle.rewardItem2.id);
				total_weight += (rewardItemEle.weight * qEle.rewardItem2.num);
			}
			if(qEle.rewardItem3.id != 0){
				ItemElement rewardItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(qEle.rewardItem3.id);
				total_weight += (rewardItemEle.weight * qEle.rewardItem3.num);
			}
		}

		return total_weight;
	}

    /// <summary>
    /// 強制終了用のWindowOFF
    /// </summary>
	public void WindowOFF()
	{
		// Only hides the children. The object itself stays, unlike in WindowCancelClose, which
		// destroys it.
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
	}

    //ウィンドウをキャンセル時の終了処理
    private void WindowCancelClose()
    {
		// Used by every cancel and error exit from InitInfo. It restores the menus underneath
		// according to m_closeAllWhenFinished, then destroys this window.
		if (m_closeAllWhenFinished)
		{
			QuestOrderCategoryMenu.instance.InfoUpdateAfterWindowClose();
		}
		else
		{
            QuestDetailMenu.instance.WindowON();
			QuestListMenu.instance.WindowON();
		}
		//ウィンドウを削除
        Destroy(this.gameObject);
	}
    #endregion

    #region クリック処理
    public override void OnChildClick(GameObject component)
    {
        // Click handling runs as a coroutine so that ClickOK can be waited on.
        this.StartCoroutine(OnClickTask(component));	
    }
	IEnumerator OnClickTask(GameObject component)
	{
        switch (component.name)
        {
            case "OKButton":
                // Only the OK button schedules a quest progress check before the OK flow runs.
                SceneManager.questProgressManager.ReservationQuestProgressCheck(0f, QuestProgressManager.RESERVE_TYPE.DEFAULT);
                yield return CommonUtilBase.StartCoroutine(ClickOK());
                break;
        }
        yield return null;
	}

	public override void OnBackKey()
	{
		//	バックキーを弾くフラグ	2013/08/28
		if(m_backEventSkip)		return;
		
		// Once no nested dialog is open, the back key acts like OK but without the progress check
		// that the OK button schedules.
		CommonUtilBase.StartCoroutine(ClickOK());
	}

	IEnumerator ClickOK()
    {
		// Goes straight to OKTask when the quest has no follow-up auto-accept quest, or is not a
		// normal, event or account quest. Otherwise this window is hidden while the accepted-quest
		// count is checked against the limit.
		if (m_Quest.AutoAcceptQuestID <= 0 ||
			(!m_Quest.isNormalQuest && !m_Quest.isEventQuest && !m_Quest.isAccountQuest))
		{
			StartCoroutine(OKTask());
			yield break;
		}

		//	このウインドウは閉じる
		this.gameObject.SetActive(false);

		// The accept limit is the first value of the QUEST_ACCEPT_MAX constant. int.Parse throws
		// if that value is not a number.
		int QUEST_ACCEPTMAX = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.QUEST_ACCEPT_MAX).value[0]);

		yield return CommonUtilBase.StartCoroutine(QuestOrderCategoryMenu.instance.AcceptOrderCount());

		// At or over the limit, for example 10 accepted with a limit of 10, no follow-up quest is
		// accepted and OKTask runs as usual.
		if (QuestOrderCategoryMenu.instance.AcceptQuestNum >= QUEST_ACCEPTMAX)
		{
			// 受注クエストが上限に達していたら自動受諾しない
			CommonUtilBase.StartCoroutine(OKTask());
			yield break;
		}

		QuestElement nextQuest = GlobalResources.GLOBAL_RESOURCES.questData.find(m_Quest.AutoAcceptQuestID);
		if (nextQuest == null)
		{
			CommonUtilBase.StartCoroutine(OKTask());
			yield break;
		}

		RoutineCampaignElement nextQuestCampaign = RoutineCampaignUtil.FindActiveCampaign(nextQuest);
		// Hands the follow-up quest and its active campaign, if any, to QuestAutoAcceptMng. This
		// window is then destroyed without restoring the menus itself.
		QuestAutoAcceptMng.Create(nextQuest, nextQuestCampaign, false);

		// このウインドウ自体は消す
		Destroy(this.gameObject);
    }

    IEnumerator OKTask()
	{
		// Only NPC accept and NPC report orders rebuild a quest list. Other categories return to
		// the category window at once.
		if (m_OrderCategory != QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER &&
			m_OrderCategory != QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER)
		{
			//基本情報と被っていた場合は基本情報に戻る。
			ChangeCategoryWindow();
			yield break;
		}

		// Stays true unless at least one accepted quest passes the category filter below.
		bool isNone = true;
		
		CommonUtilBase.CreateConnectDialog();

        List<QuestAcceptInfo> questAcceptInfo = new List<QuestAcceptInfo>();

		// The four requests run one after another, each filling a local from its callback. If one
		// never calls back, its local stays empty or null.
		yield return CommonApi.QuestAcceptListStart(
			delegate(QuestAcceptListResponse dst)
			{
				questAcceptInfo.AddRange(dst.infoS);
			});


		InventoryListResponsePacket.Bag[] bag = null;

		yield return CommonApi.GetInventoryItemListStart(
			delegate(InventoryListResponsePacket dst)
			{
				bag = dst.inBag;
			});

		EquipListResponsePacket eqInfo = null;

		yield return CommonApi.GetEquipInfoListStart(
			delegate(EquipListResponsePacket dst)
			{
				eqInfo = dst;
			});

		int[] achieves = null;
		//アチーブクリアリスト取得
		yield return CommonApi.AchieveGetClearListStart(
			delegate(int[] dst)
			{
				achieves = dst;
			});



		int[] shopNo = QuestOrderCategoryMenu.instance.ShopNo;



		//	受注クエストリストから最新クエストを取得する
		//	2013/12/18
		if (SceneManager.questProgressManager.progressQuestId < 0 &&
			questAcceptInfo.Count > 0)
		{
			// When no quest is being tracked, the accepted quest with the lowest ID becomes the
			// tracked one. It must exist in quest data and not be a world, world boss or guerrilla
			// raid quest. For example, accepted IDs 30, 12 (a world quest) and 18 choose 18.
			int lowestQuestId = System.Int32.MaxValue;
			int order_num = 0;
			QuestElement savePrgQuest = null;
			for (int i = 0; i < questAcceptInfo.Count; ++i)
			{
				if (lowestQuestId > questAcceptInfo[i].quest_id)
				{
					QuestElement _quest = GlobalResources.GLOBAL_RESOURCES.questData.find(questAcceptInfo[i].quest_id);

					//	ワールドクエスト
					if (_quest == null
						|| _quest.isGuerrillaRaidQuest
						|| _quest.isWorldBossQuest
						|| _quest.isWorldQuest
						)
					{
						continue;
					}
					
					lowestQuestId = questAcceptInfo[i].quest_id;
					order_num = i;

					savePrgQuest = _quest;
				}
			}

			if (savePrgQuest != null)
			{
				SceneManager.questProgressManager.SetQuestData(
					savePrgQuest
					, questAcceptInfo[order_num]
					, bag
					, eqInfo
					, achieves);
			}
		}

		
		
		CommonUtilBase.DeleteConnectDialog();

		//　受注クエストリストから報酬受取クエストリストを作成
		List<QuestElement> questElements = new List<QuestElement>();
        // Builds the list to show. NPC accept orders keep quests of the same genre that are not
        // world, world boss, guerrilla raid or item use quests. NPC report orders keep quests
        // matching QuestOrderCategoryMenu's shop numbers.
        foreach (QuestAcceptInfo qaInfo in questAcceptInfo) {

			QuestElement _element = GlobalResources.GLOBAL_RESOURCES.questData.find(qaInfo.quest_id);
			if (_element == null) {
				continue;
			}

			switch (m_OrderCategory){
					//	NPC受注クエスト
				case QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER:

					// 現在のクエストと異なるカテゴリのクエスト、ワールドクエスト、アイテム使用クエストは飛ばす
					if(_element.genre != m_Quest.genre ||
						_element.isWorldQuest ||
						_element.isWorldBossQuest ||
						_element.isGuerrillaRaidQuest ||
						_element.isItemUseQuest)
						continue;

					//	通常のクエストのとき	2013/09/30 NPC受注クエストをアイテム使用クエストだけにしてたので、そこをはずす
						questElements.Add(_element);

						isNone = false;
					
					break;

				//	NPC報告クエスト
				case QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER:

					//	同じショップ番号
					if (QuestUtilBase.isEqualShopNo(_element, shopNo) == false)
						continue;

					// Progress under 100 means the quest is not ready to report, so only complete
					// quests are listed.
					int prg = QuestUtil.GetQuestProgress(_element, qaInfo, bag, eqInfo, achieves);
					if (prg < 100)
						continue;

					questElements.Add(_element);

						isNone = false;
						break;
				}
		}


		// An empty result falls back to the category window, just as for non-NPC categories.
		if (isNone)
		{
			//基本情報と被っていた場合は基本情報に戻る。
			ChangeCategoryWindow();
		}
		else
		{
			yield return ChangeListWindow(questElements, m_OrderCategory, questAcceptInfo, achieves);
		}
    }

    /// <summary>
    /// リストウィンドウに移動
    /// </summary>
    private IEnumerator ChangeListWindow(List<QuestElement> elements, QuestUtilInfo.OrderCategory category, List<QuestAcceptInfo> questAcceptInfo, int[] achieves)
    {
		// Unless closing everything, waits for the category menu to refresh, then shows the
		// filtered quest list and calls QuestFinishWindowON on the detail menu. This window is
		// destroyed on both paths.
		if (m_closeAllWhenFinished == false)
		{
			yield return QuestOrderCategoryMenu.instance.InfoUpdate();                  //情報を更新する。

			//クエストリストの表示
			QuestListMenu.instance.WindowON();
			QuestListMenu.instance.ResetInfo(elements, category, questAcceptInfo, achieves);

			QuestDetailMenu.instance.QuestFinishWindowON();
		}
		else
		{
			QuestOrderCategoryMenu.instance.InfoUpdateAfterWindowClose();
		}

        //ウィンドウを削除
        Destroy(this.gameObject);
    }

    /// <summary>
    /// カテゴリーウィンドウに移動
    /// </summary>
    private void ChangeCategoryWindow()
    {
		// Reactivates the category and list menus and moves the list to the category position, or
		// only refreshes the category menu when closing everything. This window is destroyed
		// either way.
		if (this.m_closeAllWhenFinished == false)
		{
			//クエストカテゴリーの表示
			QuestOrderCategoryMenu.instance.gameObject.SetActive(true);
			QuestListMenu.instance.gameObject.SetActive(true);
			QuestOrderCategoryMenu.instance.InitStartAfterFinish();
			QuestListMenu.instance.MoveOrderCategoryPos();
		}
		else
		{
			QuestOrderCategoryMenu.instance.InfoUpdateAfterWindowClose();
		}

		//ウィンドウを削除
		Destroy(this.gameObject);
    }
    #endregion

    #region フォーカスする
    private void SetFocus()
    {
        List<GameObject> group = new List<GameObject>();
		// The OK button is the parent of its label and is the only focus target, moved with
		// up/down input.
		group.Add(m_okButtonLabel.transform.parent.gameObject);
        UIFocusableComponent.CreateAndSetFocus(group.ToArray(), UIFocusableComponent.OperationMode.UP_DOWN, this.gameObject);
    }
    #endregion
}
