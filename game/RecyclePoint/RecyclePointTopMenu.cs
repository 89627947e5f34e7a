/*
 * Builds and runs the recycle point top menu. Create instantiates the prefab, and Awake does four
 * things: it fills the labels from the string table, hides the help button when no help book
 * applies, restores the three option checkboxes from PlayerPrefs and sets up focus over the
 * buttons and checkboxes. Clicks arrive through OnChildClick and are dispatched by the clicked
 * GameObject's name. Convert and trade deactivate the whole panel, copy the options into
 * RecyclePointManager.instance and wait for the submenu, whose callback reactivates the panel.
 * Closing destroys the object, and OnDestroy writes the raw checkbox states back to PlayerPrefs so
 * the next session starts from them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RecyclePoint
{
    /// <summary>
    /// RecyclePointTopMenu
    /// </summary>
    public class RecyclePointTopMenu : UiPanelControl
    {
        // ステータス変更先
        [SerializeField] private UILabel titleLabel;                                   // タイトルラベル
        [SerializeField] private UILabel optionTitleLabel;                             // Optionタイトルラベル
        [SerializeField] private UILabel convertButtonLabel;                           // 変換ボタンラベル
        [SerializeField] private UILabel tradeButtonLabel;                             // 交換ボタンラベル
        [SerializeField] private UILabel closeButtonLable;                             // 閉じるボタンラベル
        [SerializeField] private UILabel detailOpenTextLabel;                          // 詳細表示テキストラベル
        [SerializeField] private UILabel selectNumTextLabel;                           // 個数指定テキストラベル
        [SerializeField] private UILabel dispUpgradeTextLabel;                         // 強化済み表示設定テキストラベル
        [SerializeField] private UILabel dispUpgradeDescTextLabel;                     // 強化済み表示設定説明テキストラベル
        [SerializeField] private GameObject convertButton;                             // 砕魂ボタン
        [SerializeField] private GameObject tradeButton;                               // 交換ボタン
        [SerializeField] private GameObject closeButton;                               // 閉じるボタン
        /// <summary>
        /// Must stay hidden whenever helpBookElement is null; this has to be redone after every
        /// recursive reactivation, since that also turns this button back on.
        /// </summary>
        [SerializeField] private GameObject helpBookButton;                            // ヘルプボタン
        [SerializeField] private UICheckbox detailOpenCheckBox;                        // 詳細表示チェックボックス
        [SerializeField] private UICheckbox selectNumCheckBox;                         // 操作設定（個数指定）チェックボックス
        [SerializeField] private UICheckbox dispUpgradeCheckBox;                       // 強化済み表示設定チェックボックス
        [SerializeField] private Collider selectNumCheckBoxCollider;                   // 個数指定チェックボックス(使用しない状態ではグレーアウトのため容易に操作不可にする)


        // ローカル変数
        private bool isClickTask;                                   // 排他制御
        /// <summary>
        /// Stays null unless the BREAK_MENU content invite exists, is enabled and points to a help
        /// book; null both hides the help button and makes ClickHelpBookButton return early.
        /// </summary>
        private HelpBookElement helpBookElement;                    // ヘルプ
        private UIFocusableComponent focus;

        // 定数
        private const string RECYCLE_OP_ITEM_DETAIL = "RECYCLE_OP_ITEM_DETAIL";
        /// <summary>
        /// These three strings are the PlayerPrefs keys shared by LoadCheckBoxOption and OnDestroy;
        /// changing one makes previously saved settings fall back to their defaults.
        /// </summary>
        private const string RECYCLE_OP_EACH_SELECT = "RECYCLE_OP_EACH_SELECT";
        private const string RECYCLE_OP_NO_UPGRADE = "RECYCLE_OP_NO_UPGRADE";

        /// <summary>
        /// 生成
        /// </summary>
        public static GameObject Create()
        {
            // プレハブ読込
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/RecyclePoint/RecyclePointTopMenu");
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            //テキスト変更
            this.SetText();
            // Resolves the help book before anything else uses helpBookElement, so the help button
            // is already hidden when the panel first shows.
            this.SetHelpBookElement();
            // The detail checkbox is wired to its click receiver here, so ClickDetailCheckBox only
            // reacts to clicks after this point.
            this.LoadCheckBoxOption();
            // Focus is created last, once every control in GetFocusObjList has its restored state.
            this.SetFocus();
        }

        /// <summary>
        /// テキスト変更
        /// </summary>
        private void SetText()
        {
            // All nine labels take their text from StringTable; the convert button shows the
            // HOME_CONSECRATION entry.
            this.titleLabel.text = StringTable.GetStringTable(StringTable.TableData.HOME_RECYCLEPOINTTITLE);
            this.convertButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.HOME_CONSECRATION);
            this.tradeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.HOME_TRADE);
            this.closeButtonLable.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
            this.optionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.HOME_OPERATIONSETTING);
            this.detailOpenTextLabel.text = StringTable.GetStringTable(StringTable.TableData.HOME_ITEMDETDAIL);
            this.selectNumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.HOME_COUNTSET);
            this.dispUpgradeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.HOME_UPGRADECHECK);
            this.dispUpgradeDescTextLabel.text = StringTable.GetStringTable(StringTable.TableData.HOME_UPGRADECHECK_DESC);
        }

        /// <summary>
        /// 子オブジェクトactive時処理（ボタン押下時処理）
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            // クリック済みなら終了
            if (this.isClickTask == true)
            {
                // A click while isClickTask is set is dropped; the convert and trade callbacks
                // clear it when the panel comes back.
                return;
            }

            // クリック処理スクリプト呼出
            this.StartCoroutine(this.ClickTask(component));
        }

        /// <summary>
        /// ボタンタップ
        /// </summary>
        private IEnumerator ClickTask(GameObject button)
        {
            // ボタン別処理
            switch (button.name)
            {
                // Cases match the GameObject names of the prefab's buttons; a child with any other
                // name falls through, and the coroutine ends without effect.
                case "CloseButton": // 閉じるボタン
                    ClickCloseButton();
                    break;

                case "ConvertButton":   // 変換ボタン
                    // Yielding keeps ClickTask running until the convert flow finishes, so one
                    // click spans the whole submenu session.
                    this.isClickTask = true;
                    yield return CommonUtilBase.StartCoroutine(this.ClickConvertButton());
                    break;

                case "TradeButton": // 交換ボタン
                    this.isClickTask = true;
                    yield return CommonUtilBase.StartCoroutine(this.ClickTradeButton());
                    break;

                case "HelpBookButton": // ヘルプボタン
                    ClickHelpBookButton();
                    break;
            }
        }

        /// <summary>
        /// キー入力の閉じる処理（Android対応）
        /// </summary>
        public override void OnBackKey()
        {
            // クリック済みなら終了
            if (this.isClickTask == true)
            {
                // The back key closes the menu exactly like the close button, under the same click
                // guard.
                return;
            }

            // 閉じるボタン処理
            this.ClickCloseButton();
        }

        /// <summary>
        /// 閉じるボタンタップ
        /// </summary>
        private void ClickCloseButton()
        {
            // Destroying the panel triggers OnDestroy, which saves the checkbox states.
            Destroy(this.gameObject);
        }

        /// <summary>
        /// 変換ボタン押下
        /// </summary>
        private IEnumerator ClickConvertButton()
        {
            //　一時停止
            CommonUtilBase.SetActiveRecursively(this.gameObject, false);
            //　子オブジェクトのチェックボックスの情報をRecyclePointManagerのstaticフィールドに送る。
            this.SendCheckBoxInfo();

            //変換画面 下地生成
            yield return CommonUtilBase.StartCoroutine(RecyclePointExec.ConvertMenuExec(() => {
                //コルーチン停止
                isClickTask = false;
                //再起動
                CommonUtilBase.SetActiveRecursively(this.gameObject, true);
                // SetActiveRecursively(true) has just reactivated every child, including a help
                // button hidden in Awake, so it is hidden again when there is no help book.
                if (this.helpBookElement == null)
                {
                    this.helpBookButton.SetActive(false);
                }
            }));
        }

        /// <summary>
        /// 交換ボタン押下
        /// </summary>       
        private IEnumerator ClickTradeButton()
        {
            // The whole panel, children included, is deactivated while the trade menu is open.
            CommonUtilBase.SetActiveRecursively(this.gameObject, false);
            // Options are copied to the manager before the trade menu starts, so the submenu reads
            // the current checkbox state.
            this.SendCheckBoxInfo();

            // The callback runs when the trade menu ends and mirrors the convert callback: it
            // clears the click guard, reactivates the panel and re-hides the help button if
            // needed.
            yield return CommonUtilBase.StartCoroutine(RecyclePointExec.TradeMenuExec(() => {
                //コルーチン停止
                //再起動
                this.isClickTask = false;
                CommonUtilBase.SetActiveRecursively(this.gameObject, true);
                if (this.helpBookElement == null)
                {
                    this.helpBookButton.SetActive(false);
                }
            }));
        }

        /// <summary>
        /// ヘルプボタン押下
        /// </summary>
        private void ClickHelpBookButton()
        {
            // This guard keeps a click from opening help when no help book was found.
            if (this.helpBookElement == null)
            {
                return;
            }
            // Only this object is deactivated, not recursively; the callback ignores its result
            // argument and simply shows the panel again when help closes.
            this.gameObject.SetActive(false);
            HelpContentExec.Create((res) =>
            {
                this.gameObject.SetActive(true);
            }, this.helpBookElement);
        }

        /// <summary>
        /// チェックボックスの情報をManagerに送る
        /// </summary>
        private void SendCheckBoxInfo()
        {
            // Two of the three values are inverted on the way to the manager. With defaults on
            // first run, detail is checked (key default 1) and sends checkDispDetail false.
            // Select-number is unchecked (key default 0) and sends false. Upgrade is checked (key
            // default 1) and sends checkDispUpgradeItem false.
            RecyclePointManager manager = RecyclePointManager.instance;
            manager.checkDispDetail = !this.detailOpenCheckBox.isChecked;
            manager.checkSelectNum = this.selectNumCheckBox.isChecked;
            manager.checkDispUpgradeItem = !this.dispUpgradeCheckBox.isChecked;
        }

        /// <summary>
        /// 前回の操作を読み込みようのメソッド
        /// </summary>
        private void LoadCheckBoxOption()
        {
            //　チェックボックスの説明、性質

            //　詳細チェックボックス
            //　レEビュー承認済みのチェックボックスを使用しており　チェックが入ると詳細押下状態になる。
            //　また他の機能が入っているのと作業を簡略化するために　isCheckを逆にして保存等を行う。
            //　マネージャーに送る前には　逆にして開放時に逆にする。
            this.detailOpenCheckBox.isChecked = PlayerPrefs.GetInt(RECYCLE_OP_ITEM_DETAIL, 1) == 1 ? true : false;
            // NGUI's checkbox calls the receiver's method by name through SendMessage, so
            // ClickDetailCheckBox is reached despite being private and must keep this exact name.
            this.detailOpenCheckBox.eventReceiver = this.gameObject;
            this.detailOpenCheckBox.functionName = "ClickDetailCheckBox";

            //　描画していない時に発動　 
            this.selectNumCheckBox.isChecked = PlayerPrefs.GetInt(RECYCLE_OP_EACH_SELECT) == 1 ? true : false;

            //　強化済みのフィルターを入れる処理をマネージャーが行う。
            this.dispUpgradeCheckBox.isChecked = PlayerPrefs.GetInt(RECYCLE_OP_NO_UPGRADE, 1) == 1 ? true : false;
        }

        /// <summary>
        /// 詳細ON/OFFを受け取る。
        /// </summary>
        private void ClickDetailCheckBox()
        {
            // A checked detail box enables the select-number option. An unchecked one greys out
            // its label and check mark and disables its collider so it cannot be toggled. Since
            // the manager receives the inverse, select-number is usable exactly when
            // checkDispDetail will be sent as false.
            if (this.detailOpenCheckBox.isChecked)
            {
                this.selectNumTextLabel.color = Color.white;
                this.selectNumCheckBox.GetComponent<Collider>().enabled = true;
                this.selectNumCheckBox.checkSprite.color = Color.red;
            }
            else
            {
                this.selectNumTextLabel.color = Color.gray;
                this.selectNumCheckBox.GetComponent<Collider>().enabled = false;
                this.selectNumCheckBox.checkSprite.color = Color.gray;
            }
            // The check mark alpha follows the select-number state in both branches, so a checked
            // but disabled box still shows a gray mark and an unchecked one shows none.
            this.selectNumCheckBox.checkSprite.alpha = this.selectNumCheckBox.isChecked ? 1 : 0;
        }

        /// <summary>
        /// 開放時に保存をする
        /// </summary>
        private void OnDestroy()
        {
            //　チェックボックスの説明、性質
            //　レビューチェックボックスを使用しており　チェックが入ると詳細押下状態になる。
            //　また他の機能が入っているのと作業を簡略化するために　isCheckを逆にして保存等を行う。
            //　呼び出しには単純に　詳細ON/OFF機能なので　チェックボックスの状態を送る。
            //　staticフィールドは 開放前は　チェックが入った状態なので　isCheckした結果の逆を取る。
            PlayerPrefs.SetInt(RECYCLE_OP_ITEM_DETAIL, (this.detailOpenCheckBox.isChecked ? 1 : 0));

            //　描画していない時に発動　 
            PlayerPrefs.SetInt(RECYCLE_OP_EACH_SELECT, (this.selectNumCheckBox.isChecked ? 1 : 0));

            //　Enchant完了品表示モードはD&Bの都合上　変更してはならない
            PlayerPrefs.SetInt(RECYCLE_OP_NO_UPGRADE, (this.dispUpgradeCheckBox.isChecked ? 1 : 0));

        }

        /// <summary>
        /// db.helpBook情報取得
        /// </summary>
        private void SetHelpBookElement()
        {
            // ContentInviteElement? is nullable, so a missing BREAK_MENU entry comes back as null,
            // and .Value is read only after that check.
            ContentInviteElement? contentInvite = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.BREAK_MENU);
            if(contentInvite != null)
            {
                if(contentInvite.Value.isEnable)
                {
                    // The help book is looked up by the invite's help_book_id; a null result is
                    // handled by the hide check below.
                    this.helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInvite.Value.help_book_id);
                } 
            }
            // This covers three cases: no invite, a disabled invite, or no help book found for the
            // id.
            if (this.helpBookElement == null)
            {
                this.helpBookButton.SetActive(false);
            }
        }

        /// <summary>
        /// フォーカス
        /// </summary>
        private void SetFocus()
        {
            // The focus component receives the controls as an array in the order built by
            // GetFocusObjList, with this panel as owner.
            this.focus = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
        }

        /// <summary>
        /// オブジェクトリストセット取得
        /// </summary>
        /// <returns></returns>
        private List<GameObject> GetFocusObjList()
        {
            // The help button is not in this list, so focus never reaches it; the order is the
            // three buttons followed by the three checkboxes.
            List<GameObject> objList = new List<GameObject>();
            objList.Add(this.convertButton);
            objList.Add(this.tradeButton);
            objList.Add(this.closeButton);
            objList.Add(this.detailOpenCheckBox.gameObject);
            objList.Add(this.selectNumCheckBox.gameObject);
            objList.Add(this.dispUpgradeCheckBox.gameObject);
            return objList;
        }
    }
}
