/*
 * Draws one row of the shop-box list. Assigning ShopItemInfo either fills the row from the entry's
 * element or switches it to off mode when the entry is empty; IsOffMode reports which. Awake must
 * run before the first assignment, because the setter uses the item icon and rank icons that Awake
 * creates. ChangeColor toggles the selected and unselected backgrounds.
 */
using UnityEngine;

public class ShopBoxItemBar : MonoBehaviour {

	//ラベル参照
	[SerializeField]
	private UILabel m_ItemNameLabel;			//アイテム名
	[SerializeField]
	private UILabel m_ItemNumLabel;				//所持数
	[SerializeField]
	private UILabel m_ItemEffectLabel;			//効果

	[SerializeField]
	private UISprite m_Background;				//背景
	[SerializeField]
	private UIGrid m_RankRoot;					//星ルート
	[SerializeField]
	private UISprite m_ElementIcon;				//属性アイコン
	[SerializeField]							
	private Transform m_ItemIconRoot;			//アイテムアイコンルート

	private ShopBoxWindow.ShopBoxItemInfo m_ShopItemInfo;	//ショップボックスアイテム情報
	private int m_ItemRank;										//ランク
	private bool m_IsOffMode = false;

	protected ItemBarCommonParts CommonParts;
	private ItemIcon m_itemIcon;

	public UILabel ItemNameLabel{
		get{
			return m_ItemNameLabel;
		}
	}

	public ShopBoxWindow.ShopBoxItemInfo ShopItemInfo{
		get{
			return m_ShopItemInfo;
		}
		set{
			m_ShopItemInfo = value;
			//データ設定
			var is_item = !(	m_ShopItemInfo.element == null || m_ShopItemInfo.item_count <= 0 || m_ShopItemInfo.mail_id <= 0);
			if (!is_item) {
				SetOffMode();
				return;
			}

			m_IsOffMode = false;

			//表示するラベル表示
			m_ItemNumLabel.enabled = true;
			m_ItemEffectLabel.enabled = true;
			// The element icon starts hidden; only the weapon/arts branch below can show it, and
			// only when a fixed element path exists.
			m_ElementIcon.enabled = false;

			var element = m_ShopItemInfo.element;
			ItemElement.NewItemKind kind = (ItemElement.NewItemKind)element.itemKind;
			
			m_itemIcon.SetItemInfo( element );

			//情報セット
			m_ItemNameLabel.text = element.jpName;

			//所持数
			m_ItemNumLabel.text = m_ShopItemInfo.item_count.ToString();

			//アイテム効果
			m_ItemEffectLabel.text = ItemBagUIManager.ItemEffectGet(element);

			m_RankRoot.gameObject.SetActive(true);

			CommonParts.SetInfo(element,true);
			//アイテム種別がついていたら属性アイコンを表示
			if( kind == ItemElement.NewItemKind.EQUIPMENT_WEAPON ||
			    (kind == ItemElement.NewItemKind.EQUIPMENT_ARTS
			    && element.itemsubKind != (int)ItemElement.NewItemSubKind.ARTS
			    && element.itemsubKind != (int)ItemElement.NewItemSubKind.ARTS_ALL)
				)
			{		
				CommonParts.SetSlotIcon(element.slot_cap, 0);
				
				string path = element.GetFixElementIconPath();	//固定武器属性取得
				
				if(!string.IsNullOrEmpty(path))	{
					//属性アイコン
					m_ElementIcon.enabled = true;
					m_ElementIcon.spriteName = path;
				}
			}
			// For pets, the item icon is replaced with the pet's own icon when generalValue1 finds
			// a pet entry.
			if (element.isPet) {
				PetsElement pet_element = GlobalResources.GLOBAL_RESOURCES.petsData.find(element.generalValue1);
				if(pet_element != null){
					m_itemIcon.SetPetIcon(pet_element);
				}
			}
		}
	}

	public bool IsOffMode{
		get{
			return m_IsOffMode;
		}
	}


	private void Awake()
	{
		CommonParts.GetRankIcon(m_RankRoot);
		// Creates the icon under m_ItemIconRoot once; the setter and SetOffMode both reuse it.
		m_itemIcon = ItemIcon.Create (m_ItemIconRoot);
	}
	

	public void ChangeColor(bool isSelect){
		if (isSelect) {	
			m_Background.spriteName = "windowFrameWhite";
			//デバッグの為に画像直接指定
			m_Background.color = new Color32(84, 255, 0, 80);
		} else {			
			m_Background.spriteName = "windowFrameBlack";
			m_Background.color = new Color32(255, 255, 255, 255);
		}
	}
	
	/// <summary>
	/// Resets the background to the unselected look, shows a placeholder name and empty icon, and
	/// hides the count, effect, element icon and rank stars.
	/// </summary>
	public void SetOffMode(){
		ChangeColor(false);
		//デフォルトにする
		m_ItemNameLabel.text = StringTable.GetStringTable((StringTable.TableData)206);
		m_itemIcon.SetNonItemIcon ();
		m_ItemNumLabel.enabled = false;
		m_ItemEffectLabel.enabled = false;
		m_ElementIcon.enabled = false;
		m_RankRoot.gameObject.SetActive(false);
		m_IsOffMode = true;
	}
}
