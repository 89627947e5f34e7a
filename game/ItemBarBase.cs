/*
 * One row of an item list (ui/Common/ItemBarBase): icon, name, count, element icon, lock key, "E"
 * (equipped) mark and the slot row. SetItem fills it from a bag entry; SetWeaponUniqueInfo and
 * SetClothUniqueInfo then add the weapon's or armour's own name, stats, element and slots, and
 * keep the detail packet. NoItemMode shows an empty row, ChangeDark greys a locked item out, and
 * ChangeSelectColor / ChangeNormalColor switch the background between selected and not.
 */
using UnityEngine;

public class ItemBarBase : MonoBehaviour
{
	public const string ResPath = "ui/Common/ItemBarBase";

	protected static readonly Color NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	/// <summary>
	/// Alpha 80 of 255 makes the selected background a see-through green tint, while
	/// NON_SELECT_COLOR is opaque white.
	/// </summary>
	protected static readonly Color SELECT_COLOR = new Color32(84, 255, 0, 80);
	protected static readonly Color DARK_COLOR = new Color32(121, 121, 121, 255);

	[SerializeField]
	protected UILabel m_NameLabel;
	[SerializeField]
	protected UILabel m_ParamLabel;
	[SerializeField]
	protected UILabel m_ItemCountLabel;
	[SerializeField]
	protected UISprite m_ElementIcon;
	[SerializeField]
	protected UISprite m_KeySprite;
	[SerializeField]
	protected UILabel m_Emark;
	[SerializeField]
	protected UISlicedSprite m_Background;
	[SerializeField]
	protected UIGrid m_RankRoot;
	[SerializeField]
	protected UILabel m_SlashLabel;
	[SerializeField]
	protected GameObject m_ItemIconRoot;

	/// <summary>
	/// Created in Awake under m_ItemIconRoot, so every Set*, NoItemMode and ChangeDark call needs
	/// Awake to have run first.
	/// </summary>
	protected ItemIcon itemIcon;
	/// <summary>スロット表示</summary>
	public ItemBarCommonParts CommonParts;

	InventoryListResponsePacket.Bag m_ItemInfo;
	ItemInfoWeaponResponsePacket m_WeaponUniqueInfo;
	ItemInfoClothingResponsePacket m_ClothUniqueInfo;

	public UILabel NameLabel { get { return m_NameLabel; } }
	public UILabel ParamLabel { get { return m_ParamLabel; } }
	public UISprite ElementIcon { get { return m_ElementIcon; } }
	public UILabel ItemCountLabel { get { return m_ItemCountLabel; } }
	public UISprite KeySprite { get { return m_KeySprite; } }
	public UILabel Emark { get { return m_Emark; } }
	public InventoryListResponsePacket.Bag ItemInfo { get { return m_ItemInfo; } }
	public ItemInfoWeaponResponsePacket WeaponUniqueInfo { get { return m_WeaponUniqueInfo; } }
	public ItemInfoClothingResponsePacket ClothUniqueInfo { get { return m_ClothUniqueInfo; } }

	public static ItemBarBase Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, ResPath, true).GetComponent<ItemBarBase>();
	}

	protected virtual void Awake()
	{
		// Collects the grid's child sprites as slot icons; without this, every later SetInfoEx on
		// CommonParts has no icons to show.
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
		// The element icon, key and E mark start hidden; this class only ever disables the key and
		// mark, and the public KeySprite and Emark properties reach them.
		m_ElementIcon.enabled = false;
		m_KeySprite.enabled = false;
		m_Emark.enabled = false;
		itemIcon = ItemIcon.Create(m_ItemIconRoot.transform);
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	/// <summary>所持アイテムを表示する</summary>
	public void SetItem(InventoryListResponsePacket.Bag item)
	{
		SetItemInfoByItemNo(item, true);
	}

	/// <summary>所持アイテムをアイテム番号のデータで表示する（show_count で個数も）</summary>
	public void SetItemInfoByItemNo(InventoryListResponsePacket.Bag item, bool show_count)
	{
		m_ItemInfo = item;
		// find gives null for an unknown itemNo, and the name then falls back to an empty string.
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		itemIcon.SetItemInfo(element);
		m_NameLabel.text = element != null ? element.jpName : string.Empty;
		// Cleared because the parameter line comes only from SetWeaponUniqueInfo or
		// SetClothUniqueInfo.
		m_ParamLabel.text = string.Empty;
		m_ItemCountLabel.enabled = show_count;
		// Text is set even when the label is hidden, so enabling it later shows the right count.
		m_ItemCountLabel.text = item.itemCount.ToString();
		// Slot row from the bag entry, e.g. slot_cap 3, slot_cnt 1 shows three icons with the
		// first filled.
		CommonParts.SetInfoEx(item);
	}

	public void SetWeaponUniqueInfo(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket weapon)
	{
		m_WeaponUniqueInfo = weapon;
		// The bar changes only when CommonUtil calls this callback, which overwrites the name,
		// parameter line, element icon and slots set by SetItem.
		CommonUtil.GetWeaponUniqueInfo(item, weapon, info =>
		{
			SetUniqueInfo(info.name, info.param, info.ElementIconPath);
			CommonParts.SetInfoEx(info);
		}, false);
	}

	public void SetClothUniqueInfo(InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket cloth)
	{
		m_ClothUniqueInfo = cloth;
		CommonUtil.GetClothUniqueInfo(item, cloth, info =>
		{
			SetUniqueInfo(info.name, info.param, info.ElementIconPath);
			CommonParts.SetInfoEx(info);
		}, false);
	}

	void SetUniqueInfo(string name, string param, string element_icon_path)
	{
		m_NameLabel.text = name;
		m_ParamLabel.text = param;
		// A null or empty path hides the icon and leaves its old sprite name in place.
		m_ElementIcon.enabled = !string.IsNullOrEmpty(element_icon_path);
		if (m_ElementIcon.enabled)
		{
			m_ElementIcon.spriteName = element_icon_path;
		}
	}

	/// <summary>アイテムのアイコンと名前を表示する</summary>
	public void SetItemIcon(ItemElement element)
	{
		itemIcon.SetItemInfo(element);
		m_NameLabel.text = element != null ? element.jpName : string.Empty;
	}

	public void SetItemIconPath(string path)
	{
		itemIcon.SetIcon(path);
	}

	public void SetItemIconEnable(bool enable)
	{
		itemIcon.SetIconEnable(enable);
	}

	/// <summary>アイテム無しの表示</summary>
	public void NoItemMode()
	{
		NoItemModeAndSetText(StringTable.GetStringTable(StringTable.TableData.ITEM_NONE));
	}

	public void NoItemModeAndSetText(string text)
	{
		// Undoes everything SetItem and SetUniqueInfo may have shown; CommonParts.Reset sets
		// ItemRank to 0 and hides the slash.
		itemIcon.SetNonItemIcon();
		m_NameLabel.text = text;
		m_ParamLabel.text = string.Empty;
		m_ItemCountLabel.enabled = false;
		m_ElementIcon.enabled = false;
		m_KeySprite.enabled = false;
		m_Emark.enabled = false;
		CommonParts.Reset();
	}

	/// <summary>暗くする（ロック中など）</summary>
	public void ChangeDark()
	{
		// Label and slot colours stay DARK_COLOR afterwards; neither ChangeNormalColor nor
		// ChangeSelectColor restores them, since both touch only the background.
		itemIcon.NonItemState();
		m_NameLabel.color = DARK_COLOR;
		m_ParamLabel.color = DARK_COLOR;
		CommonParts.ChangeColor(DARK_COLOR);
	}

	public void ChangeSelectColor()
	{
		m_Background.color = SELECT_COLOR;
	}

	public void ChangeNormalColor()
	{
		m_Background.color = NON_SELECT_COLOR;
	}
}
