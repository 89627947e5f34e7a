/*
 * Lists the equipment a player can pick for evolution, keeping one list per inventory source
 * indexed by ITEMLIST_TYPE. SetItemList stores all the lists and moves to the next source if the
 * current one is empty. The source button cycles through the enum values back to BAG, and the
 * checkbox decides whether locked items are listed. Clicking a row goes through BarCommand, which
 * records the selection and opens the detail window through the manager, and focus targets are
 * rebuilt whenever the list changes.
 */
using System.Collections.Generic;

using UnityEngine;

//======================================================================
//EquipEvolutionMenu装備選択ウィンドウ
//======================================================================
public class EquipEvolutionEquipSelectWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_title_label = null;
	[SerializeField]
	private UILabel m_checkbox_label = null;
	[SerializeField]
	private UILabel m_close_button_label = null;
	[SerializeField]
	private UILabel m_buttonLabel_BagOrGrage = null;
	[SerializeField]
	private UICheckbox m_checkbox_obj = null;
	[SerializeField]
	private Collider checkboxCollider = null;
	[SerializeField]
	private ScrollBarPanel m_scroll_panel = null;
	[SerializeField]
	private BarListManager m_bar_manager = null;
	[SerializeField]
	private BarPageControl m_bar_page_control = null;

	private bool isBag = true;
	/// <summary>
	/// This is cast to int to index m_item_list, and it also selects the source button's text.
	/// </summary>
	private EquipEvolutionMenuManager.ITEMLIST_TYPE selectInventoryType;
	private List<EquipEvolutionEquipSelectBar.BarMetaData>[] m_item_list = null;
	private EquipEvolutionEquipSelectWindow.BarCommand m_bar_command = null;
	private UIFocusableComponent m_focus = null;

	/// <summary>
	/// This is the last row clicked, or null until a row is clicked.
	/// </summary>
	public EquipEvolutionEquipSelectBar.BarMetaData selected_item
	{
		get
		{
			return m_bar_command.selected_bar;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		m_title_label.text = StringTable.GetStringTable(StringTable.TableData.AVATOR_1843);
		m_checkbox_label.text = StringTable.GetStringTable(StringTable.TableData.AVATOR_1861);
		m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.OK);
		m_buttonLabel_BagOrGrage.text = StringTable.GetStringTable(StringTable.TableData.AVATOR_485);
		//Close 右下のボタンにActionCommandComponentを設定
		m_close_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action = EquipEvolutionMenuManager.Inst.Close;
		m_buttonLabel_BagOrGrage.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// The list manager and this window share the same BarCommand, so selected_item reads
		// whatever the rows record.
		m_bar_manager.bar_command = m_bar_command = new EquipEvolutionEquipSelectWindow.BarCommand();
	}

	//--------------------------------------------
	private void Start()
	{
		// Focus targets are rebuilt on every list change so that new rows can be reached.
		m_bar_manager.list_chagne_event = UpdateFocus;
		UpdateFocus();
	}

	//--------------------------------------------
	public void SetItemList(List<EquipEvolutionEquipSelectBar.BarMetaData>[] meta_datas)
	{
		m_item_list = meta_datas;
		// An empty current source advances only once. If the next source is also empty, its
		// placeholder row is shown. A non-empty source is shown in full, locked items included.
		if (m_item_list[(int)(selectInventoryType)].Count > 0)
        {
            SetBarMetaDatas();

        }
		else
        {
            SwitchBagOrGrage();

        }
	}

	//--------------------------------------------
	private void SetBarMetaDatas()
	{
		if (m_item_list[(int)(selectInventoryType)].Count > 0)
			m_bar_manager.meta_datas = m_item_list[(int)(selectInventoryType)].ToArray();
		else
		{
			//リスト内が空ならば「装備品は存在しません」を表示
			EquipEvolutionEquipSelectBar.BarMetaData data = new EquipEvolutionEquipSelectBar.BarMetaData();
			m_bar_manager.meta_datas = new EquipEvolutionEquipSelectBar.BarMetaData[] { data };
		}
		// The scroll resets on every list change so the new list starts at the top.
		m_scroll_panel.ScrollReset(false);
		UpdateFocus();
	}
	/// <summary>
	/// Keeps only unlocked entries. For example, 3 entries with 1 locked show 2, and all locked
	/// show the placeholder row.
	/// </summary>
	public void SetBarMetaDatasRemoveLockItem()
	{
		List<EquipEvolutionEquipSelectBar.BarMetaData> dataList = new List<EquipEvolutionEquipSelectBar.BarMetaData>();
		int selectType = (int)selectInventoryType;
		for(int i=0;i<m_item_list[selectType].Count;i++)
		{
			if( !m_item_list[selectType][i].item_info.locked )
			{
				dataList.Add(m_item_list[selectType][i]);
			}
		}

		if (dataList.Count > 0)
        {
            m_bar_manager.meta_datas = dataList.ToArray();
        }
		else
		{
			//リスト内が空ならば「装備品は存在しません」を表示
			EquipEvolutionEquipSelectBar.BarMetaData data = new EquipEvolutionEquipSelectBar.BarMetaData();
			m_bar_manager.meta_datas = new EquipEvolutionEquipSelectBar.BarMetaData[] { data };
		}
		m_scroll_panel.ScrollReset(false);

		UpdateFocus();
	}
	//--------------------------------------------

	private void SwitchBagOrGrage()
	{
		// Incrementing the enum and wrapping at MAX to BAG means the cycle order follows the
		// enum's declared order.
		selectInventoryType++;
		if (selectInventoryType >= EquipEvolutionMenuManager.ITEMLIST_TYPE.MAX)
		{
			selectInventoryType = EquipEvolutionMenuManager.ITEMLIST_TYPE.BAG;
		}
		//チェックボックスはカバンもしくは倉庫のみチェックボックスのON/OFFでアイテム一覧を取得可能とする
		SetCheckboxState(selectInventoryType == EquipEvolutionMenuManager.ITEMLIST_TYPE.BAG || selectInventoryType == EquipEvolutionMenuManager.ITEMLIST_TYPE.GARAGE);
		m_buttonLabel_BagOrGrage.text = GetInventryTypeText(ref selectInventoryType);
		// An unchecked box hides locked items.
		if(!m_checkbox_obj.isChecked)
		{
			SetBarMetaDatasRemoveLockItem();
		}
		else
		{
			SetBarMetaDatas();
		}
	}

	//鍵付きのアイテム一覧表示を行うかどうか
	private void SetCheckboxState(bool isEnable)
	{
		// For the case sources, the checkbox stops taking clicks and its mark is hidden. isChecked
		// itself is not changed, so the filter below still follows it.
		checkboxCollider.enabled = isEnable;
		m_checkbox_obj.checkSprite.enabled = isEnable;
		m_checkbox_label.color = isEnable ? Color.white : Color.gray;
	}

	private string GetInventryTypeText(ref EquipEvolutionMenuManager.ITEMLIST_TYPE selectType)
	{
		switch(selectType)
		{
			case EquipEvolutionMenuManager.ITEMLIST_TYPE.BAG:
				return StringTable.GetStringTable(StringTable.TableData.AVATOR_485);
			case EquipEvolutionMenuManager.ITEMLIST_TYPE.GARAGE:
				return StringTable.GetStringTable(StringTable.TableData.AVATOR_486);
			case EquipEvolutionMenuManager.ITEMLIST_TYPE.CRYSTALCASE:
				return StringTable.GetStringTable(StringTable.TableData.AVATOR_466);
			case EquipEvolutionMenuManager.ITEMLIST_TYPE.ELEMENTCASE:
				return StringTable.GetStringTable(StringTable.TableData.AVATOR_467);
			default:
				// MAX or any value not listed above gives an empty label.
				return string.Empty;
		}
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			// The checkbox has already toggled when the click arrives, so the list is re-filtered
			// with the new state.
			case "KeyCheckbox":
				if(!m_checkbox_obj.isChecked)
				{
					SetBarMetaDatasRemoveLockItem();
				}
				else
				{
					SetBarMetaDatas();
				}
				break;
			case "BagButton":
				SwitchBagOrGrage();
				break;
			default:
				// Rows and the close button arrive here and run their attached command.
				var commnad = component.GetComponent<ButtonCommandComponent>();
				if(commnad!=null)
				{
					commnad.Execute();
				}
				break;
		}
	}

	public override void OnBackKey()
	{
		//バックキーを押した時にCloseのアクションを行う
		OnChildClick(m_close_button_label.transform.parent.gameObject);
	}

#region FOCUS
	/// <summary>
	/// The old focus object is destroyed first, so only one focus set exists. The order is source
	/// button, checkbox, rows, page controls, then close.
	/// </summary>
	private void UpdateFocus()
	{
		if (m_focus != null)
		{
			Destroy(m_focus.gameObject);
		}
		List<GameObject> objList = new List<GameObject>();

		objList.Add(m_buttonLabel_BagOrGrage.transform.parent.gameObject);
		objList.Add(m_checkbox_obj.gameObject);
		objList.AddRange(m_bar_manager.GetFocusObjects());
		objList.AddRange(m_bar_page_control.GetFocusObjList());
		objList.Add(m_close_button_label.transform.parent.gameObject);

		m_focus = UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.AROUND, this.gameObject);
	}
#endregion FOCUS

	/// <summary>
	/// This is the row command called by the list manager when a bar is clicked.
	/// </summary>
	public class BarCommand : IBarCommand
	{
		private EquipEvolutionEquipSelectBar.BarMetaData m_selected_bar = null;

		public UILabel button_label
		{
			set { m_button_label = value; }
		}

		public UISprite button_back
		{
			set { m_button_back = value; }
		}

		private UILabel m_button_label = null;
		private UISprite m_button_back = null;
		public EquipEvolutionEquipSelectBar.BarMetaData selected_bar
		{
			get
			{
				return m_selected_bar;
			}
		}

		public void Execute(BarBase bar)
		{
			m_selected_bar = (EquipEvolutionEquipSelectBar.BarMetaData)bar.MetaData;
			// Button greying only happens when both the label and the background have been
			// assigned.
			if (m_button_label != null && m_button_back != null)
			{
				if (m_selected_bar.item_info.locked == true)
				{
					m_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;
					// A locked selection disables the button and greys its label.
					m_button_label.color = new Color32(121, 121, 121, 255);
				}
				else
				{
					m_button_label.transform.parent.GetComponent<UIButton>().isEnabled = true;
					m_button_label.color = new Color32(255, 255, 255, 255);
				}
			}
			// The detail window opens through a coroutine on CommonUtilBase and receives the item
			// and its in-case flag.
			CommonUtilBase.StartCoroutine(EquipEvolutionMenuManager.Inst.ChangeDetailWindow(m_selected_bar.item_info, m_selected_bar.is_InCase));
		}
	}
}
