/*
 * Item display bar of detail and confirm windows: icon with its frame, name, parameter text,
 * count, element icon and the slot row (CommonParts). SetItemInfo shows an owned item or an item
 * of the item data, SetItemIcon only its icon and name, SetItemDescInfo the texts of an item
 * description. The weapon and armour setters fill the item's own name, stats, element and slots.
 * RaceIconPash holds the icon sprite of each monster race.
 */
using UnityEngine;

public class DispItemBarBase : MonoBehaviour
{
	/// <summary>種族アイコンのスプライト名（種族番号順）</summary>
	public static readonly string[] RaceIconPash = new string[]
	{
		"icon_race_00", "icon_race_01", "icon_race_02", "icon_race_03", "icon_race_04",
		"icon_race_05", "icon_race_06", "icon_race_07", "icon_race_08", "icon_race_09",
	};

	/// <summary>
	/// Sprite names that SetCurrency puts on the icon for shop coins and gacha tickets.
	/// </summary>
	public const string kShopCoinIcon = "icon_shopcoin";
	public const string kGachaTicketIcon = "icon_gachaticket";

	[SerializeField]
	protected UILabel m_NameLabel;
	[SerializeField]
	protected UILabel m_ParamLabel;
	[SerializeField]
	protected UILabel m_ItemCountLabel;
	[SerializeField]
	protected UISprite m_IconSprite;
	[SerializeField]
	protected UISprite m_IconWaku;
	[SerializeField]
	protected UISprite m_ElementIcon;
	[SerializeField]
	protected UIGrid m_RankRoot;
	[SerializeField]
	protected UILabel m_SlashLabel;

	/// <summary>スロット表示</summary>
	public ItemBarCommonParts CommonParts;

	public UILabel NameLabel { get { return m_NameLabel; } }
	/// <summary>
	/// Second name for NameLabel; both return the same label.
	/// </summary>
	public UILabel NameText { get { return m_NameLabel; } }
	public UILabel ParamLabel { get { return m_ParamLabel; } }
	public UILabel ItemCountLabel { get { return m_ItemCountLabel; } }
	public UISprite IconSprite { get { return m_IconSprite; } }
	public UISprite IconWaku { get { return m_IconWaku; } }
	public UISprite ElementIcon { get { return m_ElementIcon; } }

	/// <summary>属性アイコン（空なら隠す）</summary>
	public string ElementIconPath
	{
		set
		{
			// A null or empty path hides the element icon, and null is stored as an empty sprite
			// name.
			m_ElementIcon.enabled = !string.IsNullOrEmpty(value);
			m_ElementIcon.spriteName = value ?? string.Empty;
		}
	}

	protected virtual void Awake()
	{
		// CommonParts is used here before any setter runs, so it has to be assigned by the time
		// Awake runs; the element icon stays hidden until a path is given.
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
		m_ElementIcon.enabled = false;
	}

	/// <summary>所持アイテムを表示する</summary>
	public void SetItemInfo(InventoryListResponsePacket.Bag item)
	{
		// If find returns null for the item number, SetItemIcon falls back to ItemNone, but the
		// SetCount after it shows the count label again.
		SetItemIcon(GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo));
		SetCount(item.itemCount);
		CommonParts.SetInfoEx(item);
	}

	/// <summary>アイテムデータのアイテムを表示する（info があれば所持情報のスロット、show_slot でスロット）</summary>
	public void SetItemInfo(ItemElement element, FullItemInfo info = null, bool show_slot = true)
	{
		SetItemIcon(element);
		// Item data alone carries no owned count, so the count label is hidden.
		m_ItemCountLabel.enabled = false;
		// Owned info, when given, decides the slot row; otherwise the item data does, with
		// show_slot passed on.
		if (info != null)
		{
			CommonParts.SetInfoEx(info, 0);
		}
		else
		{
			CommonParts.SetInfo(element, show_slot);
		}
	}

	/// <summary>アイテムデータのアイテムを所持品 item のスロットで表示する（show_count で個数も）</summary>
	public void SetItemInfo(ItemElement element, InventoryListResponsePacket.Bag item, bool show_count)
	{
		SetItemIcon(element);
		m_ItemCountLabel.enabled = show_count;
		// The text is written even when show_count leaves the label hidden.
		m_ItemCountLabel.text = item.itemCount.ToString();
		CommonParts.SetInfoEx(item);
	}

	/// <summary>アイコンと名前を表示する</summary>
	public void SetItemIcon(ItemElement element)
	{
		if (element == null)
		{
			ItemNone();
			return;
		}
		SetItemIconPath(element.iconPath);
		// The frame takes the icon's atlas, so this reads the atlas as SetItemIconPath left it.
		m_IconWaku.atlas = m_IconSprite.atlas;
		m_NameLabel.text = element.jpName;
	}

	public void SetItemIconPath(string path)
	{
		AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, path);
		// The icon and its frame are shown or hidden together.
		SetItemIconEnable(true);
	}

	public void SetItemIconEnable(bool enable)
	{
		m_IconSprite.enabled = enable;
		m_IconWaku.enabled = enable;
	}

	/// <summary>説明の内容を表示する</summary>
	public void SetItemDescInfo(ItemDescription.ItemDescInfo desc, ItemElement element)
	{
		m_NameLabel.text = desc.name;
		m_ParamLabel.text = desc.param;
		AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, desc.iconPath);
		m_IconWaku.atlas = m_IconSprite.atlas;
		// Unlike SetItemIcon, this also takes the frame sprite name from the description.
		m_IconWaku.spriteName = desc.iconwakuName;
		// An empty attIconName hides the element icon through the ElementIconPath setter.
		ElementIconPath = desc.attIconName;
		CommonParts.SetInfo(element);
	}

	/// <summary>ショップコインを num 枚表示する</summary>
	public void SetShopCoinInfo(int num)
	{
		SetCurrency(kShopCoinIcon, num);
	}

	/// <summary>ガチャチケットを num 枚表示する</summary>
	public void SetGachaTicketInfo(int num)
	{
		SetCurrency(kGachaTicketIcon, num);
	}

	void SetCurrency(string icon, int num)
	{
		// Only the sprite name changes here; the icon keeps its current atlas and the name label
		// keeps its text.
		m_IconSprite.spriteName = icon;
		SetItemIconEnable(true);
		m_ParamLabel.text = string.Empty;
		m_ElementIcon.enabled = false;
		SetCount(num);
		// The slot row is cleared for a currency.
		CommonParts.Reset();
	}

	void SetCount(int count)
	{
		m_ItemCountLabel.enabled = true;
		m_ItemCountLabel.text = count.ToString();
	}

	/// <summary>アイテム無しの表示</summary>
	public void ItemNone()
	{
		SetItemIconEnable(false);
		// The name label shows the string table's ITEM_NONE text while the icon, frame, count and
		// element icon are hidden.
		m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_NONE);
		m_ParamLabel.text = string.Empty;
		m_ItemCountLabel.enabled = false;
		m_ElementIcon.enabled = false;
		CommonParts.Reset();
	}

	/// <summary>武器バー用ユニークデータ</summary>
	public virtual void SetWeaponUniInfo(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket wepPacket)
	{
		// The labels, element icon and slot icons change only when GetWeaponUniqueInfo calls back;
		// the icon sprite and count stay as they were.
		CommonUtil.GetWeaponUniqueInfo(item, wepPacket, info =>
		{
			m_NameLabel.text = info.name;
			m_ParamLabel.text = info.param;
			ElementIconPath = info.ElementIconPath;
			CommonParts.SetSlotIcon(info);
		}, false);
	}

	/// <summary>防具バー用ユニークデータ</summary>
	public virtual void SetClothUniInfo(InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket clothPacket)
	{
		// Same flow as SetWeaponUniInfo, using the clothing info packet.
		CommonUtil.GetClothUniqueInfo(item, clothPacket, info =>
		{
			m_NameLabel.text = info.name;
			m_ParamLabel.text = info.param;
			ElementIconPath = info.ElementIconPath;
			CommonParts.SetSlotIcon(info);
		}, false);
	}
}
