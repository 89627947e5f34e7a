/*
 * Shows the result panel after an equipment evolution succeeds. Awake fills the title, message and
 * OK labels from the string table and puts focus on the OK button. Init then replaces the message
 * with one naming the source item, and fills the display bar for the created item: its name with
 * suffixes, icons and parameter text. OK or the back key starts a coroutine that reloads the
 * equipment and inventory lists, reapplies the player's avatar and closes the evolution manager.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class EquipEvolutionResultSuccessMenu : UiPanelControl
{
	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_MsgLabel;
	[SerializeField] private UILabel m_OKButtonLabel;
	[SerializeField] private EquipEvolutionDispBar m_EquipEvolDispBar;
	//-----------------------------------------------------
	protected override void Awake()
	{
		base.Awake();

		SetText();
	}
	//-----------------------------------------------------
	private void SetText()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SYT_EQUIP_EVOLUTION_SUCCESS_TITLE);
		m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.SYT_EQUIP_EVOLUTION_SUCCESS_MSG);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYT_COMMON_OK_TITLE);
		SetFocus();
	}
	//-----------------------------------------------------
	public void Init(ClientRecipesElement ele, int useSaveItemCnt, EquipEvolutionMenu.EvolutionRecipeInfo info, CreationResponsePacket response)
	{
		// 対象の装備名設定
		ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(ele.createMaterialInfos[0].item_no);
		// The source item is the item number of the recipe's first material info, formatted into
		// the success message.
		m_MsgLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SYT_EQUIP_EVOLUTION_SUCCESS_MSG), item.jpName);
		// 完成した装備名設定
		ItemElement equip = GlobalResources.GLOBAL_RESOURCES.itemData.find(response.item_no);
		EquipEvolutionMenu.EvolutionRecipeInfo recipeInfo = info;
		// The item number is set to the created item's number before SetInfoEx, so the bar shows
		// the result and not the input.
		recipeInfo.item.itemNo = response.item_no;
		m_EquipEvolDispBar.NameLabel.text = equip.jpName;

		// Stays null for non-weapons; GetAfterItemParam reads it only in its weapon branch.
		WeaponTypeElement type = null;
		if (equip.isWeapon) {
			type = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(recipeInfo.type);
			m_EquipEvolDispBar.NameLabel.text += type.name;
		}
		if (!equip.isAccessory) {
			// The level shown is useSaveItemCnt + 1; for example, 2 saved items gives "Lv 3". The
			// same level is passed to GetAfterItemParam.
			m_EquipEvolDispBar.NameLabel.text += "Lv " + (useSaveItemCnt + 1).ToString();
		}
		m_EquipEvolDispBar.CommonParts.SetInfoEx(recipeInfo);
		m_EquipEvolDispBar.SetItemIcon(equip);

		if (EquipEvolutionMenuManager.Inst.selectItemInCase)
		{
			// This runs after SetItemIcon, so it overrides the icon path just set.
			m_EquipEvolDispBar.SetItemIconPath("crysta");
		}


		// An empty attIconName hides the element icon instead of leaving an old sprite visible.
		if (recipeInfo.attIconName != string.Empty) {
			m_EquipEvolDispBar.ElementIcon.enabled = true;
			m_EquipEvolDispBar.ElementIcon.spriteName = recipeInfo.attIconName;
		}
		else {
			m_EquipEvolDispBar.ElementIcon.enabled = false;
		}

		m_EquipEvolDispBar.ParamLabel.text = string.Empty;
		m_EquipEvolDispBar.ParamLabel.text = GetAfterItemParam(equip, useSaveItemCnt + 1, type);
	}
	//-----------------------------------------------------
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "OKButton": StartCoroutine(ClickOKButton()); break;
		}
	}
	//-----------------------------------------------------
	public override void OnBackKey()
	{
		StartCoroutine(ClickOKButton());
	}
	//-----------------------------------------------------
	private IEnumerator ClickOKButton()
	{
		// The connect dialog stays up through both requests and the avatar task. It is removed
		// before the manager closes.
		CommonUtilBase.CreateConnectDialog();
		EquipListResponsePacket resPacket = null;
		// Each yield waits for its request, so resPacket and bagPacket are both filled before
		// SetAvatarTask uses them.
		yield return CommonUtil.GetEquipList((EquipListResponsePacket list) => { resPacket = list; });
		InventoryListResponsePacket bagPacket = null;
		yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket inventory) => { bagPacket = inventory; });
		yield return AvatarUtil.SetAvatarTask((FieldPlayerController)PlayerController.inst, resPacket, bagPacket.inBag);
		CommonUtilBase.DeleteConnectDialog();
		EquipEvolutionMenuManager.Inst.Close();
	}
	//-----------------------------------------------------
	private void SetFocus()
	{
		List<GameObject> focusList = new List<GameObject>();
		// Focus goes to the label's parent object, the button itself.
		focusList.Add(m_OKButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(focusList.ToArray(), UIFocusableComponent.OperationMode.STOP, gameObject);
	}
	//-----------------------------------------------------
	string GetAfterItemParam(ItemElement Item , int Level , WeaponTypeElement type) {
		string paramText = string.Empty;
		if (Item.isWeapon) {
			paramText += CommonUtil.GetWeaponParamText(Item, Level, type);
		}
		else if (Item.isArmor) {
			paramText += CommonUtil.GetClothParamText(Item, Level);
		}
		return paramText;
	}
}
