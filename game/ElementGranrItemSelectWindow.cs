/*
 * Lists every attribute item kind in the master data as a bar, paired with the player's inventory
 * entry of the same item number, or with none if the kind is not owned. Selecting a bar highlights
 * it, loads its description behind a connect dialog, and enables the enter button only for owned
 * kinds. Enter returns the current selection, while close and the back key return the selection
 * the window opened with; all three destroy the window immediately. Init relies on the list,
 * prefab, icon and click hook set up in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ElementGranrItemSelectWindow : UiPanelControl
{
    #region Inspecterからの参照変数

    [SerializeField]
    private UILabel m_LeftTitleLabel = null;
    [SerializeField]
    private UILabel m_RightTitleLabel = null;
    [SerializeField]
    private UILabel m_CloseButtonLabel = null;
    [SerializeField]
    private UILabel m_EnterButtonLabel = null;
    [SerializeField]
    private GameObject m_EnterButtonObj = null;
    [SerializeField]
    private UISlicedSprite m_EnterButtonBack = null;
    [SerializeField]
    private UILabel m_ItemNameLabel = null;
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel = null;
    [SerializeField]
    private ItemDescPanel m_ItemDescPanel = null;
    [SerializeField]
    private Transform itemIconRoot = null;

    #endregion

    private List<ElementGranrUseItemBar> m_BarList;
	private GameObject m_BarPrefab;
	private ElementGranrUseItemBar m_SelectBar;
    /// <summary>
    /// The selection at open time, returned unchanged on close or back.
    /// </summary>
    private InventoryListResponsePacket.Bag? m_DefSelectBag;
    /// <summary>
    /// The current selection; it is null for an unowned kind while m_Element still names that kind.
    /// </summary>
    private InventoryListResponsePacket.Bag? m_SelectBag;
    private ItemElement m_Element;
    private Action<InventoryListResponsePacket.Bag?> m_Result;
    private UIFocusableComponent m_FocusCom;
    private ItemIcon itemIcon;

    private readonly string SELECT_METHOD_NAME = "SelectExec";
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-12.5f, -55f, 0f);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 450f, 320f);

    #region 各種初期化

    public static ElementGranrItemSelectWindow Create(Action<InventoryListResponsePacket.Bag?> res, InventoryListResponsePacket.Bag[] in_items, InventoryListResponsePacket.Bag? in_selectItem)
	{
		ElementGranrItemSelectWindow ret = CommonApiBase.CreateUi ("UI Root (2D)", "ui/ElementGranrWindow/ElementGranrItemSelectWindow").GetComponent<ElementGranrItemSelectWindow> ();
		ret.Init (res, in_items, in_selectItem);
		return ret;
	}

    #endregion

    #region 初期化

    protected override void Awake()
	{
        base.Awake();
        m_BarList = new List<ElementGranrUseItemBar>();
		m_BarPrefab = (GameObject)Resources.Load ("ui/ElementGranrWindow/ElementGranrUseItemBar");
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_EQUIP_SELECT_TITLE);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_LABEL_0000);
        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_DIALOG_LABEL0002);
        m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_LABEL_0003);

        m_ScrollBarPanel.BarClickFunc = (GameObject bar) =>
        {
            var selectBar = bar.GetComponent<ElementGranrUseItemBar>();
            if (selectBar != null)
                SelectExec(selectBar);
        };
        itemIcon = ItemIcon.Create(itemIconRoot);
    }

    private void Init(Action<InventoryListResponsePacket.Bag?> res, InventoryListResponsePacket.Bag[] in_items, InventoryListResponsePacket.Bag? in_selectItem)
    {
        m_Result = res;
        m_DefSelectBag = in_selectItem;
        m_SelectBag = in_selectItem;

        // One bar is made per attribute item kind in the master data, whether owned or not.
        var granrList = GlobalResources.GLOBAL_RESOURCES.itemData.FindAll(item => item.itemsubKind == (int)ItemElementBase.WeaponUniqueItemKind.GRANR_ITEM);

        for (int i = 0; i < granrList.Count; ++i)
        {
            var gameObj = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform);
            if (gameObj != null)
            {
                var bar = gameObj.GetComponent<ElementGranrUseItemBar>();

                InventoryListResponsePacket.Bag? bag = default(InventoryListResponsePacket.Bag?);

                // FindIndex runs immediately, so the lambda reads the current i. A kind with no
                // inventory entry keeps bag null and is shown as unowned.
                var index = Array.FindIndex(in_items, item =>
               {
                   return item.itemNo == granrList[i].itemNo;
               });

                if (index >= 0)
                    bag = in_items[index];

                bar.SetInfo(bag, granrList[i]);

                m_BarList.Add(bar);

                m_ScrollBarPanel.AddBar(gameObj);

                // Chooses the initial selection. With no preselection, the first bar is selected;
                // m_Element is then set, so each later bar is skipped unless its item number
                // matches the selected bag. With a preselected item number 5 and bars for 3, 5 and
                // 7, only bar 5 is selected. A preselected number that is not in the list leaves
                // nothing selected.
                if (m_SelectBag.HasValue || m_Element != null)
                {
                    if (!m_SelectBag.HasValue)
                        continue;
                    else if (m_SelectBag.Value.itemNo != granrList[i].itemNo)
                        continue;
                }

                SelectExec(bar);
            }
        }

        m_ScrollBarPanel.ScrollReset();

        // Focus is created only after the loop, so the initial SelectExec calls find m_FocusCom
        // null and do not move focus.
        SetFocus();
    }
    #endregion

    void SelectExec(ElementGranrUseItemBar bar)
	{
		// Only the previous bar is reset, so exactly one bar stays highlighted.
		if (m_SelectBar != null)
			m_SelectBar.ChangeColor (false);

		bar.ChangeColor (true);
		m_SelectBag = bar.Bag;
		m_Element = bar.Element;
		m_SelectBar = bar;
		DetailUpdate (m_SelectBag, m_Element); 

		if (m_SelectBag.HasValue && m_FocusCom != null)
			m_FocusCom.SelectObject (m_EnterButtonObj, false);
	}

	#region 詳細UI

	void DetailUpdate(InventoryListResponsePacket.Bag? in_item, ItemElement in_ele)
	{
		// The connect dialog stays up until the description callback runs, and OnChildClick
		// ignores clicks in the meantime.
		CommonUtilBase.CreateConnectDialog ();
		var bag = new InventoryListResponsePacket.Bag ();

		// For an unowned kind, a placeholder bag with unique number 0 and count 0 is described,
		// and the enter button loses its collider and is greyed out.
		if (!in_item.HasValue) {
			bag.itemUniqueNo = 0;
			bag.itemNo = in_ele.itemNo;
			bag.itemCount = 0;
			bag.locked = false;

			m_EnterButtonObj.GetComponent<Collider> ().enabled = false;
			m_EnterButtonBack.color = OFF_BUTTON_COLOR;
			m_EnterButtonLabel.color = OFF_BUTTON_COLOR;
		} else {
			bag = in_item.Value;

			m_EnterButtonObj.GetComponent<Collider> ().enabled = true;
			m_EnterButtonBack.color = Color.white;
			m_EnterButtonLabel.color = Color.white;
		}

		StartCoroutine(ItemDescription.SetDescription(bag, 0, dec => {
			m_ItemDescPanel.DescText = dec.desc;
			m_ItemNameLabel.text = dec.name;
            itemIcon.SetItemInfo(in_ele);
            CommonUtilBase.DeleteConnectDialog();
        }));
    }
    #endregion

    #region ボタンコールバック

    public override void OnChildClick(GameObject component)
	{
		if (ConnectingDialogBase.IsExist)
			return;

		switch (component.name) {
		case "EnterButton":
			m_Result(m_SelectBag);
			DestroyImmediate(gameObject);
			break;
		case "CloseButton":
			m_Result(m_DefSelectBag);
			DestroyImmediate (gameObject);
			break;
		default:
			break;
		}
	}
    #endregion

    public override void OnBackKey()
    {
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        m_Result(m_DefSelectBag);
        DestroyImmediate(gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.UI, gameObject);
    }

    #region ボタンフォーカス管理

    /// <summary>
    /// Focus order: the bars in list order, the close button, the description panel's own objects,
    /// then the enter button.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        foreach (var bar in m_BarList)
        { 
            list.Add(bar.gameObject);
        }

        list.Add(m_CloseButtonLabel.transform.parent.gameObject);

        list.AddRange(m_ItemDescPanel.GetFocusObjList());

        list.Add(m_EnterButtonObj);

        return list;
    }
    #endregion
}
