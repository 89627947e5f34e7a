/*
 * Icon of an item (or pet) in lists and dialogs. Create puts one from the ItemIcon prefab under a
 * parent. SetItemInfo / SetPetIcon show the element's icon sprite, SetIcon any sprite by name,
 * SetMagicStone / SetGachaTicket the currency sprites and SetNonItemIcon the empty slot.
 * NonItemState greys the icon out, NormalState brings its colour back.
 */
using UnityEngine;

public class ItemIcon : MonoBehaviour
{
	public const string ResPath = "ui/Common/ItemIcon";
	public const string kNonItemSprite = "icon_none";
	public const string kMagicStoneSprite = "icon_magicstone";
	public const string kGachaTicketSprite = "icon_gachaticket";

	static readonly Color kNonItemColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	[SerializeField]
	UISprite m_ItemSprite;
	[SerializeField]
	UISprite m_FrameSprite;

	/// <summary>アイコンのスプライトのオブジェクト</summary>
	public GameObject itemSpriteObj { get { return m_ItemSprite.gameObject; } }

	public static ItemIcon Create(GameObject parent)
	{
		return Create(parent.transform);
	}

	public static ItemIcon Create(Transform parent)
	{
		GameObject iconObject = Instantiate(Resources.Load<GameObject>(ResPath));
		iconObject.transform.parent = parent;
		iconObject.transform.localPosition = Vector3.zero;
		iconObject.transform.localScale = Vector3.one;
		return iconObject.GetComponent<ItemIcon>();
	}

	public void SetItemInfo(ItemElement element)
	{
		SetIcon(element != null ? element.iconPath : kNonItemSprite);
	}

	public void SetPetIcon(PetsElement element)
	{
		SetIcon(element != null ? element.icon_path : kNonItemSprite);
	}

	public void SetIcon(string sprite_name)
	{
		m_ItemSprite.spriteName = sprite_name;
		SetIconEnable(true);
	}

	public void SetMagicStone()
	{
		SetIcon(kMagicStoneSprite);
	}

	public void SetGachaTicket()
	{
		SetIcon(kGachaTicketSprite);
	}

	public void SetNonItemIcon()
	{
		SetIcon(kNonItemSprite);
	}

	public void SetIconEnable(bool enable)
	{
		m_ItemSprite.enabled = enable;
	}

	public void SetColor(Color color)
	{
		m_ItemSprite.color = color;
	}

	public void NonItemState()
	{
		SetColor(kNonItemColor);
	}

	public void NormalState()
	{
		SetColor(Color.white);
	}
}
