/*
 * Lists the items currently in another item's slots so one can be chosen, then hands off to
 * SlotItemCheckExec for confirmation. Create instantiates the prefab, whose Awake fills labels and
 * wires bar clicks, then Init stores the items, builds one SlotItemBar per occupied slot, selects
 * the first bar and sets focus. Clicking a bar updates the detail area through ChangeSelectItem
 * and SetItem. Enter opens the check dialog with the selected item as its removed item and passes
 * its result up, while Cancel or Back report Cancel; in detach mode an inventory weight check can
 * stop it first.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlotItemSelectExec : UiPanelControl
{
	[SerializeField] private UILabel m_leftTitleLabel = null;
	[SerializeField] private UILabel m_rightTitleLabel = null;

	[SerializeField] private UILabel m_closeButtonLabel = null;
	[SerializeField] private UILabel m_enterButtonLabel = null;
	[SerializeField] private UILabel m_messageTextLabel = null;
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel = null;

	[SerializeField] private UILabel m_selectItemNameLabel = null;				// 選択アイテム名
	[SerializeField] private UILabel m_selectItemEffectLabel = null;			// 選択アイテム説明
	[SerializeField] private UISprite m_selectItemTexture = null;				// 選択アイテムアイコン
	[SerializeField] private UISprite m_selectItemFrameTexture = null;			// 選択アイテムフレーム
	[SerializeField] private UILabel m_slotItemInfoLabel = null;				// 選択スロットの情報

	/// <summary>
	/// Bars in creation order; each bar's index equals its position in this list.
	/// </summary>
	private List<SlotItemBar> m_barList;
	private GameObject m_barPrefab;

	private ItemInfo m_itemInfo;
	private ItemElement m_element;
	private ItemInfo m_slotItemInfo;
	private int m_slotAttachCount;

	/// <summary>
	/// Null until a bar is selected, and it stays null when no slot is occupied.
	/// </summary>
	private ItemInfo m_selectItemInfo = null;
	/// <summary>
	/// Supplies monster_type and arousal_count for the badges in the check dialog.
	/// </summary>
	private InventoryListResponsePacket.Bag m_Bag;
	private string m_elementIconPath;

	// コールバック
	private System.Action<GameConstants.WindowResult> m_result;

	private ItemDetailWindow.ItemDetailWindowMode m_windowMode;

	private UIFocusableComponent m_FocusCom = null;

	public static SlotItemSelectExec Create(System.Action<GameConstants.WindowResult> res, ItemInfo slotItemInfo, ItemInfo itemInfo, ItemDetailWindow.ItemDetailWindowMode windowMode, string elementIconPath, InventoryListResponsePacket.Bag bag)
	{
		var callback = CommonApiBase.CreateUi("UI Root (2D)", GetPrefabPath()).GetComponent<SlotItemSelectExec>();
		callback.Init(res, slotItemInfo, itemInfo, windowMode, elementIconPath, bag);
		return callback;
	}
	private static string GetPrefabPath()
	{
		return "ui/SlotItemWindow/SlotItemSelectWindow";
	}

	private void Init(System.Action<GameConstants.WindowResult> res, ItemInfo slotItemInfo, ItemInfo itemInfo, ItemDetailWindow.ItemDetailWindowMode windowMode, string elementIconPath, InventoryListResponsePacket.Bag bag)
	{
		// Awake has already run by now, so the bar click handler is in place before CreateBar
		// makes any bars.
		m_result = res;
		m_slotItemInfo = slotItemInfo;
		m_itemInfo = itemInfo;
		m_windowMode = windowMode;
		m_Bag = bag;
		m_elementIconPath = elementIconPath;

		UpdateInfo();
	}

	protected override void Awake()
	{
		base.Awake();

		m_leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotSelectWindowTitle0);
		m_enterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotSelectWindowTitle0);
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_Cancel);
		m_messageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotWindowMessage2);

		// Bars report clicks here; a clicked object without SlotItemBar is ignored.
		m_ScrollBarPanel.BarClickFunc = delegate (GameObject bar)
		{
			SlotItemBar slot = bar.GetComponent<SlotItemBar>();
			if (slot != null)
			{
				ChangeSelectItem(slot.GetBarIndex());
			}
		};
	}

	private void UpdateInfo()
	{
		// バー生成
		CreateBar();

		// Focus is set after the bars exist so they are included in the focus list.
		SetFocus();
	}

	/// <summary>
	/// スロットに入っているアイテムのリストバー生成
	/// </summary>
	private void CreateBar()
	{
		// Item kind 2 reads weoinResPacket and kind 3 reads clothResPacket; other kinds create no
		// bars. Entries of 0 or less are skipped, and each bar gets index m_barList.Count before
		// being added, so {0, 5, 7} yields bars 0 and 1 for items 5 and 7.
		m_barPrefab = (GameObject)Resources.Load(GetBarPrefabPath());
		m_barList = new List<SlotItemBar>();
		if (m_itemInfo.m_itemKind == 2)
		{
			foreach (int item in m_itemInfo.weoinResPacket.slot_item_no)
			{
				if (item <= 0) continue;
				GameObject bar = CommonApiBase.CreatePreUI(m_barPrefab, m_ScrollBarPanel.BarRoot.transform);
				// Lets dragging a bar scroll the shared draggable panel.
				UIDragPanelContents content = bar.gameObject.AddComponent<UIDragPanelContents>();
				content.draggablePanel = m_ScrollBarPanel.draggablePanel;
				SlotItemBar slot = bar.GetComponent<SlotItemBar>();
				slot.SetSlotSelectExec(this, m_barList.Count);
				slot.SetItem(item);
				m_barList.Add(slot);
				m_ScrollBarPanel.AddBar(bar);
			}
		}
		else if (m_itemInfo.m_itemKind == 3)
		{
			foreach (int item in m_itemInfo.clothResPacket.slot_item_no)
			{
				if (item <= 0)
					continue;

				GameObject bar = CommonApiBase.CreatePreUI(m_barPrefab, m_ScrollBarPanel.BarRoot.transform);
				UIDragPanelContents content = bar.gameObject.AddComponent<UIDragPanelContents>();
				content.draggablePanel = m_ScrollBarPanel.draggablePanel;
				SlotItemBar slot = bar.GetComponent<SlotItemBar>();
				slot.SetSlotSelectExec(this, m_barList.Count);
				slot.SetItem(item);
				m_barList.Add(slot);
				m_ScrollBarPanel.AddBar(bar);
			}
		}

		// バーが一つ以上有れば1行目をクリック
		if (m_barList.Count > 0)
		{
			// Selecting the first bar fills the detail area and m_selectItemInfo at once.
			ChangeSelectItem(0);
		}

		m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>
	/// 選択バーの更新
	/// </summary>
	/// <param name="barIndex">選択した装備カウント</param>
	public void ChangeSelectItem(int barIndex)
	{
		// Out-of-range indices do nothing; otherwise exactly one bar is marked selected, since
		// indices are unique, and its item fills the detail area.
		if (barIndex < 0 || barIndex >= m_barList.Count) return;
		foreach (SlotItemBar slot in m_barList)
		{
			if (slot.GetBarIndex() == barIndex)
			{
				slot.ChangeSelected(true);
				SetItem(slot.GetItemInfo());
			}
			else
			{
				slot.ChangeSelected(false);
			}
		}
	}

	private void SetItem(ItemInfo itemInfo)
	{
		m_selectItemInfo = itemInfo;
		m_rightTitleLabel.text = m_selectItemInfo.m_itemName;

		// アイテム情報の更新
		m_selectItemNameLabel.text = m_selectItemInfo.m_itemName;
		AtlasResources.inst.SetItemSpriteAtlas(m_selectItemTexture, m_selectItemInfo.m_itemTexture);

		// Buff text is found through the selected item's generalValue1 in slotBuffData; if either
		// lookup fails the label is left empty.
		string slotinfo = string.Empty;
		ItemElement slotebtry = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_selectItemInfo.m_itemNo);
		if (slotebtry != null)
		{
			int buffNo = slotebtry.generalValue1;
			SlotBuffElement buffDataElement = GlobalResources.GLOBAL_RESOURCES.slotBuffData.find(buffNo);
			if (buffDataElement != null)
			{
				slotinfo = slotinfo + "\n" + buffDataElement.buff_info_text;
			}
		}
		m_slotItemInfoLabel.text = slotinfo;
	}

	public void Exec(bool in_active)
	{
		if (this.gameObject.activeInHierarchy != in_active)
		{
			CommonUtilBase.SetActiveRecursively(this.gameObject, in_active);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "EnterButton":
			// The panel is only hidden here; it is destroyed later from one of the callbacks.
			Exec(false);

			// In detach mode CheckItemOver gets the selected item's weight minus the slot item's
			// weight, with count 1. On failure an OK window reports no inventory space, then
			// Cancel is reported, and the break skips the check dialog. If either catalog lookup
			// fails, the check is skipped.
			if( m_windowMode == ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem ){
				var newEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_selectItemInfo.m_itemNo);
				var oldEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_slotItemInfo.m_itemNo);
				if (newEle != null && oldEle != null) {
					if( !ItemBagUIManager.m_inst.CheckItemOver( newEle.weight - oldEle.weight, 1 )) {
						OkWindowExec.Create((res) =>
						{
							m_result(GameConstants.WindowResult.Cancel);
							Destroy(this.gameObject);
						}, StringTable.GetStringTable(StringTable.TableData.ST_NotInventorySpace), StringTable.GetStringTable(StringTable.TableData.ST_NotInventorySpaceMessage));
						break;	// 所持枠超え
					}
				}
			}
			// The selected bar item goes in as removeItemInfo. The badge arguments come from the
			// bag: race from monster_type, and arousal when arousal_count is above 0, with null
			// treated as 0.
			SlotItemCheckExec.Create((res) =>
			{
				m_result(res);
				Destroy(this.gameObject);
			}, m_slotItemInfo, m_selectItemInfo, m_itemInfo, m_windowMode, m_elementIconPath, m_Bag.monster_type, ((m_Bag.arousal_count ?? 0) > 0));
			break;
		case "CancelButton":
			m_result(GameConstants.WindowResult.Cancel);
			Destroy(this.gameObject);
			break;
		}
	}

	public override void OnBackKey()
	{
		// Unlike the check dialog, this does not wait for overlay panels.
		m_result(GameConstants.WindowResult.Cancel);
		Destroy(this.gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.LR, gameObject);
	}

	// 画面上に出ているButtonなどをリストにして返します。
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> listRetObjs = new List<GameObject>();

		// Bars come first, then the parents of the close and enter labels stand in as the buttons.
		foreach (SlotItemBar bar in m_barList)
		{
			listRetObjs.Add(bar.gameObject);
		}

		listRetObjs.Add(m_closeButtonLabel.transform.parent.gameObject);
		listRetObjs.Add(m_enterButtonLabel.transform.parent.gameObject);

		return listRetObjs;
	}

	private static string GetBarPrefabPath()
	{
		return "ui/SlotItemWindow/SlotItemBar";
	}
}
