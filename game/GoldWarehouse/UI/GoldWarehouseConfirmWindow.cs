/*
 * Yes/no confirmation dialog for a gold-warehouse deposit. The caller sets its texts through
 * write-only properties and subscribes to OnYesOrNoButtonClick. Child clicks are routed by object
 * name, and the back key counts as a No.
 */
namespace GoldWarehouse.UI {
	using UnityEngine;

	public class GoldWarehouseConfirmWindow : UiPanelControl{
		[SerializeField]
		private UILabel titleLabel = null;

		[SerializeField]
		private UILabel messageLabel = null;

		[SerializeField]
		private UILabel yesButtonLabel = null;

		[SerializeField]
		private UILabel noButtonLabel = null;

		[SerializeField]
		private UILabel titleMoneyNotationLabel = null;

		[SerializeField]
		private UILabel moneyNotationLabel = null;

		public string TitleLabel {
			set{ this.titleLabel.text = value; }
		}

		public string MessageLabel {
			set{ this.messageLabel.text = value; }
		}

		public string YesButtonLabel {
			set{ this.yesButtonLabel.text = value; }
		}

		public string NoButtonLabel {
			set{ this.noButtonLabel.text = value; }
		}

		public string TitleMoneyNotationLabel {
			set{ this.titleMoneyNotationLabel.text = value; }
		}

		public string MoneyNotationLabel {
			set{ this.moneyNotationLabel.text = value; }
		}

		[SerializeField]
		private GameObject[] focusObjects = null;
		private UIFocusableComponent focusComponent = null;

		/// <summary>
		/// The empty default handler means the event can be raised without a null check, even when
		/// nobody has subscribed.
		/// </summary>
		public event System.Action<bool> OnYesOrNoButtonClick = (result) => { };

		public static GoldWarehouseConfirmWindow Create() {
			GameObject parent = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GoldWarehouse/GoldWarehouseConfirmWindow", true);
			GoldWarehouseConfirmWindow ret = parent.GetComponent<GoldWarehouseConfirmWindow>();
			return ret;
		}

		protected override void Awake() {
			base.Awake();
		}

		// Use this for initialization
		private void Start() {
			// Focus is set up in Start, for keyboard operation only, over the serialized
			// focusObjects.
			this.focusComponent = UIFocusableComponent.CreateAndSetFocus(this.focusObjects, UIFocusableComponent.OperationMode.KEYBOARD_ONLY, this.gameObject);
		}
		//---------------------------------------------------
		public override void OnChildClick(GameObject component) {
			// The names must match the prefab's child objects; clicks on any other child are
			// ignored.
			switch (component.name) {
				case "YesButton": this.OnYesOrNoButtonClick(true); break;
				case "NoButton": this.OnYesOrNoButtonClick(false); break;
			}
		}

		public override void OnBackKey() {
			// Back behaves exactly like pressing No.
			this.OnYesOrNoButtonClick (false);
		}
	}
}
