/*
 * Displays one attribute item kind with the owned count, greyed out when the player has none, and
 * exposes the bag and master entry to the selection window. ChangeColor switches the highlight
 * between a white frame with translucent green and a black frame with plain white.
 */
using UnityEngine;

public class ElementGranrUseItemBar : MonoBehaviour
{
    #region Inspecterで設定する変数

    [SerializeField]
	private UILabel m_ItemNameLabel = null;

	[SerializeField]
	private UILabel m_ItemNumLabel = null;

	[SerializeField]
	private UISprite m_ItemTexture = null;

	[SerializeField]
	private UISprite m_FrameTexture = null;

	[SerializeField]
	private UISlicedSprite m_Background = null;

	[SerializeField]
	private UILabel m_ItemNumTextLabel = null;

    [SerializeField]
    private Transform itemIconRoot = null;
	#endregion

	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);
	/// <summary>
	/// Null when the kind is not owned; the count then shows 0.
	/// </summary>
	private InventoryListResponsePacket.Bag? m_Bag;
	private ItemElement m_Element;
    private ItemIcon itemIcon;

	public InventoryListResponsePacket.Bag? Bag
	{
		get{ return m_Bag; }
	}

	public ItemElement Element
	{
		get{ return m_Element; }
	}

    /// <summary>
    /// The icon is created here so that SetInfo, called after instantiation, can fill it.
    /// </summary>
    private void Awake()
    {
        itemIcon = ItemIcon.Create(itemIconRoot);
    }

    #region 表示切り替え

    public void SetInfo(InventoryListResponsePacket.Bag? in_Bag, ItemElement in_Ele)
	{
		m_Bag = in_Bag;
		m_Element = in_Ele;
		m_ItemNameLabel.text = in_Ele.jpName;
        itemIcon.SetItemInfo(in_Ele);
        // Owned kinds show their count; unowned kinds grey out the name, the count, its caption
        // and the icon in the same grey the selection window uses for its disabled enter button.
        if (in_Bag.HasValue)
        {
			m_ItemNumLabel.text = m_Bag.Value.itemCount.ToString();
		}
		else
		{
			m_ItemNumLabel.text = "0";
			m_ItemNameLabel.color = OFF_BUTTON_COLOR;
			m_ItemNumLabel.color = OFF_BUTTON_COLOR;
			itemIcon.SetColor(OFF_BUTTON_COLOR);
            m_ItemNumTextLabel.color = OFF_BUTTON_COLOR;
		}
    }
    #endregion

    #region その他

    public void ChangeColor(bool isSelect)
	{
		if(isSelect)
		{
			m_Background.spriteName = "windowFrameWhite";
			m_Background.color = new Color32 (84, 255, 000, 80);
		}
		else
		{
			m_Background.spriteName = "windowFrameBlack";
			m_Background.color = new Color32 (255, 255, 255, 255);
		}
    }
    #endregion
}
