/*
 * Death dialog that lets the player revive with a carried revival item, choose a different one
 * from the bag, or return to town; it also returns automatically when a countdown runs out. Init
 * picks the initial item, decides whether the field counts as PvP, sets the texts and starts the
 * countdown. Update closes the dialog when the player is alive again, redraws the remaining
 * seconds and reports Return on timeout. The buttons share useState so that only one action runs
 * at a time. Outcomes are reported to the opener through the inherited action as a
 * NetManager.ReturnType.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 復活アイテム選択ダイアログクラス.
/// </summary>
public class RevivalItemUseDialog : ReturnHomePointDialog
{
    [SerializeField]
    private UnityEngine.UI.Text m_SelectItemNameLabel;          // 選択中アイテム名ラベル
    [SerializeField]
    private UGUI.AtlasImage m_SelectItemTexture;            // 選択中アイテム画像
    [SerializeField]
    private UnityEngine.UI.Image m_SelectKeyTexture;            // 鍵画像
    [SerializeField]
    private UnityEngine.UI.Button m_SelectItemButton;            // 選択中アイテムボタン
    /// <summary>
    /// Candidate items from the opener, handed unchanged to the bag window for re-selection.
    /// </summary>
    private InventoryListResponsePacket.Bag[] m_RevivalItems; // 復活アイテム携行リスト
    private InventoryListResponsePacket.Bag m_SelectItem;     // 選択している復活アイテム

    /// <summary>
    /// Moves from Non to Tap when a button press is accepted, and to Use once the use request
    /// starts. Only the cancel branches of the confirmation dialogs set it back to Non.
    /// </summary>
    private UseState useState = UseState.Non; // 使用中フラグ
    private bool m_IsPvP = false;               // PvPかどうか

    public static RevivalItemUseDialog Create(Action<NetManager.ReturnType> in_action, InventoryListResponsePacket.Bag[] in_revivalItems, InventoryListResponsePacket.Bag in_defaultSelectBag)
    {
        var dialog = UGUI.UIUtil.CreatePanelUI<RevivalItemUseDialog>(
            "UGUI/ReturnHomePointDialog/RevivalItemUseDialog", UGUI.CanvasManager.Layer.High);
        dialog.Init(in_action, in_revivalItems, in_defaultSelectBag);

        return dialog;
    }

    private void Init(Action<NetManager.ReturnType> in_action, InventoryListResponsePacket.Bag[] in_revivalItems, InventoryListResponsePacket.Bag in_defaultSelectBag)
    {
        action = in_action;
        m_RevivalItems = in_revivalItems;
        m_SelectItem = in_defaultSelectBag;

        // 優先する復活アイテム選択
        var constEle = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PRIO_REVIVAL_ITEM_NO);
        int defaultItemNo = 0;
        if (constEle != null)
        {
            defaultItemNo = int.Parse(constEle.value[0]);
        }

        // The preferred item replaces the default only when the list does not have exactly one
        // entry and the default is not already that item. If several entries share the number, the
        // last one wins. Example: default 10 among items 10 and 20 with preferred 20 switches to
        // 20, while a one-item list keeps its default.
        var call = m_RevivalItems.Length != 1
         && m_SelectItem.itemNo != defaultItemNo;
        if (call)
        {
            for (int i = 0; i < m_RevivalItems.Length; ++i)
            {
                if (m_RevivalItems[i].itemNo == defaultItemNo)
                {
                    m_SelectItem = m_RevivalItems[i];
                }
            }
        }

        // PvP場かどうかの判定
        m_FieldEle = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);
        // Tower attack, tech battle rooms, PvP fields and the two event controllers mark PvP
        // first. Otherwise the field rule decides: a MULTI_VERSES field outside the battle arena
        // counts as PvP, as does a VERSES field.
        if (TowerAttackController.m_inst != null ||
            TechBattleRoomController.instance != null ||
            m_FieldEle.field_type == FieldType.PVPFIELD ||
            GameSystem.inst.battleRoyaleEventController ||
            GameSystem.inst.asfGuildBattleEventController)
        {
            m_IsPvP = true;
        }
        else if ((m_FieldEle.field_rule == FieldVsRule.MULTI_VERSES
         && m_FieldEle.field_type != FieldType.BATTLEARENA)
        || m_FieldEle.field_rule == FieldVsRule.VERSES)
        {
            m_IsPvP = true;
        }

        // テキスト設定
        m_ItemBuyButtonLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.SYSTEM_1174));
        m_ReturnButtonLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.SYSTEM_1169));
        m_Message1Label.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.SYSTEM_1167));
        m_Message2Label.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.SYSTEM_1173));
        ItemBarUpdate();

        // 残り時間取得
        int? recoverTime = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.DEATH_WAIT_SECOND);

        // エグジット用時間.
        m_AutoReturnStartTime = Time.time + (recoverTime.HasValue ? recoverTime.Value : AUTO_RETURN_WAIT_TIME);
    }

    /// <summary>
    ///  初期化処理.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_SelectItemButton.onClick.AddListener(OnClickSelectItem);	// ボタン
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    protected override void Update()
    {
        // While the use request runs, Update does nothing, so neither the revival check nor the
        // timeout can close the dialog mid-request.
        if (useState == UseState.Use)
        {
            return;
        }

        // A revival by any route while the dialog is active reports ReviveItem, if an action is
        // set, and exits.
        if (gameObject.activeSelf && !PlayerController.inst.IsDead)
        {
            // 復活していたら消える.
            if (action != null)
            {
                action(NetManager.ReturnType.ReviveItem);
            }
            Exit();
        }

        if (m_IsCountStop)
        {
            return;
        }

        // 残り秒を表示.
        m_RemainTime = (int)(m_AutoReturnStartTime - Time.time);
        if (m_RemainTime < 0)
        {
            m_RemainTime = 0;
        }

        string tmpMessage = string.Format(UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.SYSTEM_1168)), "<color=#ff4444>" + m_RemainTime + "</color>");
        m_MessageRemainTimeLabel.text = tmpMessage;

        // 時間になった.
        if (m_AutoReturnStartTime < Time.time)
        {
            // On timeout Return is reported only if the player is still dead, and the dialog is
            // destroyed either way.
            if (PlayerController.inst.IsDead)
            {
                action(NetManager.ReturnType.Return);
            }
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 復活アイテムバー更新処理.
    /// </summary>
    private void ItemBarUpdate()
    {
        // アイテム情報取得
        ItemElement iEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectItem.itemNo);
        m_SelectItemNameLabel.text = iEle.jpName;
        AtlasResources.inst.SetItemSpriteAtlas(m_SelectItemTexture, iEle.iconPath);
        // The key image shows exactly when the selected entry is locked, which is the same flag
        // that makes the use button ask for confirmation.
        m_SelectKeyTexture.enabled = m_SelectItem.locked;
    }

    /// <summary>
    /// アイテム使用通信処理.
    /// </summary>
    /// <returns>タスク処理</returns>
    private IEnumerator RevivalItemUse()
    {
        // Setting Use first stops Update from closing the dialog or timing out while the request
        // is pending.
        useState = UseState.Use;

        CommonUtilBase.CreateConnectDialog();

        // アイテムの使用を行う
        InventoryUseResponsePacket.Result Result = InventoryUseResponsePacket.Result.SUCCESS;
        yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>(
            (InventoryUseResponsePacket response) =>
            {
                Result = response.inResult;
            },
            new InventoryUseRequestPacket(m_SelectItem.itemUniqueNo, true));

        CommonUtilBase.DeleteConnectDialog();

        // On success ReviveItem is reported before the player is revived and the dialog exits. On
        // failure an error dialog appears, and its OK reports Retry and exits.
        if (Result == InventoryUseResponsePacket.Result.SUCCESS)
        {
            // 正常終了
            if (action != null)
            {
                action.Invoke(NetManager.ReturnType.ReviveItem);
            }

            // 復活処理
            PlayerController.inst.Revival(true);

            Exit();
        }
        else
        {
            // Errorになった
            OkWindowExec.Create(
                (bool res) =>
                {
                    action.Invoke(NetManager.ReturnType.Retry);
                    Exit();
                },
                StringTable.GetStringTable(StringTable.TableData.SYSTEM_1179),   // 復活アイテムの受け取りに失敗しました。
                StringTable.GetStringTable(StringTable.TableData.SYSTEM_1180),   // お手数ですがもう一度やり直してください。
                true, false);
        }
    }

    /// <summary>
    /// Hides this dialog and the main UI while the bag window is open, and passes this dialog so
    /// that in Revival mode the bag window closes itself if this one is destroyed. A null result
    /// from cancel keeps the current item.
    /// </summary>
    protected virtual void OnClickSelectItem()
    {
        SetDialogVisible(false);
        UIManager.MainUIVisible = false;

        RevivalItemSelectBagWindow.Create(resBag =>
        {
            if (resBag != null)
            {
                m_SelectItem = resBag.Value;
                ItemBarUpdate();
            }

            SetDialogVisible(true);
            UIManager.MainUIVisible = true;

        },
        m_RevivalItems, m_SelectItem, this, RevivalItemSelectBagWindow.Mode.Revival);
    }

    /// <summary>
    /// 『アイテムを使って戻る』が押されたときの処理. (オーバーライド用)
    /// </summary>
    protected override void OnClickItemBuyButton()
    {
        // Presses are ignored unless the dialog is idle, so repeated taps cannot start a second
        // use request.
        if (useState != UseState.Non)
        {
            return;
        }
        useState = UseState.Tap;

        // 専用アイテム利用かどうかで分岐
        if (m_SelectItem.locked == true)
        {
            // A locked item needs confirmation: yes runs the use request through
            // CommonUtilBase.StartCoroutine, no restores the dialog and returns to idle. An
            // unlocked item is used at once on this component.
            SetDialogVisible(false);
            // 本当に使用するかどうかの確認
            YesNoExec.Create(res =>
            {
                if (res == true)
                {
                    CommonUtilBase.StartCoroutine(RevivalItemUse());
                }
                else
                {
                    SetDialogVisible(true);
                    useState = UseState.Non;
                }
            }, StringTable.GetStringTable(StringTable.TableData.SYSTEM_1175),       // 専用アイテムを利用しますか？
               StringTable.GetStringTable(StringTable.TableData.SYSTEM_1176));      // 確認
        }
        else
        {
            // 復活アイテムを使用する
            StartCoroutine(RevivalItemUse());
        }
    }

    /// <summary>
    /// 『街に戻る』が押されたときの処理.
    /// </summary>
    protected override void OnClickReturnButton()
    {
        if (useState != UseState.Non)
        {
            return;
        }
        useState = UseState.Tap;

        SetDialogVisible(false);

        // Outside PvP, a dead player confirms first with a text chosen by the field's death
        // penalty flag, and yes reports Return; a living player exits without reporting. In PvP
        // there is no confirmation, and Return is reported only if the player is dead.
        if (!m_IsPvP)
        {
            // とどめを刺された扱い.
            if (PlayerController.inst.IsDead)
            {
                var tmpDialog = YesNoExec.Create((result) =>
                    {
                        if (result)
                        {
                            action(NetManager.ReturnType.Return);
                            Exit();
                        }
                        else
                        {
                            SetDialogVisible(true);
                            useState = UseState.Non;
                        }
                    },
                    StringTable.GetStringTable(StringTable.TableData.SYSTEM_1184),  // 確認
                    StringTable.GetStringTable(m_FieldEle.is_death_Penalty ? StringTable.TableData.SYSTEM_1185 : StringTable.TableData.SYSTEM_1186)); // <ペナルティ有り:1185,ペナルティなし:1186>
                CommonApiBase.AddDeleteUIObject(tmpDialog.gameObject);
            }
            else
            {
                // アクションなしで街に戻る.
                Exit();
            }
        }
        else
        {
            // PvP戦ならアクションいれる.
            if (PlayerController.inst.IsDead)
            {
                action.Invoke(NetManager.ReturnType.Return);
            }
            Exit();
        }
    }


    /// <summary>
    /// 使用状態
    /// </summary>
    private enum UseState
    {
        Non, // 何もしてない
        Tap, // タップ中
        Use, // アイテム使用中
    }
}
