/*
 * Fills one row of an item list with an inventory bag entry, a weapon or an armour piece. It sets
 * the name, effect, icon, frame, element icon, rank parts, and equip and register marks. An empty
 * bag puts the row into an "item none" state. ChangeColor swaps the background between selected
 * and unselected looks.
 */
using UnityEngine;

/// <summary>
/// アイテムの並んでいるリストの一列
/// </summary>
public class AttachItemBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_ItemNameLabel;						// ItemNameが入るラベル
	[SerializeField]
	private UILabel m_ItemNumLabel;							// ItemNumが入るラベル

	[SerializeField]
	private UILabel m_ItemEffectLabel;						// 効果ラベル
	[SerializeField]
	private UISprite m_ItemTexture;							// アイテムのテクスチャ
	[SerializeField]
	private UISprite m_FrameTexture;						// アイテムの生成するフレームオブジェクトのテクスチャ
	[SerializeField]
	private UILabel m_EquipMark;							// 装備マーク
	[SerializeField]
	private UISprite m_ElementIcon;							// 属性表示マーク

	[SerializeField]
	private UISlicedSprite m_Background;

	[SerializeField]
	private UIGrid m_RankRoot;

	[SerializeField]
	private UILabel m_SlashLabel;							// 「/」

	[SerializeField]
	private UILabel m_RegisterMark;							// 登録マーク

	/// <summary>
	/// Kept from SetBag so that the Bag property returns the last entry shown.
	/// </summary>
	private InventoryListResponsePacket.Bag m_Bag;			// アイテム所持情報

	private UIPanel  m_ParentPanel;
	private Transform m_ParentTr;							// 親のリストオブジェクト

	private ItemElement m_Element;	// アイテム情報

	private bool m_IsOffMode;

	protected ItemBarCommonParts CommonParts;

    /// <summary>
    /// These sprite names and colours are paired by ChangeColor, one pair for selected and one for
    /// unselected.
    /// </summary>
    private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
    private readonly string SELECT_SPRITE = "windowFrameWhite";
    private readonly string FILL_SLOT_ICON = "Jewel_yellow";
    private readonly string EMPTY_SLOT_ICON = "Jewel_space";

    private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 000, 080);

	public InventoryListResponsePacket.Bag Bag
	{
		get { return m_Bag; }
	}

	public ItemElement Element {
		get { return m_Element; }
		set { m_Element = value; }
	}

	public bool IsOffMode
	{
		get { return m_IsOffMode; }
	}

	/// <summary>
	/// The element icon starts hidden, and only SetWeaponInfo or SetArmorInfo shows it when a path
	/// is given.
	/// </summary>
	void Awake()
	{
		// サブランク用
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);

		m_ElementIcon.enabled = false;
		if(m_RegisterMark != null){
			m_RegisterMark.enabled = false;
		}
	}

	/// <summary>
	/// The row is expected to sit two levels under a UIPanel, with the list object as its parent.
	/// </summary>
	void Start()
	{
		m_ParentTr = transform.parent;
		m_ParentPanel = m_ParentTr.parent.GetComponent<UIPanel>();
	}

	/// <summary>
	/// アイテム名、効果の設定
	/// </summary>
	/// <param name="in_name">アイテム名</param>
	/// <param name="in_effect">効果</param>
	public void SetLabel(string in_name ,string in_effect)
	{
		m_ItemNameLabel.text = in_name;
		m_ItemEffectLabel.text = in_effect;
	}

	/// <summary>
	/// Shows an empty slot with a placeholder sprite and the "item none" text, and hides the frame,
	/// element icon, count and equip mark.
	/// </summary>
	public void SetOffMode()
	{
		m_IsOffMode = true;
		m_ItemTexture.spriteName = "skill";
		SetLabel (StringTable.GetStringTable (StringTable.TableData.ITEM_NONE), string.Empty);

		m_FrameTexture.enabled = false;
		m_ElementIcon.enabled = false;
		CommonParts.Reset();
		if(m_ItemNumLabel != null){
			m_ItemNumLabel.enabled = false;
		}
		if (m_EquipMark != null){
			m_EquipMark.enabled = false;
		}
	}
	public void SetBag(InventoryListResponsePacket.Bag in_Bag)
	{
		m_Bag = in_Bag;

		// 初期化
		if(m_Bag.itemUniqueNo<=0 || m_Bag.itemNo<=0 )
		{
			SetOffMode ();

		} else {

			m_IsOffMode = false;
			// アイテム情報取得
			m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find (in_Bag.itemNo);
			if(m_ItemNumLabel != null){
				m_ItemNumLabel.enabled = true;
				m_ItemNumLabel.text = m_Bag.itemCount.ToString();
			}

			// The frame uses the atlas chosen for the item icon, so its sprite name must exist in
			// that atlas.
			AtlasResources.inst.SetItemSpriteAtlas (m_ItemTexture, m_Element.iconPath);
			m_FrameTexture.enabled = true;
			m_FrameTexture.atlas = m_ItemTexture.atlas;
			m_ElementIcon.enabled = false;

			//アイテム種類によって枠の色を変更する
			if (m_Element.itemKind == ItemKind.GROWTHITEM || m_Element.itemKind == ItemKind.FOR_BATTLE_ITEM)
				m_FrameTexture.spriteName = "waku_blue";
			else
				m_FrameTexture.spriteName = "waku";

			// ランク表示
			CommonParts.SetInfoEx (in_Bag);
		}
	}

	public void SetWeaponInfo(CommonUtilBase.WeaponUniqueInfos weapon)
	{
		SetLabel(weapon.name, weapon.param);

		// An empty icon path hides the element icon instead of showing a blank sprite.
		if(weapon.ElementIconPath != string.Empty){
			m_ElementIcon.enabled = true;
			m_ElementIcon.spriteName = weapon.ElementIconPath;
		} else {
			m_ElementIcon.enabled = false;
		}

		CommonParts.SetInfoEx(weapon);
	}

	public void SetArmorInfo(CommonUtilBase.ClothUniqueInfos cloth)
	{
		SetLabel(cloth.name, cloth.param);

		if(cloth.ElementIconPath != string.Empty){
			m_ElementIcon.enabled = true;
			m_ElementIcon.spriteName = cloth.ElementIconPath;
		} else {
			m_ElementIcon.enabled = false;
		}

		CommonParts.SetInfoEx(cloth);
	}

	public void SetEquipMark(bool in_enable, string in_mark, Color in_color, Color in_effectColor)
	{
		// The mark is optional on the row, so a missing label makes this call do nothing.
		if(m_EquipMark == null){
			return;
		}
		m_EquipMark.enabled = in_enable;

		// When the mark is disabled, its text and colours keep their old values.
		if(in_enable == false){
			return;
		}

		m_EquipMark.text 	= in_mark;
		m_EquipMark.color 	= in_color;
		m_EquipMark.effectColor = in_effectColor;
	}

	public void SetRegisterMark(bool in_enable, bool in_right, Color in_color, Color in_effectColor)
	{
		if(m_RegisterMark == null){
			return;
		}
		m_RegisterMark.enabled = in_enable;

		if(in_enable == false){
			return;
		}
		
		// The in_right flag picks between the right and left register strings.
		if(in_right){
			m_RegisterMark.text 	= StringTable.GetStringTable(StringTable.TableData.ITEM_REGISTER_RIGHT);
		} else {
			m_RegisterMark.text 	= StringTable.GetStringTable(StringTable.TableData.ITEM_REGISTER_LEFT);
		}
		m_RegisterMark.color 	= in_color;
		m_RegisterMark.effectColor = in_effectColor;
	}
	
	/// <summary>
	/// アイテムの背景色を変更する
	/// </summary>
	/// <param name="isSelect">選択中の場合はtrue</param>
	public void ChangeColor(bool isSelect)
	{
		// Selecting a row changes both the frame sprite and its tint at the same time.
		if(isSelect)
        {
            m_Background.spriteName = SELECT_SPRITE;
            m_Background.color = SELECT_COLOR;
        }
        else
        {
            m_Background.spriteName = NON_SELECT_SPRITE;
            m_Background.color = NON_SELECT_COLOR;
        }
	}
}
