/*
 * Drives one row of a guild storage list. Start attaches a drag component that scrolls the parent
 * grid vertically, and Update turns the row's collider off when it is more than windowSize from
 * the grid's scrolled position. InfoUpdate fills the labels from the item data and builds the
 * detail text. OnClick hands that text to the manager's input window.
 */
using UnityEngine;

public class GuildGarageBar : MonoBehaviour {
	public ItemInfo m_itemInfo;
	[SerializeField]
	UILabel m_itemNameLabel,m_itemNumLabel,m_itemEffectLabel;
	string m_itemDetail;
	[SerializeField]
	UISprite m_itemTexture;
	public GuildGarageInputExec.GarageKind m_garageKind;
	[SerializeField]
	UILabel m_equipMark;
	[SerializeField]
	UISlicedSprite  m_buttonBack;
	public Color m_buttonColor;
	Transform m_grid;
	/// <summary>
	/// Half-height of the band around the visible scroll position where this row still takes
	/// clicks.
	/// </summary>
	float windowSize = 200;
	UIDragObject dObj;
	Collider m_collider;

	void Start(){
		m_collider = transform.GetComponent<Collider>();
		m_grid = transform.parent;
		dObj = gameObject.AddComponent<UIDragObject>();
		dObj.scale = new Vector3(0f,1f,0f);
		dObj.scrollWheelFactor = 1f;
		dObj.restrictWithinPanel = true;
		dObj.momentumAmount = 5f;
		dObj.target = m_grid;
	}

	void Update(){
		// Negated grid y is the scroll offset, e.g. grid at -500 and row at 250 gives 500 > 450,
		// so the collider goes off.
		if(-m_grid.localPosition.y>transform.localPosition.y+windowSize ||
		   -m_grid.localPosition.y<transform.localPosition.y-windowSize)
			m_collider.enabled = false;
		else
			m_collider.enabled = m_itemInfo == null || m_itemInfo.m_itemUniqueID > 0;

	}

	public void InfoUpdate(){
		// A unique ID of 0 or less gets a fixed sprite, a plain count without "x", an empty effect
		// and no collider.
		if(m_itemInfo.m_itemUniqueID <= 0){
			m_itemTexture.spriteName = "skill";
			m_itemNameLabel.text = m_itemInfo.m_itemName;
			m_itemNumLabel.text = m_itemInfo.m_itemNum.ToString();
			m_itemEffectLabel.text = string.Empty;
			GetComponent<Collider>().enabled = false;
			return;
		}
		
		ItemElement ite = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_itemInfo.m_itemNo);
		string descStr = ite.jpDescription;
		// The description gets a line break on each side only when it is non-empty.
		if( descStr != string.Empty ){
			m_itemDetail = "\n" + descStr + "\n";		
		}else{
			m_itemDetail = descStr;
		}

		m_itemDetail = m_itemDetail + "\n" + ItemBagUIManager.ItemStatusText(ite,m_itemInfo,
						GuildGarageManager.m_inst.m_equipStatus,GuildGarageManager.m_inst.m_equipElementData,null);
		m_itemInfo.m_itemTexture = ite.iconPath;
		m_itemTexture.spriteName = m_itemInfo.m_itemTexture;
		m_itemNameLabel.text = m_itemInfo.m_itemName;
		m_itemNumLabel.text = "x" + m_itemInfo.m_itemNum;
		m_itemEffectLabel.text = ItemBagUIManager.ItemEffectGet(m_itemInfo);
	}

	/// <summary>
	/// Stores the given info, refreshes the row and returns that same instance.
	/// </summary>
	public ItemInfo InfoUpdate(ItemInfo in_info){
		m_itemInfo = in_info;
		InfoUpdate();
		return m_itemInfo;
	}

	public void EquipMarkActiveChange(bool in_EquipOrShortcut,bool in_active){
		if(m_equipMark.enabled != in_active){
			m_equipMark.enabled = in_active;
		}
		// Hiding the mark leaves its old text and colors in place.
		if(!in_active)
			return;

		if(in_EquipOrShortcut){
			m_equipMark.text = "E";
			m_equipMark.color = new Color(1f,0f,0f);
		}else{
			m_equipMark.text = "S";
			m_equipMark.color = new Color(0f,0.78431374f,1f);
			m_equipMark.effectColor = new Color(0f,0f,1f);
		}
	}

	void OnClick(){
		// A row marked "E" only shows a message and does not open the input window.
		if(m_equipMark.enabled && m_equipMark.text == "E"){
			GuildGarageManager.m_inst.MessageCreate("このアイテムは預けられません。");
			return;
		}
		GuildGarageManager.m_inst.InputWindowMove(m_garageKind,m_itemInfo,m_itemDetail,m_itemEffectLabel.text);
	}

}
