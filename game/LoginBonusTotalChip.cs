/*
 * Draws one cell of the cumulative login bonus grid: its day number, a reward icon with a count, a
 * stamp for claimed days, and a pulsing frame while it is selected. Awake must run before any
 * other call, because it creates the item icon and saves the stamp's base scale. SetBonusInfo
 * works out the reward for the first or second cycle and shows an item, shop coins or gacha
 * tickets, in that order of priority. StartLoginBonusAnimation shrinks the stamp into place and
 * calls back once the effect timer in Update runs out. OpenLoginBonusMessageWindow shows the
 * reward in a modal window, then calls its callback.
 */
using UnityEngine;
using System.Collections;

/*
	累計ログインボーナス　表示
*/
public class LoginBonusTotalChip : MonoBehaviour 
{
	/// <summary>
	/// Sprite names that Select_Set swaps onto the frame.
	/// </summary>
	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	private const string SELECT_SPRITE     = "windowFrameWhite";
	
	// オブジェクトと画像
	[SerializeField] protected UILabel m_DayLabel;
	[SerializeField] private UILabel m_CountLabel;
	[SerializeField] private GameObject m_Icon;
	[SerializeField] private UISprite m_FrameSprite;
	
	
	// 色
	private readonly Color32 NON_SELECT_COLOR    = new Color32(255, 255, 255, 255);
	/// <summary>
	/// While the cell is selected, Update blends the frame colour back and forth between these two
	/// colours.
	/// </summary>
	private readonly Color32 SELECT_COLOR_START  = new Color32(128, 128, 0, 255);
	private readonly Color32 SELECT_COLOR_END    = new Color32(0, 0, 0, 255);
	

	// 選択エフェクト制御
	private bool   m_SelectEnable = false;
	private float  m_SelectAnmTime = 0.0f;
	/// <summary>
	/// Seconds for one sweep from start colour to end colour, so a full back-and-forth takes 2
	/// seconds.
	/// </summary>
	private readonly float SELECT_ANM_TIME  = 1.0f;

	// 情報
	private LoginBonussElement m_TotalBonusInfo = null;

	// 日
	public virtual int Day
	{
		set
		{
			// The label is optional, but m_day is stored either way; OpenLoginBonusMessageWindow
			// puts it into the message text.
			if( m_DayLabel != null )
			{
			m_DayLabel.text = value.ToString();
			}
			m_day = value;
		}
		get
		{
			return m_day;
		}
	}

    void Awake()
    {
        // The scale is saved before any animation, so StartLoginBonusAnimation can grow the stamp
        // to 5x and shrink it back to this size. Without a stamp the base scale is Vector3.one.
        m_baseIconScale = (m_Icon != null) ? m_Icon.transform.localScale : Vector3.one;
        // The icon is created under m_itemIconRoot; SetBonusInfo, StampIcon_SetHide and
        // ChangeColorImage all use it, so they depend on Awake having run.
        itemIcon = ItemIcon.Create(m_itemIconRoot);
    }

    // 回数
    public virtual int Count
	{
		set
		{
			if( m_CountLabel != null )
			{
			m_CountLabel.text = value.ToString();
			}
			// The number shows only for values above 1, so a single reward, or the reset to 0 in
			// SetBonusInfo, shows no count.
			m_CountLabel.gameObject.SetActive( (1 < value) );
		}
	}
	[SerializeField] private Transform m_itemIconRoot;
	
	// ログインボーナス情報設定
	public virtual void SetBonusInfo( LoginBonussElement bonus , int day , int totalLoginGainCnt , bool is2ndCycle)
	{
		// Kept so that OpenLoginBonusMessageWindow can work out the same reward again later.
		m_TotalBonusInfo = bonus;
		m_is2ndCycle = is2ndCycle;
		// Reset first, so a cell that ends up with no displayable reward shows no count.
		Count = 0;
		// Days past the gained count have no stamp. For example, with 3 gains, day 5 is hidden and
		// day 3 is stamped.
		StampIcon_SetHide( (day > totalLoginGainCnt) );

		if( bonus != null )
		{
			int itemNo, itemVolume, magicStone, gachaTicket;
			itemNo = bonus.item_no;
			itemVolume = bonus.item_num;
			magicStone = bonus.gain_shop_coin;
			gachaTicket = bonus.gain_gacha_ticket;

			// Seeded from the element's own fields and passed by ref, so GetBonusDetailInfo can
			// overwrite them for the chosen cycle.
			bonus.GetBonusDetailInfo(is2ndCycle, ref itemNo, ref itemVolume, ref magicStone, ref gachaTicket);

			// Only the first positive kind is shown: item, then shop coin, then gacha ticket. If a
			// positive item number is not found in itemData, the icon is left untouched and the
			// count stays 0.
			if (itemNo > 0)
			{
				ItemElement getItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
				if (getItem != null)
				{
					itemIcon.SetItemInfo(getItem);
					Count = itemVolume;
				}
			}
			else if (magicStone > 0)
			{
				itemIcon.SetMagicStone();
				Count = magicStone;
			}
			else if (gachaTicket > 0)
			{
				itemIcon.SetGachaTicket();
				Count = gachaTicket;
			}else
			{
				ItemIcon_SetHide(true);
			}
		}
		else
		{
			ItemIcon_SetHide(true);
		}
	}

	// スタンプ表示強制設定
	public virtual void StampIcon_SetHide( bool _hide )
	{
		// Showing the stamp also tints the cell grey, so claimed days look dimmed and unclaimed
		// days stay white.
		m_Icon.SetActive(!_hide);
		
		Color	col = Color.white;
		if( _hide == false ){
			col = Color.gray;
		}
		
		if( m_DayLabel != null )
		{
		m_DayLabel.color   = col;
		}
		
		if( m_CountLabel != null )
		{
		m_CountLabel.color = col;
		}
		
		itemIcon.SetColor(col);
	}
	
	// ボーナスアイコン表示
	public void ItemIcon_SetHide(bool _hide)
	{
		itemIcon.SetIconEnable(!_hide);
	}
	
	// 画像色处理
	public virtual void ChangeColorImage( bool isDark )
	{
		// Gives the same tint as StampIcon_SetHide but leaves the stamp's visibility alone.
		Color	col = Color.white;
		if( isDark == true ){
			col = Color.gray;
		}
		
		if( m_DayLabel != null )
		{
		m_DayLabel.color = col;
		}
		
		if( m_CountLabel != null )
		{
		m_CountLabel.color = col;
		}

		itemIcon.SetColor(col);
	}
	
	// 選択
	public void	Select_Set( bool _enable )
	{
		m_SelectEnable = _enable;
		
		if( _enable == true )
		{
			m_FrameSprite.spriteName  = SELECT_SPRITE;
			m_FrameSprite.color = SELECT_COLOR_START;
			// Restarting the timer makes the pulse always begin at the start colour.
			m_SelectAnmTime = 0;
		}
		else
		{
			m_FrameSprite.spriteName = NON_SELECT_SPRITE;
			m_FrameSprite.color = NON_SELECT_COLOR;
		}
	}
	
	// ボーナス内容表示を閉じた後にログインボーナス全体表示も閉じる
	public IEnumerator OpenLoginBonusMessageWindow(System.Action dst)
	{
		int itemNo, itemVolume, magicStone, gachaTicket;
		// Zeroed first, so a cell with no bonus element counts as having no reward and skips the
		// window.
		itemNo = itemVolume = magicStone = gachaTicket = 0;
		if (m_TotalBonusInfo != null)
		{
			m_TotalBonusInfo.GetBonusDetailInfo(m_is2ndCycle, ref itemNo, ref itemVolume, ref magicStone, ref gachaTicket);
		}

		// Unlike SetBonusInfo, an item counts here only when its volume is also positive. When
		// there is no reward, no window opens and the callback below runs at once.
		if( m_TotalBonusInfo != null && ((itemNo > 0 && itemVolume > 0) || magicStone > 0 || gachaTicket > 0)  )
		{
			OKWindowWithItemBar ret = OKWindowWithItemBar.Create();
			ret.SetModal();
			ret.SetMsg(StringTable.GetStringTable(StringTable.TableData.LoginBonusGain), string.Empty, string.Format(StringTable.GetStringTable(StringTable.TableData.Acquired_LoginBonusTotal), m_day));
			ret.SetButtonText(StringTable.GetStringTable(StringTable.TableData.Yes));
			
			// If no item is found for itemNo, the window falls back to shop coins, then to gacha
			// tickets.
			ItemElement itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
			if (itemElem != null)
			{
				ret.SetItemInfo(new InventoryListResponsePacket.Bag() { itemNo = itemNo, itemCount = itemVolume });
			}
			else if (magicStone > 0)
			{
				ret.SetShopCoinInfo(magicStone);
			}
			else if (gachaTicket > 0)
			{
				ret.SetGachaTicketInfo(gachaTicket);
			}
			
			// Waits one frame, then polls; the loop ends once the window object is destroyed,
			// because a destroyed Unity object compares equal to null. The callback then runs.
			yield return null;

			while( ret != null ){
				yield return null;
			}
		}
		{
			// クローズ
			dst();
		}
		
		yield break;
	}
	
	// ====================================
	//    Update
	// ====================================
	
	void Update()
	{
		if( m_SelectEnable == true )
		{
			m_SelectAnmTime += Time.deltaTime;
			
			// PingPong makes the colour sweep forward and back. For example, at t = 1.5 s it gives
			// 0.5 (halfway back); at t = 2 s it gives 0 (start colour again).
			float _val = Mathf.PingPong( m_SelectAnmTime, SELECT_ANM_TIME ) / SELECT_ANM_TIME;
			m_FrameSprite.color = Color.Lerp(SELECT_COLOR_START, SELECT_COLOR_END , _val );
		}

		// OnTweenScaleFinish sets this timer. Once it reaches zero it is clamped there, so the
		// callback fires only once.
		if (m_effectTime > 0)
		{
			m_effectTime -= Time.deltaTime;
			if (m_effectTime <= 0)
			{
				m_effectTime = 0;

				if (m_animationEndProc != null)
				{
					m_animationEndProc();
				}
			}
		}
	}

	private Vector3 m_baseIconScale;
	private GameObject m_effectObject;
	/// <summary>
	/// Cycle flag saved by SetBonusInfo, used when the reward is resolved again.
	/// </summary>
	private bool m_is2ndCycle;
	protected int m_day;

	[SerializeField]
	private TweenScale m_iconTweenScale;
	/// <summary>
	/// Callback that runs after the stamp tween and the effect time have both finished.
	/// </summary>
	private System.Action m_animationEndProc;

	// エフェクト終了時間
	private float m_effectTime;

	// アイテムアイコン
	private ItemIcon itemIcon;

	public void StartLoginBonusAnimation(System.Action animationEndProc)
	{
		if (m_Icon != null && m_iconTweenScale != null)
		{
			m_effectObject = EffectManager.GetLoginBonusStampEffectObject();
			if (m_effectObject != null)
			{
				m_effectObject.SetActive(false);
				// The effect is placed under this cell at the stamp's position. It and its direct
				// children go to the UI layer; deeper children keep their layer.
				m_effectObject.transform.parent = transform;
				m_effectObject.transform.localScale = Vector3.one;
				m_effectObject.transform.localPosition = m_Icon.transform.localPosition;
				m_effectObject.layer = AvabelLayerMask.inst.UI;

				for (int i = 0; i < m_effectObject.transform.childCount; i++)
				{
					m_effectObject.transform.GetChild(i).gameObject.layer = AvabelLayerMask.inst.UI;
				}
			}

			m_Icon.gameObject.SetActive(true);
			Vector3 from = m_baseIconScale * 5.0f;
			Vector3 to = m_baseIconScale;
			// The configured curve is read before TweenScale.Begin and written back after it, so
			// the component's own curve stays in use for this tween.
			AnimationCurve backupCurve = m_iconTweenScale.animationCurve;
			m_Icon.transform.localScale = from;
			
			TweenScale.Begin(m_iconTweenScale.gameObject, 0.25f, to);
			m_iconTweenScale.eventReceiver = gameObject;
			// The tween looks up the method by name on this GameObject, so renaming
			// OnTweenScaleFinish breaks the callback chain.
			m_iconTweenScale.callWhenFinished = "OnTweenScaleFinish";
			m_iconTweenScale.animationCurve = backupCurve;
			m_animationEndProc = animationEndProc;
		}
		else
		{
			// Without a stamp or a tween, the callback runs right away, so the caller's sequence
			// still goes on.
			if (animationEndProc != null)
			{
				animationEndProc();
			}
		}
	}

	protected virtual void OnTweenScaleFinish()
	{
		if (m_effectObject != null)
		{
			m_effectObject.SetActive(true);
		}
		UISoundManager.PlaySound(UISoundManager.SoundType.LoginBonus);
		// Update counts this 0.75 s down before it calls m_animationEndProc.
		m_effectTime = 0.75f;
	}
}
