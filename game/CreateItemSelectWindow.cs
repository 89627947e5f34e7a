/*
 * The recipes of one creation category: the category's name and one bar a recipe (its product).
 * A tap on a bar chooses it and shows its materials (held / needed) and its gold. Enter makes it
 * from the bag's stacks (NPC mode; with a material or the gold short it says so and sends
 * nothing) and shows CreateSuccessWindow: "one more" makes it again, its other buttons answer
 * RELOAD (the categories are read again). Back or the back key answer BACK (the categories show
 * again) and destroy the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateItemSelectWindow : UiPanelControl
{
	public const string kResourcePath = "ui/CreateWindow/CreateItemSelectWindow";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;
	[SerializeField]
	ScrollBarPanel_lambda m_RecipeList;
	[SerializeField]
	UILabel m_MaterialLabel;
	[SerializeField]
	GameObject m_EnterButton;

	Action<GameConstants.WindowResult> m_Result;
	List<ClientRecipesElement> m_Recipes = new List<ClientRecipesElement>();
	List<ItemBarBase> m_Bars = new List<ItemBarBase>();
	int m_Selected = -1;

	public static CreateItemSelectWindow Create(Action<GameConstants.WindowResult> result, List<ClientRecipesElement> recipes, string category_name)
	{
		CreateItemSelectWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<CreateItemSelectWindow>();
		window.m_Result = result;
		// The count in brackets is the number of recipes, so a category "Swords" with three
		// recipes reads "Swords (3)"; a null list reads "(0)" and is replaced by an empty list
		// before the bars are built.
		window.m_InfoLabel.text = category_name + " (" + (recipes != null ? recipes.Count : 0) + ")";
		window.SetRecipes(recipes ?? new List<ClientRecipesElement>());
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_BackButton);
		AddRedirectComponentToChild(m_EnterButton);
		// A tap is turned back into a recipe index by the bar's place in m_Bars, which matches
		// m_Recipes because both come from the same loop in SetRecipes; a bar not found gives -1,
		// which Select treats as no choice.
		m_RecipeList.BarClickFunc = barObject => Select(m_Bars.IndexOf(barObject.GetComponent<ItemBarBase>()));
	}

	void SetRecipes(List<ClientRecipesElement> recipes)
	{
		m_Recipes = recipes;
		m_Bars = m_RecipeList.CreateAndSetBar<ItemBarBase>((bar, i) =>
		{
			// Only the first product of a recipe is shown on its bar, and a max_num below 1 is
			// shown as 1, so 0 reads "1".
			ClientRecipesElement.CreateProductInfo product = m_Recipes[i].createProductInfos[0];
			bar.SetItemIcon(GlobalResources.GLOBAL_RESOURCES.itemData.find(product.item_no));
			bar.NameLabel.text = m_Recipes[i].recipe_name;
			bar.ItemCountLabel.text = Math.Max(1, product.max_num).ToString();
		}, null, m_Recipes.Count, ItemBarBase.ResPath, m_RecipeList);
		// The first recipe is chosen at once so its materials show without a tap; with no recipes
		// the material label is just cleared.
		Select(m_Recipes.Count > 0 ? 0 : -1);
	}

	/// <summary>レシピを選び、素材（所持数/必要数）と費用を表示する</summary>
	void Select(int index)
	{
		// An index out of range only clears the material text; m_Selected and the bar colours keep
		// their last state.
		if (index < 0 || index >= m_Recipes.Count)
		{
			m_MaterialLabel.text = string.Empty;
			return;
		}
		m_Selected = index;
		for (int i = 0; i < m_Bars.Count; i++)
		{
			if (i == index) { m_Bars[i].ChangeSelectColor(); } else { m_Bars[i].ChangeNormalColor(); }
		}
		var text = new System.Text.StringBuilder();
		foreach (ClientRecipesElement.CreateMaterialInfo material in m_Recipes[index].createMaterialInfos)
		{
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(material.item_no);
			if (element == null) { continue; }
			// Each material line reads "name held/needed", for example "Iron 3/5"; materials
			// without item data are left out.
			text.Append(element.jpName).Append(' ').Append(CreateWindowManager.m_inst.GetPossessionNum(material.item_no)).Append('/').AppendLine(material.need_count.ToString());
		}
		// The gold cost closes the text, for example "200G".
		m_MaterialLabel.text = text.Append(m_Recipes[index].create_cost).Append('G').ToString();
	}

	/// <summary>選んだレシピをバッグの素材で作り、結果を出す</summary>
	IEnumerator Make(ClientRecipesElement recipe)
	{
		string title = StringTable.GetStringTable(StringTable.TableData.DUMMY_NUMBER_2248);
		// When the recipe cannot be made the player gets the message and nothing is sent to the
		// server.
		if (!CreateWindowManager.m_inst.CheckOnMoreCreate(recipe))
		{
			OkWindowExec.Create(ok => { }, title, StringTable.GetStringTable(StringTable.TableData.STRING_18066));
			yield break;
		}
		var uids = new List<long>();
		foreach (ClientRecipesElement.CreateMaterialInfo material in recipe.createMaterialInfos)
		{
			// Bag stacks are taken in the order returned until their counts cover the need: need 5
			// with stacks of 3 and 4 takes both (left goes 5, 2, -2) and the loop stops before a
			// third; a stack already listed for another material is not added twice.
			int left = material.need_count;
			foreach (InventoryListResponsePacket.Bag stack in CreateWindowManager.m_inst.GetMaterialItems(material.item_no, material.item_level, false))
			{
				if (left <= 0) { break; }
				if (!uids.Contains(stack.itemUniqueNo)) { uids.Add(stack.itemUniqueNo); }
				left -= stack.itemCount;
			}
		}
		CommonUtilBase.CreateConnectDialog();
		CreationResponsePacket res = null;
		yield return CommonApi.CreationStart(packet => res = packet, recipe.recipe_no, uids.ToArray(), new int[0]);
		// The creation data are read again before Select runs, so the held counts shown afterwards
		// count what the creation used up.
		yield return CreateWindowManager.m_inst.InitExec();
		CommonUtilBase.DeleteConnectDialog();
		Select(m_Selected);
		if (res.result != ServerApiResult.SUCCESS)
		{
			OkWindowExec.Create(ok => { }, title, StringTable.GetStringTable(StringTable.TableData.STRING_18066));
			yield break;
		}
		CreateWindowManager.m_inst.isCreateItem = true;
		// The window hides while the success window is up; every answer from that window shows it
		// again first.
		gameObject.SetActive(false);
		ItemElement made = GlobalResources.GLOBAL_RESOURCES.itemData.find(res.item_no);
		CreateSuccessWindow window = CreateSuccessWindow.Create(result =>
		{
			gameObject.SetActive(true);
			if (result == GameConstants.WindowResult.RETRY)
			{
				// "One more" makes the same recipe again from the refreshed bag and keeps this
				// window open.
				StartCoroutine(Make(recipe));
				return;
			}
			// Any other answer closes this window and reports RELOAD so the caller reads the
			// categories again.
			Destroy(gameObject);
			if (m_Result != null) { m_Result(GameConstants.WindowResult.RELOAD); }
		});
		window.LabelSet(StringTable.GetStringTable((StringTable.TableData)4819),
			string.Format(StringTable.GetStringTable((StringTable.TableData)4716), made != null ? made.jpName : string.Empty), made, res.amount);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_BackButton)
		{
			OnBackKey();
		}
		else if (component == m_EnterButton && m_Selected >= 0)
		{
			// Enter does nothing until a recipe has been chosen, since m_Selected stays -1 until
			// then.
			StartCoroutine(Make(m_Recipes[m_Selected]));
		}
	}

	public override void OnBackKey()
	{
		// The window is destroyed before the callback, so the caller gets BACK after this screen
		// is already gone.
		Destroy(gameObject);
		if (m_Result != null) { m_Result(GameConstants.WindowResult.BACK); }
	}
}
