/*
 * Result dialog of a gold-warehouse deposit: the message with the carried and deposited money
 * after it and an OK button. The caller sets its texts through write-only properties and
 * subscribes to OnOkButtonClick; the back key counts as OK.
 */
namespace GoldWarehouse.UI {
	using UnityEngine;

	public class GoldWarehouseResultWindow : UiPanelControl {
		[SerializeField]
		private UILabel titleLabel = null;
		[SerializeField]
		private UILabel messageLabel = null;
		[SerializeField]
		private UILabel okButtonLabel = null;
		[SerializeField]
		private UILabel titleDepositLabel = null;
		[SerializeField]
		private UILabel depositLabel = null;
		[SerializeField]
		private UILabel titleHaveMoneyLabel = null;
		[SerializeField]
		private UILabel haveMoneyLabel = null;
		[SerializeField]
		private GameObject okButton = null;

		public string TitleLabel { set { this.titleLabel.text = value; } }
		public string MessageLabel { set { this.messageLabel.text = value; } }
		public string OkButtonLabel { set { this.okButtonLabel.text = value; } }
		public string TitleDepositLabel { set { this.titleDepositLabel.text = value; } }
		public string DepositLabel { set { this.depositLabel.text = value; } }
		public string TitleHaveMoney { set { this.titleHaveMoneyLabel.text = value; } }
		public string HaveMoneyLabel { set { this.haveMoneyLabel.text = value; } }

		public event System.Action OnOkButtonClick = () => { };

		public static GoldWarehouseResultWindow Create() {
			GameObject parent = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GoldWarehouse/GoldWarehouseResultWindow", true);
			return parent.GetComponent<GoldWarehouseResultWindow>();
		}

		protected override void Awake() {
			base.Awake();
			this.SetBackButton(this.okButton);
		}

		public override void OnBackKey() {
			this.OnOkButtonClick();
		}
	}
}
