/*
 * Lists the player's owned repair items as bars, merging stacks of the same item, and shows the
 * icon, name and description of the selected one. Awake fills the fixed texts and builds focus
 * while the list is still empty. Init, which the caller invokes after creation, then builds the
 * bars and refreshes the focus parts. Clicking a bar moves the selection. OK hands the selected
 * bag to the select callback and Back calls the back callback; both tear down the bars and the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class DPRepairItemSelectMenu : UiPanelControl{
	[SerializeField]
	private ScrollBarPanel m_ScrollBarPannel;

	[SerializeField]
	private UILabel m_DescLabel;

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_SelectButtonLabel;

	[SerializeField]
	private UILabel m_ItemNameLabel;

	[SerializeField]
	private UISprite m_IconSprite;

	[SerializeField]
	private UISprite m_IconWaku;


	[SerializeField]
	private GameObject m_BarPrefab;

	/// <summary>
	/// Set once in Awake and never cleared in this class, so the back key always closes the menu.
	/// </summary>
	private bool m_IsBackKey;

	private List<EvolutionDungeonItemBar> m_ItemBarList;

	/// <summary>
	/// Bar whose item fills the detail area and is returned by OK.
	/// </summary>
	private EvolutionDungeonItemBar m_NowSelectBar;
	private System.Action<InventoryListResponsePacket.Bag> m_SelectAction;
	private System.Action m_BackAction;
	private UIFocusableComponent m_FocusCom;

	protected override void Awake()
	{
		base.Awake();
		m_IsBackKey = true;
		m_ItemBarList = new List<EvolutionDungeonItemBar>();
		SetText();
		SetFocus();
	}

	private void SetText()
	{
		m_SelectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_STRENGTHEN_SELECT);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);
	}

	public void Init(List<InventoryListResponsePacket.Bag> bagItemList)
	{
		// Clears the selection so CreateBar makes its first bar the selected one.
		m_NowSelectBar = null;
		CreateBar(bagItemList);
		// Focus was built in Awake with no bars, so its parts are replaced with the new bars plus
		// the buttons.
		m_FocusCom.SetParts(GetFocusObjList());
	}

	public void SetBackAction(System.Action backAction)
	{
		m_BackAction = backAction;
	}

	public void SetSelectAction(System.Action<InventoryListResponsePacket.Bag> selectAction)
	{
		m_SelectAction = selectAction;
	}

	private void CreateBar(List<InventoryListResponsePacket.Bag> bagItemList)
	{
		// Item numbers allowed for repair, parsed from the first value of each configured entry.
		List<int> itemNoList = new List<int>();
		var repairItemList = GlobalResources.GLOBAL_RESOURCES.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
		if (repairItemList != null) {
			for (int i = 0; i < repairItemList.Count; ++i) {
				if (repairItemList[i].value[0] != null) {
					itemNoList.Add(int.Parse(repairItemList[i].value[0]));
				}
			}
		}
		// Merges owned bags by item number and sums their counts. For example, bags of one item
		// with counts 3 and 2 become a single entry with count 5. Bags whose number is not in the
		// list are dropped.
		var mixItem = new CompactDictionary<int, InventoryListResponsePacket.Bag>();
		foreach (var bagItem in bagItemList) {
			foreach (var item in itemNoList) {
				if (item == bagItem.itemNo) {
					if (mixItem.ContainsKey(bagItem.itemNo)) {
						var mItem = mixItem[bagItem.itemNo];
						mItem.itemCount += bagItem.itemCount;
						// The entry is written back after its count changes, so the dictionary
						// holds the summed value.
						mixItem[bagItem.itemNo] = mItem;
					}
					else {
						mixItem.Add(bagItem.itemNo, bagItem);
					}
				}
			}
		}
		// One bar per merged entry, in the dictionary's value order; the first bar created becomes
		// selected and fills the detail area.
		foreach (var item in mixItem.Values) {
			foreach (var repairItem in itemNoList) {
				if (repairItem == item.itemNo) {
					var itemBar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,
						"ui/EvolutionDungeonMenu/EvolutionDungeonItemBar", true).GetComponent<EvolutionDungeonItemBar>();
					m_ScrollBarPannel.AddBar(itemBar.gameObject, this);
					m_ItemBarList.Add(itemBar);
					itemBar.Item = item;

					if (m_NowSelectBar == null) {
						m_NowSelectBar = itemBar;
						itemBar.Select();
						var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_NowSelectBar.Item.itemNo);
						AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemElement.iconPath);
						m_RightTitleLabel.text = m_ItemNameLabel.text = itemElement.jpName;
						// The description comes through a callback from a coroutine, so it appears
						// after the icon and name.
						StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, descInfo => {
							m_DescLabel.text = descInfo.desc;
						}));
					}
				}
			}
		}
		// Resets the scroll position once all bars are added.
		m_ScrollBarPannel.ScrollReset();
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name) {
		case "EvolutionDungeonItemBar":
			ClickRepairItemBar(component);
			break;
		case "BackButton":
			ClickBackButton();
			break;
		case "OKButton":
			ClickOKButton();
			break;
		default:
			break;
		}
	}

	public override void OnBackKey()
	{
		if (m_IsBackKey)
		{
			ClickBackButton();
		}
	}

	private void ClickRepairItemBar(GameObject barObject)
	{
		// Deselects the previous bar first, so only one bar stays highlighted.
		m_NowSelectBar.NonSelect();
		m_NowSelectBar = barObject.GetComponent<EvolutionDungeonItemBar>();
		m_NowSelectBar.Select();
		var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_NowSelectBar.Item.itemNo);
		AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, item.iconPath);
		m_RightTitleLabel.text = m_ItemNameLabel.text = item.jpName;
		StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, descInfo => {
			m_DescLabel.text = descInfo.desc;
		}));
	}

	private void ClickBackButton()
	{
		// The list is cleared and the bars destroyed, then the callback runs, then the panel is
		// destroyed immediately rather than at frame end.
		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();
		m_BackAction();
		DestroyImmediate(gameObject);
	}

	private void ClickOKButton()
	{
		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();
		// Passes the selected bar's bag, whose itemCount is the merged total.
		m_SelectAction(m_NowSelectBar.Item);
		DestroyImmediate(gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL_3D, gameObject);
		// The cancel key moves focus to the back button instead of closing.
		m_FocusCom.onCancelKeyAction = () => {
			m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject);
		};
	}

	private List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();
		foreach (var item in m_ItemBarList) {
			list.Add(item.gameObject);
		}
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		// Focus order is the bars, then the back button, the drag area at Deteil/DragObj and the
		// OK button; that child path must exist in the prefab.
		list.Add(transform.Find("Deteil/DragObj").gameObject);
		list.Add(m_SelectButtonLabel.transform.parent.gameObject);
		return list;
	}
}
