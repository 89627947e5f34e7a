/*
 * Dialog letting the player pick one of two bag expansion items or close. Create builds it, stores
 * the result callback, sets the title and message, and sizes a full-screen collider. Awake reads
 * both item ids from the per-platform settings and shows their names on the buttons. Any choice
 * calls result once, with true and the chosen item id or with false and 0, and then destroys the
 * window immediately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BagItemBuySelectWindow : UiPanelControl
{
	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel messageLabel;

	[SerializeField]
	private UILabel BagExpandItemButtonLabel;

	[SerializeField]
	private UILabel WeightExpandItemButtonLabel;

	[SerializeField]
	private UILabel CloseButtonLabel;

	[SerializeField]
	private UISlicedSprite background;

	[SerializeField]
	private BoxCollider m_Collider;

	public Action<bool, int> result;

	public static BagItemBuySelectWindow Create(Action<bool, int> res, string title, string message)
	{
		BagItemBuySelectWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ItemBag/BagItemBuySelectWindow").GetComponent<BagItemBuySelectWindow>();
		component.result = res;
		component.SetLabel(title, message);
		Vector3 localPosition = component.transform.localPosition;
		// Only z is changed, to -600; x and y keep their prefab values.
		component.transform.localPosition = new Vector3(localPosition.x, localPosition.y, -600f);
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdBagFrame);
		ItemElement itemElement2 = GlobalResources.GLOBAL_RESOURCES.itemData.find(AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdBagWeight);
		// The NGUI colour code [ffff00] shows the item names in yellow.
		this.BagExpandItemButtonLabel.text = "[ffff00]" + itemElement.jpName;
		this.WeightExpandItemButtonLabel.text = "[ffff00]" + itemElement2.jpName;
		this.CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_CLOSE);
		this.SetFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		// Buttons are told apart by GameObject name; any other name does nothing.
		if (component.name != null)
		{
			if (!(component.name == "BagExpandItemButton"))
			{
				if (!(component.name == "WeightExpandItemButton"))
				{
					if (component.name == "CloseButton")
					{
						if (this.result != null)
						{
							this.result(false, 0);
						}
						UnityEngine.Object.DestroyImmediate(base.gameObject, true);
					}
				}
				else
				{
					if (this.result != null)
					{
						// The item id passed back is the same platform setting that Awake used for
						// this button's caption.
						this.result(true, AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdBagWeight);
					}
					UnityEngine.Object.DestroyImmediate(base.gameObject, true);
				}
			}
			else
			{
				if (this.result != null)
				{
					this.result(true, AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdBagFrame);
				}
				UnityEngine.Object.DestroyImmediate(base.gameObject, true);
			}
		}
	}

	public override void OnBackKey()
	{
		// Back behaves like the close button: result(false, 0), then immediate destruction.
		if (this.result != null)
		{
			this.result(false, 0);
		}
		UnityEngine.Object.DestroyImmediate(base.gameObject, true);
	}

	public void SetLabel(string title, string message)
	{
		this.titleLabel.text = title;
		this.messageLabel.text = message;
		this.ColliderSet();
	}

	private void ColliderSet()
	{
		// The collider spans the whole UI root width and height, with zero depth.
		this.m_Collider.size = new Vector3((float)GameSystemBase.UIRootWidth, (float)GameSystemBase.UIRootHeight, 0f);
	}

	protected void SetFocus()
	{
		List<GameObject> list = new List<GameObject>();
		// Focus targets are the label parents, in the order bag, weight, close.
		list.Add(this.BagExpandItemButtonLabel.transform.parent.gameObject);
		list.Add(this.WeightExpandItemButtonLabel.transform.parent.gameObject);
		list.Add(this.CloseButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.ONLY_CROSS_KEY, base.gameObject);
	}
}
