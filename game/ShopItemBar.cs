/*
 * One row of the shop's sell screen: an item stack (or, on the sell list, the part of it queued
 * for sale) with its count and its unit sell price. SetItemInfo fills it; the price is the item's
 * sell price, raised by the guild style bonus (percent) when the merchant uses the guild's style,
 * and Payment is the guild points it gives instead (GuildPointGet). SwitchStatusDetail shows or
 * hides the weapon or armour details. DisableSelect greys the row out with a reason, SetNone
 * makes it the "nothing here" row.
 */
using UnityEngine;

public class ShopItemBar : ItemBarBase
{
	[SerializeField]
	private GameObject m_StatusDetailRoot;
	[SerializeField]
	private UILabel m_PriceLabel;
	[SerializeField]
	private UILabel m_DisableLabel;

	public InventoryListResponsePacket.Bag? m_ItemStack;
	public int m_ItemNo;
	public long m_UniqueNo;
	public int m_Count;
	public int m_ReleaseCharaNo;
	public int m_Type;

	/// <summary>売却でギルドポイントを得る</summary>
	public bool GuildPointGet { get; set; }
	/// <summary>装備中か</summary>
	public bool IsEquip { get; set; }
	/// <summary>1個の売値</summary>
	public int Price { get; private set; }
	/// <summary>1個で得られるギルドポイント</summary>
	public int Payment { get; private set; }

	public void SetItemInfo(InventoryListResponsePacket.Bag? stack, int item_no, long unique_no, int count, bool guild_style, int guild_style_effect, int release_chara_no, int type)
	{
		m_ItemStack = stack;
		m_ItemNo = item_no;
		m_UniqueNo = unique_no;
		m_Count = count;
		m_ReleaseCharaNo = release_chara_no;
		m_Type = type;
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_no);
		if (stack.HasValue)
		{
			SetItem(stack.Value);
		}
		else
		{
			SetItemIcon(element);
		}
		m_ItemCountLabel.enabled = true;
		m_ItemCountLabel.text = count.ToString();
		int price = element != null ? element.sellPrice : 0;
		Price = guild_style ? price * (100 + guild_style_effect) / 100 : price;
		Payment = element != null ? element.paymentValue : 0;
		m_PriceLabel.text = (GuildPointGet ? Payment : Price).ToString();
	}

	public void SetWeaponUniqueInfo(ItemElement element, ItemInfoWeaponResponsePacket weapon)
	{
		if (m_ItemStack.HasValue)
		{
			SetWeaponUniqueInfo(m_ItemStack.Value, weapon);
		}
	}

	public void SetClothingUniqueInfo(ItemElement element, ItemInfoClothingResponsePacket cloth)
	{
		if (m_ItemStack.HasValue)
		{
			SetClothUniqueInfo(m_ItemStack.Value, cloth);
		}
	}

	/// <summary>装備中マークの表示を IsEquip に合わせる</summary>
	public void IsEquipMark()
	{
		m_Emark.enabled = IsEquip;
	}

	/// <summary>装備の詳細（鑑定、スキル）の表示切替</summary>
	public void SwitchStatusDetail(bool visible)
	{
		m_StatusDetailRoot.SetActive(visible);
	}

	public void Clear()
	{
		m_ItemStack = null;
		m_ItemNo = 0;
		m_UniqueNo = 0;
		m_Count = 0;
		m_ReleaseCharaNo = 0;
		m_Type = 0;
		Price = 0;
		Payment = 0;
		m_PriceLabel.text = string.Empty;
		EnableSelect();
	}

	/// <summary>何もない行にする</summary>
	public void SetNone(string text)
	{
		NoItemModeAndSetText(text);
		m_PriceLabel.text = string.Empty;
	}

	/// <summary>選べない行にする（理由を表示）</summary>
	public void DisableSelect(string reason)
	{
		ChangeDark();
		m_DisableLabel.enabled = true;
		m_DisableLabel.text = reason;
		BoxCollider col = GetComponent<BoxCollider>();
		if (col != null)
		{
			col.enabled = false;
		}
	}

	public void EnableSelect()
	{
		m_NameLabel.color = Color.white;
		m_ParamLabel.color = Color.white;
		m_DisableLabel.enabled = false;
		BoxCollider col = GetComponent<BoxCollider>();
		if (col != null)
		{
			col.enabled = true;
		}
	}
}
