/*
 * Displays one inventory bag entry as a row in a scrolling list. SetInfo fills the name, count,
 * icon and lock mark from the item table, BackColorCheck highlights the row whose unique number is
 * selected, and a click forwards the bag to a receiver through SendMessage. Each frame, the row
 * turns its collider off while it lies outside the visible part of its list panel.
 */
using UnityEngine;

public class RevivalItemBar : MonoBehaviour
{
	[SerializeField]
	UILabel ItemNameLabel;

	[SerializeField]
	UILabel ItemNumLabel;

	[SerializeField]
	UISprite ItemTexture;

	/// <summary> 鍵 </summary>
	[SerializeField]
	UISprite KeyTexture;

	/// <summary> 背景 </summary>
	[SerializeField]
	UISlicedSprite Background;

	[SerializeField]
	UISprite FrameTexture;

	/// <summary> 名前 </summary>
	readonly string		NON_SELECT_SPRITE	= "windowFrameBlack";
	/// <summary> 名前 </summary>
	readonly string		SELECT_SPRITE		= "windowFrameWhite";

	/// <summary> 色 </summary>
	readonly Color32	NON_SELECT_COLOR	= new Color32(255, 255, 255, 255);
	/// <summary> 色 </summary>
	readonly Color32	SELECT_COLOR		= new Color32(84, 255, 0, 80);
	/// <summary> 青色 </summary>
	readonly Color32	BLUE_COLOR			= new Color32(0, 200, 255, 255);

	/// <summary> ウィンドウ幅 </summary>
	readonly int        WINDOW_HALF_SIZE     = 200;

	//--------------------------------------------------------------
	/// <summary> イベント受信者 </summary>
	GameObject eventReceiver;

	/// <summary> 呼ぶメソッド </summary>
	string callWhenSelected;

	/// <summary> 袋情報 </summary>
	InventoryListResponsePacket.Bag bag;

	/// <summary> パネル </summary>
	UIPanel m_panel;

	/// <summary> 親 </summary>
	Transform parent;

	//----------------------------------------------------------------------------
	/*!
		@brief		Start
		@param[in]	なし
		@retval		なし
	*/
	//----------------------------------------------------------------------------
	void Start()
	{
		parent  = transform.parent;
		// Expects the row's parent container to sit directly under the object holding the clipping
		// UIPanel.
		m_panel = parent.parent.GetComponent<UIPanel>();
	}

	//----------------------------------------------------------------------------
	/*!
		@brief		Update
		@param[in]	なし
		@retval		なし
	*/
	//----------------------------------------------------------------------------
	void Update()
	{
		// clipRange.y minus the container's y gives the clip centre in the container's space, and
		// the collider stays on only within 200 units of it. With clipRange.y at 0 and the
		// container at y 300, the centre is -300, so a row at -350 is clickable and a row at -50
		// is not.
		if( (m_panel.clipRange.y - parent.localPosition.y) >  (transform.localPosition.y + WINDOW_HALF_SIZE)
			||
			(m_panel.clipRange.y - parent.localPosition.y) <  (transform.localPosition.y - WINDOW_HALF_SIZE) )
		{
			GetComponent<Collider>().enabled = false;
		}
		else
		{
			GetComponent<Collider>().enabled = true;
		}
	}

	//----------------------------------------------------------------------------
	/*!
		@brief		情報
		@param[in]	GameObject in_eventReceiver
		@param[in]	string callName
		@param[in]	InventoryListResponsePacket.Bag inBag
		@retval		なし
	*/
	//----------------------------------------------------------------------------
	public void SetInfo(GameObject in_eventReceiver, string callName, InventoryListResponsePacket.Bag inBag)
	{
		this.eventReceiver		= in_eventReceiver;
		this.callWhenSelected	= callName;
		this.bag					= inBag;

		// The element is looked up by the bag's item number, and its jpName field supplies the
		// shown name.
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo); // アイテム番号で検索

		//表示
		ItemNameLabel.text = element.jpName;
		ItemNumLabel.text = bag.itemCount.ToString();
		AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, element.iconPath);
		FrameTexture.atlas = ItemTexture.atlas;

		//鍵表示
		KeyTexture.enabled = bag.locked;
	}

	//----------------------------------------------------------------------------
	/*!
		@brief		背景色チェック
		@param[in]	long uniqueNo
		@retval		なし
	*/
	//----------------------------------------------------------------------------
	public void BackColorCheck(long uniqueNo)
	{
		// Each row compares its own bag with the given unique number, so calling this on every row
		// leaves only the matching one highlighted. The sprite check skips reassignment when the
		// state is already right.
		if(bag.itemUniqueNo == uniqueNo)
		{
			if(Background.spriteName != SELECT_SPRITE)
			{
			    Background.spriteName = SELECT_SPRITE;
			    Background.color = SELECT_COLOR;
			}
		}
		else
		{
			if(Background.spriteName != NON_SELECT_SPRITE)
			{
				Background.spriteName = NON_SELECT_SPRITE;
				Background.color = NON_SELECT_COLOR;
			}
		}
	}

	//----------------------------------------------------------------------------
	/*!
		@brief		選択時
		@param[in]	なし
		@retval		なし
	*/
	//----------------------------------------------------------------------------
	void OnClick()
	{
		// NGUI calls OnClick when the row's collider is clicked. The receiver's method named in
		// SetInfo gets the bag, and no error is raised if the receiver has no such method.
		this.eventReceiver.SendMessage(this.callWhenSelected, bag, SendMessageOptions.DontRequireReceiver);
	}
}
