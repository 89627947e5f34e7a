/*
 * One candidate of the creation material lists. SetInfo gives it its number (MyNo), the item and
 * the object and method that a click reports to (with MyNo); SetWeaponInfo / SetArmorInfo add
 * the owned piece's own name, stats and element. BackColorCheck shows it selected when its
 * number is the selected one.
 */
using UnityEngine;

public class CreateMaterialBar : MonoBehaviour
{
	/// <summary>
	/// The selected colour has an alpha of 80, so the background only tints instead of covering the
	/// bar.
	/// </summary>
	static readonly Color SELECT_COLOR = new Color32(84, 255, 0, 80);

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_ParamLabel;
	[SerializeField]
	UILabel m_CountLabel;
	[SerializeField]
	UISprite m_IconSprite;
	[SerializeField]
	UISprite m_ElementIcon;
	[SerializeField]
	UILabel m_UnlimitMark;
	[SerializeField]
	UISlicedSprite m_Background;

	/// <summary>
	/// A click sends MyNo to this method name on this object.
	/// </summary>
	GameObject m_EventReceiver;
	string m_CallWhenSelected;

	/// <summary>このバーの番号</summary>
	public int MyNo { get; private set; }
	/// <summary>このバーの所持アイテム</summary>
	public InventoryListResponsePacket.Bag BagItem { get; private set; }
	/// <summary>スクロール枠の半分の高さ</summary>
	public float WindowHalfSize { get; private set; }

	/// <summary>名前の文字と、元になるアイテム</summary>
	public void SetInfo(GameObject event_receiver, string call_when_selected, string name, ItemElement element, int no, float window_half_size)
	{
		// This form shows no count, and the given name is set after SetItem, so it replaces the
		// item's own name.
		SetReceiver(event_receiver, call_when_selected, no, window_half_size);
		SetItem(element);
		m_NameLabel.text = name;
		m_CountLabel.enabled = false;
	}

	/// <summary>所持している素材（個数、レベル解放済みか）</summary>
	public void SetInfo(GameObject event_receiver, string call_when_selected, ItemElement element, int no, int count, float window_half_size, bool is_unlimit, InventoryListResponsePacket.Bag item)
	{
		// This form keeps the item's own name and shows the held count and the level-release mark.
		SetReceiver(event_receiver, call_when_selected, no, window_half_size);
		SetItem(element);
		BagItem = item;
		m_CountLabel.enabled = true;
		m_CountLabel.text = count.ToString();
		m_UnlimitMark.enabled = is_unlimit;
	}

	void SetReceiver(GameObject event_receiver, string call_when_selected, int no, float window_half_size)
	{
		m_EventReceiver = event_receiver;
		m_CallWhenSelected = call_when_selected;
		MyNo = no;
		WindowHalfSize = window_half_size;
		// The element icon and the release mark are cleared on every SetInfo, so a reused bar
		// keeps no marks from its last item; only the second SetInfo and SetUniqueInfo turn them
		// on again.
		m_ElementIcon.enabled = false;
		m_UnlimitMark.enabled = false;
	}

	void SetItem(ItemElement element)
	{
		if (element != null)
		{
			AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, element.iconPath);
			m_NameLabel.text = element.jpName;
		}
		// The stats line stays empty until SetWeaponInfo or SetArmorInfo fills it through
		// SetUniqueInfo.
		m_ParamLabel.text = string.Empty;
	}

	public void SetWeaponInfo(CreateMaterialSelectWindow.WeaponItemInfo info, ItemElement element, InventoryListResponsePacket.Bag? item, bool with_chara_name = false)
	{
		// BagItem is the given item when there is one, else the candidate's own stack, while the
		// name and stats always come from info.bag.
		BagItem = item ?? info.bag;
		// Name, stats and element icon are filled only when the helper calls back with the piece's
		// details.
		CommonUtil.GetWeaponUniqueInfo(info.bag, info.effect, unique => SetUniqueInfo(unique.name, unique.param, unique.ElementIconPath), with_chara_name);
	}

	public void SetArmorInfo(CreateMaterialSelectWindow.ArmorItemInfo info, ItemElement element, InventoryListResponsePacket.Bag? item, bool with_chara_name = false)
	{
		BagItem = item ?? info.bag;
		CommonUtil.GetClothUniqueInfo(info.bag, info.effect, unique => SetUniqueInfo(unique.name, unique.param, unique.ElementIconPath), with_chara_name);
	}

	void SetUniqueInfo(string name, string param, string element_icon_path)
	{
		m_NameLabel.text = name;
		m_ParamLabel.text = param;
		// The element icon shows only with a non-empty path, and a null path is stored as an empty
		// sprite name.
		m_ElementIcon.enabled = !string.IsNullOrEmpty(element_icon_path);
		m_ElementIcon.spriteName = element_icon_path ?? string.Empty;
	}

	/// <summary>選択中の番号なら選択色にする</summary>
	public void BackColorCheck(int select_no)
	{
		// Only the bar whose number matches select_no is tinted, and every other bar goes back to
		// white.
		m_Background.color = MyNo == select_no ? SELECT_COLOR : Color.white;
	}

	void OnClick()
	{
		if (m_EventReceiver != null)
		{
			// DontRequireReceiver keeps the click silent when the receiver has no such method.
			m_EventReceiver.SendMessage(m_CallWhenSelected, MyNo, SendMessageOptions.DontRequireReceiver);
		}
	}
}
