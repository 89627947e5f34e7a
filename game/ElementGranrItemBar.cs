/*
 * Displays one inventory item as a selectable bar. InfoUpdate stores the item together with the
 * receiver and method name to notify, then fills in the name, effect, frame, rank and element
 * icon, or shows a placeholder when there is no item. BackColorCheck receives the currently
 * selected unique number and switches the highlight, and OnClick reports the bar itself to the
 * receiver by method name.
 */
using UnityEngine;

public class ElementGranrItemBar : MonoBehaviour
{
    #region Inspecterで設定する変数

    [SerializeField]
    private UILabel ItemNameLabel = null;

	[SerializeField]
	private UILabel ItemEffectLabel = null;

	[SerializeField]
	private UISprite ItemTexture = null;

	[SerializeField]
	private UISprite FrameTexture = null;

	[SerializeField]
	private UISlicedSprite Background = null;

	[SerializeField]
	private UIGrid m_RankRoot = null;

	[SerializeField]
	private UISprite ElementIcon = null;

	[SerializeField]
	private UILabel m_SlashLabel = null;

	#endregion

	/// <summary>
	/// Background sprites and tints for the unselected and selected states; the selected tint is
	/// green at alpha 80 of 255, so it is partly transparent.
	/// </summary>
	private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
	private readonly string SELECT_SPRITE = "windowFrameWhite";
	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 000, 80);
	private readonly int WINDOW_HALF_SIZE = 200;

	/// <summary>
	/// Null means an empty slot: the bar shows a placeholder and ignores clicks and highlight
	/// checks.
	/// </summary>
	private InventoryListResponsePacket.Bag? item;
	private GameObject eventReceiver;
	private string callWhenSelected;
	private UIPanel m_panel;
	private Transform parent;

	protected ItemBarCommonParts CommonParts;

	/// <summary>
	/// Throws InvalidOperationException for an empty slot, because Nullable.Value has nothing to
	/// return.
	/// </summary>
	public InventoryListResponsePacket.Bag GetItem()
	{
		return item.Value;
	}
		
	void Awake()
	{
		CommonParts.GetRankIcon (m_RankRoot, m_SlashLabel);
	}

	void Start()
	{
		parent = transform.parent;
		m_panel = parent.parent.GetComponent<UIPanel> ();
	}
			
	public void InfoUpdate (GameObject in_eventReceiver, string callName, InventoryListResponsePacket.Bag? in_item, ItemElement ele, string eff, string base_name, ElementType type)
	{
		item = in_item;
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;

		// For an empty slot, the receiver and method name are still stored, but OnClick never uses
		// them.
		if (!item.HasValue) {
			ItemNameLabel.text = StringTable.GetStringTable (StringTable.TableData.COMMON_LABEL_1347);
			ItemEffectLabel.enabled = false;
			ItemTexture.atlas = AtlasResources.inst.item_atlas1;
			FrameTexture.atlas = AtlasResources.inst.item_atlas1;
			ItemTexture.spriteName = "skill";
			FrameTexture.spriteName = "waku";
            ElementIcon.enabled = false;
			return;
		}

		var kind = (ItemElementBase.NewItemKind)ele.itemKind;
		AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, ele.iconPath);
		// The frame shares the item icon's atlas; unique weapons and garments get the blue frame.
		FrameTexture.atlas = ItemTexture.atlas;
		if (kind == ItemElementBase.NewItemKind.WEAPON_UNIQUE || kind == ItemElementBase.NewItemKind.CLOTH_UNIQUE)
			FrameTexture.spriteName = "waku_blue";
		else
			FrameTexture.spriteName = "waku";

		var lockName = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo (item.Value.released_character_no);
		// The name is wrapped in NGUI color tags (green, then back to white) when the item has an
		// unlocking character name or counts as enhanced.
		if (lockName != string.Empty || CommonUtil.GetItemTypeEnhanced (item.Value)) {
			ItemNameLabel.text = "[00FF00]" + base_name + "[FFFFFF]";
		} else {
			ItemNameLabel.text = base_name;
		}

		ItemEffectLabel.text = eff;
		ItemEffectLabel.enabled = true;

		CommonParts.SetInfoEx (in_item.Value);

		var path = CommonUtil.GetElementIconName (type);
		if (path != string.Empty) {
			ElementIcon.spriteName = path;
			ElementIcon.enabled = true;
		} else {
			ElementIcon.enabled = false;
		}
	}

	/// <summary>
	/// Sprite and tint are written only when the state flips, so calling this on every bar after
	/// each selection change touches few bars. Example: passing 42 gives the bar holding unique
	/// number 42 the white frame and green tint, and every other bar the black frame and white
	/// tint.
	/// </summary>
	public void BackColorCheck(long uniqueNo)
	{
		if (!item.HasValue)
			return;

		if(item.Value.itemUniqueNo == uniqueNo){
			if(Background.spriteName != SELECT_SPRITE)
			{
				Background.spriteName = SELECT_SPRITE;
				Background.color = SELECT_COLOR;
			}
		}else{
			if(Background.spriteName != NON_SELECT_SPRITE)
			{
				Background.spriteName = NON_SELECT_SPRITE;
				Background.color = NON_SELECT_COLOR;
			}
		}
	}

    void OnClick()
	{		
		// With DontRequireReceiver, SendMessage raises no error if the receiver lacks the named
		// method.
		if(item.HasValue)
			eventReceiver.SendMessage (callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
	}
}
