/*
 * Runs the street stall's top menu and sends each button to buying, selling, trading, the help
 * book or closing. Before the sell screen opens, it fetches the player's own listings and
 * withdraws each expired unsold one in turn. For every result it shows a popup and waits until
 * that popup is dismissed before moving on. m_isProcessing blocks further clicks while this runs.
 * The trade, help and blocked-trade windows hide this menu and show it again from their close
 * callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StStallSelectWindow : UiPanelControl
{
	[SerializeField]
	private GameObject m_SellButton;

	[SerializeField]
	private GameObject m_BuyButton;

	[SerializeField]
	private GameObject m_TradeButton;

	[SerializeField]
	private GameObject m_CloseButton;

	[SerializeField]
	private GameObject m_helpBookButton;

	//Windowの文字入れはここで全部やる
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_BuyLabel;
	[SerializeField]
	private UILabel m_SellLabel;
	[SerializeField]
	private UILabel m_TradeLabel;
	[SerializeField]
	private UILabel m_CloseLabel;

	private HelpBookElement m_helpBookElement;

	/// <summary>
	/// Set for the whole of ClickSell's coroutine, so a second tap cannot start another withdrawal
	/// pass.
	/// </summary>
	private bool m_isProcessing;

	protected override void Awake()
	{
		base.Awake();
		m_isProcessing = false;
		SetHelpBookElement();
		SetFocus();
	}

	private void SetText()
	{
		var mane = StreetStallManager.inst;
		m_TitleLabel.text = mane.m_TextDict[(int)StreetStallManager.TEXT_KEY.SELECT_TITLE];
		m_BuyLabel.text = mane.m_TextDict[(int)StreetStallManager.TEXT_KEY.SELECT_BUY];
		m_SellLabel.text = mane.m_TextDict[(int)StreetStallManager.TEXT_KEY.SELECT_SELL];
		m_CloseLabel.text = mane.m_TextDict[(int)StreetStallManager.TEXT_KEY.CLOSE];
		m_TradeLabel.text = StringTable.GetStringTable(StringTable.TableData.SsTradeLabel);
	}
	/// <summary>
	/// The help button stays only when the content-invite entry for this window exists, is enabled
	/// and points at a help book that is found. If any of these steps fails, the element stays null
	/// and the button is hidden.
	/// </summary>
	private void SetHelpBookElement()
	{
		ContentInviteElement? element = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.StreetStallSelect);
		if(element.HasValue)
		{
			if(element.Value.isEnable)
			{
				m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(element.Value.help_book_id);
			}
		}
		//設定がオフか、ヘルプ本がなかったらヘルプボタンを消す
		if(m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}


	/// <summary>
	/// Text is set first, and the window is registered with AddDeleteUIObject only after the money
	/// refresh finishes.
	/// </summary>
	private IEnumerator Start()
	{
		SetText();

		yield return StreetStallManager.inst.UpdateHaveMoney();

		CommonApiBase.AddDeleteUIObject(gameObject);
	}

    /// <summary>
    /// Unity calls OnEnable before Start, so the first showing runs this refresh as well as the one
    /// in Start. Later re-shows, such as after a sub-window closes, run only this one.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(StreetStallManager.inst.UpdateHaveMoney());
    }

    public override void OnChildClick(UnityEngine.GameObject component)
	{
		if(m_isProcessing)
		{
			return;
		}

		switch (component.name)
		{
		case "BuyButton":
			// In blocked languages buying is refused with a notice, and the menu is hidden while
			// the notice is up and reactivated from its callback.
			if(GameConstants.CheckAccountTradeBlockLang(StringTable.languageType))
			{
				gameObject.SetActive(false);
				OkWindowExec.Create((bool res) =>
				{
					gameObject.SetActive(true);
				}, StringTable.GetStringTable(StringTable.TableData.BlockTrade1),
				   StringTable.GetStringTable(StringTable.TableData.BlockTrade2));

				return;
			}
			this.ClickBuy();
			break;
		case "SellButton":			
			StartCoroutine(ClickSell());
			break;
		case "CloseButton":
			this.ClickClose();
			break;
		case "TradeButton":
			gameObject.SetActive(false);
			TradeMenuWindow.Create((bool res) =>
			{
				gameObject.SetActive(true);
			});
			break;
		case "HelpBookButton":
			ClickHelpBook();
			break;
		}
	}

	public override void OnBackKey()
	{
		ClickClose();
	}

	private void ClickBuy()
	{
		m_isProcessing = true;
		StreetStallManager.inst.ChangeBuySearchSelect();
		m_isProcessing = false;
	}

	private IEnumerator ClickSell()
	{
		m_isProcessing = true;

		// 出品アイテム一覧を取得
		List<AuctionDisplayInfo> myItemAry = null;
		// myItemAry is filled in the listing request's callback, and the connect dialog covers the
		// wait.
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.AuctionDisplayListByOwnStart((AuctionDisplayInfo[] ownDisplays) =>
		{
			myItemAry = new List<AuctionDisplayInfo>();
			for (int i = 0; i < ownDisplays.Length; i++)
			{
				myItemAry.Add(ownDisplays[i]);
			}
		});
		CommonUtilBase.DeleteConnectDialog();

		// 期限切れのアイテムを選別して戻す
		for (int i = 0; i < myItemAry.Count; i++)
		{
			// A listing is withdrawn only when items remain and rest_hour is zero or less. For
			// example, 3 left with rest_hour 0 is returned, while 0 left or rest_hour 5 is
			// skipped.
			if (myItemAry[i].current_item_count == 0)
			{
				continue; //売り切れものは返却されない
			}
			if (myItemAry[i].rest_hour > 0)
			{
				continue; //販売期限以内は返却されない
			}

			// 返却処理
			yield return ItemReturn(myItemAry[i]);
		}

		// Each ItemReturn is awaited, so the flag clears only after the last popup is dismissed.
		m_isProcessing = false;
		StreetStallManager.inst.ChangeSellCheckItem();
	}

	/// <summary>
	/// ヘルプ本開く
	/// </summary>
	private void ClickHelpBook()
	{
		if(m_helpBookElement == null)
		{
			return;
		}
		gameObject.SetActive(false);
		HelpContentExec helpContentExec = HelpContentExec.Create((bool res) =>
		{
			gameObject.SetActive(true);
		}, m_helpBookElement);

	}

	// アイテム返却ウィンドウを開く
	private IEnumerator ItemReturn(AuctionDisplayInfo in_Item)
	{
		StreetStallManager mane = StreetStallManager.inst;
		ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_Item.item_no);
		GameObject returnItem;
		string name;

		//ゲームキャラのアイテム回収
		ServerApiResult result = ServerApiResult.NotFoundUserDataError;
		// result starts as NotFoundUserDataError, so if the callback never sets it, the listing is
		// skipped like a not-found one. This first attempt passes false, and the retry passes true
		// before the garage popup is shown.
		yield return CommonApi.AuctionWithdrawalStart( (ServerApiResult withdrawResult, int gainMoney) => { result = withdrawResult; }, in_Item.display_no, false);
		if (result == ServerApiResult.True)
		{
			returnItem = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallReturnItem");
			
			//出品終了処理
			name = item.jpName;
			
			//武器ならビルドレベルを足す
			if(item.itemKind == (int)ItemElementBase.ItemKind.Kakushu_Bukiso || 
			   item.itemKind == (int)ItemElementBase.ItemKind.Bukiso &&
			   item.itemsubKind != (int)ItemElementBase.ItemSubKind.Weapon_Buki_Misc)
			{
				// The build level is added only when it is nonzero; for example, build_count 5
				// gives "<name> Lv5".
				if(in_Item.build_count != 0)
				{
					name += " Lv" + in_Item.build_count;
				}
			}
			
			returnItem.GetComponent<StStallReturnItemWindow>().SetText(mane.m_TextDict[(int)StreetStallManager.TEXT_KEY.RITEM_TITLE],
			                                                           mane.m_TextDict[(int)StreetStallManager.TEXT_KEY.RITEM_MESSAGE],
			                                                           name, in_Item.current_item_count, item.iconPath, item, 0);

			returnItem.GetComponent<StStallReturnItemWindow>().SetPremiumTicketText(in_Item.premium_flg);

			// The popup's OK button only deactivates it, so this loop waits a frame at a time
			// until then, and the object is destroyed here.
			while (returnItem.activeSelf)
			{
				yield return null;
			}
			Object.DestroyImmediate(returnItem);
			
			// Only consumables refresh the shortcut for that item number, and only in this branch.
			if (item.itemKind == (int)ItemElementBase.ItemKind.Shoumouhin)
			{
				yield return ShortCutManager.m_inst.ItemShortCutUpdate(item.itemNo);
			}
		}
		//Notfoundなら飛ばす
		else if(result == ServerApiResult.NotFoundUserDataError)
		{
		}
		//返却物がいっぱいの場合
		else
		{
			//MYCASTLEの回収を試す
			yield return CommonApi.AuctionWithdrawalStart( (ServerApiResult withdrawResult, int gainMoney) => { result = withdrawResult; }, in_Item.display_no, true);
			//返却できたなら返却ウィンドウを開く
			if (result == ServerApiResult.True)
			{
				name = item.jpName;
				
				//武器ならビルドレベルを足す
				if(item.itemKind == (int)ItemElementBase.ItemKind.Kakushu_Bukiso || 
				   item.itemKind == (int)ItemElementBase.ItemKind.Bukiso &&
				   item.itemsubKind != (int)ItemElementBase.ItemSubKind.Weapon_Buki_Misc)
				{
					if(in_Item.build_count != 0)
					{
						name += " Lv" + in_Item.build_count;
					}
				}

				returnItem = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallReturnGarageItem");

				// The extra storage notice is wrapped in NGUI colour tags: red for the notice,
				// then back to white.
				returnItem.GetComponent<StStallReturnItemWindow>().SetText(mane.m_TextDict[(int)StreetStallManager.TEXT_KEY.RITEM_TITLE],
				                                                           mane.m_TextDict[(int)StreetStallManager.TEXT_KEY.RITEM_MESSAGE] +
				                                                           "[FF0000]" + mane.m_TextDict[(int)StreetStallManager.TEXT_KEY.RITEM_GMESSAGE] + "[FFFFFF]",
				                                                           name, in_Item.current_item_count, item.iconPath,item, 0);

				returnItem.GetComponent<StStallReturnItemWindow>().SetPremiumTicketText(in_Item.premium_flg);

				while (returnItem.activeSelf)
				{
					yield return null;
				}
				Object.DestroyImmediate(returnItem);
			}
			//返却すらできない場合（城内所持数上限など）
			else
			{
				// If neither withdrawal succeeds, a plain OK window with RITEM_CMESSAGE is shown
				// and awaited the same way.
				GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
				OKWindow okw = okWindow.AddComponent<OKWindow>();
				okw.SetText(mane.m_TextDict[(int)StreetStallManager.TEXT_KEY.RITEM_TITLE],
				            mane.m_TextDict[(int)StreetStallManager.TEXT_KEY.RITEM_CMESSAGE]);

				while (okWindow.activeSelf)
				{
					yield return null;
				}
				Object.DestroyImmediate(okWindow);
			}
		}
	}

	private void ClickClose()
	{
		StreetStallManager.inst.AllClose();
	}
	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.SELECT, gameObject);
	}

	/// <summary>
	/// The help book button is left out of the focus list.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		var objList = new List<GameObject>();
		objList.Add(m_SellButton);
		objList.Add(m_BuyButton);
		objList.Add(m_TradeButton);
		objList.Add(m_CloseButton);
		return objList;
	}
}
