/*
 * Last step of the equipment type enhancement: the chosen item and enhancement type with their
 * material and gold cost. OK enhances the item on the server and reloads the menu's data
 * (ReInit); back returns to the type choice.
 */
using System.Collections;
using UnityEngine;

public class EquipTypeEnhanceConfirmMenu : UiPanelControl
{
	[SerializeField]
	UILabel m_ItemNameLabel;
	[SerializeField]
	UILabel m_CostItemLabel;
	[SerializeField]
	UILabel m_CostMoneyLabel;
	[SerializeField]
	GameObject m_OkButton;
	[SerializeField]
	GameObject m_BackButton;

	/// <summary>
	/// This is true while the enhance request runs. It blocks both buttons and the back key, so the
	/// request cannot be sent twice or left midway.
	/// </summary>
	bool m_IsTask;

	public static EquipTypeEnhanceConfirmMenu Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipTypeEnhanceMenu/EquipTypeEnhanceConfirmMenu").GetComponent<EquipTypeEnhanceConfirmMenu>();
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_OkButton);
		AddRedirectComponentToChild(m_BackButton);
	}

	public IEnumerator InitInfo()
	{
		EquipTypeEnhanceManager manager = EquipTypeEnhanceManager.inst;
		EquipTypeEnhanceManager.EquipItemInfo info = manager.SelectEquipItem;
		// Bag.Value throws when the selected item has no bag, so an item must be chosen before
		// this screen opens.
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.Bag.Value.itemNo);
		m_ItemNameLabel.text = element != null ? element.jpName : string.Empty;
		string desc = string.Empty;
		string count = string.Empty;
		// The manager writes the cost text and count into the two strings it receives by ref.
		manager.GetCostItemString(manager.SelectTypeEnhanceEle, ref desc, ref count);
		m_CostItemLabel.text = desc + " " + count;
		m_CostMoneyLabel.text = manager.GetCostMoneyString();
		// The coroutine ends at once. It exists so callers can wait on it like the other menus'
		// InitInfo.
		yield break;
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsTask)
		{
			return;
		}
		if (component == m_OkButton)
		{
			StartCoroutine(EnhanceTask());
		}
		else if (component == m_BackButton)
		{
			OnBackKey();
		}
	}

	public override void OnBackKey()
	{
		if (!m_IsTask)
		{
			EquipTypeEnhanceManager.inst.ChangeState(EquipTypeEnhanceManager.State.EnhanceTypeSelect);
		}
	}

	IEnumerator EnhanceTask()
	{
		m_IsTask = true;
		EquipTypeEnhanceManager manager = EquipTypeEnhanceManager.inst;
		ServerApiResult result = ServerApiResult.NONE;
		CommonUtilBase.CreateConnectDialog();
		// The connect dialog stays up until the server answers. The item's unique number and the
		// chosen type's id are sent.
		yield return CommonApi.ItemTypeEnhances(res => result = res, manager.SelectEquipItem.Bag.Value.itemUniqueNo, manager.SelectTypeEnhanceEle.id);
		CommonUtilBase.DeleteConnectDialog();
		m_IsTask = false;
		// The manager moves to ReInit whatever result the server sent.
		manager.ChangeState(EquipTypeEnhanceManager.State.ReInit);
	}
}
