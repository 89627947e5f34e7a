/*
 * Confirms that the character may be reborn before the manager runs the rebirth. On Awake it looks
 * up the cost item from constant data and fills placeholder labels. The manager then calls
 * CanDoReincarnation, which refreshes the character status from the server, and then
 * CheckCondition. CheckCondition gathers unlocked cost-item stock from the bag and the garage,
 * checks the target quest and finally calls CheckReincarnationCondition. That method rewrites each
 * condition row, marks the failed ones and enables OK only when the level, quest, money and item
 * checks all pass. OK runs the rebirth through the manager with no extra items, Back returns to
 * the main window and Shop opens the paid shop.
 */
using Reincarnation.Control;
using System;
using System.Collections;
using UnityEngine;
using static InventoryListResponsePacket;

/// <summary>
/// 転生前確認ウィンドウ
/// </summary>
public class ReincarnationConfirmationWindow : UiPanelControl {

    /// <summary>タイトルテキスト</summary>
    [SerializeField] private UILabel m_titleLabel;
    /// <summary>説明テキスト</summary>
    [SerializeField] private UILabel m_descLabel;
    /// <summary>実行条件テキスト</summary>
    [SerializeField] private UILabel m_conditionTitleLabel;
    /// <summary>決定ボタンテキスト</summary>
    [SerializeField] private UILabel m_okButtonLabel;
    /// <summary>決定ボタン画像</summary>
    [SerializeField] private UISprite m_okButtonSpirte;
    /// <summary>ショップボタンテキスト</summary>
    [SerializeField] private UILabel m_shopButtonLabel;
    /// <summary>決定ボタン当たり判定</summary>
    [SerializeField] private BoxCollider m_okButtonCollider;
    /// <summary>キャンセルボタンテキスト</summary>
    [SerializeField] private UILabel m_cancelButtonLabel;
    /// <summary>実行条件説明テキスト</summary>
    [SerializeField] private UILabel[] m_conditionDescLabels;
    /// <summary>実行条件結果テキスト</summary>
    [SerializeField] private UILabel[] m_conditionResultLabels;

    /// <summary>マネージャーのインスペクター</summary>
    private ReincarnationManager m_mane;

    /// <summary>必要アイテム</summary>
    private ItemElement m_costItemEle;

    /// <summary>
    /// Cost row for the level used in the checks; set in CheckReincarnationCondition and read for
    /// the money and item amounts.
    /// </summary>
    private ReincarnationLevelCostElement m_levelCostElement;

    /// <summary>ターゲットクエストをクリアしたか</summary>
    private bool isClearedTargetQuest;

    /// <summary>
    /// Rebirth rule for the current reincarnation count, holding the lower level limit and the
    /// quest that must be cleared.
    /// </summary>
    private ReincarnationTriggerElement m_triggerElement;

    /// <summary>
    /// Unlocked stock of the cost item, summed over bag and garage; itemNo 0 means no unlocked
    /// stack was found. Rebuilt on every CheckCondition.
    /// </summary>
    private Bag haveConstItem;

    /// <summary>マネージャー設定用</summary>
    public ReincarnationManager Manager { set { m_mane = value; } }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Awake() {
        base.Awake();
        // The constant's first value is parsed as the item number of the rebirth consumable;
        // without the constant m_costItemEle stays null and the item check is skipped later.
        var tempConst = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REINCARNATION_COST_ITEM_NO);
        if (tempConst != null) {
            m_costItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(int.Parse(tempConst.value[0]));
        }
        SetText();
        SetFocus();
    }

    /// <summary>
    /// テキスト設定
    /// </summary>
    private void SetText() {
        m_titleLabel.text = StringTable.GetStringTable(StringTable.USER_COLOR_START + 99);
        m_descLabel.text = StringTable.GetStringTable(StringTable.USER_COLOR_START + 108);
        m_conditionTitleLabel.text = StringTable.GetStringTable(StringTable.USER_COLOR_START + 109);
        m_okButtonLabel.text = StringTable.GetStringTable(StringTable.USER_COLOR_START + 113);
        m_cancelButtonLabel.text = StringTable.GetStringTable(StringTable.CANCEL_OR_QUESTION_MARK);
        m_shopButtonLabel.text = string.Format(StringTable.GetStringTable(StringTable.USER_COLOR_START + 126), m_costItemEle != null ? m_costItemEle.jpName : string.Empty);
        // Placeholder values of 0 until CheckReincarnationCondition writes the real ones; the
        // fourth format takes an item name and a count.
        m_conditionDescLabels[0].text = string.Format(StringTable.GetStringTable(StringTable.USER_COLOR_START + 110), 0);
        m_conditionDescLabels[1].text = string.Format(StringTable.GetStringTable(StringTable.USER_COLOR_START + 111), 0);
        m_conditionDescLabels[2].text = string.Format(StringTable.GetStringTable(StringTable.USER_COLOR_START + 112), 0);
        m_conditionDescLabels[3].text = string.Format(StringTable.GetStringTable(StringTable.USER_COLOR_START + 125), string.Empty, 0);
        // Every row starts with the pass text, and each failed check later overwrites only its own
        // row: 0 level, 1 quest, 2 money, 3 item.
        for (var i = 0; i < m_conditionResultLabels.Length; i++) {
            m_conditionResultLabels[i].text = StringTable.GetStringTable(StringTable.CHOICE);
        }
    }

    /// <summary>
    /// 転生処理が可能かチェック
    /// </summary>
    public IEnumerator CanDoReincarnation(Action<bool> canRein) {
        // Waits for the status response and stores it in the player status before reporting; the
        // callback always receives true.
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(status => {
            PlayerController.inst.playerStatus.UpdateStatus(status);
        }, new ChrStatRequestPacket());
        canRein(true);
        yield break;
    }

    /// <summary>
    /// 条件チェック
    /// </summary>
    public IEnumerator CheckCondition(Action res) {
        var status = PlayerController.inst.playerStatus;
        Bag? bagCostItem = null;
        // Only the first matching stack in the bag is taken.
        yield return CommonApi.GetInventoryItemListStart(inventory => {
            var index = Array.FindIndex(inventory.inBag, item => m_costItemEle != null && item.itemNo == m_costItemEle.itemNo);
            if (index >= 0) {
                bagCostItem = inventory.inBag[index];
            }
        }
        );

        Bag? garageCostItem = null;
        // Only the first matching stack in the garage list is taken.
        yield return CommonApi.ListupGarageStart((garageBags, capacity) => {
            var index = Array.FindIndex(garageBags, item => m_costItemEle != null && item.itemNo == m_costItemEle.itemNo);
            if (index >= 0) {
                garageCostItem = garageBags[index];
            }
        });

        // Locked stacks are never counted. Example: bag 3 unlocked plus garage 2 unlocked gives 5;
        // a locked bag stack with garage 2 gives 2; both locked leaves the default with itemNo 0.
        haveConstItem = default(Bag);
        if (bagCostItem.HasValue) {
            if (!bagCostItem.Value.locked) {
                haveConstItem = bagCostItem.Value;
            }
        }
        if (garageCostItem.HasValue) {
            if (!garageCostItem.Value.locked) {
                // itemNo is nonzero only when the bag stack was taken, so in that case the garage
                // count is added to it instead of replacing it.
                if (haveConstItem.itemNo != 0) {
                    haveConstItem.itemCount += garageCostItem.Value.itemCount;
                } else {
                    haveConstItem = garageCostItem.Value;
                }
            }
        }

        // The rule is looked up by how many rebirths the character already has, so each rebirth
        // moves on to the next rule.
        m_triggerElement = GlobalResources.GLOBAL_RESOURCES.reincarnationTriggerData.find(status.reincarnationCount);
        if (m_triggerElement != null) {
            // 要求クエストのクリアチェック
            yield return CommonApi.QuestClearCheckStart(
                _result => {
                    // Only the completed state counts as cleared.
                    isClearedTargetQuest = (_result == (int)QuestCheckResponsePacket.QuestCheckResult.completed);
                }, m_triggerElement.quest_no
                );
        }

        // Runs after both inventory lookups and the quest check have finished, so the checks use
        // fresh data; res then lets the manager show this window.
        CheckReincarnationCondition();
        res();
    }

    /// <summary>
    /// 転生可能条件チェック
    /// </summary>
    private void CheckReincarnationCondition() {

        // Resets every row to its pass text, so failures from an earlier check don't stay on
        // screen.
        SetText();
        if (m_triggerElement == null) {
            ChangeEnableOKButton(false);
            return;
        }

        // Each result is ANDed in, and every check runs even after one fails, so every failing row
        // gets marked.
        var isCanRein = true;
        var status = PlayerController.inst.playerStatus;
        // 転生可能レベルか？
        m_conditionDescLabels[0].text = string.Format(StringTable.GetStringTable(StringTable.USER_COLOR_START + 110), m_triggerElement.lower_limit_lv);
        isCanRein &= IsReincarnationLevel(status.level, m_triggerElement.lower_limit_lv);

        var questEle = GlobalResources.GLOBAL_RESOURCES.questData.find(m_triggerElement.quest_no);
        m_conditionDescLabels[1].text = string.Format(StringTable.GetStringTable(StringTable.USER_COLOR_START + 111), questEle != null ? questEle.quest_name : string.Empty);
        isCanRein &= IsClearedTargetQuest(isClearedTargetQuest);

        // The cost row is read at the higher of the current level and the lower limit. Example:
        // limit 100 with level 80 reads the row for 100; level 120 reads the row for 120.
        var checkLevel = status.level >= m_triggerElement.lower_limit_lv ? status.level : m_triggerElement.lower_limit_lv;
        m_levelCostElement = GlobalResources.GLOBAL_RESOURCES.reincarnationLevelCostData.find(checkLevel);
        // お金が足りるか？
        m_conditionDescLabels[2].text =
            string.Format(StringTable.GetStringTable(StringTable.USER_COLOR_START + 112),
            string.Format(StringTable.GetStringTable(StringTable.NUM_MONEY), m_levelCostElement.cost_money));
        isCanRein &= HasCostMoney(status.money, m_levelCostElement.cost_money);

        // 転生消耗品が足りるか？
        if (m_costItemEle != null) {
            m_conditionDescLabels[3].text = string.Format(StringTable.GetStringTable(StringTable.USER_COLOR_START + 125), m_costItemEle.jpName, m_levelCostElement.cost_item_num);
            isCanRein &= HasCostItem(m_levelCostElement.cost_item_num);
        }

        // The shop button is hidden when the platform setting turns the coin shop off or when this
        // level needs no items.
        if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop || m_levelCostElement.cost_item_num == 0) {
            m_shopButtonLabel.transform.parent.gameObject.SetActive(false);
        }

        // OK is clickable only when every check passed; the gray color marks the disabled state.
        ChangeEnableOKButton(isCanRein);
    }

    /// <summary>
    /// 転生レベル以上か？
    /// </summary>
    private bool IsReincarnationLevel(int noewLevel, int needLowLevel) {
        // These helpers write the fail text only on failure; on success the pass text from SetText
        // stays.
        if (noewLevel < needLowLevel) {
            m_conditionResultLabels[0].text = StringTable.GetStringTable(StringTable.USER_COLOR_START + 114);
            return false;
        }
        return true;
    }
    /// <summary>
    /// クリア済みか
    /// </summary>
    private bool IsClearedTargetQuest(bool cleared) {
        if (!cleared) {
            m_conditionResultLabels[1].text = StringTable.GetStringTable(StringTable.USER_COLOR_START + 114);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 転生時のお金を持っているか？
    /// </summary>
    private bool HasCostMoney(int haveMoney, int costMoney) {
        if (haveMoney < costMoney) {
            m_conditionResultLabels[2].text = StringTable.GetStringTable(StringTable.USER_COLOR_START + 114);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 転生時の転生消耗品をもっているか？
    /// </summary>
    private bool HasCostItem(int needItemNum) {

        // 転生消耗品を使用しないので true
        if (needItemNum == 0) {
            return true;
        }
        // itemNo 0 means no unlocked stock was found in either the bag or the garage.
        if (haveConstItem.itemNo == 0) {
            m_conditionResultLabels[3].text = StringTable.GetStringTable(StringTable.USER_COLOR_START + 114);
            return false;
        }
        // Holding exactly the needed number passes.
        if (haveConstItem.itemCount < needItemNum) {
            m_conditionResultLabels[3].text = StringTable.GetStringTable(StringTable.USER_COLOR_START + 114);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 転生実行
    /// </summary>
    private IEnumerator TaskExce() {
        // This screen always runs the rebirth with no extra cost items; the count is reset first
        // so that an earlier value is not sent.
        m_mane.UseCostItemNum = 0;
        m_mane.ReincarnationExc();
        yield break;
    }

    /// <summary>
    /// 決定ボタンの有効切替
    /// </summary>
    private void ChangeEnableOKButton(bool isActive) {
        var col = isActive ? Color.white : Color.gray;
        m_okButtonSpirte.color = col;
        m_okButtonLabel.color = col;
        m_okButtonCollider.enabled = isActive;
    }

    /// <summary>
    /// ボタンクリック時のコールバック
    /// </summary>
    public override void OnChildClick(GameObject component) {
        // Buttons are told apart by GameObject name, so a renamed button in the prefab no longer
        // matches any case.
        switch (component.name) {
            case "OKButton":
                m_mane.StartCoroutine(TaskExce());
                break;
            case "BackButton":
                m_mane.ChangeReincarnationWindow();
                break;
            case "ShopButton":
                this.OepnAcShop();
                break;
        }
    }

    /// <summary>
    /// 戻るキーを押した時のコールバック
    /// </summary>
    public override void OnBackKey() {
        m_mane.ChangeReincarnationWindow();
    }

    /// <summary>
    /// ATELIERCOINSHOPを開く
    /// </summary>
    private void OepnAcShop() {
        // The window is only hidden while the shop is open; whatever result the shop closes with,
        // the whole rebirth screen is closed.
        this.gameObject.SetActive(false);

        PaidShop.PaidShopManager.Create(
            (GameConstants.WindowResult res) => { m_mane.Close(); },
            PaidShop.PaidShopCategory.Shop, m_costItemEle != null ? m_costItemEle.itemNo : 0
            );
    }

    /// <summary>
    /// フォーカスを設定する
    /// </summary>
    private void SetFocus() {
        // Vertical focus order is shop, OK, cancel; each button is the parent object of its label.
        GameObject[] objs = { m_shopButtonLabel.transform.parent.gameObject, m_okButtonLabel.transform.parent.gameObject, m_cancelButtonLabel.transform.parent.gameObject };
        UIFocusableComponent.CreateAndSetFocus(objs, UIFocusableComponent.OperationMode.V, gameObject);
    }
}
