/*
 * Input dialog of a gold-warehouse deposit: the amount field, the carried and deposited money and
 * enter / cancel buttons. The caller sets its texts through write-only properties, gets every
 * edit of the field through OnInput (field, text) and subscribes to the buttons' events;
 * EnterButtonEnabled turns the enter button on and off. The back key counts as cancel.
 */
namespace GoldWarehouse.UI {
	using UnityEngine;

	public class GoldWarehouseInputWindow : UiPanelControl {
		[SerializeField]
		private UILabel titleLabel = null;
		[SerializeField]
		private UILabel messageLabel = null;
		[SerializeField]
		private UILabel enterButtonLabel = null;
		[SerializeField]
		private UILabel cancelButtonLabel = null;
		[SerializeField]
		private UILabel titleInputMoneyLabel = null;
		[SerializeField]
		private UILabel titleDepositLabel = null;
		[SerializeField]
		private UILabel depositLabel = null;
		[SerializeField]
		private UILabel titleHaveMoneyLabel = null;
		[SerializeField]
		private UILabel haveMoneyLabel = null;
		[SerializeField]
		private UIInput moneyInput = null;
		[SerializeField]
		private GameObject enterButton = null;
		[SerializeField]
		private GameObject cancelButton = null;

		public string TitleLabel { set { this.titleLabel.text = value; } }
		public string MessageLabel { set { this.messageLabel.text = value; } }
		public string EnterButtonLabel { set { this.enterButtonLabel.text = value; } }
		public string CancelButtonLabel { set { this.cancelButtonLabel.text = value; } }
		public string TitleInputMoneyLabel { set { this.titleInputMoneyLabel.text = value; } }
		public string InputDefaultLabel { set { this.moneyInput.defaultText = value; } }
		public string TitleDepositLabel { set { this.titleDepositLabel.text = value; } }
		public string DepositLabel { set { this.depositLabel.text = value; } }
		public string TitleHaveMoney { set { this.titleHaveMoneyLabel.text = value; } }
		public string HaveMoneyLabel { set { this.haveMoneyLabel.text = value; } }

		public bool EnterButtonEnabled {
			set {
				Collider col = this.enterButton.GetComponent<Collider>();
				if (col != null) {
					col.enabled = value;
				}
				this.enterButtonLabel.color = value ? Color.white : Color.gray;
			}
		}

		public event System.Action<UIInput, string> OnInput = (input, text) => { };
		public event System.Action OnEnterButtonClick = () => { };
		public event System.Action OnCancelButtonClick = () => { };

		private string lastText;

		public static GoldWarehouseInputWindow Create() {
			GameObject parent = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GoldWarehouse/GoldWarehouseInputWindow", true);
			return parent.GetComponent<GoldWarehouseInputWindow>();
		}

		protected override void Awake() {
			base.Awake();
			this.AddRedirectComponentToChild(this.enterButton);
			this.SetBackButton(this.cancelButton);
		}

		private void Update() {
			// Every change of the field, typed or set, is reported once.
			string text = this.moneyInput.text;
			if (text != this.lastText) {
				this.lastText = text;
				this.OnInput(this.moneyInput, text);
				this.lastText = this.moneyInput.text;
			}
		}

		public override void OnChildClick(GameObject component) {
			if (component == this.enterButton) {
				this.OnEnterButtonClick();
			}
			base.OnChildClick(component);
		}

		public override void OnBackKey() {
			this.OnCancelButtonClick();
		}
	}
}
