/*
 * Shows the confirmation dialog for giving an elemental attribute to a unique weapon or garment.
 * Create instantiates the prefab and calls the matching Init overload, which fills in the selected
 * item's name, effect, icon, rank and current element. Awake runs first: it sets the fixed texts,
 * hides the warning, prepares the rank icons and focus, and creates the item icon that Init later
 * fills. Pressing grant sends the request to the server, and every way of closing the window ends
 * with the caller's callback and the window destroying itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElementGranrDialogWindow : UiPanelControl
{
	#region Inspecterからの参照変数

	[SerializeField]
	private UILabel m_TitleLabel = null;
	[SerializeField]
	private UILabel m_GranrButtonLabel = null;
	[SerializeField]
	private UILabel m_CancelButtonLabel = null;
	[SerializeField]
	private UILabel m_TextLabel = null;
	[SerializeField]
	private UILabel m_WarningTextLabel = null;
	[SerializeField]
	private UILabel m_SelectItemNameLabel = null;
	[SerializeField]
	private UILabel m_SelectItemEffectLabel = null;
	[SerializeField]
	private UISprite m_SelectItemTexture = null;
	[SerializeField]
	private UIGrid m_SelectItemRankRoot = null;
	[SerializeField]
	private UISprite m_SelectItemElementIcon = null;
	[SerializeField]
	private UILabel m_SlashLabel = null;
    [SerializeField]
    private Transform itemIconRoot = null;

    #endregion

    /// <summary>
    /// The item that receives the attribute; its unique number identifies it in the server request.
    /// </summary>
    private InventoryListResponsePacket.Bag m_SelectItem;
	/// <summary>
	/// The attribute item to be consumed; only its item number is sent, not a unique number.
	/// </summary>
	private InventoryListResponsePacket.Bag m_UsedItem;
	private ElementType m_ElementType;

	/// <summary>
	/// Set on the first accepted grant or cancel press and never cleared, so every later click is
	/// ignored until the window is gone.
	/// </summary>
	private bool m_KeyInput = false;
	
	/// <summary>
	/// The caller's callback; each closing path calls it once, right before the window is
	/// destroyed.
	/// </summary>
	private Action<GameConstants.WindowResult> m_Result;

	private UIFocusableComponent m_FocusCom;

	protected ItemBarCommonParts CommonParts;

    private ItemIcon itemIcon;

    /// <summary>
    /// The two overloads differ only in the unique info type passed on to Init.
    /// </summary>
    public static ElementGranrDialogWindow Create(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag s_item, InventoryListResponsePacket.Bag u_item, CommonUtilBase.WeaponUniqueInfos weapon)
	{
		ElementGranrDialogWindow ret = CommonApiBase.CreateUi ("UI Root (2D)", "ui/ElementGranrWindow/ElementGranrDialogWindow").GetComponent<ElementGranrDialogWindow> ();
		ret.Init (res, s_item, u_item, weapon);
		return ret;
	}

	public static ElementGranrDialogWindow Create(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag s_item, InventoryListResponsePacket.Bag u_item, CommonUtilBase.ClothUniqueInfos cloth)
	{
		ElementGranrDialogWindow ret = CommonApiBase.CreateUi ("UI Root (2D)", "ui/ElementGranrWindow/ElementGranrDialogWindow").GetComponent<ElementGranrDialogWindow> ();
		ret.Init (res, s_item, u_item, cloth);
		return ret;
	}
    #region 各種初期化

    /// <summary>
    /// Relies on Awake having run, since itemIcon is created there; s_item.itemNo looks up the
    /// master item data for the icon.
    /// </summary>
    public void Init(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag s_item, InventoryListResponsePacket.Bag u_item, CommonUtilBase.WeaponUniqueInfos weapon)
	{
		m_Result = res;

		m_SelectItem = s_item;
		m_SelectItemNameLabel.text = weapon.name;
		m_SelectItemEffectLabel.text = weapon.param;
        var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(s_item.itemNo);
        itemIcon.SetItemInfo(item);

        CommonParts.SetInfoEx (weapon);
		m_ElementType = weapon.elementType;

		m_UsedItem = u_item;

		// A non-empty icon path means the item already has an element, so the icon is shown and
		// the warning names that element; otherwise the warning stays hidden, as Awake left it.
		if (weapon.ElementIconPath != string.Empty) {
			m_SelectItemElementIcon.enabled = true;
			m_SelectItemElementIcon.spriteName = weapon.ElementIconPath;

			m_WarningTextLabel.enabled = true;
			m_WarningTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_WARNING_TEXT_LABEL0004), CommonUtil.GetElementTypeName(weapon.elementType, false));
		} else {
			m_SelectItemElementIcon.enabled = false;
		}
	}

	/// <summary>
	/// Same steps as the weapon overload, reading the garment's unique info instead.
	/// </summary>
	public void Init(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag s_item, InventoryListResponsePacket.Bag u_item, CommonUtilBase.ClothUniqueInfos cloth)
	{
		m_Result = res;

		m_SelectItem = s_item;
		m_SelectItemNameLabel.text = cloth.name;
		m_SelectItemEffectLabel.text = cloth.param;
        var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(s_item.itemNo);
        itemIcon.SetItemInfo(item);

        CommonParts.SetInfoEx (cloth);
		m_ElementType = cloth.elementType;

		m_UsedItem = u_item;

		if (cloth.ElementIconPath != string.Empty) {
			m_SelectItemElementIcon.enabled = true;
			m_SelectItemElementIcon.spriteName = cloth.ElementIconPath;

			m_WarningTextLabel.enabled = true;
			m_WarningTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_WARNING_TEXT_LABEL0004), CommonUtil.GetElementTypeName(cloth.elementType, false));
		} else {
			m_SelectItemElementIcon.enabled = false;
		}
	}
	#endregion


	// Use this for initialization
	protected override void Awake () {
		base.Awake ();

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_DIALOG_LABEL0002);
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_DIALOG_TEXT_LABEL0003);
		m_GranrButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_ITEM_TEXT_LABEL0003);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_LABEL_0002);
		m_WarningTextLabel.enabled = false;

        CommonParts.GetRankIcon(m_SelectItemRankRoot, m_SlashLabel);
        SetFocus();
        itemIcon = ItemIcon.Create(itemIconRoot);
    }

	#region ボタンコールバック

    public override void OnChildClick(GameObject component)
	{
		// Click handling runs as a coroutine so it can wait for the server call.
		StartCoroutine (OnClickTask (component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		if (m_KeyInput)
			yield break;

		switch (component.name) {
		case "GranrButton":
			// Set before the request starts, so a second tap while the connect dialog is up is
			// dropped.
			m_KeyInput = true;
			CommonUtilBase.CreateConnectDialog ();
			// The callback removes the connect dialog and shows a success or failure message; the
			// window closes only when that message is dismissed.
			yield return CommonApi.WeaponElementAdd ((ServerApiResult dst) => {
				CommonUtilBase.DeleteConnectDialog ();
				if (dst == ServerApiResult.SUCCEEDED) {
					OkWindowExec.Create (delegate(bool res) {
						m_Result (GameConstants.WindowResult.Yes);
						Destroy (gameObject);
					}, StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_DIALOG_TEXT_LABEL0001), StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_MESSAGE_TITLE0001));
				} else {
					OkWindowExec.Create (delegate(bool res) {
						m_Result (GameConstants.WindowResult.Yes);
						Destroy (gameObject);
					}, StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_DIALOG_TEXT_LABEL0002), StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_MESSAGE_TITLE0003));
				}
			}, m_SelectItem.itemUniqueNo, m_UsedItem.itemNo);
			break;
		case "CancelButton":
			m_KeyInput = true;
			m_Result (GameConstants.WindowResult.No);
			Destroy (gameObject);
			break;
		// Other children are ignored and leave m_KeyInput unchanged.
		default:
			yield break;
		}
	}
    #endregion

    /// <summary>
    /// While an overlay panel is open, the back key is left to it; otherwise it acts like the
    /// cancel button.
    /// </summary>
    public override void OnBackKey()
    {
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        m_KeyInput = true;
        m_Result(GameConstants.WindowResult.No);
        Destroy(gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.UI, gameObject);
    }

    #region ボタンフォーカス管理

    /// <summary>
    /// The buttons are the parents of their labels; the grant button comes first in the focus
    /// order.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        list.Add(m_GranrButtonLabel.transform.parent.gameObject);
        list.Add(m_CancelButtonLabel.transform.parent.gameObject);

        return list;
    }
    #endregion
}
