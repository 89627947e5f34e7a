/*
 * Panel view for the extra cost item dialog. It holds inspector-linked labels, a count input and
 * an item bar. Write-only string properties set the label texts, and the count input and item bar
 * are handed to the controller. Button clicks are matched by child GameObject name and raised as
 * three events, and the back key raises the cancel event. Each event starts with an empty handler,
 * so raising it with no subscriber does nothing.
 */
using UnityEngine;
using System;

namespace Reincarnation.UI {
    public class ReincarnationCostItemSelectWindow : UiPanelControl {

        #region inspector property
        [SerializeField]
        private UILabel titleLabel;
        [SerializeField]
        private UILabel enterButtonLabel;
        [SerializeField]
        private UILabel cancelButtonLabel;
        [SerializeField]
        private UILabel shopButtonLabel;
        [SerializeField]
        private UILabel needMoneyLabel;
        [SerializeField]
        private UILabel titleNeedMoneyLabel;
        [SerializeField]
        private UILabel needCostItemLabel;
        [SerializeField]
        private UILabel titleNeedCostItemLabel;

        [SerializeField]
        private UILabel titleCountInputLabel;

        /// <summary>
        /// Counter whose range, start value and change callback are set by the controller.
        /// </summary>
        [SerializeField]
        private CountInput countInputCtrl;

        /// <summary>
        /// Shows either the held stack or the master data of the cost item.
        /// </summary>
        [SerializeField]
        private DispItemBarBase costItemBar;

        /// <summary>
        /// Buttons in vertical focus order, assigned in the inspector and used in Start.
        /// </summary>
        [SerializeField]
        private GameObject[] focusObjects;
        #endregion

        /// <summary>
        /// フォーカスコンポーネント
        /// </summary>
        private UIFocusableComponent focusComponent;

        /// <summary>
        /// 決定処理実行コールバック(Set)
        /// </summary>
        public event Action OnEnterButtonClick = () => { };
        /// <summary>
        /// 戻る処理実行コールバック(Set)
        /// </summary>
        public event Action OnCancelButtonClick = () => { };
        /// <summary>
        /// AC_SHOP開く処理実行コールバック(Set)
        /// </summary>
        public event Action OnShopButtonClick = () => { };

        #region プロパティ
        /// <summary>
        /// タイトルラベル
        /// </summary>
        public string TitleLabel { set { titleLabel.text = value; } }

        /// <summary>
        /// 決定ボタンラベル
        /// </summary>
        public string EnterButtonLabel { set { enterButtonLabel.text = value; } }

        /// <summary>
        /// 戻るボタンラベル
        /// </summary>
        public string CancelButtonLabel { set { cancelButtonLabel.text = value; } }

        /// <summary>
        /// ショップボタンラベル
        /// </summary>
        public string ShopButtonLabel { set { shopButtonLabel.text = value; } }

        /// <summary>
        /// 必要ゲーム内通貨
        /// </summary>
        public string NeedMoneyLabel { set { needMoneyLabel.text = value; } }

        /// <summary>
        /// 必要ゲーム内通貨タイトル
        /// </summary>
        public string TitleNeedMoneyLabel { set { titleNeedMoneyLabel.text = value; } }

        /// <summary>
        /// 必要消耗品
        /// </summary>
        public string NeedCostItemLabel { set { needCostItemLabel.text = value; } }

        /// <summary>
        /// 必要消耗品タイトル
        /// </summary>
        public string TitleNeedCostItemLabel { set { titleNeedCostItemLabel.text = value; } }

        /// <summary>
        /// 消費数タイトル
        /// </summary>
        public string TitleCountInputLabel { set { titleCountInputLabel.text = value; } }

        /// <summary>
        /// カウント入力処理
        /// </summary>
        public CountInput CountInputCtrl { get { return countInputCtrl; } }

        /// <summary>
        /// アイテム情報表示部
        /// </summary>
        public DispItemBarBase CostItemBar { get { return costItemBar; } }

        #endregion


        /// <summary>
        /// 生成
        /// </summary>
        public static ReincarnationCostItemSelectWindow Create() {
            // Loads the prefab under the UI root and returns its component; the caller then fills
            // in the labels and events.
            GameObject windowObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ReincarnationWindow/ReincarnationCostItemSelectWindow", true);
            return windowObject.GetComponent<ReincarnationCostItemSelectWindow>();
        }

        protected override void Awake() {
            base.Awake();
        }

        // Use this for initialization
        void Start() {
            // Runs after Create has returned, by which point the caller has already set the
            // labels.
            focusComponent = UIFocusableComponent.CreateAndSetFocus(focusObjects, UIFocusableComponent.OperationMode.V, gameObject);
        }

        /// <summary>
        /// ボタンクリックのコールバック
        /// </summary>
        public override void OnChildClick(GameObject component) {
            // Names must match the prefab's child buttons; any other name is ignored.
            switch (component.name) {
                case "EnterButton":
                OnEnterButtonClick();
                break;
                case "CancelButton":
                OnCancelButtonClick();
                break;
                case "ShopButton":
                OnShopButtonClick();
                break;
            }
        }

        /// <summary>
        /// The back key acts like Cancel, so a subscriber sees both through OnCancelButtonClick.
        /// </summary>
        public override void OnBackKey() {
            OnCancelButtonClick();
        }
    }
}
