/*
 * Pet synthesis: the base pet and the pets that can be fed to it. Back or the back key answer Cancel
 * through the callback; the caller destroys the menu (it is also destroyed here).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PetSynthesisMenu : UiPanelControl
{
	public const string kResourcePath = "ui/PetWindow/PetSynthesisMenu";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;

	Action<GameConstants.WindowResult> m_Result;

	public static PetSynthesisMenu Create(Action<GameConstants.WindowResult> result, List<PetData> materials, PetData base_pet)
	{
		PetSynthesisMenu window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<PetSynthesisMenu>();
		window.m_Result = result;
		window.m_InfoLabel.text = base_pet.pet_no + " (" + (materials != null ? materials.Count : 0) + ")";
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
		if (m_Result != null) { m_Result(GameConstants.WindowResult.Cancel); }
	}
}
