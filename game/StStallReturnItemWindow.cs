/*
 * Shows one returned listing as a popup with title, message, item name, count, icon and slot info,
 * plus an optional line naming the premium ticket. The OK button only deactivates the window and
 * does not destroy it, so the code that opened it waits for activeSelf to go false and destroys
 * it. SetModal adds a screen-covering collider behind the popup and moves the popup forward in z.
 */
using System.Collections.Generic;
using UnityEngine;

public class StStallReturnItemWindow : UiPanelControl
{
	[SerializeField] private DispItemBarBase m_DispItemBar;
	[SerializeField] private GameObject m_OKButtonObj;
	[SerializeField] private GameObject m_TitleLabelObj;
	[SerializeField] private GameObject m_MessageObj;
	[SerializeField] private GameObject m_PremiumTicketMessageObj;

	private readonly string WAKU_WHITE = "waku";
	private readonly string WAKU_BLUE = "waku_blue";

	protected override void Awake()
	{
		base.Awake();
		SetFocus();
	}
	void Start()
	{
		m_OKButtonObj.transform.Find("Label").GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.Ok);
		CommonApiBase.AddDeleteUIObject(gameObject);
	}

	public override void OnChildClick(UnityEngine.GameObject component)
	{
		switch (component.name)
		{
		case "OKButton":
			gameObject.SetActive(false);
			break;
		}
	}
	
	/// <summary>
	/// The last two arguments go to the shared item-bar parts, and totalslot is passed through
	/// unchanged with the element.
	/// </summary>
	public void SetText(string in_Title, string in_Message, string in_Name, int in_ItemCount, string in_IconPath, ItemElement ele, int totalslot)
	{
		m_TitleLabelObj.GetComponent<UILabel>().text = in_Title;
		m_DispItemBar.ItemCountLabel.text = in_ItemCount.ToString();
		m_MessageObj.GetComponent<UILabel>().text = in_Message;
		m_DispItemBar.NameLabel.text = in_Name;
		m_DispItemBar.SetItemIcon(ele);
		m_DispItemBar.CommonParts.SetInfo(ele, totalslot);
	}

	public void SetItemInfo(InventoryListResponsePacket.Bag info, ItemInfoWeaponResponsePacket wep, ItemElement itemElement, string param)
	{
		m_DispItemBar.ParamLabel.text = param;
		m_DispItemBar.SetItemIcon(itemElement);
		m_DispItemBar.CommonParts.SetInfoEx(info, wep.slot_cap, wep.slot_cnt, wep.slot_item_no);
	}

	/// <summary>
	/// When enabled, the ticket item's name is formatted into the premium-ticket string table
	/// entry. When disabled, the label is emptied.
	/// </summary>
	public void SetPremiumTicketText(bool enable)
	{
		if(enable)
		{
			ItemElement ticketItem = null;
			if(StreetStallManager.inst.PremiumTicketItemNo.HasValue)
			{
				ticketItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);
			}
			m_PremiumTicketMessageObj.GetComponent<UILabel>().text = string.Format(StringTable.GetStringTable(StringTable.TableData.StreetStallPremiumTicket), ticketItem.jpName);
		}
		else
		{
			m_PremiumTicketMessageObj.GetComponent<UILabel>().text = string.Empty;
		}
	}

	public void SetModal()
	{
		// Each call adds a new BoxCollider to the Back child, sized at 1.5 times the UI root
		// divided by Back's scale, so touches outside the popup are caught.
		GameObject back = transform.Find("Back").gameObject;

		var col = back.AddComponent<BoxCollider>();
		col.size = new Vector3(GameSystemBase.UIRootWidth / back.transform.localScale.x * 1.5f,
			GameSystemBase.UIRootHeight / back.transform.localScale.y * 1.5f, 1);

		// フォーカス取得のため合わせてプロンプトのzも変更
		Vector3 pos = gameObject.transform.position;
		pos.z = -600 * gameObject.transform.lossyScale.z;
		gameObject.transform.position = pos;
	}

	private void SetFocus()
	{
		var objList = new List<GameObject>();
		objList.Add(m_OKButtonObj);
		UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.SELECT, gameObject);
	}
}
