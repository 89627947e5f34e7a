/*
 * Shows one bag item picked for a mail attachment and lets the player choose how many of it to
 * attach. Create builds the prefab and stores the bag window that will receive the pick. SetInfo
 * sets the count range and loads the item description, and SetOffMode clears the entry. m_isTask
 * is a busy flag shared by SetInfo and click handling: while it is set, further SetInfo calls and
 * clicks are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttachItemSelectDetailWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_AttachButtonLabel;
	[SerializeField]
	private UILabel m_CountTextLabel;
	[SerializeField]
	private DispItemBarBase m_DispItemBar;
	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;
	[SerializeField]
	private CountInput m_CountInput;
	[SerializeField]
	private GameObject m_AttachButton;
	private InventoryListResponsePacket.Bag m_Bag;
	/// <summary>
	/// Set only by Create; AttachButton hands the stored bag entry and chosen count back to it.
	/// </summary>
	private AttachItemSelectBagWindow m_AttachItemBag;
	private bool m_isTask;

	public static AttachItemSelectDetailWindow Create(AttachItemSelectBagWindow bag)
	{
		var ui = CommonApiBase.CreateUi(
				"UI Root (2D)",
				"ui/MailWindow/AttachItemSelectDetailWindow");
		var result = ui.GetComponent<AttachItemSelectDetailWindow>();
		result.m_AttachItemBag = bag;
		return result;
	}

	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.bmp_string_0215);
		m_AttachButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.bmp_difstring_2570);
		m_CountTextLabel.text = StringTable.GetStringTable(StringTable.TableData.bmp_string_0812);
		m_isTask = false;
	}

	public void SetInfo(InventoryListResponsePacket.Bag in_Bag)
	{
		if (m_isTask)
		{
			return;
		}
		// The connect dialog stays up until the description callback removes it and clears the
		// busy flag.
		m_isTask = true;
		CommonUtilBase.CreateConnectDialog();
		m_Bag = in_Bag;
		m_CountInput.MinCnt = 1;
		m_CountInput.MaxCnt = m_Bag.itemCount;
		m_CountInput.NowCnt = m_Bag.itemCount;
		var itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);
		if (itemElem != null)
		{
			// Known items cap the count at their stack size, e.g. 30 in the bag with maxStack 10
			// gives a range of 1 to 10 starting at 10; unknown items keep the full bag count.
			m_CountInput.MaxCnt = Mathf.Min(m_Bag.itemCount, itemElem.maxStack);
			m_CountInput.NowCnt = Mathf.Min(m_Bag.itemCount, itemElem.maxStack);
		}
		// The attach button is shown only once the description has loaded.
		StartCoroutine(ItemDescription.SetDescription(m_Bag, 0, (descInfo) =>
		{
			m_ItemDescPanel.DescText = descInfo.desc;
			m_DispItemBar.SetItemDescInfo(descInfo, itemElem);
			m_AttachButton.SetActive(true);
			CommonUtilBase.DeleteConnectDialog();
			m_isTask = false;
		}));
	}

	public void SetOffMode()
	{
		// The zero range and hidden button keep the cleared entry from being attached.
		m_Bag = default(InventoryListResponsePacket.Bag);
		m_CountInput.MinCnt = 0;
		m_CountInput.MaxCnt = 0;
		m_CountInput.NowCnt = 0;
		m_AttachButton.SetActive(false);
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_isTask)
		{
			return;
		}

		m_isTask = true;
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "AttachButton":
				m_AttachItemBag.AttachSelect(m_Bag, m_CountInput.NowCnt);
				m_isTask = false;
				break;
			default:
				m_isTask = false;
				break;
		}
		yield break;
	}

	public List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();
		list.AddRange(m_ItemDescPanel.GetFocusObjList());
		list.AddRange(m_CountInput.GetFocusObjList());
		// The focusable button is the label's parent object, not the label.
		list.Add(m_AttachButtonLabel.transform.parent.gameObject);
		return list;
	}
}
