/*
 * Shows the details of one chosen piece of equipment. The decide button returns to the main
 * evolution menu and the back button returns to the selection list. Both buttons get
 * ActionCommandComponent actions on wake, and OnChildClick runs whatever ButtonCommandComponent
 * the clicked object carries. setInfo sets the button state and basic bar first, then fills the
 * name, element icon and description when the description lookup finishes.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

//======================================================================
//EquipEvolutionMenu下の装備品詳細ウィンドウ
//======================================================================
public class EquipEvolutionItemDetailWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel = null;
	[SerializeField]
	private UILabel m_DecideButtonLabel = null;
	[SerializeField]
	private UILabel m_BackButtonLable = null;
	[SerializeField]
	private DispItemBarBase m_DispItemBar = null;
	[SerializeField]
	private ItemDescPanel m_ItemDescPanel = null;

	private ItemDescription.ItemDescInfo m_ItemDescInfo = null;
	private UIFocusableComponent focus;

	protected override void Awake()
	{
		base.Awake();

		//メインメニューへ
		m_DecideButtonLabel.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action = EquipEvolutionMenuManager.Inst.ChangeMainMenu;
		//前のウィンドウに戻る
		m_BackButtonLable.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action = EquipEvolutionMenuManager.Inst.ChangeSelectWindow;

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATOR_215);
		m_DecideButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATOR_3);
		m_BackButtonLable.text = StringTable.GetStringTable(StringTable.TableData.AVATOR_1);

		SetFocus();
	}

	//--------------------------------------------
	public IEnumerator setInfo(InventoryListResponsePacket.Bag item, bool isInCase)
	{
		//鍵つきアイテムであればボタン無効化を行う
		if (item.locked)
		{
			m_DecideButtonLabel.transform.parent.GetComponent<UIButton>().isEnabled = false;
			m_DecideButtonLabel.color = new Color32(121, 121, 121, 255);
		}
		else
		{
			m_DecideButtonLabel.transform.parent.GetComponent<UIButton>().isEnabled = true;
			m_DecideButtonLabel.color = new Color32(255, 255, 255, 255);
		}

		// The basic info is set immediately. The name, element icon and rank parts are overwritten
		// in the callback once the description is ready.
		m_DispItemBar.SetItemInfo(item);
		yield return CommonUtilBase.StartCoroutine(ItemDescription.SetDescription(item, 0, descInfo =>
		{
			// The description info is kept in m_ItemDescInfo after the callback runs.
			m_ItemDescInfo = descInfo;
			m_ItemDescPanel.DescText = descInfo.desc;
			m_DispItemBar.NameLabel.text = descInfo.name;
			m_DispItemBar.ElementIconPath = descInfo.attIconName;
			m_DispItemBar.CommonParts.SetDescription(descInfo);
		}));
	}

	//--------------------------------------------
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			// Every click, including the back key's, runs the clicked object's command.
			default:
				var commnad = component.GetComponent<ButtonCommandComponent>();
				if (commnad != null)
				{
					commnad.Execute();
				}
				break;
		}
	}

	//--------------------------------------------
	public override void OnBackKey()
	{
		//バックキーを押した時にCloseのアクションを行う
		OnChildClick(m_BackButtonLable.transform.parent.gameObject);
	}

#region FOCUS
	/// <summary>
	/// The decide button comes before back in the focus order.
	/// </summary>
	private void SetFocus()
	{
		focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.AROUND, this.gameObject);
	}

	/// <summary>
	/// フォーカスを獲得するオブジェクトを返す
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		var objList = new List<GameObject>();
		objList.Add(m_DecideButtonLabel.transform.parent.gameObject);
		objList.Add(m_BackButtonLable.transform.parent.gameObject);
		return objList;
	}
#endregion FOCUS
}
