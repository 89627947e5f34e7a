/*
 * Pet synthesis: the base pet and the pets that can be mixed into it, one MaterialPetBar each (a tap chooses
 * or unchooses it). Decide has the server reckon the mix (experience gained and its gold) and opens the
 * confirmation (PetSynthesisConfirmWindow); a mix done there answers CONVERGED_WINDOW through the callback,
 * its cancel shows this menu again. Back or the back key answer BACK; the caller destroys the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PetSynthesisMenu : UiPanelControl
{
	public const string kResourcePath = "ui/PetWindow/PetSynthesisMenu";

	[SerializeField]
	SynthesisPetBar m_BasePetBar;
	[SerializeField]
	UIGrid m_PetGrid;
	[SerializeField]
	GameObject m_DecideButton;
	[SerializeField]
	GameObject m_BackButton;

	Action<GameConstants.WindowResult> m_Result;
	PetData m_BasePet;
	readonly Dictionary<GameObject, PetData> m_Bars = new Dictionary<GameObject, PetData>();
	readonly List<PetData> m_Chosen = new List<PetData>();

	public static PetSynthesisMenu Create(Action<GameConstants.WindowResult> result, List<PetData> materials, PetData base_pet)
	{
		PetSynthesisMenu window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<PetSynthesisMenu>();
		window.m_Result = result;
		window.m_BasePet = base_pet;
		window.m_BasePetBar.PetData = base_pet;
		GameObject prefab = Resources.Load<GameObject>(MaterialPetBar.BAR_RES_PATH);
		foreach (PetData pet in materials)
		{
			MaterialPetBar bar = CommonApiBase.CreatePreUI(prefab, window.m_PetGrid.transform).GetComponent<MaterialPetBar>();
			bar.PetData = pet;
			bar.ChangeColor(false);
			window.AddRedirectComponentToChild(bar.gameObject);
			window.m_Bars.Add(bar.gameObject, pet);
		}
		window.m_PetGrid.repositionNow = true;
		return window;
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
		if (m_Bars.TryGetValue(component, out pet))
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
			component.GetComponent<MaterialPetBar>().ChangeColor(!chosen);
		}
		else if (component == m_DecideButton && m_Chosen.Count > 0)
		{
			StartCoroutine(DecideTask());
		}
		base.OnChildClick(component);
	}

	IEnumerator DecideTask()
	{
		var result = ServerApiResult.FAILED;
		int exp = 0;
		int cost = 0;
		var uids = new List<long>();
		foreach (PetData pet in m_Chosen)
		{
			uids.Add(pet.pet_uid);
		}
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PetMixCalcStart((res, after_lv, gain_exp, cost_money) =>
		{
			result = res;
			exp = gain_exp;
			cost = cost_money;
		}, m_BasePet.pet_uid, uids.ToArray());
		CommonUtilBase.DeleteConnectDialog();
		if (result != ServerApiResult.SUCCESS)
		{
			OkWindowExec.Create(res => { }, StringTable.GetStringTable(StringTable.TableData.PETSYSTEM_STR0009), StringTable.GetStringTable(StringTable.TableData.PETSYSTEM_STR0010));
			yield break;
		}
		gameObject.SetActive(false);
		PetSynthesisConfirmWindow.Create(res =>
		{
			if (res == GameConstants.WindowResult.CONVERGED_WINDOW)
			{
				m_Result(res);
			}
			else
			{
				gameObject.SetActive(true);
			}
		}, m_BasePet, new List<PetData>(m_Chosen), exp, string.Format("{0:#,0}G", cost));
	}

	public override void OnBackKey()
	{
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		m_Result(GameConstants.WindowResult.BACK);
	}
}
