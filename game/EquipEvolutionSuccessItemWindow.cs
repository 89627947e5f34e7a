/*
 * Asks whether to add the evolution success item to an evolution. Start shows that item, whose
 * number is parsed from the first value of a game constant, and sets the yes/no labels. Init
 * stores the recipe info and shows how many success items the manager reports. Both buttons branch
 * on whether the recipe's materials include equipment items. Yes moves to the matching
 * confirmation menu with the flag true; No returns to material-equipment selection or the main
 * menu.
 */
using UnityEngine;

public class EquipEvolutionSuccessItemWindow : UiPanelControl
{
	[SerializeField] private DispItemBarBase m_DispBar;
	[SerializeField] private UILabel m_MsgLabel;
	[SerializeField] private UILabel m_OKButtonLabel;
	[SerializeField] private UILabel m_CancelButtonLabel;
	[SerializeField] private UILabel m_TitleLabel;

	/// <summary>
	/// Set by Init; OnChildClick reads its ele, so Init must run before any button is clicked.
	/// </summary>
	EquipEvolutionMenu.EvolutionRecipeInfo m_EvoInfo;

	void Start()
	{
		// 成功アイテムの表示------------
		m_DispBar.ElementIcon.enabled = false;
		m_DispBar.CommonParts.Reset();
		// int.Parse throws if the constant's first value is not a number.
		int itemNo = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EQUIP_EVO_SUCESS_ITEM).value[0]);
		ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
		m_DispBar.NameLabel.text = item.jpName;
		AtlasResources.inst.SetItemSpriteAtlas(m_DispBar.IconSprite, item.iconPath);

		//------------
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SYT_MSG_EQ_EVOLUTION_SUCCESSITEM_ADD_CHK);
		m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.SYT_MSG_EQ_EVOLUTION_SUCCESSITEM_ADD_CHK2);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYT_BUTTON_YES);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYT_BUTTON_NO);
	}
	//-----------------------------------------------------
	public void Init(EquipEvolutionMenu.EvolutionRecipeInfo evoInfo)
	{
		m_EvoInfo = evoInfo;
		//------------
		int Num = EquipEvolutionMenuManager.Inst.GetSuccessItemCnt();
		m_DispBar.ItemCountLabel.text = Num.ToString();
	}
	//-----------------------------------------------------
	public override void OnChildClick(GameObject component)
	{

		switch (component.name)
		{
			case "OKButton":
				// 確認に遷移
				if (EquipEvolutionMenuManager.Inst.IsMaterialInEquipItem(m_EvoInfo.ele)) {
					// The null argument and the true flag are passed through unchanged to the
					// manager's confirm menu.
					EquipEvolutionMenuManager.Inst.ChangeMatEquipItemConfirmMenu(m_EvoInfo, true, null);
				}
				else
				{
					EquipEvolutionMenuManager.Inst.ChangeConfirmMenu(m_EvoInfo, true);
				}

				break;

			case "CancelButton":
				if (EquipEvolutionMenuManager.Inst.IsMaterialInEquipItem(m_EvoInfo.ele))
				{
					EquipEvolutionMenuManager.Inst.ChangeMatEquipItemSelect();
				}
				else
				{
					EquipEvolutionMenuManager.Inst.ChangeMainMenu();
				}
				break;
		}
	}
}
