/*
 * Detail of one bag item with a count choice (e.g. how many of a stack to feed to a pet): the
 * item's name and the count, from 1 to the stack size. OK answers "OKButton" with the count,
 * cancel or the back key "CancelButton" with 0; the caller destroys the window.
 */
using System;
using UnityEngine;

public class ItemDetailPreviewWindow : UiPanelControl
{
	public const string kResourcePath = "ui/Common/ItemDetailPreviewWindow";

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_ItemNameLabel;
	[SerializeField]
	CountInput m_CountInput;
	[SerializeField]
	GameObject m_OKButton;
	[SerializeField]
	GameObject m_CancelButton;

	Action<string, int> m_Result;

	public string TitleLabelText
	{
		set { m_TitleLabel.text = value; }
	}

	/// <summary>weapon は武器の固有情報（無ければ null）</summary>
	public static ItemDetailPreviewWindow Create(Action<string, int> result, InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket weapon)
	{
		ItemDetailPreviewWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<ItemDetailPreviewWindow>();
		window.m_Result = result;
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		window.m_ItemNameLabel.text = element != null ? element.jpName : string.Empty;
		window.m_CountInput.MinCnt = 1;
		window.m_CountInput.MaxCnt = Mathf.Max(1, item.itemCount);
		window.m_CountInput.NowCnt = 1;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_OKButton);
		AddRedirectComponentToChild(m_CancelButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_OKButton)
		{
			m_Result("OKButton", m_CountInput.NowCnt);
		}
		else if (component == m_CancelButton)
		{
			m_Result("CancelButton", 0);
		}
	}

	public override void OnBackKey()
	{
		m_Result("CancelButton", 0);
	}
}
