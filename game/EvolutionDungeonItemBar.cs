/*
 * Draws one inventory item as a row in a scroll list: icon, name, count and a background that
 * switches between selected and unselected looks. Assigning Item fills every display part.
 */
using UnityEngine;

public class EvolutionDungeonItemBar : ScrollBarBase
{
    private const string WAKU_WHITE = "waku";
    private const string WAKU_BLUE = "waku_blue";

    [SerializeField]
    private UISlicedSprite m_BackSprite;      //背景
    [SerializeField]
    private UISprite m_IconSprite;      //アイコン
    [SerializeField]
    private UISprite m_IconWaku;          //アイコン枠

    [SerializeField]
    private UILabel m_CountLabel;    //数量ラベル

    private InventoryListResponsePacket.Bag m_Item;     //アイテム

    public UISprite Icon
    {
        get { return m_IconSprite; }
        set { m_IconSprite = value; }
    }

    public UISprite IconWaku
    {
        get { return m_IconWaku; }
        set { m_IconWaku = value; }
    }

    public InventoryListResponsePacket.Bag Item
    {
        get
        {
            return m_Item;
        }

        set
        {
            m_Item = value;
            // Looks up the item's definition and caches it in the stored bag, so later readers
            // such as the item select menu's locked-item confirmation can use itemElement.jpName.
            ItemElement itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(value.itemNo);
            m_Item.itemElement = itemData;

            m_NameLabel.text = itemData.jpName;
            // The count is shown with an "x" prefix; for example, 5 shows "x5".
            m_CountLabel.text = $"x{value.itemCount}";
            AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemData.iconPath);

            m_IconSprite.enabled = true;
            m_IconWaku.enabled = true;
        }
    }

    // Use this for initialization
    private void Start()
    {
        GetPanelRange();
    }

    // Update is called once per frame
    private void Update()
    {

    }

    public void Select()
    {
        // The sprite and color constants and m_NameLabel come from ScrollBarBase.
        m_BackSprite.spriteName = SELECT_SPRITE;
        m_BackSprite.color = SELECT_COLOR;
    }

    public void NonSelect()
    {
        m_BackSprite.spriteName = NON_SELECT_SPRITE;
        m_BackSprite.color = NON_SELECT_COLOR;
    }
}
