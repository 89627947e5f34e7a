/*
 * Shows a dungeon's details and runs the flow that starts a run in it. Init fills the value labels
 * from one dungeon record, and the OK button starts the MakeRoom coroutine. That coroutine checks
 * the key item, then fetches the player's points from the server. If the points fall short, it
 * routes to a recovery-item window or a shop purchase. Otherwise it creates a room, shows a
 * confirmation, can post a party chat message, then lists and enters the room. The m_isClick and
 * m_isBackKey flags are shared across frames and coroutine steps, and block repeated clicks and
 * back-key exits while requests are running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EvolutionDungeonDetailMenu : UiPanelControl {
    [SerializeField]
    private UILabel m_LimitTimeLabel;
    [SerializeField]
    private UILabel m_JoinNumLabel;
    [SerializeField]
    private UILabel m_SupInspectionLabel;
    [SerializeField]
    private UILabel m_UseDPLabel;
    [SerializeField]
    private UILabel m_KeyItemInfoLabel;
    [SerializeField]
    private UILabel m_TryRepairLabel;
    [SerializeField]
    private UILabel m_TryNumLabel;
    [SerializeField]
    private UILabel m_KeyItemLabel;
    [SerializeField]
    private UILabel m_LimitTimeValLabel;
    [SerializeField]
    private UILabel m_JoinNumValLabel;
    [SerializeField]
    private UILabel m_SupInspectionValLabel;
    [SerializeField]
    private UILabel m_OKButtonLabel;
    [SerializeField]
    private UILabel m_CancelButtonLabel;
    [SerializeField]
    private UILabel m_CheckBoxLabel;
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_UseDPValLabel;
    [SerializeField]
    private UICheckbox m_InformCheckBox;

    /// <summary>
    /// Set only by Init; MakeRoom reads its fields, so Init must run before the OK button can be
    /// used.
    /// </summary>
    private EvolutionDungeonElement m_DungeonInfo;
    /// <summary>
    /// Set by the first handled click and cleared at the start of every Update, so at most one
    /// button click per frame gets through OnChildClick.
    /// </summary>
    private bool m_isClick = false;
    /// <summary>
    /// Gates OnBackKey; cleared while a server exchange is running so the back key cannot switch
    /// windows mid-request, and set again when each path through MakeRoom or EnterRoom ends.
    /// </summary>
    private bool m_isBackKey = false;
    private UIFocusableComponent m_FocusCom = null;

    // DP表示用の更新処理
    // パフォーマンス対策で0.5秒ごとに更新処理を行う
    private float prevDPTextUpdateTime = 0.0f;
    private const float DP_TEXT_UPDATE_INTERVAL = 0.5f;

    /// <summary>
    /// Labels are filled before SetFocus builds the focus list, and the back key is enabled from
    /// the start.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        SetText();
        m_isBackKey = true;

        SetFocus();
    }

    private void SetText()
    {
        m_LimitTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_LimitTime);
        m_JoinNumLabel.text = StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_JoinNum);
        m_SupInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_SupInspection);
        m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_Cancel);
        m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_Start);
        m_CheckBoxLabel.text = StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_InformParty);
        m_UseDPLabel.text = StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_UseDP);
        m_KeyItemLabel.text = StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_KeyItem);
    }

    private void Update()
    {
        // Runs before the interval check, so the click guard is cleared every frame even when the
        // text refresh is skipped.
        m_isClick = false;

        // パフォーマンス対策で0.5秒ごとにテキスト更新を行う
        if (DP_TEXT_UPDATE_INTERVAL > Time.unscaledTime - prevDPTextUpdateTime)
        {
            return;
        }

        // Example: after a refresh at 10.0 s of unscaled time, frames at 10.3 s return early and
        // the first frame at or after 10.5 s gets here; unscaled time keeps the refresh going when
        // the time scale is changed.
        string limitTime = string.Empty;
        string times = string.Empty;
        // Both strings are filled by reference; limitTime goes to the repair label and times goes
        // to the try-count label.
        EvolutionDungeonMenuManager.Instance.TimeUpdate(ref times, ref limitTime);

        m_TryRepairLabel.text = limitTime;
        m_TryNumLabel.text = times;

        // 更新時間を保持する
        prevDPTextUpdateTime = Time.unscaledTime;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="dungeonInfo">遺跡</param>
    public void Init(EvolutionDungeonElement dungeonInfo)
    {
        m_DungeonInfo = dungeonInfo;

        // limit_time is read as seconds; for example, 5400 gives 1 hour 30 minutes, formatted
        // below as "1:30:00" with minutes and seconds padded to two digits.
        TimeSpan t = TimeSpan.FromSeconds((double)m_DungeonInfo.limit_time);

        m_LimitTimeValLabel.text = string.Format("{0}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
        m_JoinNumValLabel.text = string.Format("{0}{1}", m_DungeonInfo.person_num, StringTable.GetStringTable(StringTable.TableData.PersonUnit));
        // A null or empty supposition_inspection shows the None text in place of a blank value.
        m_SupInspectionValLabel.text = string.IsNullOrEmpty(m_DungeonInfo.supposition_inspection) ?
            StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_None) : m_DungeonInfo.supposition_inspection;
        m_UseDPValLabel.text = string.Format("{0}DP", dungeonInfo.use_dp);
        // Defaults to None and is replaced by the item's jpName only when key_item_no is non-zero.
        m_KeyItemInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_None);
        if (dungeonInfo.key_item_no != 0)
        {
            ItemElement itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(dungeonInfo.key_item_no);
            m_KeyItemInfoLabel.text = itemData.jpName;
        }
        m_TitleLabel.text = dungeonInfo.dungeon_name;
        // Starts checked on every Init; MakeRoom reads it after a successful room creation to
        // decide whether to post the party message.
        m_InformCheckBox.isChecked = true;
    }

    /// <summary>
    /// 子オブジェクト選択
    /// </summary>
    /// <param name="component">オブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        // Ignores clicks while a connecting dialog exists or after a click was already handled
        // this frame.
        if ((ConnectingDialogBase.Inst != null) || m_isClick)
        {
            return;
        }

        m_isClick = true;

        // Dispatches on the clicked object's name; any other name does nothing but still uses up
        // this frame's click.
        switch (component.name)
        {
            case "OKButton":
                ClickOKButton();
                break;
            case "CancelButton":
                ClickCancel();
                break;
        }
    }

    public override void OnBackKey()
    {
        if (m_isBackKey)
        {
            ClickCancel();
        }
    }

    /// <summary>
    /// OKボタンクリック時
    /// </summary>
    private void ClickOKButton()
    {
        StartCoroutine(MakeRoom());
    }

    private IEnumerator MakeRoom()
    {
        int dungeonPoint = 0;

        // キーアイテムがあるかを調べる
        bool isPossibleTry = false;
        // The result comes back through the callback; if it is false the run stops here.
        yield return EvolutionDungeonMenuManager.Instance.CheckHaveKeyItem((bool res) =>
        {
            isPossibleTry = res;
        }, m_DungeonInfo, false);

        // 持っていない時は処理終了
        if (!isPossibleTry)
        {
            // Nothing was sent to the server, so the back key is enabled again and the coroutine
            // ends.
            m_isBackKey = true;
            yield break;
        }

        CommonUtilBase.CreateConnectDialog();
        // The back key stays disabled until a branch below sets it again.
        m_isBackKey = false;

        // Yields until the response arrives; dungeonPoint stays 0 if the callback never runs,
        // which leads to the not-enough-points branch.
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((ChrStatResponsePacket status) =>
        {
            dungeonPoint = status.inAdventurePoint;
        }, new ChrStatRequestPacket());

        CommonUtilBase.DeleteConnectDialog();

        // 遺跡に入れない場合の処理
        if (dungeonPoint < m_DungeonInfo.use_dp)
        {
            // Example: use_dp 30 with 20 points held reaches this branch. Holding a repair item
            // opens the try-fail window instead of the shop.
            if (EvolutionDungeonMenuManager.Instance.IsHaveRepairItem())
            {
                EvolutionDungeonMenuManager.Instance.ChangeTryFailWindow(null, gameObject, true);
            }
            else
            {
                // The panel is hidden while the message and shop windows are up; a failed or
                // cancelled purchase shows it again.
                gameObject.SetActive(false);

                // 回復がアイテムにない場合課金回復
                yield return OkWindowExec.Create((bool flag) =>
                {
                    // The shop purchase opens only when the platform settings do not set
                    // IgnoreACShop.
                    if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
                    {
                        AcShopItemBuyMenu.Create((bool _res, InventoryListResponsePacket.Bag _bag) =>
                        {
                            if (_res)
                            {
                                // A successful purchase passes the bought bag on to the window
                                // that uses it for recovery.
                                EvolutionDungeonMenuManager.Instance.ChangeDPRepairUseWindow(_bag);
                            }
                            else
                            {
                                m_isBackKey = true;
                                gameObject.SetActive(true);
                            }
                        }, AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint, IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair,
                    StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_DPRecover));
                    }
                },
                    StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_DPRecover),
                    StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_DPRecoverMessage));
            }
            m_isBackKey = true;
        }
        else
        {
            // Points cover the cost, so the room is created with the dungeon's field, party size,
            // time limit and id.
            CommonUtilBase.CreateConnectDialog();

            // 遺跡探索開始
            ServerApiResult result = ServerApiResult.Inprocess;

            // 連続フィールドなので, 1回しかroundしない
            yield return CommonApi.EvolutionDungeonMakeRoomStart(
                (ServerApiResult apiResult) => { result = apiResult; },
                m_DungeonInfo.field_no,
                m_DungeonInfo.person_num,
                m_DungeonInfo.limit_time,
                600,
                string.Empty,
                string.Empty,
                FieldVsRule.CONTINUE_ROUND,
                1,
                m_DungeonInfo.dungeon_id,
                1,
                999
            );

            CommonUtilBase.DeleteConnectDialog();

            // Any result other than Success, including one still marked Inprocess, takes the
            // failure branch.
            if (result == ServerApiResult.Success)
            {
                GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
                OKWindow okw = okWindow.AddComponent<OKWindow>();
                okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.Common_OK));
                okw.SetText(StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_MakeRoomTitle), StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_MakeRoomMessage));
                okw.SetModal();

                // Polls once per frame until the modal window deactivates itself, then destroys
                // it.
                while (okWindow.activeSelf)
                {
                    yield return null;
                }
                DestroyImmediate(okWindow);
                // Set before entering so the flag is in place when the dungeon starts.
                EvolutionDungeonController.isAuthorFirstEnter = true;

                if (m_InformCheckBox.isChecked)
                {
                    CommonApi.ChatSay(ChatType.PARTY, StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_PartyInform), 0);
                }
                // Waits for EnterRoom to finish before all dungeon menus are closed.
                yield return EnterRoom();
                EvolutionDungeonMenuManager.Instance.AllClose();
            }
            else
            {
                GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
                OKWindow okw = okWindow.AddComponent<OKWindow>();
                okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.Common_OK));
                // The same failure text is used for both title and message.
                okw.SetText(StringTable.GetStringTable(StringTable.TableData.MakeRoomFailed), StringTable.GetStringTable(StringTable.TableData.MakeRoomFailed));
                okw.SetModal();
                while (okWindow.activeSelf)
                {
                    yield return null;
                }
                DestroyImmediate(okWindow);
            }

            m_isBackKey = true;
        }
    }

    private IEnumerator EnterRoom()
    {
        // Stays 0 if the listing callback never runs, and that value is then passed to
        // PvpEnterMap.
        long room = 0;
        CommonUtilBase.CreateConnectDialog();
        m_isBackKey = false;
        // Only the first callback argument, a room number, is kept; the room info array is
        // ignored.
        yield return CommonApi.EvolutionDungeonListRoomStart(
            (long roomNo, PvpRoomInfo[] roomInfos) => { room = roomNo; },
            0
        );
        m_isBackKey = true;
        CommonUtilBase.DeleteConnectDialog();
        // Entry is requested after the connect dialog is removed and the back key is enabled
        // again.
        CommonApi.PvpEnterMap(room);
    }

    /// <summary>
    /// キャンセルボタンクリック時
    /// </summary>
    private void ClickCancel()
    {
        // Cancel and the back key both return to the main window.
        EvolutionDungeonMenuManager.Instance.ChangeMainWindow(true);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.FOCUS_AND_SELECT, this.gameObject);
        // Adds one link between the cancel button's object and the checkbox; the other link slots
        // are left empty.
        m_FocusCom.AddItemLinkElem(
            new UIFocusableItemLinkElem(
                m_CancelButtonLabel.transform.parent.gameObject,
                m_InformCheckBox.gameObject,
                null,
                null,
                null
                )
            );
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> res = new List<GameObject>();

        // The list order is checkbox, OK button, then cancel button; each button's object is its
        // label's parent.
        res.Add(m_InformCheckBox.gameObject);
        res.Add(m_OKButtonLabel.transform.parent.gameObject);
        res.Add(m_CancelButtonLabel.transform.parent.gameObject);

        return res;
    }
}
