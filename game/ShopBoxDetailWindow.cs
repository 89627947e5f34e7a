/*
 * Shows one shop-box entry and claims a chosen quantity of it from the server. Create stores the
 * owning ShopBoxWindow, and Bags must be assigned before SetInfo because GetItemNum reads the held
 * counts from it. SetInfo caps the selectable count by how much more the player can stack, then
 * fills the item bar and description, with special text and icons for pets and furniture. Clicking
 * ReceiptButton runs ReceiptTask, which sends the claim, picks a result dialog by outcome and item
 * kind, and on success asks the owner to refresh. On ERR_ADVPLAYLOGINURL it retries after 5
 * seconds, up to 3 times. isReceiving is true from the start of a claim until its result dialog is
 * gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopBoxDetailWindow : UiPanelControl
{
	//ラベル参照
	[SerializeField]
	private UILabel m_TitleLabel;						//ショップボックスタイトル

	[SerializeField]
	private UILabel m_ReceiptButtonLabel;				//受け取る
	[SerializeField]
	private UILabel m_CountTextLabel;					//受け取る数
	[SerializeField]
	private UILabel m_TextLabel;						//このアイテムは合成素材です

	[SerializeField]
	private DispItemBarBase	m_DispItemBar;				//ショップボックスバー

	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;				//アイテム説明文
	
	[SerializeField]
	private CountInput	m_CountInput;					//数指定アイテム

	private ShopBoxWindow.ShopBoxItemInfo m_ItemInfo;

	/// <summary>
	/// Counts consecutive automatic retries; every final outcome resets it to 0.
	/// </summary>
	private int m_RetryCount = 0;
	private InventoryListResponsePacket.Bag[] bags;
	/// <summary>
	/// Returns the itemCount of the first bag whose itemNo matches, or 0 when no bag holds the
	/// item.
	/// </summary>
	private int GetItemNum(int item_no){
		foreach(var bag in bags){
			if(item_no == bag.itemNo){
				return bag.itemCount;
			}
		}
		return 0;
	}

	/// <summary>
	/// Publicly readable flag; only ReceiptTask sets it.
	/// </summary>
	public virtual bool isReceiving {
		get;
		protected set;
	}
	public InventoryListResponsePacket.Bag[] Bags{
		set{
			this.bags = value;
		}
	}
	
	private ShopBoxWindow shopBoxWindow;
	/// <summary>
	/// Sets Z to 0 and links the owning ShopBoxWindow, whose InfoUpdate is started after a
	/// successful claim.
	/// </summary>
	public static ShopBoxDetailWindow Create(ShopBoxWindow bag) {		
		var win = CommonApiBase.CreateUi("UI Root (2D)", "ui/MailWindow/ShopBoxDetailWindow").GetComponent<ShopBoxDetailWindow>();
		win.shopBoxWindow = bag;
		win.transform.SetLocalPosZ(0);
		return win;
	}

	protected override void Awake()
	{
		base.Awake ();
		m_ReceiptButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2571);
		m_CountTextLabel.text = StringTable.GetStringTable((StringTable.TableData)812);
	}

	public void SetInfo( ShopBoxWindow.ShopBoxItemInfo info )
	{
		m_ItemInfo = info;
		ItemElement element = m_ItemInfo.element;

		//情報セット
		m_TitleLabel.text = element.jpName;

		//所持数切り取り
		var retarget_cnt = Mathf.Min( m_ItemInfo.item_count, element.maxStack - GetItemNum(element.itemNo) );

		//カウントセット
		m_CountInput.MinCnt = 1;
		// Forces the maximum to at least 1, so a 0 or negative cap from the line above still
		// yields a range of 1..1.
		m_CountInput.MaxCnt = Mathf.Max(1,retarget_cnt) ;//設定
		m_CountInput.NowCnt = m_ItemInfo.item_count;	//実際の持ち数

		//アイテム説明文
		m_ItemDescPanel.DescText = element.jpDescription + "\n" 
			+ ItemBagUIManager.ItemStatusText (element);
		
		//バーにアイテム情報セット
		m_DispItemBar.NameLabel.text		= element.jpName;
		m_DispItemBar.ParamLabel.text 	= ItemBagUIManager.ItemEffectGet(element);
		m_DispItemBar.SetItemIcon( element );
		// Cleared first, so an element icon appears only when the weapon/arts branch below finds a
		// fixed element path.
		m_DispItemBar.ElementIconPath 	= string.Empty;
		
		m_DispItemBar.CommonParts.SetInfo(element, true);
		// Weapons, and arts equipment other than the ARTS and ARTS_ALL subkinds, get slot icons
		// and a possible fixed element icon.
		if( element.itemKind == (int)ItemElement.NewItemKind.EQUIPMENT_WEAPON ||
		    (element.itemKind == (int)ItemElement.NewItemKind.EQUIPMENT_ARTS
		     && element.itemsubKind != (int)ItemElement.NewItemSubKind.ARTS 
		     && element.itemsubKind != (int)ItemElement.NewItemSubKind.ARTS_ALL) 
		    )
		{
			m_DispItemBar.CommonParts.SetSlotIcon(element.slot_cap, 0);

			string elementIcon = element.GetFixElementIconPath(); //固定武器属性取得
			if( !string.IsNullOrEmpty( elementIcon ) ){
				//属性アイコン
				m_DispItemBar.ElementIcon.enabled = true;
				m_DispItemBar.ElementIconPath = elementIcon;
			}
		}

		//つぼみ用処理
		m_TextLabel.text = StringTable.GetStringTable((StringTable.TableData)2580);
		// For pets, the description is cleared and then filled asynchronously by GetStatusText for
		// a level-1 PetData built from generalValue1.
		if (element.isPet) {
			m_ItemDescPanel.DescText = string.Empty;
			m_TextLabel.text = StringTable.GetStringTable((StringTable.TableData)2596);
			
			PetData pet = new PetData ();
			pet.pet_no = element.generalValue1;
			pet.st_lv = 1;

			var pet_element = GlobalResources.GLOBAL_RESOURCES.petsData.find(element.generalValue1);
			if (pet_element != null) {
				// The icon and its frame switch to the pet's atlas only when the pet entry exists;
				// otherwise the item icon set above stays.
				AtlasResources.inst.SetItemSpriteAtlas (m_DispItemBar.IconSprite, pet_element.icon_path);
				m_DispItemBar.IconWaku.atlas = m_DispItemBar.IconSprite.atlas;
			}
			StartCoroutine(PetStatusWindow.GetStatusText((string text)=>{
				m_ItemDescPanel.DescText = text;
			},pet));
		}

		//08/12 家具追加
		if( element.isFurniture){
			m_TextLabel.text = StringTable.GetStringTable((StringTable.TableData)2597);
		}
	}

	/// <summary>
	/// Sends the claim for m_ItemInfo.mail_id with the current count in m_CountInput, then waits
	/// for the result callback before branching.
	/// </summary>
	private IEnumerator ReceiptTask() {
		isReceiving = true;
		CommonUtilBase.CreateConnectDialog ();		
		ServerApiResult s_res = ServerApiResult.SUCCESS;
		yield return CommonApi.MailGainItemStart (
			(ServerApiResult res) => {
				s_res = res;
			},
			MailGroup.ITEM_SHOPBOX,
			m_ItemInfo.mail_id,
			m_CountInput.NowCnt
			);
		
		// The shortcut update runs only on success, for NORMAL_ITEM elements with isShortCut == 1.
		// It is awaited before the connect dialog is removed.
		if(s_res == ServerApiResult.DONE && m_ItemInfo.element.itemKind == (int)ItemElement.NewItemKind.NORMAL_ITEM && m_ItemInfo.element.isShortCut == 1 ){
			yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_ItemInfo.element.itemNo);
		}
		
		
		CommonUtilBase.DeleteConnectDialog ();
		OkWindowExec okw = null;
		if (s_res == ServerApiResult.DONE) {
			m_RetryCount = 0;
			// The success branches are checked in order: a plain item (not furniture, pet or
			// voice), then furniture, then pet, then voice. Each success dialog's callback starts
			// the owner's InfoUpdate.
			if(!m_ItemInfo.element.isFurniture && m_ItemInfo.element.isPet==false && m_ItemInfo.element.isVoice==false){
				//今日受け取ったアイテム情報をプレイヤーに記録
				SceneManager.questProgressManager.SetTargetItemInfo(m_ItemInfo.element.itemNo,m_CountInput.NowCnt);
				okw = OkWindowExec.Create (
					(bool res)=>{
						StartCoroutine(shopBoxWindow.InfoUpdate());
					},
					StringTable.GetStringTable((StringTable.TableData)2574),
					string.Format( StringTable.GetStringTable((StringTable.TableData)1064), m_ItemInfo.element.jpName + "x" + m_CountInput.NowCnt),
					false,
					true
				);
			}
			else if(m_ItemInfo.element.isPet==false && m_ItemInfo.element.isVoice==false){
				okw = OkWindowExec.Create (
					(bool res)=>{
						StartCoroutine(shopBoxWindow.InfoUpdate());
					},
					StringTable.GetStringTable((StringTable.TableData)2574),
					string.Format( StringTable.GetStringTable((StringTable.TableData)2598), m_ItemInfo.element.jpName ),
					false,
					true
				);
			}else if(m_ItemInfo.element.isVoice==false){
				okw = OkWindowExec.Create (
					(bool res)=>{
						StartCoroutine(shopBoxWindow.InfoUpdate());
					},
					StringTable.GetStringTable((StringTable.TableData)2574),
					string.Format( StringTable.GetStringTable((StringTable.TableData)3939), m_ItemInfo.element.jpName),
					false,
					true
				);
			}else{
				okw = OkWindowExec.Create (
					(bool res)=>{
						StartCoroutine(shopBoxWindow.InfoUpdate());
					},
					StringTable.GetStringTable((StringTable.TableData)2574),
					string.Format( StringTable.GetStringTable((StringTable.TableData)2589), m_ItemInfo.element.jpName),
					false,
					true
				);
			}
		}
		//ストック満杯
		else if (s_res == ServerApiResult.ERR_INVENTORY_FULL || s_res == ServerApiResult.ERR_INVENTORY_LIMIT ){
			m_RetryCount = 0;
			if(!m_ItemInfo.element.isFurniture && m_ItemInfo.element.isPet==false && m_ItemInfo.element.isVoice==false){
				okw = OkWindowExec.Create (
					(bool res)=>{
					},
					StringTable.GetStringTable((StringTable.TableData)2576),
					StringTable.GetStringTable((StringTable.TableData)2579),
					false,
					true
				);
			}else if(m_ItemInfo.element.isPet==false && m_ItemInfo.element.isVoice==false){
				okw = OkWindowExec.Create (
					(bool res)=>{
					},
					StringTable.GetStringTable((StringTable.TableData)2576),
					StringTable.GetStringTable((StringTable.TableData)2599),
					false,
					true
				);
			}else{
				okw = OkWindowExec.Create (
					(bool res)=>{
					},
					StringTable.GetStringTable((StringTable.TableData)2576),
					StringTable.GetStringTable((StringTable.TableData)3940),
					false,
					true
				);
			}
		}
		//満タン
		else if( s_res == ServerApiResult.ERR_SHOP_BOX_RECEIVE_ITEM_FULL || 
		        s_res == ServerApiResult.ERR_SHOP_BOX_RECEIVE_ITEM_OVER ){
			m_RetryCount = 0;
			if(!m_ItemInfo.element.isFurniture && m_ItemInfo.element.isPet==false && m_ItemInfo.element.isVoice==false){
				okw = OkWindowExec.Create (
					(bool res)=>{
					},
					StringTable.GetStringTable((StringTable.TableData)2576),
					StringTable.GetStringTable((StringTable.TableData)1689),
					false,
					true
				);
			}else if(m_ItemInfo.element.isPet==false && m_ItemInfo.element.isVoice==false){
				okw = OkWindowExec.Create (
					(bool res)=>{
					},
					StringTable.GetStringTable((StringTable.TableData)2576),
					StringTable.GetStringTable((StringTable.TableData)1689),
					false,
					true
				);
			}else{		
				okw = OkWindowExec.Create (
					(bool res)=>{
					},
					StringTable.GetStringTable((StringTable.TableData)2576),
					StringTable.GetStringTable((StringTable.TableData)3940),
					false,
					true
				);
					
			}
		}
		//通信エラー
		else if(s_res == ServerApiResult.ERR_ADVPLAYLOGINURL && m_RetryCount < 3){
			m_RetryCount ++;
			yield return StartCoroutine(this.ReceiptRetryExec(5));
		}else{
			m_RetryCount = 0;
			okw = OkWindowExec.Create (
				(bool res)=>{
				},
				StringTable.GetStringTable((StringTable.TableData)2576),
				StringTable.GetStringTable((StringTable.TableData)2578),
				false,
				true
			);
		}

		// Relies on Unity's object truthiness: the wait ends once okw is null or its object has
		// been destroyed.
		yield return new WaitWhile(()=>okw);
		isReceiving = false;
	}

	/// <summary>
	/// Shows the connect dialog during the delay, then starts a fresh ReceiptTask, which opens its
	/// own connect dialog.
	/// </summary>
	private IEnumerator ReceiptRetryExec( int time ){
		CommonUtilBase.CreateConnectDialog ();
		yield return new WaitForSeconds(time);
		yield return StartCoroutine(this.ReceiptTask());
	}

	public override void OnChildClick( GameObject component )
	{
		StartCoroutine(this.OnClickTask(component));
	}

	/// <summary>
	/// Only ReceiptButton is handled, and the claim is awaited inside this coroutine.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component) {
		switch (component.name) {
		case "ReceiptButton":
			yield return ReceiptTask ();
			break;
		}
	}
	
	/// <summary>
	/// The order is description panel entries, then count input, then the receipt button.
	/// </summary>
	public List<GameObject> GetFocusObjList(){
		var objlist = new List<GameObject>();
		objlist.AddRange(m_ItemDescPanel.GetFocusObjList());
		objlist.AddRange(m_CountInput.GetFocusObjList());
		objlist.Add(m_ReceiptButtonLabel.transform.parent.gameObject);
		return objlist;
	}
}
