/*
 * Choice of pets from a list (SELL_SELECT: the pets to sell). Each pet is a button that toggles
 * its choice; decide opens the sale confirmation (PetSellConfirmMenu) for the chosen pets, and its
 * answer goes on to the callback with them. Back or the back key answer Cancel with no pets.
 * CalcSellPrice is the money a sale brings: no pet data of the client holds a sell price, so
 * every pet counts as 0 until one does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PetChooseMenu : UiPanelControl
{
	public const string kResourcePath = "ui/PetWindow/PetChooseMenu";

	public enum MenuMode
	{
		SELL_SELECT,
	}

	[SerializeField]
	UIGrid m_PetGrid;
	[SerializeField]
	GameObject m_DecideButton;
	[SerializeField]
	GameObject m_BackButton;

	Action<GameConstants.WindowResult, List<PetData>> m_Result;
	readonly Dictionary<GameObject, PetData> m_Buttons = new Dictionary<GameObject, PetData>();
	readonly List<PetData> m_Chosen = new List<PetData>();

	public MenuMode Mode { get; private set; }

	/// <summary>売却額</summary>
	public static int CalcSellPrice(List<PetData> pets)
	{
		return 0;
	}

	public static PetChooseMenu Create(Action<GameConstants.WindowResult, List<PetData>> result, MenuMode mode, List<PetData> pets)
	{
		PetChooseMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<PetChooseMenu>();
		menu.m_Result = result;
		menu.Mode = mode;
		foreach (PetData pet in pets)
		{
			PetsElement element = GlobalResources.GLOBAL_RESOURCES.petsData.find(pet.pet_no);
			GameObject button = new GameObject("Pet" + pet.pet_uid);
			button.transform.parent = menu.m_PetGrid.transform;
			button.transform.localScale = Vector3.one;
			button.AddComponent<UILabel>().text = (element != null ? element.pet_name : pet.pet_no.ToString()) + " Lv" + pet.st_lv;
			button.AddComponent<BoxCollider>();
			menu.AddRedirectComponentToChild(button);
			menu.m_Buttons.Add(button, pet);
		}
		menu.m_PetGrid.repositionNow = true;
		return menu;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_DecideButton);
		SetBackButton(m_BackButton);
	}

	public override void OnChildClick(GameObject component)
	{
		PetData pet;
		if (m_Buttons.TryGetValue(component, out pet))
		{
			bool chosen = m_Chosen.Contains(pet);
			if (chosen)
			{
				m_Chosen.Remove(pet);
			}
			else
			{
				m_Chosen.Add(pet);
			}
			component.GetComponent<UILabel>().color = chosen ? Color.white : Color.yellow;
		}
		else if (component == m_DecideButton && m_Chosen.Count > 0)
		{
			gameObject.SetActive(false);
			List<PetData> chosen = new List<PetData>(m_Chosen);
			PetSellConfirmMenu sell_menu = null;
			sell_menu = PetSellConfirmMenu.Create(res =>
			{
				Destroy(sell_menu.gameObject);
				gameObject.SetActive(true);
				if (res != GameConstants.WindowResult.Cancel)
				{
					m_Result(res, chosen);
				}
			}, chosen);
		}
		base.OnChildClick(component);
	}

	public override void OnBackKey()
	{
		m_Result(GameConstants.WindowResult.Cancel, new List<PetData>());
	}
}
