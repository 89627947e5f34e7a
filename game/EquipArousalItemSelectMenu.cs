/*
 * Lists bag or storage items as selectable bars for equipment-awakening materials. Create
 * instantiates the window and keeps it in a static field. CreateBarList clears and rebuilds all
 * bars, and keeps a table from each bar's object name to its item.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class EquipArousalItemSelectMenu : UiPanelControl
{
	/** UI部品 **/
	/*********/
	//左上（アイテム名）
	[SerializeField]
	private UILabel m_LeftTitleLabel;
	//右上（その他）
	[SerializeField]
	private UILabel m_RightTitleLabel;
	//決定ボタン
	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	//インフォぶんこ
	[SerializeField]
	private UILabel m_InfoLabel;
	//アイテム説明文のパネル
	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;
	//スクロールバーパネル
	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;

	[SerializeField]
	ItemBarBase m_SelectItemBar;


	/** パブリック変数 **/
	/*****************/

	public System.Action<InventoryListResponsePacket.Bag> m_ItemFilter;

	public System.Action<InventoryListResponsePacket.Bag?> m_Result;

	public static EquipArousalItemSelectMenu Create()
	{
		// Each Create overwrites the static instance.
		m_Instance = CreateUi("UI Root (2D)", "ui/EquipArousalMenu/EquipArousalItemSelectMenu").GetComponent<EquipArousalItemSelectMenu>();
		return m_Instance;
	}

	protected override void Awake()
	{
		base.Awake();

		//テキストの初期化
		m_LeftTitleLabel.text = "バッグ/倉庫";
		m_RightTitleLabel.text = "武具名";
		m_BackButtonLabel.text = "戻る";
		m_OKButtonLabel.text = "素材決定";
		m_InfoLabel.text = "説明文";
	}

	CompactDictionary<string, InventoryListResponsePacket.Bag> m_ItemBarTable = new CompactDictionary<string, InventoryListResponsePacket.Bag>();

	private static EquipArousalItemSelectMenu m_Instance;

	/// <summary>
	/// Destroys the existing bars and clears the table first, so repeated calls never mix old and
	/// new items. An empty array leaves an empty list.
	/// </summary>
	public void CreateBarList(InventoryListResponsePacket.Bag[] items)
	{
		//表示されているバーをすべて消す
		m_ScrollBarPanel.AllBarDestroy();
		m_ItemBarTable.Clear();
		foreach (var item in items)
		{
			CreateBar(item);
		}
		m_ScrollBarPanel.ScrollReset(false);

	}

	private GameObject CreateBar(InventoryListResponsePacket.Bag item)
	{
		var barObject = CommonApiBase.CreateUi("UI Root (2D)", "ui/EquipArousalMenu/EquipArousalSelectBar");
		m_ScrollBarPanel.AddBar(barObject, this);
		ItemBarBase itembar = barObject.GetComponent<ItemBarBase>();
		itembar.SetItemInfoByItemNo(item, true);
		// The suffix is the table size before adding. For example, the second item's bar ends in
		// "_1", which keeps names unique as table keys.
		barObject.name += "_" + m_ItemBarTable.Count;
		m_ItemBarTable.Add(barObject.name, item);
		return barObject;
	}

}
