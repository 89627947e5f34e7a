/*
 * Lets the player spend coin items on a recycled equipment item. Init keeps the unlocked bags of
 * the item number held in the constant data and limits the count input to their total. OK opens a
 * Yes/No dialog; Yes spreads the chosen count over those bags and sends them to the server with
 * RecycleStartByCoin. Success shows a result window and later re-initialises the create window,
 * while other results show a notice. WindowAction tells the caller how the window ended (CLOSE,
 * SUCCESSED or COMPLETED), and in most paths the window then destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarRecycleCoinWindow : UiPanelControl
{
	/// <summary>
	/// Holds the confirmation dialog while it exists; OnBackKey is ignored during that time, and
	/// Unity's null check turns false once the dialog is destroyed.
	/// </summary>
	GameObject dialog
	{
		set;
		get;
	}
	[SerializeField] UILabel m_TitleLabel;

	[SerializeField] DispItemBarBase m_DispItemBar;

	[SerializeField] CountInput m_CountInput;

	[SerializeField] UILabel m_BackButtonLabel;

	[SerializeField] UILabel m_OKButtonLabel;
	[SerializeField] UISprite m_OKButtonSprite;
	[SerializeField] GameObject m_OKButtonObj;

	[SerializeField] UILabel m_MsgLabel1;
	[SerializeField] UILabel m_MsgLabel2;

	List<InventoryListResponsePacket.Bag> m_ItemList;
	/// <summary>
	/// Unlocked bags of the coin item, in inventory order; ClickOKButton takes coins from them in
	/// this order.
	/// </summary>
	List<InventoryListResponsePacket.Bag> m_AvatarExchangeItemList;
	
	
	public System.Action<GameConstants.WindowResult> WindowAction{ set; get; }

	UIFocusableComponent m_FocusCom;

	#region PREFABLOAD
	
	private static System.Action<GameConstants.WindowResult> gsi;
	
	
	/// <summary>
	/// Instantiates the window prefab under the UI root; the caller still has to call Init with the
	/// inventory and may set WindowAction.
	/// </summary>
	public static AvatarRecycleCoinWindow Create()
	{
		AvatarRecycleCoinWindow instance = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/AvatarRecycle/AvatarRecycleCoinWindow").
			GetComponent<AvatarRecycleCoinWindow>();
		return instance;
	}

	#endregion
	protected override void Awake()
	{
		base.Awake();
		
		m_ItemList = new List<InventoryListResponsePacket.Bag>();
		m_AvatarExchangeItemList = new List<InventoryListResponsePacket.Bag>();
		
		// A no-op default lets every path invoke WindowAction even when the caller never assigns
		// one.
		WindowAction = (GameConstants.WindowResult res) => { };

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_COIN_TITLE);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_EXEC);
		m_MsgLabel1.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_COIN_MSG1);
		m_MsgLabel2.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_COIN_MSG2);
	}

	void Start()
	{
		SetFocus();
	}

	public void Init(List<InventoryListResponsePacket.Bag> itemList)
	{

		// The list reference itself is kept, not a copy.
		m_ItemList = itemList;
		m_AvatarExchangeItemList = new List<InventoryListResponsePacket.Bag>();
		ConstElement conEle = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AVATARRECYCLE_USE_ITEMNO);
		if (conEle == null)
		{
			// Without the constant the window reports CLOSE but is left in place; destroying it is
			// up to the handler.
			WindowAction(GameConstants.WindowResult.CLOSE);
			return;
		}
		// Only the first value is used; int.Parse throws if it is not an integer.
		int itemNo = int.Parse(conEle.value[0]);
		int maxCount = 0;

		// Example: unlocked bags of 5 and 4 coins plus a locked bag of 3 give two usable bags and
		// a maxCount of 9.
		foreach (InventoryListResponsePacket.Bag item in m_ItemList)
		{
			if ((item.itemNo == itemNo) && (!item.locked))
			{
				m_AvatarExchangeItemList.Add(item);
				maxCount += item.itemCount;
			}
		}

		// The count starts at 1 even when maxCount is 0; in that case the OK button is disabled
		// below, so no request can be made.
		m_CountInput.NowCnt = 1;
		m_CountInput.MinCnt = 1;
		m_CountInput.MaxCnt = maxCount;

		if (maxCount == 0)
		{
			OKButtonOff();
		}
		// A made-up bag carrying the total lets the item bar show how many coins are usable.
		InventoryListResponsePacket.Bag itm = new InventoryListResponsePacket.Bag();
		itm.itemCount = maxCount;
		itm.itemNo = itemNo;
		m_DispItemBar.SetItemInfo(itm);
	}

	private void OKButtonOff()
	{
		m_OKButtonLabel.color = Color.gray;
		m_OKButtonSprite.color = Color.gray;
		// NGUI receives clicks through colliders, so disabling the collider blocks presses, while
		// the gray tint shows the state.
		m_OKButtonObj.GetComponent<Collider>().enabled = false;
	}



	public override void OnChildClick(GameObject component)
	{
		// Buttons are matched by GameObject name, so the prefab's buttons must keep these names.
		switch (component.name)
		{
			case "OKButton":
				ClickOKButton();
				break;
			case "BackButton":
				WindowAction(GameConstants.WindowResult.CLOSE);
				GameObject.Destroy(gameObject);
				break;
		}
	}

	public override void OnBackKey()
	{
		if (dialog) return;
		WindowAction(GameConstants.WindowResult.CLOSE);
		GameObject.Destroy(gameObject);
	}

	private void ClickOKButton()
	{
		YesNoExec ye = YesNoExec.Create(res =>
		{
			if (res)
			{
				List<MinimumItemInfo> minimumItemInfoList = new List<MinimumItemInfo>();
				// The count is read when Yes is pressed. Example: 7 coins over bags of 5 and 4
				// sends 5 from the first bag and 2 from the second, then stops.
				int useCount = m_CountInput.NowCnt;

				foreach (InventoryListResponsePacket.Bag bag in m_AvatarExchangeItemList)
				{
					MinimumItemInfo mini_info = new MinimumItemInfo();
					mini_info.item_no = bag.itemNo;
					mini_info.item_uid = bag.itemUniqueNo;
					if (useCount <= bag.itemCount)
					{
						mini_info.item_amount = useCount;
						minimumItemInfoList.Add(mini_info);
						break;
					}

					useCount -= bag.itemCount;
					mini_info.item_amount = bag.itemCount;
					minimumItemInfoList.Add(mini_info);
				}

				StartCoroutine(Recycle(minimumItemInfoList.ToArray()));

			}
		}, StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_CONFIRM_TITLE),
		string.Format(StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_COIN_CONFIRM_MSG), m_CountInput.NowCnt));
		
		ye.SetButtonText(StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_EXEC), StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL));
		dialog = ye.gameObject;
	}

	IEnumerator Recycle(MinimumItemInfo[] use_items)
	{
		// Stays 0 if the constant is missing, and is sent to the server as is.
		int RecycleGainItemNo = 0;//再生装備のアバターNo
		ConstElement conEle = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.RECYCLE_GAIN_ITEM_NO);
		if (conEle != null)
		{
			RecycleGainItemNo = int.Parse(conEle.value[0]);
		}

		CommonUtil.CreateConnectDialog();

		CreationResponsePacket resPacket = null;
		
		// The callback only stores the response; it is handled after the request finishes and the
		// connect dialog has been removed.
		yield return CommonApi.RecycleStartByCoin(res =>
													{
														resPacket = res;
													},
													RecycleGainItemNo,
													use_items );

		CommonUtil.DeleteConnectDialog();

		switch (resPacket.result)
		{
			case ServerApiResult.OK:
				ItemElement RecycleItemGainAvaElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(RecycleGainItemNo);
				CreateSuccessWindow CreateSuccessWindow = CreateSuccessWindow.Create(res =>
				{
					CreateWindowManager.m_inst.StartCoroutine(InitTask());
				});
				CreateSuccessWindow.OneMoreButtonLabeltext = StringTable.GetStringTable(StringTable.TableData.COMMON_ONE_MORE);
				if (resPacket.created_in_garage) //4.5 合成したものが、合成するアイテム以上だった場合
				{
					// When created_in_garage is set, the success text gets an extra notice,
					// coloured red by NGUI's colour tag.
					CreateSuccessWindow.LabelSet(
										StringTable.GetStringTable(StringTable.TableData.CREATE_RECYCLE_SUCCESS_TITLE),
										StringTable.GetStringTable(StringTable.TableData.CREATE_RECYCLE_SUCCESS_MSG) + "\n\n" +
										"[FF0000]"
										+ StringTable.GetStringTable(StringTable.TableData.CREATE_RECYCLE_GARAGE_MSG),
										RecycleItemGainAvaElement,
										(int)resPacket.amount);
					CreateSuccessWindow.WindowReposition();
					CreateSuccessWindow.CategoryButtonOff();
				}
				else
				{
					CreateSuccessWindow.LabelSet(
										StringTable.GetStringTable(StringTable.TableData.CREATE_RECYCLE_SUCCESS_TITLE),
										StringTable.GetStringTable(StringTable.TableData.CREATE_RECYCLE_SUCCESS_MSG),
										RecycleItemGainAvaElement,
										(int)resPacket.amount);
					CreateSuccessWindow.WindowReposition();
					CreateSuccessWindow.CategoryButtonOff();
				}

				// Hidden rather than destroyed because the success window's callback still needs
				// this object. For the same reason its follow-up coroutine runs on
				// CreateWindowManager, since Unity cannot start coroutines on an inactive object.
				gameObject.SetActive(false);

				break;

			case ServerApiResult.NOT_GARAGE://ガレージに保管した
				OkWindowExec.Create(res =>
				{
					WindowAction(GameConstants.WindowResult.SUCCESSED);
					GameObject.Destroy(gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.CREATE_NOTICE_TITLE), StringTable.GetStringTable(StringTable.TableData.CREATE_STORED_IN_GARAGE_MSG));

				break;

			// Any other result shows the common error text; closing it reports SUCCESSED and
			// destroys the window, as in the garage case.
			default:
				OkWindowExec.Create(res =>
				{
					WindowAction(GameConstants.WindowResult.SUCCESSED);
					GameObject.Destroy(gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.CREATE_NOTICE_TITLE), StringTable.GetStringTable(StringTable.TableData.COMMON_ERROR_MSG));

				break;
		}
	}
	private IEnumerator InitTask()
	{
		// Re-initialises the create window under the connect dialog, then reports COMPLETED and
		// destroys this hidden window.
		CommonUtil.CreateConnectDialog();
		yield return CreateWindowManager.m_inst.StartCoroutine(CreateWindowManager.m_inst.InitExec());
		CommonUtil.DeleteConnectDialog();
		WindowAction(GameConstants.WindowResult.COMPLETED);
		GameObject.Destroy(gameObject);
	}

	void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.DontFocusOperation, this.gameObject);
		AddFocusEle();
	}

	List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjs = new List<GameObject>();
		focusObjs.AddRange(m_CountInput.GetFocusObjList());
		focusObjs.Add(m_OKButtonObj);
		// The Back button is the label's parent object, so focus goes to that parent.
		focusObjs.Add(m_BackButtonLabel.transform.parent.gameObject);
		return focusObjs;
	}

	/// <summary>
	/// Each link gives an element and four neighbours. The count field and its two arrows lead to
	/// Back and OK in two directions and to each other in the other two. OK and Back lead mostly to
	/// each other, and each also leads once to the count field.
	/// </summary>
	void AddFocusEle()
	{
		//上下は入れ替わる可能性があるので無効化
		m_FocusCom.disableDefaultLRMove = true;

		//入力フォーム
		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_CountInput.InputObj,
				m_BackButtonLabel.transform.parent.gameObject,
				m_OKButtonObj,
				m_CountInput.UpArrowObj,
				m_CountInput.DownArrowObj
			)
		);

		//上矢印
		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_CountInput.UpArrowObj,
				m_BackButtonLabel.transform.parent.gameObject,
				m_OKButtonObj,
				m_CountInput.DownArrowObj,
				m_CountInput.InputObj
			)
		);

		//下矢印
		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_CountInput.DownArrowObj,
				m_BackButtonLabel.transform.parent.gameObject,
				m_OKButtonObj,
				m_CountInput.InputObj,
				m_CountInput.UpArrowObj
			)
		);

		//OKボタン
		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_OKButtonObj,
				m_CountInput.InputObj,
				m_BackButtonLabel.transform.parent.gameObject,
				m_BackButtonLabel.transform.parent.gameObject,
				m_BackButtonLabel.transform.parent.gameObject
			)
		);

		//戻るボタン
		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_BackButtonLabel.transform.parent.gameObject,
				m_OKButtonObj,
				m_CountInput.InputObj,
				m_OKButtonObj,
				m_OKButtonObj
			)
		);
	}

}
