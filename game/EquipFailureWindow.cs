/*
 * Failure dialog shown by EquipTask after an equip request fails. Create instantiates the prefab
 * and returns its component, and SetMessages fills the two message lines. OK or the back key
 * destroys the window, which ends EquipTask's wait. The shop button hides the window while the
 * gacha shop is open and shows it again when the shop closes.
 */
using UnityEngine;

public class EquipFailureWindow : UiPanelControl
{
	private readonly static string uiPath = "ui/EquipWindow/EquipFailureWindow";

	[SerializeField] private UILabel titleLabel = null;
	[SerializeField] private UILabel message1Label = null;
	[SerializeField] private UILabel message2Label = null;
	[SerializeField] private UILabel okButtonLabel = null;
	[SerializeField] private GameObject okButtonObj = null;
	[SerializeField] private UILabel shopButtonLabel = null;
	[SerializeField] private GameObject shopButtonObj = null;


	public static EquipFailureWindow Create()
	{
		// Assumes the prefab at uiPath carries this component.
		EquipFailureWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, uiPath).GetComponent<EquipFailureWindow>();
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		SetTexts();
	}

	private void SetTexts()
	{
		titleLabel.text = StringTable.GetStringTable(StringTable.TableData.EQUIP_FAILURE_TITLE);
		okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);
		shopButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EQUIP_FAILURE_SHOP);
	}

	public void SetMessages(string message1, string message2)
	{
		message1Label.text = message1;
		message2Label.text = message2;
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "OKButton":
				// ウィンドウを閉じる
				CloseWindowTask();
				break;
			case "ShopButton":
				// ガチャショップを開く
				this.gameObject.SetActive(false);
				PaidShop.PaidShopManager.Create(delegate (GameConstants.WindowResult res)
				{
					UIManager.MainUIVisible = false;
					// Reactivating the window when the shop closes keeps it alive, so EquipTask
					// goes on waiting until OK or the back key is used.
					this.gameObject.SetActive(true);
				}, PaidShop.PaidShopCategory.ItemGacha, null);
				break;
		}
	}
	public override void OnBackKey()
	{
		CloseWindowTask();
	}
	private void CloseWindowTask()
	{
		GameObject.Destroy(this.gameObject);
	}
}
