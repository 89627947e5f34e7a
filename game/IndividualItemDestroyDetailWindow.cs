/*
 * Shows the details of one inventory bag entry chosen for disposal and lets the player pick how
 * many to dispose. Create instantiates the prefab and remembers the bag window that owns the
 * disposal. Awake fills the fixed labels and a message built from the revival item's weight.
 * SetInfo then loads the entry's description, resets the scroll panel and sets the count range.
 * Pressing the destroy button asks for confirmation, and only a yes hands the bag and the chosen
 * count to the bag window's DestroySelect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IndividualItemDestroyDetailWindow : UiPanelControl
{
	/// <summary> タイトルラベル </summary>
	[SerializeField]
	UILabel m_TitleLabel;

	/// <summary> 破棄ボタンラベル </summary>
	[SerializeField]
	UILabel m_DestroyButtonLabel;

	/// <summary> 個数ラベル </summary>
	[SerializeField]
	UILabel m_CountTextLabel;

	/// <summary>
	/// Holds a formatted message built from the weight of the item whose number is stored in the
	/// REVIVAL_ITEM_NO constant; Awake fills it.
	/// </summary>
	[SerializeField]
	UILabel m_MassegeTextLabel;

	/// <summary> アイテム名前ラベル </summary>
	[SerializeField]
	UILabel m_ItemNameLabel;

	/// <summary> アイコンテクスチャ </summary>
	[SerializeField]
	UISprite m_ItemTexture;

	/// <summary> 外枠テクスチャ </summary>
	[SerializeField]
	UISprite m_FrameTexture;

	/// <summary> 説明文ラベル </summary>
	[SerializeField]
	UILabel m_ItemDetailLabel;

	/// <summary> 説明文ラベル </summary>
	[SerializeField]
	UILabel m_ItemEffectLabel;

	/// <summary> 属性アイコン表示 </summary>
	[SerializeField]
	UISprite m_ElementIcon;

	/// <summary> ランクルート </summary>
	[SerializeField]
	UIGrid m_RankRoot;

	/// <summary> ランクラベル </summary>
	[SerializeField]
	UILabel m_SlashLabel;

	/// <summary> カウント入力 </summary>
	[SerializeField]
	CountInput m_CountInput = null;

	/// <summary> 親パネル </summary>
	[SerializeField]
	UIPanel m_ParentPanel;

	/// <summary> select bar </summary>
	[SerializeField]
	GameObject m_BarWindow = null;

	/// <summary> デフォルト位置 </summary>
	readonly Vector3			DEFAULT_PANEL_POS = new Vector3(-15f, 15f, 0.0f);
	/// <summary> クリップ位置座標 </summary>
	readonly Vector4			DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 430f, 280f);

	/// <summary> 袋 </summary>
	InventoryListResponsePacket.Bag m_Bag;

	/// <summary> 袋ウィンドウ </summary>
	IndividualItemDestroyBagWindow m_IndividualBagWindow;

	/// <summary> 共通UI </summary>
	protected ItemBarCommonParts CommonParts;

	//----------------------------------------------------------------------------
	/*!
	@brief	生成
	*/
	//----------------------------------------------------------------------------
	public static IndividualItemDestroyDetailWindow Create(IndividualItemDestroyBagWindow bag)
	{
		IndividualItemDestroyDetailWindow w = CommonApiBase.CreateUi("UI Root (2D)",
			"ui/ReturnHomePointDialog/" + "IndividualItemDestroyDetailWindow").GetComponent<IndividualItemDestroyDetailWindow>();
		// Kept so that a confirmed disposal goes back to the bag window that opened this detail
		// view.
		w.m_IndividualBagWindow = bag;
		return w;
	}

	//----------------------------------------------------------------------------
	/*!
	@brief	初期化
	*/
	//----------------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DESTROY_DETAIL_WINDOW_TITLE_STRING_NO);
		m_DestroyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_DESTROY);
		m_CountTextLabel.text = StringTable.GetStringTable(StringTable.TableData.DESTROY_DETAIL_WINDOW_COUNT_STRING_NO);
		m_ElementIcon.enabled = false;
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
		// The constant's first value is parsed as an item number, and int.Parse throws if it is
		// not an integer. If the constant is missing, the message label is left as it is; if the
		// item lookup fails, the message is cleared.
		ConstElement revivalItemConst = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REVIVAL_ITEM_NO);
		if (revivalItemConst != null)
		{
			int itemNo = int.Parse(revivalItemConst.value[0]);
			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
			if (item != null)
			{
				m_MassegeTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.BACK_HOME_DESTROY_TEXT),
				                                        item.weight);
			}
			else
			{
				m_MassegeTextLabel.text = string.Empty;
			}
		}
	}

	//----------------------------------------------------------------------------
	/*!
		@brief				情報
		@param[in]	装備情報
	*/
	//----------------------------------------------------------------------------
	public void SetInfo(InventoryListResponsePacket.Bag in_Bag)
	{
		// The connect dialog stays up until the description callback below deletes it. If
		// SetDescription yields, the panel and count settings after StartCoroutine run before that
		// callback.
		CommonUtilBase.CreateConnectDialog();
		m_Bag = in_Bag;
		StartCoroutine(ItemDescription.SetDescription(m_Bag, 0, (dec) =>
		{
			m_ItemDetailLabel.text = dec.desc;
			m_ItemNameLabel.text = dec.name;
			m_ItemEffectLabel.text = dec.param;
			AtlasResources.inst.SetItemSpriteAtlas(m_ItemTexture, dec.iconPath);
			m_FrameTexture.atlas = m_ItemTexture.atlas;
			m_FrameTexture.spriteName = dec.iconwakuName;
			CommonParts.SetDescription(dec);
			// The attribute icon, hidden in Awake, is shown only when the description names an
			// attribute sprite.
			if ( dec.attIconName != string.Empty )
			{
				m_ElementIcon.enabled = true;
				m_ElementIcon.spriteName = dec.attIconName;
			}
			else
			{
				m_ElementIcon.enabled = false;
			}
			// The bar's collider is on only when the description text is taller than the bar
			// window minus a 10-unit margin. For example, text 250 units tall in a 280-unit bar
			// gives 250 <= 270, so the collider stays off.
			if ( (m_ItemDetailLabel.relativeSize.y * m_ItemDetailLabel.transform.localScale.y) <= (m_BarWindow.transform.localScale.y - 10f) )
			{
				m_BarWindow.GetComponent<Collider>().enabled = false;
			}
			else
			{
				m_BarWindow.GetComponent<Collider>().enabled = true;
			}
			CommonUtilBase.DeleteConnectDialog();
		}));
		m_ParentPanel.transform.localPosition	= DEFAULT_PANEL_POS;
		m_ParentPanel.clipRange					= DEFAULT_PANEL_CLIPRANGE;

		// The count defaults to the whole stack: for a bag of 5 the range is 1 to 5 and the input
		// starts at 5.
		m_CountInput.MinCnt = 1;
		m_CountInput.MaxCnt = m_Bag.itemCount;
		m_CountInput.NowCnt = m_Bag.itemCount;
	}

	//----------------------------------------------------------------------------
	/*!
	@brief	クリック時のコールバック
	*/
	//----------------------------------------------------------------------------
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "DestroyButton":
				// The name comes from the label filled by SetInfo's description callback, so the
				// first line reads like "name x 3" with the current count, followed by a second
				// line from the string table.
				string message = string.Format(StringTable.GetStringTable(StringTable.TableData.BACK_HOME_BUY_CONFIRM_TEXT),
				                               m_ItemNameLabel.text + " x " + m_CountInput.NowCnt) + "\n" +
				                 StringTable.GetStringTable(StringTable.TableData.BACK_HOME_BUY_CENSUION_TEXT);
				YesNoExec dldg = YesNoExec.Create((res) =>
				{
					if (res)
					{
						// NowCnt is read when the player answers, not when the confirmation
						// opened.
						m_IndividualBagWindow.DestroySelect(m_Bag, m_CountInput.NowCnt);
					}
				}, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_1002), message);
				Vector3 tmpPos = dldg.transform.localPosition;
				dldg.transform.localPosition = new Vector3(tmpPos.x, tmpPos.y, -650f);
				break;
		}
		yield break;
	}

	//----------------------------------------------------------------------------
	/*!
	@brief	フォーカス対象の物体群を返す
	*/
	//----------------------------------------------------------------------------
	public List<GameObject> GetFocusObjList()
	{
		// Objects are returned in a fixed order: the info window, the count input's up button, its
		// input field, its down button, then the destroy button, which is the parent of its label.
		List<GameObject> list = new List<GameObject>();

		list.Add(transform.Find("Disp/InfoWindow").gameObject);

		Transform tmp = m_CountInput.transform;

		list.Add(tmp.Find("UpButton").gameObject);
		list.Add(tmp.Find("Input").gameObject);
		list.Add(tmp.Find("DownButton").gameObject);

		list.Add(m_DestroyButtonLabel.transform.parent.gameObject);

		return list;
	}
}
