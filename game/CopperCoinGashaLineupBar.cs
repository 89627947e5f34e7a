/*
 * Draws one row of the won-items list. Awake gathers the star sprites under the rank grid and
 * creates the item icon. After that, an initializer fills the labels, icon and stars through the
 * public properties, and the result window switches the highlight with ChangeColor. The star list
 * stays null until Awake runs, so star_icon_list and ShowStarIcon must not be used before then.
 */
using UnityEngine;
using System.Collections.Generic;

public class CopperCoinGashaLineupBar : MonoBehaviour {
	public static readonly string BAR_RES_PATH = "ui/PetWindow/CopperCoinGashaWindow/CopperCoinGashaLineupBar";
	public static readonly string NORMAL_WAKU_ICON = "waku";
	public static readonly string AVATER_WAKU_ICON = "waku_blue";

	// ========================================
	//		SerializeField
	// ========================================
	[SerializeField]
	private UISprite m_back_sprite = null;
	[SerializeField]
	private UILabel m_name_label = null;
	[SerializeField]
	private UILabel m_status_label1 = null;
	[SerializeField]
	private UILabel m_status_label2 = null;
	[SerializeField]
	private UILabel m_rarity_label = null;
	[SerializeField]
	private UIGrid m_rank_root = null;
	[SerializeField]
	private UISprite m_new_belt_sprite = null;
	[SerializeField]
	private GameObject m_ItemIconRoot = null;

	// ========================================
	//		Property
	// ========================================
	public UILabel name_label {
		get {
			return m_name_label;
		}
	}

	public UILabel status_label1 {
		get {
			return m_status_label1;
		}
	}

	public UILabel status_label2 {
		get {
			return m_status_label2;
		}
	}

	public UILabel rarity_label {
		get {
			return m_rarity_label;
		}
	}

	public List<UISprite> star_icon_list {
		get {
			return m_star_icon_list;
		}
	}

	public ItemElement element {
		get {
			return m_element;
		}

		set {
			m_element = value;
		}
	}

	public CopperCoinGashaWindow.LineupBarKind kind {
		get {
			return m_kind;
		}

		set {
			m_kind = value;
		}
	}

	/// <summary>
	/// Write-only: it only shows or hides the belt sprite, and the result window sets it to false
	/// on every bar.
	/// </summary>
	public bool is_new {
		set {
			m_new_belt_sprite.gameObject.SetActive(value);
		}
	}

	// ========================================
	//		MonoBehaviourMessage
	// ========================================
	void Awake() {
		// Each child of the rank grid is one star slot, and all start hidden so that a bar with no
		// rank shows none.
		m_star_icon_list = new List<UISprite>();
		for(int i=0; i<m_rank_root.transform.childCount; ++i) {
			GameObject icon_object = m_rank_root.transform.GetChild(i).gameObject;
			m_star_icon_list.Add(icon_object.GetComponent<UISprite>());
			icon_object.SetActive(false);
		};

		itemIcon = ItemIcon.Create(m_ItemIconRoot.transform);
	}

	// ========================================
	//		Member
	// ========================================
	private List<UISprite> m_star_icon_list = null;

	private ItemElement m_element = null;

	private CopperCoinGashaWindow.LineupBarKind m_kind;
	#region method
	/// <summary>
	/// A selected row uses the white frame tinted green at alpha 80 of 255, about a third opaque.
	/// An unselected row uses the black frame with an opaque white tint, which leaves the sprite's
	/// own colours.
	/// </summary>
	public void ChangeColor(bool is_select) {

		if(is_select) {
			m_back_sprite.spriteName = "windowFrameWhite";
			m_back_sprite.color = new Color32(84, 255, 0, 80);
		}
		else {
			m_back_sprite.spriteName = "windowFrameBlack";
			m_back_sprite.color = new Color32(255, 255, 255, 255);
		}
	}

	public void ShowStarIcon(int rank) {
		// The rank is split into an icon tier and a count within that tier. With a tier of 1,
		// dispRank is rank minus one LankDispMax, and that many stars show with the tier's sprite
		// name.
		int rankIconIndex = ItemData.CalcRankIconIndex(rank);
		int dispRank = rank - ItemData.LankDispMax * rankIconIndex;

		// Stars past dispRank are hidden, as are all stars when rank is 0. At most as many stars
		// show as the grid has children.
		for(int i = 0; i < m_star_icon_list.Count; ++i) {
			if(rank != 0 && i < dispRank) {
				m_star_icon_list[i].gameObject.SetActive(true);
                m_star_icon_list[i].spriteName = ItemData.LankIconName[rankIconIndex];
            } else {
				m_star_icon_list[i].gameObject.SetActive(false);
			}
		}
	}
	#region ItemIcon

	/// <summary>
	/// Created once in Awake and reused, so SetItemIcon and SetPetIcon only update it.
	/// </summary>
	private ItemIcon itemIcon;

	public void SetItemIcon(ItemElement itemInfo) {
		itemIcon.SetItemInfo(itemInfo);

	}

	public void SetPetIcon(PetsElement petInfo) {
		itemIcon.SetPetIcon(petInfo);
	}
	#endregion
#endregion
}
