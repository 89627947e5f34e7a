/*
 * Lets the player discard a chosen quantity of one bag item. Create instantiates the panel, and
 * Init sets the count input and the item bar from the bag entry. Pressing destroy opens a yes/no
 * prompt. On yes, CheckValuableItem asks for a second confirmation if the item counts as valuable,
 * and then DestroyTask sends the dump request and updates shortcuts and quest progress on success.
 * Each handled result, the back button and the back key report a WindowResult through m_Result and
 * then destroy the panel immediately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アイテム破棄ウィンドウ
/// </summary>
public class ItemDestroyWindow : UiPanelControl
{
	// 画面ステート
	private bool isWindowDisp
	{
		get;
		set;
	}
	
	[SerializeField]
	private UILabel			m_TitleLabel = null;				// タイトルラベル
	[SerializeField]
	private UILabel			m_DestroyButtonLabel = null;		// 破棄ボタンラベル
	[SerializeField]
	private UILabel			m_BackButtonLabel = null;			// 戻るボタンラベル
	[SerializeField]
	private UILabel			m_TextLabel = null;					// テキストラベル
	[SerializeField]
	private DispItemBarBase m_DispItemBar = null;				// アイテム情報
	
	
	[SerializeField]
	private CountInput  	m_CountInput = null;				// 破棄数
	
	private InventoryListResponsePacket.Bag m_Bag;						// バッグ情報
	private ItemElement						m_Element;					// アイテム情報
	/// <summary>
	/// Called once just before the panel destroys itself: INIT after a successful discard, JUMP for
	/// failures, cancels and back.
	/// </summary>
	private Action<GameConstants.WindowResult>   m_Result;				// 結果通知
	private UIFocusableComponent			m_FocusCom;					// QA-133-10対応
													
	// 破棄ボタン押下
	private IEnumerator DestroyTask()
	{
		// The connecting dialog covers the request, which carries the bag's unique number and the
		// chosen count narrowed to short.
		CommonUtilBase.CreateConnectDialog();

		InventoryDumpResponsePacket inventoryDumpResPacket = null; 
		yield return NetManager.inst.ExchangePacket<InventoryDumpResponsePacket>(dst => {inventoryDumpResPacket = dst;}, new InventoryDumpRequestPacket(m_Bag.itemUniqueNo, (short)m_CountInput.NowCnt));
		
		CommonUtilBase.DeleteConnectDialog();
		
		switch(inventoryDumpResPacket.inResult)
		{
		case InventoryDumpResponsePacket.Result.SUCCESS:
			ItemShortcutData item;
			
			//ショートカット内のデータ調整
			//減算後に0以上のアイテムかどうか
			object[] shortcutData = ShortCutManager.m_inst.myCharaShortcut.shortcutData;
			// Checks every shortcut slot for item data pointing at this bag entry. If stock
			// remains, for example 10 held minus 3 discarded leaves 7, the slot gets a new
			// ItemInfo with 7. A result of 0 or less clears the ID to 0 and the info to null, then
			// saves the slot under key "0".
			for(int i = 0; i < shortcutData.Length; i++){
				if(shortcutData[i] is ItemShortcutData){
					item = (ItemShortcutData)ShortCutManager.m_inst.myCharaShortcut.shortcutData[i];
					
					if(item.itemUniqueID == m_Bag.itemUniqueNo){
						//減算後の値
						int NowCnt = m_Bag.itemCount - m_CountInput.NowCnt;
						if(NowCnt > 0){
							ItemInfo info = new ItemInfo(m_Bag.itemUniqueNo, m_Bag.itemNo, NowCnt, m_Bag.locked);
							info.SetInfo(m_Element);
							item.itemInfo = info;
							ShortCutManager.m_inst.myCharaShortcut.ShortcutSet<ItemShortcutData>(i, item);
						}
						else{		//ショートカットから削除
							item.itemUniqueID = 0;
							item.itemInfo = null;
							ShortCutManager.m_inst.ShortcutSave<ItemShortcutData>(item, ShortcutKind.Item, i, item.itemUniqueID.ToString());
						}
						
						// The shortcut buttons are refreshed after each matching slot changes.
						ShortCutManager.m_inst.ShortCutButtonUpdate();
					}
				}
			}
			
			// パケット受信成功
			
			// クエストアイテム更新
			SceneManager.questProgressManager.SetTargetItemInfo(m_Element.itemNo, m_Bag.itemCount - m_CountInput.NowCnt);
			
			// The completion message names the item and the discarded count, and closing it
			// reports INIT.
			OkWindowExec.Create(
				res => {
					m_Result(GameConstants.WindowResult.INIT);
					
					UnityEngine.MonoBehaviour.DestroyImmediate(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.STR_DEF_DESTROY_ASK_INFO),
				string.Format(StringTable.GetStringTable(StringTable.TableData.STR_DEF_DESTROY_ASK_COMPLETE), "「"+m_Element.jpName + " × "+ m_CountInput.NowCnt+"」\n"));
			break;
			
		// Each failure result shows an error dialog with its own message and reports JUMP when
		// closed. A result not listed here shows nothing, does not call m_Result and leaves the
		// panel alive.
		case InventoryDumpResponsePacket.Result.FAIL:
			OkWindowExec.Create(
				res => {
					m_Result(GameConstants.WindowResult.JUMP);
					
					UnityEngine.MonoBehaviour.DestroyImmediate(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.STR_FRIEND_ERROR),
				StringTable.GetStringTable(StringTable.TableData.STR_FAIL_DESTROY_ASK_INFO));
			break;
			
		case InventoryDumpResponsePacket.Result.FAIL_AMOUNT_OVER:
			OkWindowExec.Create(
				res => {
					m_Result(GameConstants.WindowResult.JUMP);
					
					UnityEngine.MonoBehaviour.DestroyImmediate(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.STR_FRIEND_ERROR),
				StringTable.GetStringTable(StringTable.TableData.STR_FAIL_DESTROY_ASK_INFO2));
			break;
		
		case InventoryDumpResponsePacket.Result.FAIL_BELONGENESS:
			OkWindowExec.Create(
				res => {
					m_Result(GameConstants.WindowResult.JUMP);
					
					UnityEngine.MonoBehaviour.DestroyImmediate(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.STR_FRIEND_ERROR),
				StringTable.GetStringTable(StringTable.TableData.STR_FAIL_DESTROY_ASK_INFO3));
			break;
		}
	}
	/// <summary>
	/// Init sets the name, param and icon path and resets the common parts. These setters therefore
	/// only keep their values if they are called after Create.
	/// </summary>
	public void SetWeaponInfo(CommonUtilBase.WeaponUniqueInfos weapon)
	{
		m_DispItemBar.NameLabel.text = weapon.name;
		m_DispItemBar.ParamLabel.text = weapon.param;
		m_DispItemBar.ElementIconPath = weapon.ElementIconPath;
		m_DispItemBar.CommonParts.SetInfoEx(weapon);
	}
	public void SetArmorInfo(CommonUtilBase.ClothUniqueInfos cloth){
		
		m_DispItemBar.NameLabel.text = cloth.name;
		m_DispItemBar.ParamLabel.text = cloth.param;
		m_DispItemBar.ElementIconPath = cloth.ElementIconPath;
		m_DispItemBar.CommonParts.SetInfoEx(cloth);
	}
	protected override void Awake() 
	{
		base.Awake();
	
		isWindowDisp = true;
		
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_BOX_ITEM_TRASH);
		m_DestroyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_DEF_DESTROY_BUTTON);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_DEF_BACK_BUTTON);
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_DEF_DESTROY_ASK_MESS);
		
		// フォーカス
		SetFocus();
	}
	
	public static ItemDestroyWindow Create(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_Bag)
	{
		// Init runs straight after the prefab is loaded under "UI Root (2D)", so the callback and
		// bag are set before any click can arrive.
		ItemDestroyWindow control = CommonApiBase.CreateUi("UI Root (2D)", "ui/ItemBag/ItemDestroyWindow").GetComponent<ItemDestroyWindow>();
		
		control.Init(res, in_Bag);
		
		return control;
	}
	
	private void Init(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_Bag)
	{
		m_Result		= res;
		m_Bag			= in_Bag;
		
		//CountInputに引き渡す値
		m_CountInput.MinCnt = 1;
		// The count can go from 1 up to the whole stack and starts at the whole stack. With 5
		// held, the input starts at 5 and cannot go below 1.
		m_CountInput.MaxCnt = m_Bag.itemCount;
		m_CountInput.NowCnt = m_Bag.itemCount;
		
		// The item's master data is found by item number and is used later for the name, icon,
		// quest update and messages.
		m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);
		
		m_DispItemBar.NameLabel.text		= m_Element.jpName;
		m_DispItemBar.ParamLabel.text		= string.Empty;
		m_DispItemBar.SetItemIcon(m_Element);
		m_DispItemBar.ElementIconPath		= string.Empty;
		m_DispItemBar.CommonParts.Reset();
	}

	// Callback化したButtonノードをキーにコールバックを分岐する
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// The branch depends on the clicked child's GameObject name, so the buttons must be named
		// exactly "DestroyButton" and "BackButton".
		switch(component.name)
		{
		case "DestroyButton":
			YesNoExec.Create(
				res =>
				{
					if(res)
					{
						StartCoroutine (CheckValuableItem ());
					}
					else
					{
						// On no, the whole hierarchy is switched back on and the back key works
						// again.
						CommonUtilBase.SetActiveRecursively(gameObject, true);
						isWindowDisp = true;
					}
				},
				StringTable.GetStringTable(StringTable.TableData.STR_DEF_DESTROY_ASK_TITLE),
				string.Format(StringTable.GetStringTable(StringTable.TableData.STR_DEF_CONFIRMATION_DESTROY_MESSEAGE), "「"+m_Element.jpName + " × "+ m_CountInput.NowCnt+"」")+"\n"+StringTable.GetStringTable(StringTable.TableData.STR_DEF_CONFIRMATION_DESTROY_AFTER_MESSAGE));
			
			// 押せないように
			CommonUtilBase.SetChildActiveRecursively(gameObject, false);
			// The prompt is created first, and then this window's children are deactivated so the
			// buttons cannot be pressed again while it is open.
			isWindowDisp = false;
			break;
		
		case "BackButton":
			ClickBackButton ();
			break;
		}

		yield break;
	}

	private IEnumerator CheckValuableItem()
	{
		// Starts as an empty array, so if the lookup finds no valuable match the code below goes
		// straight to DestroyTask.
		FullItemInfo[] items = new FullItemInfo[0];
		long[] item_uids = new long[]{ m_Bag.itemUniqueNo };

		CommonUtilBase.CreateConnectDialog ();
		// Converts the unique ID into full item info from the Box inventory and filters it through
		// the valuable-item finder. The chosen count is written on the first match so the
		// confirmation shows the amount to be discarded.
		yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(item_uids, InventoryType.Box, (FullItemInfo[] result) =>
		{
			ItemFinderDirector director = new ItemFinderDirector();
			ItemFinder finder = director.Create(new ValuableItemFinderBuilder());
			items = finder.FindItems(result);

			if(items.Length > 0)
			{
				items[0].item_amount = m_CountInput.NowCnt;
			}
		});
		CommonUtilBase.DeleteConnectDialog ();

		if (items.Length > 0)
		{
			// For a valuable item, YES goes on to DestroyTask and any other answer closes the
			// window through ClickBackButton with JUMP.
			CommonUtil.CreateValuableItemConfirmationWindow((confirmation_result) =>
			{
				if (confirmation_result == ValuableItemConfirmationResult.YES)
				{
					StartCoroutine(DestroyTask());
				}
				else
				{
					ClickBackButton ();
				}
			}
			,
				StringTable.GetStringTable(StringTable.TableData.STR_VALUABLE_ITEM_TRASH_CONFIRMATION_TITLE), //title
				StringTable.GetStringTable(StringTable.TableData.STR_VALUABLE_ITEM_TRASH_CONFIRMATION_SUBTITLE), //subtitle
				StringTable.GetStringTable(StringTable.TableData.STR_VALUABLE_ITEM_CONFIRMATION_TRASH_MESSAGE), //top_text
				StringTable.GetStringTable(StringTable.TableData.STR_DEF_DESTROY_BUTTON), //right_button_text
				items,
				gameObject);
		}
		else
		{
			StartCoroutine (DestroyTask ());
		}
	}

	/// <summary>
	/// 戻るボタンの処理
	/// </summary>
	private void ClickBackButton()
	{
		m_Result( GameConstants.WindowResult.JUMP);
		
		UnityEngine.MonoBehaviour.DestroyImmediate(gameObject);
	}
	
	public override void OnBackKey()
	{
		// The back key is ignored while a prompt is open; otherwise it works the same as the back
		// button.
		if(!isWindowDisp) return;
		
		m_Result( GameConstants.WindowResult.JUMP);
		
		UnityEngine.MonoBehaviour.DestroyImmediate(gameObject);
	}
	
	// フォーカス設定
	private void SetFocus()
	{
//		QA-133-10対応
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus (this.GetFocusObjList ().ToArray (), UIFocusableComponent.OperationMode.FOCUS_CHANGE, this.gameObject);

	}
	
	// フォーカス可能なオブジェクト群を取得
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> tmpObjList = new List<GameObject>();
		
		// Focus order is the count input's own objects, then the destroy button, then the back
		// button. Each button is taken as its label's parent object.
		tmpObjList.AddRange(m_CountInput.GetFocusObjList());
			
		tmpObjList.Add(m_DestroyButtonLabel.transform.parent.gameObject);
		tmpObjList.Add(m_BackButtonLabel.transform.parent.gameObject);
		
		return tmpObjList;
	}
}
