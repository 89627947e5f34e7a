/*
 * Detail of a weapon or armour offered as creation material. Back or the back key answer BACK (with
 * no item) through the callback and destroy the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MaterialSelectItemDetailWindow : UiPanelControl
{
	public const string kResourcePath = "ui/CreateWindow/MaterialSelectItemDetailWindow";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;

	/// <summary>
	/// Callback for the window's result; OnBackKey calls it with BACK and 0, and skips it when it
	/// is null.
	/// </summary>
	Action<GameConstants.WindowResult, long> m_Result;
	string m_ItemName = string.Empty;

	/// <summary>
	/// Armour overload; the weapon overload below differs only in the bag it reads.
	/// </summary>
	public static MaterialSelectItemDetailWindow Create(Action<GameConstants.WindowResult, long> result, CreateMaterialSelectWindow.ArmorItemInfo armor)
	{
		MaterialSelectItemDetailWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<MaterialSelectItemDetailWindow>();
		window.m_Result = result;
		// SetItem must run first, because it fills m_ItemName, which the next line copies into the
		// label.
		window.SetItem(armor.bag);
		window.m_InfoLabel.text = window.m_ItemName;
		return window;
	}

	void SetItem(InventoryListResponsePacket.Bag bag)
	{
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
		// An item number not found in itemData leaves the name empty, so the label shows nothing.
		m_ItemName = element != null ? element.jpName : string.Empty;
	}

	public static MaterialSelectItemDetailWindow Create(Action<GameConstants.WindowResult, long> result, CreateMaterialSelectWindow.WeaponItemInfo weapon)
	{
		MaterialSelectItemDetailWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<MaterialSelectItemDetailWindow>();
		window.m_Result = result; window.SetItem(weapon.bag);
		window.m_InfoLabel.text = window.m_ItemName;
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
			// The back button and the back key share one path, so both answer BACK.
			OnBackKey();
		}
	}

	public override void OnBackKey()
	{
		// Destroy takes effect at the end of the frame, so the callback below still runs while
		// this object exists.
		Destroy(gameObject);
		if (m_Result != null) { m_Result(GameConstants.WindowResult.BACK, 0L); }
	}
}
