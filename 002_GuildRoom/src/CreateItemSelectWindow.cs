/*
 * The recipes of one creation category: the category's name and its recipes. Back or the back key
 * answer BACK (the categories show again) and destroy the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreateItemSelectWindow : UiPanelControl
{
	public const string kResourcePath = "ui/CreateWindow/CreateItemSelectWindow";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;

	Action<GameConstants.WindowResult> m_Result;

	public static CreateItemSelectWindow Create(Action<GameConstants.WindowResult> result, List<ClientRecipesElement> recipes, string category_name)
	{
		CreateItemSelectWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<CreateItemSelectWindow>();
		window.m_Result = result;
		window.m_InfoLabel.text = category_name + " (" + (recipes != null ? recipes.Count : 0) + ")";
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_BackButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_BackButton)
		{
			OnBackKey();
		}
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
		if (m_Result != null) { m_Result(GameConstants.WindowResult.BACK); }
	}
}
