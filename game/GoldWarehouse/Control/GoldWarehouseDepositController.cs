/*
 * Drives a single deposit into the gold warehouse. Awake loads the limits and the fee from the
 * constant table. Start shows a one-time fee notice, then fetches the carried money, the stored
 * money and the course, and builds the input window. OnMoneyInput validates the amount, Enter
 * opens the confirm window, and Yes sends the deposit request. Success re-fetches both balances
 * and shows a result dialog; failure returns to the input window. CloseTask raises OnClose and
 * destroys both windows and this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoldWarehouse.UI;

namespace GoldWarehouse.Control {
    public class GoldWarehouseDepositController : MonoBehaviour {

        /* コンテンツに設定した定数　*/
        private int depositCommission = 5;    //預入手数料は5%.　ctype 883

        /* 定数の初期値 */
        private long maxStoreMax = 50000000000L;//預入上限　50,000,000,000魔
        /// <summary>
        /// Lower clamp bound for the amount entered in OnMoneyInput.
        /// </summary>
        private int minDepositMoney = 100; //最小預入額 ctype807

        /* 処理の途中で使用 */
        private GoldWarehouseInputWindow moneyInputWindow = null;
        private GoldWarehouseConfirmWindow confirmWindow = null;

        /// <summary>
        /// 預入金額
        /// </summary>
        private int inputDepositMoney = 0;

        /* 画面に表示するもの */
        private long depositMoney = 0;  //預入額
        /// <summary>
        /// Carried money is an int, while the stored amount is a long.
        /// </summary>
        private int haveMoney = 0;      //所持金

        /// <summary>
        /// クローズ処理
        /// </summary>
        public event System.Action<bool> OnClose = (isCancel) => { };

        public static GoldWarehouseDepositController Create() {
            GameObject ret = new GameObject("GoldWarehouseDepositController");
            GoldWarehouseDepositController controller = ret.AddComponent<GoldWarehouseDepositController>();
            return controller;
        }

        private void Awake() {
            // Loading in Awake makes the table values ready before Start builds any text from
            // them.
            LoadConstValue();
        }

        private IEnumerator Start() {

            //初回手数料表示
            yield return CheckCommissionAtFirstTime();

            // 預入金額入力ウインドウ
            yield return SetupDepositInputWindow();
        }

        private IEnumerator CheckCommissionAtFirstTime() {
            // This check runs before the course lookup, so the one-time notice uses the table fee
            // even for players whose all course later sets it to 0.
            if (this.depositCommission <= 0) {
                yield break;
            }

            string firstTimeKey = "CONFIRM_COMMISSION";
            if (PlayerPrefs.GetInt(firstTimeKey, 0) != 0) {
                yield break;
            }

            // The key is written before the notice appears, so it counts as shown even if the
            // window is never closed.
            PlayerPrefs.SetInt(firstTimeKey, 1);

            var okWindow = OkWindowExec.Create((result) => { }, StringTable.GetStringTable(1973), string.Format(StringTable.GetStringTable(1974), this.depositCommission));
            okWindow.SetButtonLabelText(StringTable.GetStringTable(10));

            // Polls each frame until okWindow compares equal to null.
            while (okWindow != null) {
                yield return null;
            }
        }

        private void LoadConstValue() {
            var constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BANK_STORED_MAX);
            if (constElement != null) {
                // Only the first value is read; text that is not a valid number makes Parse throw.
                this.maxStoreMax = long.Parse(constElement.value[0]);
            }

            constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BANK_DEPOSIT_COMMISSION);
            if (constElement != null) {
                this.depositCommission = int.Parse(constElement.value[0]);
            }

            constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BANK_DEPOSIT_MIN_MONEY);
            if (constElement != null) {
                this.minDepositMoney = int.Parse(constElement.value[0]);
            }
        }

        private IEnumerator SetupDepositInputWindow() {
            // The connecting dialog covers both server fetches and the course lookup, and it is
            // removed at the end of this method.
            CommonUtilBase.CreateConnectDialog();

            //所持金を取得
            yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((status) => {
                this.haveMoney = status.inHaveMoney;
            }, new ChrStatRequestPacket());

            //預入金額を取得
            yield return CommonApi.BankGetStatusStart((bankStatus) => {
                this.depositMoney = bankStatus.money;
            });

            //預入コース処理
            int courseType = (int)MyPageCourseInfo.CourseType_.NONE_;
            //1日コース適用されているか
            yield return MyPageCourseInfo.GetEnableCourseType_1Day((int ret) => courseType = ret, AccountInfo.inst.user_course_types);

            //オールコースの場合は手数料かからない。
            if (MyPageCourseInfo.IsCouseType_All_(courseType)) {
                // Setting the fee to 0 here removes it from both the input message and the confirm
                // window.
                depositCommission = 0;
            }

            // 入力ウインドウ生成
            if (this.moneyInputWindow == null) {
                // The window, its labels and its handlers are set up only on first creation, so
                // repeated setup never adds duplicate handlers.
                this.moneyInputWindow = GoldWarehouseInputWindow.Create();
                this.moneyInputWindow.TitleLabel = StringTable.GetStringTable(1975);
                this.moneyInputWindow.EnterButtonLabel = StringTable.GetStringTable(1972);
                this.moneyInputWindow.CancelButtonLabel = StringTable.GetStringTable(2);
                this.moneyInputWindow.TitleInputMoneyLabel = StringTable.GetStringTable(1976);
                this.moneyInputWindow.InputDefaultLabel = StringTable.GetStringTable(1977);
                this.moneyInputWindow.TitleDepositLabel = StringTable.GetStringTable(1970);
                this.moneyInputWindow.TitleHaveMoney = StringTable.GetStringTable(1971);

                var messageSb = new System.Text.StringBuilder();
                if (this.depositCommission > 0) {
                    messageSb.Append(string.Format(StringTable.GetStringTable(1978), this.depositCommission));
                }
                messageSb.Append(string.Format(StringTable.GetStringTable(1969), string.Format(StringTable.GetStringTable(1999), this.maxStoreMax)));
                this.moneyInputWindow.MessageLabel = messageSb.ToString();
                this.moneyInputWindow.OnInput += this.OnMoneyInput;
                this.moneyInputWindow.OnEnterButtonClick += this.SetupConfirmWindow;
                this.moneyInputWindow.OnCancelButtonClick += () => { this.CloseTask(isCancel: true); };
            }

            // The two balance labels are refreshed on every setup, outside the first-creation
            // block.
            this.moneyInputWindow.HaveMoneyLabel = string.Format(StringTable.GetStringTable(1999), this.haveMoney);
            this.moneyInputWindow.DepositLabel = string.Format(StringTable.GetStringTable(1999), this.depositMoney);

            // Enter stays disabled until OnMoneyInput accepts an amount.
            this.moneyInputWindow.EnterButtonEnabled = false;

            CommonUtilBase.DeleteConnectDialog();
        }

        private void CloseTask(bool isCancel) {
            // Listeners are told before the windows and this object are destroyed.
            this.OnClose(isCancel);
            if (this.confirmWindow != null) {
                Destroy(this.confirmWindow.gameObject);
            }
            if (this.moneyInputWindow != null) {
                Destroy(this.moneyInputWindow.gameObject);
            }
            Destroy(this.gameObject);
        }

        private void OnMoneyInput(UIInput input, string inputString) {
            if (string.IsNullOrEmpty(inputString)) {
                this.moneyInputWindow.EnterButtonEnabled = false;
                return;
            }

            int iInput;
            // Text that does not fit an int, including values over int.MaxValue, is cleared and
            // Enter is disabled.
            if (int.TryParse(inputString, out iInput) == false) {
                input.text = string.Empty;
                this.moneyInputWindow.EnterButtonEnabled = false;
                return;
            }
            // Values below the minimum are raised to it. For example, with a minimum of 100,
            // typing 50 gives 100, and the field is rewritten to the formatted 100.
            this.inputDepositMoney = Mathf.Clamp(iInput, this.minDepositMoney, GameConstants.MONEY_MAX);
            // An amount above the carried money is shown in red with Enter disabled. For example,
            // 100 typed while carrying 80 is rejected.
            if (this.inputDepositMoney > this.haveMoney) {
                this.moneyInputWindow.EnterButtonEnabled = false;
                input.activeColor = Color.red;
                input.text = string.Format(StringTable.GetStringTable(1999), this.inputDepositMoney);
                return;
            }

            this.moneyInputWindow.EnterButtonEnabled = true;
            input.activeColor = Color.white;
            input.text = string.Format(StringTable.GetStringTable(1999), this.inputDepositMoney);
        }

        private void SetupConfirmWindow() {
            if (this.confirmWindow == null) {
                this.confirmWindow = GoldWarehouseConfirmWindow.Create();
                this.confirmWindow.TitleLabel = StringTable.GetStringTable(1979);
                this.confirmWindow.TitleMoneyNotationLabel = StringTable.GetStringTable(1980);
                this.confirmWindow.YesButtonLabel = StringTable.GetStringTable(10);
                this.confirmWindow.NoButtonLabel = StringTable.GetStringTable(2);
                this.confirmWindow.OnYesOrNoButtonClick += (result) => { this.OnConfirmButtonClick(result); };
            }
            // The confirm window shows the amount as last clamped in OnMoneyInput.
            this.confirmWindow.MoneyNotationLabel = string.Format(StringTable.GetStringTable(1999), this.inputDepositMoney);
            if (this.depositCommission > 0) {
                // The fee is only displayed and is truncated to an int. For example, 12345 at 5%
                // is 617.25, shown as 617. The request sends the full inputDepositMoney.
                int commission = (int)(this.inputDepositMoney * (double)this.depositCommission / 100);
                string comissionString = string.Format(StringTable.GetStringTable(1999), commission);
                this.confirmWindow.MessageLabel = string.Format(StringTable.GetStringTable(1981), comissionString);
            } else {
                this.confirmWindow.MessageLabel = StringTable.GetStringTable(1987);
            }

            // Only one window is visible at a time: confirm replaces input.
            this.confirmWindow.gameObject.SetActive(true);
            this.moneyInputWindow.gameObject.SetActive(false);
        }

        private void OnConfirmButtonClick(bool result) {
            if (result) {
                this.StartDepositProcess();
            } else {
                this.moneyInputWindow.gameObject.SetActive(true);
            }
            // The confirm window is hidden on both answers. After Yes, the input window stays
            // hidden while the request runs.
            this.confirmWindow.gameObject.SetActive(false);
        }

        private void StartDepositProcess() {
            this.StartCoroutine(this.StartDepostProcessInternal());
        }

        private IEnumerator StartDepostProcessInternal() {
            CommonUtilBase.CreateConnectDialog();
            // MAX_ marks a result the callback never set; anything other than NONE_ goes to the
            // failure dialog.
            ServerApiResult resultCode = ServerApiResult.MAX_;
            yield return CommonApi.BankDepositStart((dst) => resultCode = dst.result, this.inputDepositMoney);
            switch (resultCode) {
                case ServerApiResult.NONE_:
                    // On success the connecting dialog is left up, and CreateSuccesssDialog
                    // removes it after re-fetching the balances.
                    this.StartCoroutine(this.CreateSuccesssDialog());
                    yield break;
            }

            CommonUtilBase.DeleteConnectDialog();
            this.CreateDepositFailedDialog(resultCode);
        }

        private IEnumerator CreateSuccesssDialog() {
            //所持金を取得
            yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((status) => {
                this.haveMoney = status.inHaveMoney;
            }, new ChrStatRequestPacket());

            // 預入金額を更新
            yield return CommonApi.BankGetStatusStart((bankStatus) => {
                this.depositMoney = bankStatus.money;
            });

            GoldWarehouseResultWindow dialog = GoldWarehouseResultWindow.Create();
            dialog.TitleLabel = StringTable.GetStringTable(1982);
            dialog.MessageLabel = StringTable.GetStringTable(1983);
            dialog.OkButtonLabel = StringTable.GetStringTable(0);
            dialog.TitleDepositLabel = StringTable.GetStringTable(1970);
            dialog.TitleHaveMoney = StringTable.GetStringTable(1971);
            dialog.DepositLabel = string.Format(StringTable.GetStringTable(1999), this.depositMoney);
            dialog.HaveMoneyLabel = string.Format(StringTable.GetStringTable(1999), this.haveMoney);
            // OK closes the result dialog and ends the whole flow as not cancelled.
            dialog.OnOkButtonClick += () => {
                Destroy(dialog.gameObject);
                dialog = null;

                this.CloseTask(isCancel: false);
            };

            CommonUtilBase.DeleteConnectDialog();
        }

        private void CreateDepositFailedDialog(ServerApiResult resultCode) {
            // Closing the failure notice shows the input window again with the entered amount
            // kept, so the player can retry.
            var okWindow = OkWindowExec.Create((res) => { this.moneyInputWindow.gameObject.SetActive(true); }, StringTable.GetStringTable(1984), this.GetErrorMessageAtDepositFailed(resultCode));
            okWindow.SetButtonLabelText(StringTable.GetStringTable(10));
        }

        private string GetErrorMessageAtDepositFailed(ServerApiResult resultCode) {
            string ret;
            switch (resultCode) {
                case ServerApiResult.NO_MONEY:
                    ret = StringTable.GetStringTable(1985);
                    break;

                case ServerApiResult.BANK_STORED_MAX_OVER:
                // BANK_STORED_MAX_OVER and every unlisted result share the same message.
                default:
                    ret = StringTable.GetStringTable(1986);
                    break;
            }

            return ret;
        }
    }
}
