/*
 * Shows the player's dungeon points and the time until they recover, lets them pick one owned
 * repair item, and spends it through a server call. Awake creates the controller, clears the item
 * slot and fills the fixed texts. Start then fetches points and inventory behind a connect dialog,
 * and Update keeps the labels current while resyncing points periodically. Tapping the item bar
 * hides this panel and opens DPRepairItemSelectMenu, whose callbacks feed the chosen bag back into
 * SetItem. Both exits invoke the back action directly, so SetBackAction must be called first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DPRepairItemMenu : UiPanelControl {

	/// <summary>
	/// Seconds between server resyncs of dungeon points while a recovery countdown is running.
	/// </summary>
	private const float SYNC_TIME = 15;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_WarningLabel;

	[SerializeField]
	private UILabel m_MessageLabel;

	[SerializeField]
	private UILabel m_DPLabel;

	[SerializeField]
	private UILabel m_RepairTimeLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_RepairButtonLabel;

	[SerializeField]
	private UISprite m_RepairButtonBack;

	[SerializeField]
	private UISprite m_IconSprite;

	[SerializeField]
	private UISprite m_IconFrameSprite;

	[SerializeField]
	private UILabel m_ItemCountLabel;

	[SerializeField]
	private UILabel m_ItemNameLabel;

	[SerializeField]
	private UILabel m_TapMessageLabel;

	/// <summary>
	/// Supplies the point text, the recovery countdown and the owned repair items; its fetches run
	/// as coroutines.
	/// </summary>
	private DPControler m_DPCtrl;

	/// <summary>
	/// Gates the hardware back key; UseItem clears it while a repair request is running, so the
	/// panel cannot close mid-request.
	/// </summary>
	private bool m_IsBackKey;
	/// <summary>
	/// Item number of the chosen bag, or 0 when none is chosen; UseItem returns at once while it is
	/// 0.
	/// </summary>
	private int m_ItemNo;
	private string m_RepairItemName;
	/// <summary>
	/// Countdown to the next resync; a float field starts at 0, so the first frame with a running
	/// recovery syncs at once.
	/// </summary>
	private float m_SyncTimeInterval;
	private System.Action<bool> m_BackAction;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Chosen bag, kept so UseItem can read its locked flag.
	/// </summary>
	private InventoryListResponsePacket.Bag m_bag;

	protected override void Awake()
	{
		base.Awake();
		m_IsBackKey = true;
		m_DPCtrl = new DPControler();
		// Sends a fresh bag through the same path as a real selection to set up the slot's initial
		// state.
		SetItem(new InventoryListResponsePacket.Bag());
		SetText();
		SetFocus();
	}

	IEnumerator Start()
	{
		// Points are fetched before the owned items, and the connect dialog stays up until both
		// coroutines finish.
		CommonUtilBase.CreateConnectDialog();
		yield return m_DPCtrl.UpdateDP();
		yield return m_DPCtrl.UpdateItem();
		CommonUtilBase.DeleteConnectDialog();
	}

	private void Update()
	{
		TimeUpdate();
	}

	public override void OnChildClick(GameObject component)
	{
		// Dispatches on the clicked child's GameObject name, so a renamed prefab object no longer
		// reaches its handler.
		switch (component.name) {
		case "OKButton":
			ClickOKButton();
			break;
		case "BackButton":
			ClickBackButton();
			break;
		case "EvoDungeonItemBar":
			ClickBar();
			break;
		default:
			break;
		}
	}

	public override void OnBackKey()
	{
		if (m_IsBackKey) {
			ClickBackButton();
		}
	}

	public void SetItem(InventoryListResponsePacket.Bag Item)
	{
		// A nonzero itemUniqueNo marks a real owned bag, which shows its icon and name and gets a
		// white, clickable repair button. Otherwise the slot is cleared, the tap hint appears, and
		// the button is grayed with its collider off so it cannot be pressed.
		if (Item.itemUniqueNo != 0) {
			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(Item.itemNo);
			m_IconSprite.enabled = true;
			m_IconFrameSprite.enabled = true;
			AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, item.iconPath);
			m_RepairButtonLabel.color = Color.white;
			m_RepairButtonBack.color = Color.white;
			m_TapMessageLabel.enabled = false;
			m_ItemNameLabel.text = item.jpName;
			m_ItemCountLabel.text = string.Empty;
			// The collider sits on the label's parent, which is the button object itself.
			m_RepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
			m_ItemNo = Item.itemNo;
			m_bag = Item;
		}
		else {
			m_ItemNameLabel.text = string.Empty;
			m_ItemCountLabel.text = string.Empty;
			m_IconSprite.enabled = false;
			m_IconFrameSprite.enabled = false;
			m_TapMessageLabel.enabled = true;
			m_RepairButtonLabel.color = Color.gray;
			m_RepairButtonBack.color = Color.gray;
			m_RepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
			m_ItemNo = 0;
			m_bag = Item;
		}
	}

	public void SetWarningMessage(string wmessage)
	{
		m_WarningLabel.text = wmessage;
	}

	public void SetTitle(string title)
	{
		m_TitleLabel.text = title;
	}

	public void SetBackAction(System.Action<bool> backAction)
	{
		m_BackAction = backAction;
	}

	/// <summary>
	/// Runs every frame from Update. While recovery is pending it counts toward a resync, so a
	/// one-minute countdown calls UpdateDP at about 0, 15, 30 and 45 seconds.
	/// </summary>
	private void TimeUpdate()
	{
		m_DPLabel.text = m_DPCtrl.GetDPString();
		m_RepairTimeLabel.text = m_DPCtrl.GetRepairTimeString();

		// Once recovery time reaches zero, no resync is started and the interval stops counting.
		if (m_DPCtrl.RepairTime.TotalMilliseconds <= 0) {
			return;
		}

		m_SyncTimeInterval -= Time.deltaTime;
		if (m_DPCtrl.RepairTime.TotalMilliseconds <= 0 || m_SyncTimeInterval <= 0) {
			m_SyncTimeInterval = SYNC_TIME;
			StartCoroutine(m_DPCtrl.UpdateDP());
		}
	}

	private void SetText()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EVOLUTION_STOCK);
		m_RepairButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DP_REPAIR);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);
		m_TapMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.BAG_COMMON_MESSAGE2);
		GlobalResources gr = GlobalResources.GLOBAL_RESOURCES;
		ItemData itemData = gr.itemData;
		StringBuilder sb = new StringBuilder();
		ItemElement item = null;
		var repairItemList = GlobalResources.GLOBAL_RESOURCES.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
		// [FF0000] and [FFFFFF] are NGUI color tags, so the item names show in red and the text
		// after them returns to white.
		sb.Append("[FF0000]");
		if (repairItemList != null) {
			for (int i = 0; i < repairItemList.Count; ++i) {
				if (repairItemList[i].value[0] != null) {
					// Each configured entry's first value is parsed as an item number and looked
					// up for its display name; names after the first shown one are comma-separated.
					item = itemData.find(int.Parse(repairItemList[i].value[0]));
					if (sb.Length > "[FF0000]".Length) {
						sb.Append(",");
					}
					sb.Append(item.jpName);
				}
			}
		}
		sb.Append("[FFFFFF]");
		m_MessageLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EVOLUTION_STOCK_SELECT_MESSAGE), sb.ToString());
		// Holds the name of the last item looked up in the loop.
		m_RepairItemName = item.jpName;
	}

	private void ClickOKButton()
	{
		StartCoroutine(UseItem());
	}

	private void ClickBackButton()
	{
		// false tells the caller that no item was used.
		m_BackAction(false);
		Destroy(gameObject);
	}

	private void ClickBar()
	{
		// The panel is hidden rather than destroyed, so its chosen item and controller survive
		// while the select menu is open.
		gameObject.SetActive(false);
		var repairItemSelectMenu = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildDedicatedMap/DPRepairItemSelectMenu").
			GetComponent<DPRepairItemSelectMenu>();
		repairItemSelectMenu.Init(m_DPCtrl.RepairItemList);
		// Both callbacks reactivate this panel; only a selection also replaces the chosen bag
		// through SetItem.
		repairItemSelectMenu.SetBackAction(() => {
			gameObject.SetActive(true);
		});
		repairItemSelectMenu.SetSelectAction((InventoryListResponsePacket.Bag item) => {
			SetItem(item);
			gameObject.SetActive(true);
		});
	}

	/// <summary>
	/// Coroutine behind the repair button: it confirms if the bag is locked, calls the server,
	/// shows the result, then reports and closes.
	/// </summary>
	private IEnumerator UseItem()
	{
		if (m_ItemNo == 0) {
			yield break;
		}

		m_IsBackKey = false;

		bool itemUse = true;
		// The dialog callback writes the answer into itemUse. The loop waits until the dialog
		// object is destroyed, after which it compares false as a Unity object.
		if (m_bag.locked) {
			var confirm = YesNoExec.Create(res => itemUse = res,
				StringTable.GetStringTable(StringTable.TableData.ITEM_LIFECYCLE_CONFIRM_CAPTION),
				StringTable.GetStringTable(StringTable.TableData.ITEM_LIFECYCLE_CONFIRM_MESSAGE));
			while (confirm) {
				yield return null;
			}
		}

		if (!itemUse) {
			m_IsBackKey = true;
			yield break;
		}

		CommonUtilBase.CreateConnectDialog();
		// Starts as SUCCESS and is overwritten by the callback; any other value swaps in the
		// generic server-error title and message.
		ServerApiResult result = ServerApiResult.SUCCESS;
		yield return CommonApi.HealAdventurePoint(
			apiResult => result = apiResult
		   , m_ItemNo, 1, true);
		CommonUtilBase.DeleteConnectDialog();

		var title = StringTable.GetStringTable(StringTable.TableData.DP_REPAIR_SUCESS_CAPTION);
		var msg = StringTable.GetStringTable(StringTable.TableData.DP_REPAIR_SUCESS_MESSGAE);
		if (result != ServerApiResult.SUCCESS) {
			title = StringTable.GetStringTable(StringTable.TableData.OTHER_ERROR_TITLE);
			msg = StringTable.GetStringTable(StringTable.TableData.OTHER_SERVER_ERROR_MESSAGE);
		}

		// Waits until the player closes the result window.
		var okw = OkWindowExec.Create(res => { }, title, msg);
		while (okw) {
			yield return null;
		}
		m_IsBackKey = true;
		// true is passed after any completed request, whether it succeeded or not.
		m_BackAction(true);
		Destroy(gameObject);
	}

	private void SetFocus()
	{
		// Focus moves vertically in GetFocusObjList order, and the cancel key moves focus to the
		// back button instead of closing.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL_3D, gameObject);
		m_FocusCom.onCancelKeyAction = () => {
			m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject);
		};
	}

	private List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();
		// Found by child name, so the prefab must keep a child called EvoDungeonItemBar.
		list.Add(transform.Find("EvoDungeonItemBar").gameObject);
		list.Add(m_RepairButtonLabel.transform.parent.gameObject);
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		return list;
	}
}
