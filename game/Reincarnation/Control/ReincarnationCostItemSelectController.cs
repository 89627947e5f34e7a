/*
 * Drives the dialog where the player chooses extra cost items to spend, each one lowering the
 * money cost by a fixed unit. Create makes a bare GameObject holding this component. SetInfo must
 * be called right after Create, because Start runs after Create returns and builds the window from
 * those values. Count changes recompute the money and item totals shown. Enter reports the chosen
 * count through GetAdditionalCostItemNum and then closes, Cancel just closes, and Shop hides the
 * dialog and closes once the shop returns, with OnClose receiving true only on that shop path.
 */
using Reincarnation.UI;
using System;
using UnityEngine;

namespace Reincarnation.Control {
    public class ReincarnationCostItemSelectController : MonoBehaviour {


        /// <summary>コールバック追加時数算出</summary>
        public event Action<int> GetAdditionalCostItemNum = _ => { };

        /// <summary>コールバック終了</summary>
        public event Action<bool> OnClose = _ => { };

        /// <summary>
        /// Built once in SetupCostItemSelectWindow and destroyed in CloseTask.
        /// </summary>
        private ReincarnationCostItemSelectWindow costItemSelectWindow;

        private ReincarnationLevelCostElement levelcostElement;
        private ItemElement costItemElement;
        private InventoryListResponsePacket.Bag bag;
        /// <summary>
        /// Money removed per extra item; nullable so that Awake can detect a missing constant and
        /// fall back.
        /// </summary>
        private int? reduceUnit;

        /// <summary>
        /// Currently chosen count, kept in step with the counter by UpdateUseCostItemNum.
        /// </summary>
        private int useItemNum;

        public static ReincarnationCostItemSelectController Create() {
            return new GameObject(nameof(ReincarnationCostItemSelectController)).AddComponent<ReincarnationCostItemSelectController>();
        }

        void Awake() {
            this.reduceUnit = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.REINCARNATION_REDUCE_UNIT);
            if (!this.reduceUnit.HasValue) {
                // Fallback unit used when constant data has no value.
                this.reduceUnit = 500000;
            }
        }


        public void SetInfo(ReincarnationLevelCostElement _levelCostEle, ItemElement _costItemEle, InventoryListResponsePacket.Bag _bag, int _useItemNum) {
            this.levelcostElement = _levelCostEle;
            this.costItemElement = _costItemEle;
            this.bag = _bag;
            this.useItemNum = _useItemNum;
        }

        // Use this for initialization
        void Start() {
            SetupCostItemSelectWindow();
        }

        /// <summary>
        /// アイテム数量選択ウィンドウのセットアップ
        /// </summary>
        private void SetupCostItemSelectWindow() {
            // Labels and handlers are attached only on first setup, so they are never added twice.
            if (costItemSelectWindow == null) {
                costItemSelectWindow = ReincarnationCostItemSelectWindow.Create();
                costItemSelectWindow.EnterButtonLabel = StringTable.GetStringTable(StringTable.CHOICE);
                costItemSelectWindow.CancelButtonLabel = StringTable.GetStringTable(StringTable.SELECT_NO);
                costItemSelectWindow.ShopButtonLabel = string.Format(StringTable.GetStringTable(StringTable.USER_COLOR_START + 126), costItemElement.jpName);
                costItemSelectWindow.TitleLabel = StringTable.GetStringTable(StringTable.USER_COLOR_START + 129);
                costItemSelectWindow.TitleNeedMoneyLabel = StringTable.GetStringTable(StringTable.USER_COLOR_START + 132);
                costItemSelectWindow.TitleNeedCostItemLabel = string.Format(StringTable.GetStringTable(StringTable.USER_COLOR_START + 133), costItemElement.jpName);
                costItemSelectWindow.TitleCountInputLabel = StringTable.GetStringTable(StringTable.USER_COLOR_START + 131);

                // itemNo 0 means the player holds none, so the bar shows master data instead of a
                // held stack.
                if (bag.itemNo != 0) {
                    costItemSelectWindow.CostItemBar.SetItemInfo(bag);
                } else {
                    costItemSelectWindow.CostItemBar.SetItemInfo(costItemElement);
                }
                costItemSelectWindow.CostItemBar.ParamLabel.text =
                    string.Format(StringTable.GetStringTable(StringTable.USER_COLOR_START + 130), costItemElement.jpName, reduceUnit.Value);

                // Handlers run in the order they were added, so the count is reported before
                // CloseTask destroys this object.
                costItemSelectWindow.OnEnterButtonClick += () => {
                    GetAdditionalCostItemNum.Invoke(useItemNum);
                };
                // modeless確認ダイアログを閉じる：終了
                costItemSelectWindow.OnEnterButtonClick += () => CloseTask(false);
                costItemSelectWindow.OnCancelButtonClick += () => CloseTask(false);
                costItemSelectWindow.OnShopButtonClick += () => OpenAcShop();

                costItemSelectWindow.CountInputCtrl.CountChangeFunc = this.OnChangeCostItemNum;
            }

            costItemSelectWindow.CountInputCtrl.MinCnt = 0;
            // The maximum is the smaller of the items needed to bring the money cost to zero and
            // the stock left after the base item cost, never below 0. Example: cost 1,200,000 with
            // unit 500,000 gives ceil(2.4) = 3; stock 5 with a base need of 1 gives 4; the maximum
            // is 3.
            int moneyCalc = (int)Math.Ceiling(levelcostElement.cost_money / (double)reduceUnit.Value);
            int itemCalc = bag.itemCount - levelcostElement.cost_item_num;
            costItemSelectWindow.CountInputCtrl.MaxCnt = Mathf.Max(Mathf.Min(moneyCalc, itemCalc), 0);
            costItemSelectWindow.CountInputCtrl.NowCnt = useItemNum;

            UpdateUseCostItemNum(useItemNum);
        }

        private void OnChangeCostItemNum(int num) {
            UpdateUseCostItemNum(num);
        }

        private void UpdateUseCostItemNum(int num) {
            // The money cost is floored at 0. Continuing the example, 3 items gives 1,200,000 −
            // 1,500,000, shown as 0, and the item line shows 1 + 3 = 4.
            int needMoney = Mathf.Max(levelcostElement.cost_money - reduceUnit.Value * num, 0);

            useItemNum = num;

            // 必要ゲーム内通貨表示
            costItemSelectWindow.NeedMoneyLabel = string.Format(StringTable.GetStringTable(StringTable.NUM_MONEY), needMoney);
            costItemSelectWindow.NeedCostItemLabel = string.Format(StringTable.GetStringTable(StringTable.USER_COLOR_START + 134), (levelcostElement.cost_item_num + num));
        }

        /// <summary>
        /// ATELIER COIN SHOPを開く
        /// </summary>
        private void OpenAcShop() {
            // Any shop result ends this dialog with true; meanwhile the window is only hidden.
            PaidShop.PaidShopManager.Create(
                (GameConstants.WindowResult res) => { this.CloseTask(true); },
                PaidShop.PaidShopCategory.Shop, this.costItemElement.itemNo
                );

            if (this.costItemSelectWindow != null) {
                this.costItemSelectWindow.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        private void CloseTask(bool isFinish) {
            // Listeners are notified before anything is destroyed.
            OnClose.Invoke(isFinish);
            if (costItemSelectWindow) {
                Destroy(costItemSelectWindow.gameObject);
                costItemSelectWindow = null;
            }
            // The controller destroys itself as well, so showing the dialog again needs a new
            // Create.
            Destroy(gameObject);
        }

    }
}
